/*
 * A straight or arcing projectile. Each Update adds gravity to velocity, moves the centre, points
 * the sprite along the velocity, and ends the bullet when an optional range count runs out or
 * InRange fails. Every constructor chains into the one that takes a position, an angle in degrees,
 * a speed and a square hit box size. The player constructors start at the player's bulletStart
 * with a 12-pixel box and mark the bullet as player ordnance; the others default to enemy ordnance
 * and an 8-pixel box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class bullet : Ordnance
    {
        public Vector2 centerOffset;
        /// <summary>
        /// Update decrements timer only while it is positive, so this starting value is never
        /// counted down.
        /// </summary>
        public int timer = Int32.MinValue;
        public bool explodeImpact;
        public bool explodeParticles;
        public bool flaming;
        public bool createSparks = true;

        /// <summary>
        /// range is a lifetime counted in updates, and 0 means no limit.
        /// </summary>
        private int range;

        public bullet(Texture2D texture, Player player, float angle, float speed, float damage)
            : this(texture, player, angle, speed, damage, 0, 0)
        {
        }
        public bullet(Texture2D texture, Player player, float angle, float speed, float damage, int range, float gravity)
            : this(texture, player.bulletStart.X, player.bulletStart.Y, angle, speed, damage, range, gravity, 12)
        {
            this.player = player;
            origin = Origin.player;
        }
        public bullet(Texture2D texture, float X, float Y, float angle, float speed, float damage)
            : this(texture, X, Y, angle, speed, damage, 0, 0, 8)
        {
        }
        public bullet(Texture2D texture, float X, float Y, float angle, float speed, float damage, int range, float gravity, int rectSize)
        {
            sprite = texture;
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            // The rotation origin is centred vertically and sits half the sprite height in from
            // the right end; a 32 by 8 sprite turns about (28, 4).
            centerOffset.X = spriteSize.X - spriteSize.Y / 2;
            centerOffset.Y = spriteSize.Y / 2;
            center.X = X;
            center.Y = Y;
            rotation = angle;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            this.gravity.Y = gravity;
            this.damage = damage;
            this.range = range;

            rectArray = new Rectangle[1];
            // The hit box is a square centred on the start point; size 8 at (100, 50) gives (96,
            // 46, 8, 8).
            rectArray[0] = new Rectangle((int)center.X - rectSize / 2, (int)center.Y - rectSize / 2, rectSize, rectSize);
            // The player constructor sets origin to player after this one has run.
            origin = Origin.enemy;
        }

        public override void Update(Rectangle screenDimensions)
        {
            velocity += gravity;
            center += velocity;
            // Rotation follows the velocity, so a bullet under gravity turns as it arcs; with zero
            // velocity Atan2 gives 0.
            rotation = MathHelper.ToDegrees((float)Math.Atan2(velocity.Y, velocity.X));
            UpdateRects();
            if (timer > 0)
                timer--;
            if (range > 0)
            {
                range--;
                // With range 30, the bullet ends on its 30th Update.
                if (range == 0)
                    alive = false;
            }
            if (!InRange(screenDimensions))
                alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite, center, null, color, MathHelper.ToRadians(rotation), centerOffset, 1, SpriteEffects.None, 0);
        }
    }
}
