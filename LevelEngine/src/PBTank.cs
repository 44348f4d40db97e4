/*
 * Runs a ground tank enemy that waits until a player comes within 685 pixels, then locks onto the
 * nearest one. It turns its aim angle toward that player and fires once the aim is within two
 * degrees and the cooldown is spent. Update handles collision and movement first, then sets the
 * range flag, then calls Aim and Shoot. Aim chooses between driving toward the target and braking,
 * using ground probes that Update places ahead of the tank at its current braking distance.
 */
using System;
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
    public class PBTank : Enemy
    {
        /// <summary>
        /// Aim sets this once, when a player first comes into range; this class never clears it, so
        /// the tank keeps tracking that player after it leaves range.
        /// </summary>
        Player target;
        /// <summary>
        /// Update counts this down and Shoot resets it to 120, so the first shot can come after 60
        /// updates and later shots at most every 120.
        /// </summary>
        int refire = 60;
        bool targetInRange = false;
        public float angle = 180;
        bool aimed = false;

        public PBTank(Texture2D sprite, Texture2D bullet, Vector2 position, int hp)
        {
            this.sprite = sprite;
            ordnanceTextures.Add(bullet);
            this.position = position;
            this.HP = hp;
            gravity = 0.5f;
            acceleration = 0.25f;
            maxSpeed = 2;
            rightFacing = false;
            angle = 180;
            rect.Width = 160;
            rect.Height = 96;
            for (int i = 0; i < 2; i++)
            {
                action.Add(0);
                timer.Add(random.Next(90));
            }
            Constructor();
        }

        void Shoot(List<Ordnance> ordnanceListEnemy)
        {
            bullet b = new bullet(ordnanceTextures[0], Center.X, Center.Y, angle, 10f, 20, 0, 0, 16);
            b.centerOffset = Vector2.One * 16;
            ordnanceListEnemy.Add(b);
            refire = 120;
        }

        void Aim(List<Player> playerList)
        {
            if (target == null && targetInRange)
            {
                float minDist = Single.MaxValue;

                foreach (Player player in playerList)
                {
                    if (Vector2.Distance(Center, player.Center) < minDist)
                    {
                        minDist = Vector2.Distance(Center, player.Center);
                        this.target = player;
                    }
                }
            }

            if (target != null)
            {
                angle = TurnToFace(Center, target.Center, angle, 0.0175f);
                float pointAngle = MathHelper.ToDegrees((float)Math.Atan2(Center.Y - target.Center.Y, Center.X - target.Center.X));
                
                // pointAngle points from the target back to the tank, so aiming at the target
                // means angle equals pointAngle plus or minus 180, which is why both bands are
                // tested. Example: a target straight to the left gives pointAngle 0, so any angle
                // from 178 to 182 counts as aimed.
                if ((angle >= pointAngle - 182 && angle <= pointAngle - 178) || (angle <= pointAngle + 182 && angle >= pointAngle + 178))
                {
                    aimed = true;
                }
                else
                {
                    aimed = false;
                }

                if (target.Center.X > Center.X)
                {

                    rightFacing = true;
                }
                else
                {
                    rightFacing = false;
                }

                // The tank drives only while out of range, with floor at the lower probe and no
                // wall at the upper one, so it stops before ledges and steps.
                if (!targetInRange && !collisionAtPoint[1] && collisionAtPoint[0] && onGround)
                {
                    MovementGround();
                }
                else
                {
                    SlowToStop();
                }
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceListEnemy, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            Point[] groundCheckPoints = new Point[2];
            onGround = false;

            rectUpdate();

            for (int i = 0; i < 2; i++)
            {
                collisionAtPoint[i] = false;
            }
            // This is the braking distance v²/(2a): a velocity.X of 2 with acceleration 0.25 gives
            // 4 / 0.5 = 8 pixels.
            int distToStop = Math.Abs((int)((velocity.X * velocity.X) / (acceleration * 2)));
            Point pos = new Point((int)(position.X + velocity.X), (int)(position.Y + rect.Height + 1));
            groundCheckPoints[0].Y = pos.Y;
            groundCheckPoints[1].Y = pos.Y - 2;
            if (rightFacing)
            {
                // The probes sit one pixel beyond the leading edge plus the braking distance:
                // position.X 1000 with velocity 2 gives 1002 + 160 + 8 + 1 = 1171.
                groundCheckPoints[0].X += pos.X + rect.Width + distToStop + 1;
                groundCheckPoints[1].X += pos.X + rect.Width + distToStop + 1;
            }
            else
            {
                groundCheckPoints[0].X = pos.X - distToStop - 1;
                groundCheckPoints[1].X = pos.X - distToStop - 1;
            }

            WallSlantCollisions(wallList);

            WallCollideVert(wallList);
            WallCollideHoriz(wallList);

            //Update array that tracks collisions at check points
            foreach (WallStandard wall in wallList.OfType<WallStandard>())
            {
                for (int i = 0; i < 2; i++)
                {
                    // Only WallStandard blocks can set the probes.
                    if (wall.rect.Contains(groundCheckPoints[i]))
                    {
                        collisionAtPoint[i] = true;
                    }
                }
            }

            position += velocity;
            if (!vaccuumed)
            {
                velocity.Y += gravity;
            }

            rectUpdate();

            if (refire > 0)
            {

                refire--;
            }

            // Once in range, the tank brakes and fires from where it stands.
            if (playerList.Any(item => Vector2.Distance(Center, item.Center) <= 685))
            {
                targetInRange = true;
                SlowToStop();
            }
            else
            {

                targetInRange = false;
            }

            Aim(playerList);
            if (aimed && refire == 0 && targetInRange)
            {
                Shoot(ordnanceListEnemy);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite, position, null, color, 0, Vector2.Zero, 1, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0f);
        }
    }
}
