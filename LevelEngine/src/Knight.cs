/*
 * A ground enemy that walks, turns toward the closest player, sometimes sprints, and switches to a
 * timed melee swing when PlayerWithinRange reports a player within 128. Each Update runs the base
 * update and sets its facing on the first frame. It then resolves wall collisions, applies
 * velocity and gravity, and runs the Moving or Attacking branch of its state machine. timer[0]
 * counts frames spent facing away from the player before turning, and timer[1] counts frames into
 * the swing. charge, chargeTimer and chargeCooldown alternate 60 frames of doubled speed with a
 * 90-frame rest.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LevelEngine
{
    public class Knight : Enemy
    {
        private FrameAnimation animWalking;
        private FrameAnimation animAttacking;
        public State state;
        /// <summary>
        /// True during a sprint. It is set only in Moving, when the cooldown is zero and a player
        /// is within 512.
        /// </summary>
        private bool charge;
        /// <summary>
        /// Frames left in the current sprint, counted down from 60.
        /// </summary>
        private int chargeTimer;
        /// <summary>
        /// Frames to wait after a sprint before another can start. It counts down from 90, and only
        /// while not charging.
        /// </summary>
        private int chargeCooldown;

        public enum State
        {
            Moving,
            Attacking
        }


        public Knight(Texture2D texture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            gravity = 0.5f;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 5;
            damage = 20;
            rect.Width = 66;
            rect.Height = 108;
            spriteOffset.X = -32;
            spriteOffset.Y = -20;
            animWalking = new FrameAnimation(6, 128, 128, 0, 0);
            animWalking.FramesPerSecond = 10;
            // The attack strip has four 192-wide frames. With FramesPerSecond 0 here, its frames
            // are chosen by hand in the Attacking branch.
            animAttacking = new FrameAnimation(4, 192, 128, 0, 129);
            animAttacking.FramesPerSecond = 0;

            currentAnim = animWalking;
            // Update indexes both slots, so they must exist before it runs. timer[0] is the
            // turn-around delay and timer[1] is the attack frame counter.
            timer.Add(0);
            timer.Add(0);
            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            // On the first update only, faces the closest player.
            if (!playerPositionChecked)
            {
                if (PlayerIsRight(ClosestPlayer(playerList)))
                    rightFacing = true;
                else
                    rightFacing = false;
                playerPositionChecked = true;
            }
            // Collision points are refreshed before the wall checks that read them. Position moves
            // by velocity only after all wall checks have run.
            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            position += velocity;
            if (!vaccuumed)
                velocity.Y += gravity;
            rectUpdate();

            switch(state)
            {
                case State.Moving:
                    closestPlayer = ClosestPlayer(playerList);
                    // The player is behind. The knight brakes and waits until timer[0] reaches 30
                    // before turning, so a player crossing over does not flip it at once.
                    if ((rightFacing && !PlayerIsRight(closestPlayer)) || (!rightFacing && PlayerIsRight(closestPlayer)))
                    {
                        if (timer[0] < 30)
                        {
                            timer[0]++;
                        }
                        else rightFacing = PlayerIsRight(closestPlayer);
                        SlowToStop();
                    }
                    else
                    {
                        // Facing the player resets the turn delay.
                        timer[0] = 0;
                        // Only tries to move when it's on ground and there's ground in front
                        if ((onGround && collisionAtPoint[0]) || collisionAtPoint[2])
                        {
                            MovementGround();
                        }
                        else SlowToStop();
                    }

                    if (!charge)
                    {
                        acceleration = 0.5f;
                        // freezeCoeff scales the speed cap. For example, with initMaxSpeed 5 and
                        // freezeCoeff 1, the normal cap is 5 and the charge cap is 10.
                        maxSpeed = initMaxSpeed * freezeCoeff;
                        if (chargeCooldown == 0 && PlayerWithinRange(512, playerList))
                        {
                            charge = true;
                            chargeTimer = 60;
                        }
                        else if (chargeCooldown > 0) chargeCooldown--;
                    }
                    else
                    {
                        acceleration = 1;
                        maxSpeed = initMaxSpeed * 2 * freezeCoeff;
                        chargeTimer--;
                        // After 60 frames the sprint ends and the 90-frame cooldown starts.
                        if (chargeTimer == 0)
                        {
                            charge = false;
                            chargeCooldown = 90;
                        }
                    }

                    // The walk animation rate follows speed: at velocity.X 5 it plays 10 frames
                    // per second, and at 0 it stops.
                    currentAnim.FramesPerSecond = (int)(Math.Abs(velocity.X) * 2);
                    // Transition into melee attacking state
                    if (!vaccuumed && PlayerWithinRange(128, playerList))
                    {
                        // The wider attack frames use offset -64, which is put back to -32 on
                        // returning to Moving. Zeroing timer[1] starts the swing from its first
                        // keyframe.
                        currentAnim = animAttacking;
                        state = State.Attacking;
                        spriteOffset.X = -64;
                        timer[1] = 0;
                    }
                    break;

                case State.Attacking:
                    SlowToStop();
                    timer[1]++;
                    // Keyframes are matched against timer[1] scaled by freezeCoeff and truncated.
                    // With freezeCoeff 0.5, case 20 is reached at timer[1] 40, so the swing plays
                    // at half speed.
                    switch ((int)(timer[1] * freezeCoeff))
                    {
                        case 1:
                            animAttacking.CurrentFrame = 0;
                            break;
                        case 5:
                            animAttacking.CurrentFrame = 1;
                            break;
                        case 12:
                            animAttacking.CurrentFrame = 2;
                            break;
                        case 20:
                            animAttacking.CurrentFrame = 3;
                            // Frame 3 creates the melee hit carrying the knight's damage, with
                            // lifeLeft 20, and marks fired.
                            melee = new EnemyMelee(this, damage);
                            melee.lifeLeft = 20;
                            fired = true;
                            break;
                        case 40:
                            // At 40, the swing either repeats from timer[1] 0, re-facing the
                            // closest player, or hands back to Moving if no player is within 128.
                            if (PlayerWithinRange(128, playerList))
                            {
                                timer[1] = 0;
                                closestPlayer = ClosestPlayer(playerList);
                                rightFacing = PlayerIsRight(closestPlayer);
                            }
                            else
                            {
                                state = State.Moving;
                                currentAnim = animWalking;
                                spriteOffset.X = -32;
                            }
                            break;
                        default:
                            break;
                    }
                    // melee stays set once created, so it is updated on every later Attacking
                    // frame, including on following swings.
                    if (melee != null)
                        melee.Update(playerList);
                    break;
            }


            // Advances whichever animation is current after any switch above.
            currentAnim.Update(gameTime);
        }

    }
}
