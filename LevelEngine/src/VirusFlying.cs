/*
 * A hovering virus that bobs above whatever wall lies beneath it, chases the closest player once
 * sighted and fires aimed bullets when within range. Each Update measures altitude by sliding a
 * shrunken copy of its rect down one pixel at a time until it meets a wall or passes 224. The gap
 * to preferredAltitude sets vertical velocity, and preferredAltitude flips between a high and a
 * low target to make it bob. Sighting latches and is not cleared here. Shoot relies on
 * closestPlayer, which Update sets before calling it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class VirusFlying : Enemy
    {
        FrameAnimation animMove = new FrameAnimation(2, 64, 100, 0, 0);

        /// <summary>
        /// refire counts down one per update; prefAltDiff shifts both bob targets toward the
        /// player's height.
        /// </summary>
        float refire, pointAngle, prefAltDiff;
        bool targetInRange;
        int maxRefireRate = 20;
        float preferredAltitude = 204;
        float altitude = 96;
        float range = 450;

        public VirusFlying(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            ordnanceTextures.Add(bulletTexture);
            position.X = X;
            position.Y = Y;
            damage = 3;
            rect.Width = 64;
            rect.Height = 98;
            material = mat.virus;




            initMaxSpeed = maxSpeed = 7f;
            acceleration = 0.75f;

            animMove.FramesPerSecond = 8;
            currentAnim = animMove;

            Constructor();
        }

        private void Shoot(List<Ordnance> ordnanceList, List<Player> playerList)
        {
            if (playerList.Count > 0)
            {
                // Aim angle in degrees from this centre to the closest player's centre.
                pointAngle = MathHelper.ToDegrees((float)Math.Atan2(closestPlayer.Center.Y - Center.Y, closestPlayer.Center.X - Center.X));

                // Adds spread of -3 to +3 degrees around the aim.
                bullet newBullet = new bullet(ordnanceTextures[0], Center.X, Center.Y, pointAngle - ((float)random.NextDouble() * 6f) + 3, 16, damage, 0, 0, 8);

                // Moves the spawn point four velocity steps forward.
                newBullet.center += newBullet.velocity * 4;
                newBullet.centerOffset.Y = 6;
                newBullet.centerOffset.X = 60;

                newBullet.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(newBullet);

                // A lower freezeCoeff lengthens the wait, e.g. 0.5 gives 40 updates instead of 20.
                refire = maxRefireRate / freezeCoeff;
                fired = true;
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            if (refire > 0) refire--;
            closestPlayer = ClosestPlayer(playerList);

            if (!playerPositionChecked)
            {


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


            // Sighting radius grows 128 per difficulty level; difficulty 1 gives 1024.
            if (PlayerWithinRange(896 + Engine.difficulty * 128, playerList))
            {
                playerSighted = true;
            }


            targetInRange = PlayerWithinRange(range, playerList);


            Rectangle tempRect = rect;
            tempRect.Inflate(-1, -1);
            // Starts at -1 so a wall found on the first one-pixel step reads as altitude 0. The
            // scan stops on a hit or after reaching 225.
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
                // Vertical speed is proportional to the error, clamped to ±10. Altitude 224
                // against target 204 gives 1.0, then 1.2 after the nudge; a zero error is nudged
                // upward to -0.2.
                velocity.Y = MathHelper.Clamp(((altitude - preferredAltitude) / 20) * freezeCoeff, -10, 10);
                velocity.Y += (velocity.Y > 0 ? 0.2f : -0.2f);
            }

            // At or below the target, aim high (204); otherwise aim low (96). Both are offset by
            // prefAltDiff.
            if (altitude <= preferredAltitude)
            {
                preferredAltitude = 204 + prefAltDiff;
            }
            else if (altitude >= preferredAltitude)
            {
                preferredAltitude = 96 + prefAltDiff;
            }

            position += velocity;


            rectUpdate();


            if (playerSighted)
            {
                //left right check
                rightFacing = PlayerIsRight(closestPlayer);

                // Offset is a third of the height gap plus 15, clamped to [-32, 24]. Centre Y 300,
                // target 204 and player Y 400 give 104/3 + 15 ≈ 49.7, clamped to 24.
                prefAltDiff = MathHelper.Clamp(((Center.Y + preferredAltitude - closestPlayer.Center.Y) / 3) + 15, -(64 / 2), 24);


                // Out of range it advances; in range it stops and fires whenever refire has run
                // out.
                if (!targetInRange)
                {
                    MovementGround();

                }
                else
                {
                    SlowToStop();
                    if (refire <= 0)
                    {
                        Shoot(ordnanceList, playerList);
                    }
                }
            }
            else
            {
                SlowToStop();
            }

            currentAnim.Update(gameTime);
        }


    }
}
