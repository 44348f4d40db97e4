/*
 * A test enemy that patrols platforms and shoots at the closest player. Update computes its own
 * foot probes against walls and other enemies, resolves walls, moves, and turns at ledges or
 * obstacles. Two timers count down; at zero, each draws a new random action value and a new wait
 * of 60 to 119 frames. Shoot fires a slightly scattered bullet whenever refire has built up to
 * maxRefireRate.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LevelEngine
{
    public class TestEnemy : Enemy
    {
        private Player target;
        private float refire;
        /// <summary>
        /// refire grows by freezeCoeff per Shoot call. At freezeCoeff 1 a shot leaves every 6
        /// calls: five calls build refire to 5, and the sixth fires.
        /// </summary>
        private int maxRefireRate = 5;
        private float pointAngle;

        public TestEnemy(Texture2D texture, float X, float Y, int HP, Texture2D bulletTexture)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            this.HP = HP;
            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 5.0f;
            ordnanceTextures.Add(bulletTexture);
            rect.Width = 64;
            rect.Height = 128;

            // Slot 0 drives walking and slot 1 drives shooting. Timers start at a random 0 to 59,
            // so enemies built together start out of step.
            for (int i = 0; i < 2; i++)
            {
                action.Add(0);
                timer.Add(random.Next(60));
            }
            Constructor();
        }

        private void Shoot(Texture2D texture, List<Ordnance> ordnanceList, List<Player> playerList)
        {
            if (refire >= maxRefireRate && playerList.Count > 0)
            {
                // Takes the first player whose distance equals the minimum distance. Min is
                // recomputed for each candidate.
                target = playerList.First(item => Vector2.Distance(item.Center, Center) == playerList.Min(item2 => Vector2.Distance(item2.Center, Center)));
                // Angle in degrees from this enemy's center to the target's. The bullet then adds
                // a random spread of -3 to +2 degrees.
                pointAngle = (float)((Math.Atan2(target.Center.Y - Center.Y, target.Center.X - Center.X) * 180) / Math.PI);
                bullet newBullet = new bullet(texture, Center.X, Center.Y, pointAngle - 3 + random.Next(6), 24, 1, 0, 0, 8);
                newBullet.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(newBullet);
                refire = 0;
            }
            else refire += freezeCoeff;
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            // Clears the ground and probe flags before recomputing them. Point 0 is the ground
            // just beyond the leading foot and point 1 is 3 units above it. Flag 2 marks that the
            // body overlaps a jump-through platform or a slant.
            onGround = false;
            collisionAtPoint[0] = false;
            collisionAtPoint[1] = false;
            collisionAtPoint[2] = false;

            // Checks collisions with foot and leading foot
            collidePoints[0].Y = 
                    collidePoints[1].Y = (int)(position.Y + rect.Height + 1);
            collidePoints[1].Y -= 3;
            // The probe sits past the leading edge by the braking distance v²/(2a). For example,
            // velocity.X 5 with acceleration 0.75 puts it about 16.7 units beyond the next step's
            // edge.
            collidePoints[0].X = collidePoints[1].X =
                    (rightFacing) ? 
                    (int)(position.X + velocity.X + rect.Width + Math.Abs(velocity.X * velocity.X / acceleration / 2) + 1) : 
                    (int)(position.X + velocity.X - Math.Abs(velocity.X * velocity.X / acceleration / 2) - 1);
            for (int i = 0; i < wallList.Count; i++)
            {
                if (wallList[i].GetType() == typeof(WallStandard) ||
                        wallList[i].GetType() == typeof(WallPickup))
                {
                    if (wallList[i].rect.Contains(collidePoints[0]))
                        collisionAtPoint[0] = true;
                    if (wallList[i].rect.Contains(collidePoints[1]))
                        collisionAtPoint[1] = true;
                    if (wallList[i].jumpThrough && !wallList[i].shootThrough &&
                            wallList[i].rect.Intersects(rect))
                        collisionAtPoint[2] = true;
                }
                else if (wallList[i].GetType() == typeof(WallSlant))
                {
                    if (wallList[i].rect.Contains(collidePoints[0]))
                        collisionAtPoint[0] = true;
                    if (wallList[i].rect.Intersects(rect))
                        collisionAtPoint[2] = true;
                }
            }
            // Another enemy's horizRect covering point 1 counts as an obstacle, which makes this
            // enemy turn around.
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (!enemyList[i].Equals(this) && enemyList[i].horizRect.Contains(collidePoints[1]))
                    collisionAtPoint[1] = true;
            }

            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            position += velocity;
            if (!vaccuumed)
                velocity.Y += gravity;
            rectUpdate();

            // If there is no ground at leading foot, turn around
            if (!collisionAtPoint[2])
            {
                // When not over a jump-through or slant, the enemy turns if blocked at point 1, or
                // if it stands on ground with nothing under point 0. Here && binds before ||.
                if (collisionAtPoint[1] || !collisionAtPoint[0] && onGround)
                {
                    rightFacing = !rightFacing;
                }
            }

            // Updating the timers
            for (int i = 0; i < 2; i++)
            {
                // At zero, the slot draws a new action in [0, 1) and a new wait of 60 to 119
                // frames.
                if (timer[i] <= 0)
                {
                    action[i] = random.NextDouble();
                    timer[i] = 60f + random.Next(60);
                }
                else timer[i]--;
            }

            if (action[0] <= 1 && !vaccuumed)
            {
                MovementGround();
            }
            else SlowToStop();

            if (action[1] <= 1 && !vaccuumed)
            {
                Shoot(ordnanceTextures[0], ordnanceList, playerList);   
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the whole texture stretched into rect, with no animation or sprite offset.
            spriteBatch.Draw(sprite, rect, null, color);
        }
    }
}
