/*
 * Runs a flying enemy that, on its first update, jumps to just off the screen edge nearer its
 * spawn point. It then flies straight across, firing forward in bursts until it passes the far
 * edge and marks itself dead. A shot needs refire to reach maxRefireRate, and shotCount caps each
 * burst at maxShotCount until 60 non-firing updates reset it. Update advances that idle count
 * before Shoot runs.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class Pelican : Enemy
    {
        float refire;
        FrameAnimation flying = new FrameAnimation(2, 128, 64, 0, 0);
        float pointAngle;
        Player target;
        int shotCount;
        public int maxRefireRate = 35;
        int maxShotCount = 8;
        int idleTimer;
        bool idleTimerStarted;

        public Pelican(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            damage = 10;
            gravity = 0;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 5;
            ordnanceTextures.Add(bulletTexture);
            rect.Width = 128;
            rect.Height = 64;

            for (int i = 0; i < 2; i++)
            {
                action.Add(0);
                timer.Add(random.Next(60));
            }

            flying.FramesPerSecond = 8;
            currentAnim = flying;
            Constructor();
        }

        void Shoot(Texture2D texture, List<Ordnance> ordnanceList, List<Player> playerList)
        {
            if (refire >= maxRefireRate && playerList.Count > 0 && shotCount < maxShotCount)
            {
                idleTimerStarted = false;
                idleTimer = 0;

                target = playerList.First(item => Vector2.Distance(item.Center, Center) == playerList.Min(item2 => Vector2.Distance(item2.Center, Center)));

                // Shots go straight ahead: 0 degrees when facing right, -180 when facing left.
                pointAngle = (rightFacing) ? 0 : -180;

                // random.Next(6) adds 0 to 5, so the angle varies from 3 degrees below to 2
                // degrees above the forward direction.
                bullet b = new bullet(texture, Center.X, Center.Y + 8, pointAngle - 3 + random.Next(6), 2, damage, 0, 1f, Engine.CELL_WIDTH / 4);
                b.centerOffset.X = 40;
                b.centerOffset.Y = 22;
                b.explodeImpact = true;
                b.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(b);
                refire = 0;
                fired = true;

                shotCount++;
            }
            else
            {
                idleTimerStarted = true;
                refire += freezeCoeff;
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            closestPlayer = ClosestPlayer(playerList);

            if (!playerPositionChecked)
            {
                // The entry side follows the spawn X: left of center starts fully off the left
                // edge facing right; otherwise it starts at the right edge facing left.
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
            MovementGround();

            if (idleTimerStarted)
            {
                idleTimer++;
            }

            // Every non-firing update counts here, cooldown included. If refire grows by 1 per
            // update, shots come 35 updates apart, so the count never reaches 60 mid-burst. After
            // the eighth shot it does reach 60, and because refire kept growing meanwhile, Shoot
            // below fires again in that same update.
            if (idleTimer >= 60)
            {
                shotCount = 0;
                idleTimer = 0;
                idleTimerStarted = false;
            }

            Shoot(ordnanceTextures[0], ordnanceList, playerList);

            currentAnim.Update(gameTime);

            // These exit tests mirror the entry positions, so the pelican is removed only after it
            // has fully crossed to the opposite side.
            if (rightFacing && position.X > Engine.ScreenRect.Right)
            {
                alive = false;
                return;
            }
            else if (!rightFacing && position.X < Engine.ScreenRect.Left - rect.Width)
            {
                alive = false;
                return;
            }
        }
    }
}
