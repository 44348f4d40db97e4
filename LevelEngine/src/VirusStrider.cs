/*
 * A virus-material, non-vaccuumable enemy that patrols within patrolDist (768) of the x it had on
 * its first update. It stops to fire spreads of lasers when a player is within range (800). Each
 * Update runs the base update, resolves walls, moves, and turns at ledges or obstacles, then runs
 * its Moving or Attacking state. Attacking fires a mirrored pair of bullets at attackTimer 30, 35,
 * 40, 45 and 50 around an angle aimed at the closest player. Every 75/freezeCoeff frames it either
 * re-aims or goes back to patrolling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LevelEngine
{
    public class VirusStrider : Enemy
    {
        private AIState State;
        private FrameAnimation animWalking = new FrameAnimation(5, 192, 192, 192, 0);
        private FrameAnimation animStanding = new FrameAnimation(1, 192, 192, 0, 0);
        /// <summary>
        /// Half-width of the patrol band around initialPositionX.
        /// </summary>
        private int patrolDist = 768;
        private int range = 800;
        private float pointAngle;
        private int attackTimer;
        /// <summary>
        /// Pairs left in the current volley. It sets the spread offset (shotsLeft - 3) * 5.
        /// </summary>
        private int shotsLeft = 5;
        private float initialPositionX;

        public VirusStrider(Texture2D spriteSheet, Texture2D laserSprite, int X, int Y) 
        {
            sprite = spriteSheet;
            position.X = X;
            position.Y = Y;
            HP = 150;
            gravity = 0.5f;
            acceleration = 0.25f;
            initMaxSpeed = maxSpeed = 3.5f;
            ordnanceTextures.Add(laserSprite);
            // Overwritten on the first Update, so a position set after construction becomes the
            // patrol center.
            initialPositionX = position.X;
            damage = 3;
            rect.Width = 133;
            rect.Height = 188;
            spriteOffset.X = -29;
            spriteOffset.Y = -4;
            material = Enemy.mat.virus;
            vaccuumable = false;
            animStanding.playAnimation = false;
            currentAnim = animWalking;
            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            if(!playerPositionChecked)
            {
                rightFacing = PlayerIsRight(ClosestPlayer(playerList));
                playerPositionChecked = true;
                initialPositionX = position.X;
            }


            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            position += velocity;
            if (!vaccuumed)
                velocity.Y += gravity;
            rectUpdate();

            // If there is no ground at leading foot, turn around
            if ((!collisionAtPoint[2] && !collisionAtPoint[0] && onGround) || collisionAtPoint[1])
            {
                rightFacing = !rightFacing;
            }

            switch (State)
            {
                case AIState.Moving:
                    // Animates faster the faster it moves
                    // Oscillates between min and max
                    if (position.X < initialPositionX - patrolDist)
                        rightFacing = true;
                    else if (position.X > initialPositionX + patrolDist)
                        rightFacing = false;
                    // At the 3.5 speed cap this gives 7 frames per second.
                    currentAnim.FramesPerSecond = (int)Math.Abs(velocity.X * 2);

                    // When a player is within range, stop moving and attack them
                    if (PlayerWithinRange(range, playerList))
                    {
                        State = AIState.Attacking;
                        currentAnim = animStanding;
                        // closestPlayer is stored here because the Attacking branch aims at it at
                        // attackTimer 30.
                        closestPlayer = ClosestPlayer(playerList);
                        rightFacing = PlayerIsRight(closestPlayer);
                        SlowToStop();
                    }
                    else
                    {                    
                        MovementGround();
                    }
                    break;


                case AIState.Attacking:
                    SlowToStop();
                    attackTimer++;
                    // Shoot two bullets at once, each time changes the angle by 5 degrees in opposite 
                    // directions and fires bullets, change that with the variable given by shotsLeft
                    switch (attackTimer)
                    {
                        case 30:
                            // Aims once per volley. The +64 measures from the muzzle at Center.Y -
                            // 64 to the player's center.
                            pointAngle = MathHelper.ToDegrees((float)Math.Atan2((closestPlayer.Center.Y - Center.Y + 64), closestPlayer.Center.X - Center.X));
                            goto case 35;
                        case 35:
                        case 40:
                        case 45:
                        case 50:
                            // shotsLeft 5 to 1 gives offsets +10, +5, 0, -5, -10 for this bullet
                            // and the mirror -10, -5, 0, +5, +10 for the second. The pair closes
                            // in, coincides at 40, then crosses.
                            bullet newBullet = new bullet(ordnanceTextures[0], Center.X, Center.Y - 64, pointAngle + (shotsLeft - 3) * 5, 23, damage, 0, 0, 6);
                            // Each bullet starts 1.5 times its velocity ahead of the muzzle.
                            newBullet.center += newBullet.velocity * 1.5f;
                            newBullet.centerOffset.Y = 6;
                            newBullet.centerOffset.X = 60;
                            newBullet.origin = Ordnance.Origin.enemy;
                            ordnanceList.Add(newBullet);
                            newBullet = new bullet(ordnanceTextures[0], Center.X, Center.Y - 64, pointAngle + (3 - shotsLeft) * 5, 23, damage, 0, 0, 6);
                            newBullet.center += newBullet.velocity * 1.5f;
                            newBullet.centerOffset.Y = 6;
                            newBullet.centerOffset.X = 60;
                            newBullet.origin = Ordnance.Origin.enemy;
                            ordnanceList.Add(newBullet);
                            shotsLeft--;
                            fired = true;
                            break;
                    }
                    // Every 75 frames, all the timers reset, if a player is still within attack range,
                    // they will match the direction of the enemy to the closest one.  If a player is
                    // not within range, the enemy will return to normal movement
                    if (attackTimer >= 75 / freezeCoeff)
                    {
                        shotsLeft = 5;
                        attackTimer = 0;
                        if (PlayerWithinRange(range, playerList))
                        {
                            closestPlayer = ClosestPlayer(playerList);
                            rightFacing = PlayerIsRight(closestPlayer);
                        }
                        else
                        {
                            State = AIState.Moving;
                            currentAnim = animWalking;
                            // The walk animation restarts from its first frame.
                            currentAnim.CurrentFrame = 0;
                        }
                    }
                    break;
            }
            // Advances the current animation after any switch above.
            currentAnim.Update(gameTime);
        }

        private enum AIState
        {
            Moving,
            Attacking
        }

    }



}
