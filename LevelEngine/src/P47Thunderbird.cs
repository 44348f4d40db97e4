/*
 * Flies an aircraft enemy across the screen once, firing at the nearest player. It starts just off
 * the left or right edge at a random height and is removed after it passes the opposite edge. Each
 * update places it on the first call, runs the base Enemy logic, moves it, steers it through the
 * ground movement routine and shoots on a refire counter.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class P47Thunderbird : Enemy
    {
        private float refire, pointAngle;
        Player target;
        FrameAnimation flying;
        public int maxRefireRate = 10;
        public P47Thunderbird(Texture2D texture, Texture2D bulletTexture)
        {
            acceleration = 10;
            initMaxSpeed = maxSpeed = 10;
            rect.Width = 302; rect.Height = 58; spriteOffset.X = -9; spriteOffset.Y = -45;
            damage = 1;
            sprite = texture;
            // Update repeats this placement on its first call, using the position the plane has by
            // then.
            if (position.X < Engine.ScreenRect.Center.X)
            {
                position.X = Engine.ScreenRect.Left - rect.Width;
                rightFacing = true;
            }
            else
            {
                position.X = Engine.ScreenRect.Right;
                rightFacing = false;
            }
            // Random.Next excludes its upper bound, so the plane starts 128 to 223 pixels below
            // the screen top.
            position.Y = Engine.ScreenRect.Top + random.Next(128, 224);
            ordnanceTextures.Add(bulletTexture);
            material = mat.mechanical;
            flying = new FrameAnimation(4, 320, 128, 0, 0);
            flying.FramesPerSecond = 12;
            currentAnim = flying;
            Constructor();
        }

        //Unlike the P38, the Thunderbird aims its shots at the closest player.
        void Shoot(Texture2D texture, List<Ordnance> ordnanceList, List<Player> playerList)
        {
            if (refire >= maxRefireRate && playerList.Count > 0)
            {
                target = ClosestPlayer(playerList);
                // The angle points straight from the plane's centre to the target's centre and is
                // converted to degrees for the bullet.
                pointAngle = MathHelper.ToDegrees((float)Math.Atan2(target.Center.Y - Center.Y, target.Center.X - Center.X));
                // Bullet speed is 13, 14 or 15.
                bullet x = new bullet(texture, Center.X, Center.Y, pointAngle, random.Next(13, 16), damage, 0, 0, 8);
                x.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(x);
                refire = 0;
                fired = true;
            }
            else
            {
                // With maxRefireRate 10 and freezeCoeff 1 it fires every 11 updates; with no
                // players the counter keeps growing, and a shot comes on the first update a player
                // exists.
                refire += freezeCoeff;
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            closestPlayer = ClosestPlayer(playerList);
            if (!playerPositionChecked)
            {
                if (position.X < Engine.ScreenRect.Center.X)
                {
                    position.X = Engine.ScreenRect.Left - rect.Width;
                    rightFacing = true;
                }
                else
                {
                    position.X = Engine.ScreenRect.Right;
                    rightFacing = false;
                }
                position.Y = Engine.ScreenRect.Top + random.Next(128, 224);
                playerPositionChecked = true;
            }
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            position += velocity;
            rectUpdate();
            // No gravity or wall collision is applied, so the plane keeps its height.
            MovementGround();
            Shoot(ordnanceTextures[0], ordnanceList, playerList);
            // Removal waits until the whole plane has passed the far edge: its left side beyond
            // the right edge, or its right side beyond the left edge.
            if (rightFacing && position.X > Engine.ScreenRect.Right || !rightFacing && position.X < Engine.ScreenRect.Left - rect.Width)
            {
                alive = false;
            }
            currentAnim.Update(gameTime);
        }
    }
}
