/*
 * A hovering virus that patrols up to 512 pixels either side of its first-update X until a player
 * is sighted, then chases. Within range it stops, switches to the attack frames and sprays Flame
 * ordnance. Altitude is held as in the flying virus: a one-pixel downward scan for the nearest
 * wall sets vertical velocity toward a target that flips between 128 and 204. Flames come in
 * bursts; the first burst has 15 shots, and each later one has 10 after a reload.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class VirusWasp : Enemy
    {
        FrameAnimation animMove = new FrameAnimation(2, 192, 142, 0, 0);
        FrameAnimation animAttack = new FrameAnimation(2, 192, 142, 0, 142);

        float prefAltDiff;
        bool targetInRange;
        float initPosX;


        float preferredAltitude = 128;
        float altitude = 96;
        /// <summary>
        /// Fixed from Engine.difficulty at construction; later difficulty changes do not affect it.
        /// </summary>
        float range = 400 + Engine.difficulty * 64;
        float patrolDistance = 512f;

        int reloadTime;
        int shotsLeft = 15;
        bool fire = true;

        public VirusWasp(Texture2D texture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            HP = 20;

            damage = 3;
            rect.Width = 64;
            rect.Height = 98;


            spriteOffset.X = -64;
            spriteOffset.Y = -50;
            material = mat.virus;


            initMaxSpeed = maxSpeed = 6;
            acceleration = 0.6f;

            animMove.FramesPerSecond = 60;
            animAttack.FramesPerSecond = 60;

            currentAnim = animMove;

            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);


            closestPlayer = ClosestPlayer(playerList);

            if (!playerPositionChecked)
            {
                // The patrol centre is captured on the first update rather than in the
                // constructor.
                initPosX = position.X;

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

            WallCollideVert(wallList);
            WallCollideHoriz(wallList);

            if (PlayerWithinRange(640 + 64 + Engine.difficulty * 128, playerList))
            {
                playerSighted = true;
            }


            targetInRange = PlayerWithinRange(range, playerList);

            Rectangle tempRect = rect;
            tempRect.Inflate(-1, -1);
            // Same scan as the flying virus: -1 plus one per step, stopping on a wall hit or after
            // reaching 225.
            altitude = -1;


            bool hitWall = false;

            do
            {
                tempRect.Y += 1;
                altitude++;

                for (int j = 0; j < wallList.Count; j++)
                {
                    if (tempRect.Intersects(wallList[j].rect))
                    {
                        hitWall = true;
                        break;
                    }
                }


            } while (!hitWall && altitude <= 224);


            if (!vaccuumed)
            {
                // Error divided by 20 and scaled by freezeCoeff, clamped to ±10, then nudged 0.2
                // away from zero.
                velocity.Y = MathHelper.Clamp(((altitude - preferredAltitude) / 20)* freezeCoeff, -10, 10);
                velocity.Y += (velocity.Y > 0 ? 0.2f : -0.2f);
            }

            // Bobs between 204 and 128, both offset by prefAltDiff.
            if (altitude <= preferredAltitude)
            {
                preferredAltitude = 204 + prefAltDiff;
            }
            else if (altitude >= preferredAltitude)
            {
                preferredAltitude = 128 + prefAltDiff;
            }

            position += velocity;

            rectUpdate();
            

            if (reloadTime > 0)
            {
                reloadTime--;
                // After the first 15-shot burst, each reload refills only 10 shots.
                if (reloadTime == 0)
                {
                    shotsLeft = 10;
                }
            }

            if (playerSighted)
            {
                // A third of the height gap, clamped to [-32, 16], without the flying virus's +15.
                prefAltDiff = MathHelper.Clamp(((Center.Y + preferredAltitude - closestPlayer.Center.Y) / 3), -(64/2), 16);

                if (!targetInRange)
                {
                    { rightFacing = PlayerIsRight(closestPlayer); MovementGround(); }

                    currentAnim = animMove;
                    spriteOffset.Y = -50;
                }
                else
                {
                   SlowToStop();

                    currentAnim = animAttack;
                    spriteOffset.Y = -45;

                    if (shotsLeft > 0)
                    {
                        // fire toggles each update, so flames leave every other update while shots
                        // remain.
                        if (fire && reloadTime % 2 == 0)
                        {
                            // The muzzle is 48 pixels forward and 37 down. The angle is taken from
                            // the player toward the muzzle and turned 180 degrees to aim at the
                            // player, with ±10 degrees of jitter. The remaining arguments are
                            // randomised: 20–24, 17–19, and a value just under 0.1975 down to
                            // about -0.47.
                            Flame newFlame = new Flame(Center.X + (rightFacing ? 48 : -48), Center.Y + (37), (float)(MathHelper.ToDegrees((float)Math.Atan2(Center.Y - closestPlayer.Center.Y + 37,
                                Center.X - closestPlayer.Center.X + (rightFacing ? 48 : -48))) + ((random.NextDouble() * 20) - 10)) + 180,
                                random.Next(20, 25), damage, random.Next(17, 20), (float)(-(random.NextDouble() / 1.5) + 0.19750000536441803));
                            ordnanceList.Add(newFlame);
                           
                            fired = true;
                            fire = false;

                            shotsLeft--;
                            if (shotsLeft == 0)
                            {
                                // An empty burst starts a reload of 45/freezeCoeff updates, e.g.
                                // 45 at a coefficient of 1.
                                reloadTime = (int)(45 / freezeCoeff);
                            }
                        }
                        else
                        {
                            fire = true;
                        }
                    }
                }
            }
            else
            {
                MovementGround();
                currentAnim = animMove;
                spriteOffset.Y = -50;
                // Unsighted, it turns around at 512 pixels either side of initPosX.
                if (position.X <= initPosX - patrolDistance)
                {
                    rightFacing = true;
                }
                else if (position.X >= initPosX + patrolDistance)
                {
                    rightFacing = false;
                }
            }

            currentAnim.Update(gameTime);


        }
    }
}
