/*
 * A player-fired projectile that falls under gravity, spins, and can split into three smaller,
 * faster pieces. size runs from 3 down to 1 and scales the two crossed hit rectangles, the draw
 * scale (size/3) and the spin rate. Split revives dead asteriodShot objects already in the
 * ordnance list through the private Reset before allocating new ones. The public Reset relaunches
 * a spent object as a full-size shot from the player. Update kills the shot once its center is
 * more than 200 outside the given screen rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class asteriodShot : Ordnance
    {
        /// <summary>
        /// Each Split produces pieces one size smaller. A size-1 shot dies without producing
        /// pieces.
        /// </summary>
        public int size = 3;
        /// <summary>
        /// Direction of travel in the same units as player.angle. Split offsets it by 135 to 224
        /// for each piece.
        /// </summary>
        public float angle;
        private float speed;
        private bool clockwise;

        public asteriodShot(Texture2D texture96, Player player, float dmg)
        {
            this.player = player;
            sprite = texture96;
            angle = player.angle;
            speed = 6;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            spriteSize.X = 96;
            spriteSize.Y = 96;
            clockwise = random.Next(2) == 0;
            rotation = (float)(random.NextDouble() * Math.PI * 2);
            center = player.bulletStart;
            rectArray = new Rectangle[2];
            // Two crossed rectangles, 14x26 and 26x14 scaled by size, cover the shape. At size 3
            // they are 42x78 and 78x42 around center.
            rectArray[0] = new Rectangle((int)center.X - 7 * size, (int)center.Y - 13 * size, 14 * size, 26 * size);
            rectArray[1] = new Rectangle((int)center.X - 13 * size, (int)center.Y - 7 * size, 26 * size, 14 * size);
            damage = dmg;
        }

        /// <summary>
        /// Re-arms this object as a fresh size-3 shot from the player's bullet start, keeping its
        /// sprite, and sets alive again.
        /// </summary>
        public void Reset(Player player, float dmg)
        {
            size = 3;
            this.player = player;
            angle = player.angle;
            speed = 6;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            spriteSize.X = 96;
            spriteSize.Y = 96;
            clockwise = random.Next(2) == 0;
            rotation = (float)(random.NextDouble() * Math.PI * 2);
            center = player.bulletStart;
            rectArray = new Rectangle[2];
            rectArray[0] = new Rectangle((int)center.X - 7 * size, (int)center.Y - 13 * size, 14 * size, 26 * size);
            rectArray[1] = new Rectangle((int)center.X - 13 * size, (int)center.Y - 7 * size, 26 * size, 14 * size);
            damage = dmg;
            alive = true;
        }

        private asteriodShot(Texture2D texture96, Player player, int size, float X, float Y, float dir, float speed, float dmg)
        {
            this.size = size;
            sprite = texture96;
            this.player = player;
            this.speed = speed;
            angle = dir;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            spriteSize.X = 96;
            spriteSize.Y = 96;
            clockwise = random.Next(2) == 0;
            rotation = (float)(random.NextDouble() * Math.PI * 2);
            center.X = X;
            center.Y = Y;
            rectArray = new Rectangle[2];
            rectArray[0] = new Rectangle((int)center.X - 7 * size, (int)center.Y - 13 * size, 14 * size, 26 * size);
            rectArray[1] = new Rectangle((int)center.X - 13 * size, (int)center.Y - 7 * size, 26 * size, 14 * size);
            damage = dmg;
        }

        /// <summary>
        /// Repeats the private constructor's setup on an existing dead object, so Split can recycle
        /// it.
        /// </summary>
        private void Reset(Player player, int size, float X, float Y, float dir, float speed, float dmg)
        {
            this.size = size;
            this.player = player;
            this.speed = speed;
            angle = dir;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            spriteSize.X = 96;
            spriteSize.Y = 96;
            clockwise = random.Next(2) == 0;
            rotation = (float)(random.NextDouble() * Math.PI * 2);
            center.X = X;
            center.Y = Y;
            rectArray = new Rectangle[2];
            rectArray[0] = new Rectangle((int)center.X - 7 * size, (int)center.Y - 13 * size, 14 * size, 26 * size);
            rectArray[1] = new Rectangle((int)center.X - 13 * size, (int)center.Y - 7 * size, 26 * size, 14 * size);
            damage = dmg;
            alive = true;
        }

        public override void Update(Rectangle screenDimensions)
        {

            // gravity is added to velocity every frame, so the path curves.
            velocity += gravity;
            center += velocity;
            UpdateRects();
            // Smaller pieces spin faster: 0.05 radians per frame at size 3 and 0.15 at size 1.
            rotation = clockwise ? rotation + 0.15f / size : rotation - 0.15f / size;
            if (center.X > screenDimensions.Right + 200 || center.X < screenDimensions.Left - 200 ||
                    center.Y > screenDimensions.Bottom + 200 || center.Y < screenDimensions.Top - 200)
            {
                alive = false;
            }
        }

        public void Split(List<Ordnance> ordnanceList, Camera camera)
        {
            // Each split makes three pieces one size smaller, at 1.5 times the speed and half the
            // damage. For example, a size-3 shot at speed 6 with damage 10 yields three size-2
            // pieces at speed 9 with damage 5.
            if (size > 1)
            {
                for (int i = 0; i < 3; i++)
                {
                    // The search for a dead shot runs again for each piece. A piece revived in an
                    // earlier pass is alive, so it is not picked twice.
                    if (ordnanceList.OfType<asteriodShot>().Any(item => item.alive == false))
                    {
                        ordnanceList.OfType<asteriodShot>().First(item => item.alive == false).Reset(player, size - 1,
                                center.X, center.Y, angle + 135 + random.Next(90), speed * 1.5f, damage / 2);
                    }
                    else
                    {
                        asteriodShot newObject = new asteriodShot(sprite, player, size - 1,
                                center.X, center.Y, angle + 135 + random.Next(90), speed * 1.5f, damage / 2);
                        ordnanceList.Add(newObject);
                    }
                }
            }
            // The shot itself dies on every Split, including at size 1.
            alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Scale size/3 draws the 96-pixel sprite at 96 pixels for size 3 and 32 pixels for
            // size 1.
            spriteBatch.Draw(sprite, center, null, color, rotation, spriteSize / 2, size / 3f, SpriteEffects.None, 0);
        }

    }
}
