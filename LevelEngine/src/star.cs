/*
 * A thrown projectile that can be reused through Reset. It flies and spins until stuck is set from
 * outside, then holds still for 45 updates, sets explode, and stops being alive on the following
 * update. While flying, leaving the area checked by InRange also ends it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class star : Ordnance
    {
        public bool stuck;
        public bool explode;
        private int stuckTimer;

        public star(Texture2D sprite, Player player, float angle, float speed, float damage)
        {
            // Reset sets every field, so a new star and a reused one start the same way.
            Reset(sprite, player, angle, speed, damage);
        }
        public void Reset(Texture2D sprite, Player player, float angle, float speed, float damage)
        {
            this.sprite = sprite;
            this.player = player;
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            center = player.bulletStart;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            this.damage = damage;
            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X - 12, (int)center.Y - 12, 24, 24);
            origin = Origin.player;
            stuck = false;
            explode = false;
            stuckTimer = 45;
            gravity = Vector2.Zero;
            alive = true;
        }

        public override void Update(Rectangle screenDimensions)
        {
            if (explode)
            {
                alive = false;
            }
            else if (stuck)
            {
                velocity = Vector2.Zero;
                stuckTimer--;
                // The count runs down from 45, so explode is set on the 45th stuck update and
                // alive is cleared on the next one.
                if (stuckTimer == 0)
                    explode = true;
            }
            else
            {
                velocity += gravity;
                center += velocity;
                // Spins 0.4 radians per update; Draw uses rotation as radians at half scale around
                // the sprite centre.
                rotation += 0.4f;
                UpdateRects();
                if (!InRange(screenDimensions))
                    alive = false;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite, center, null, color, rotation, spriteSize / 2, 0.5f, SpriteEffects.None, 0);
        }
    }
}
