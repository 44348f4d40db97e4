/*
 * Enemy that appears at a screen edge, moves horizontally, and dives straight down once its centre
 * is over the nearest player. It is removed as soon as it lands. Update places it on the first
 * call, then runs the base update, the dive check, vertical wall collision only, movement and
 * animation. No gravity is applied here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace LevelEngine
{
    public class Zero : Enemy
    {
        FrameAnimation animFlying;
        FrameAnimation animDiveBombing;
        public Zero(Texture2D texture, float X, float Y, int HP)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            this.HP = HP;


            gravity = 0.5f;
            acceleration = 0.25f;
            initMaxSpeed = maxSpeed = 2f;
            rect.Width = 256;
            rect.Height = 128;

            animFlying = new FrameAnimation(4, 256, 128, 0, 0);
            animFlying.FramesPerSecond = 8;
            animDiveBombing = new FrameAnimation(4, 256, 128, 0, 0);
            animDiveBombing.FramesPerSecond = 8;

            // Adds two action entries set to 0 and two timers with random starts of 0 to 59;
            // Update here reads neither.
            for (int i = 0; i < 2; i++)
            {
                action.Add(0);
                timer.Add(random.Next(60));
            }



            currentAnim = animFlying;

            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            closestPlayer = ClosestPlayer(playerList);

            if (!playerPositionChecked)
            {
                // First Update only: its height is 128 to 223 below the screen top. It sits fully
                // left of the screen when in the left half, and at the right edge otherwise.
                position.Y = Engine.ScreenRect.Top + random.Next(128, 224);
                if (position.X < Engine.ScreenRect.Center.X)
                {
                    position.X = Engine.ScreenRect.Left - rect.Width;
                }
                else
                {
                    position.X = Engine.ScreenRect.Right;
                }


                if (PlayerIsRight(closestPlayer))
                {
                    rightFacing = true;
                }
                else
                {
                    rightFacing = false;

                }

                playerPositionChecked = true;
            }


            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            // Dives when Center.X lies between the closest player's position.X and that plus the
            // player's width; a vaccuumed plane does not dive.
            if (Center.X >= closestPlayer.position.X && Center.X <= ClosestPlayer(playerList).position.X + closestPlayer.rect.Width && !vaccuumed)
            {
                velocity.X = 0;
                velocity.Y = 10;
                currentAnim = animDiveBombing;
            }

            WallCollideVert(wallList);
            position += velocity;
            rectUpdate();

            // Horizontal movement runs only while velocity.Y is exactly 0, so it stops once the
            // dive sets it to 10.
            if (velocity.Y == 0)
                MovementGround();

            // Landing ends it.
            if (onGround)
                alive = false;



            currentAnim.Update(gameTime);
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            // Mirrored when rightFacing is true, the reverse of Tank's convention.
            SpriteEffects effect;
            if (rightFacing)
                effect = SpriteEffects.FlipHorizontally;
            else
                effect = SpriteEffects.None;

            spriteBatch.Draw(sprite, position, currentAnim.CurrentRect, color, 0, Vector2.Zero, spriteScale, effect, 0);
        }
    }
}
