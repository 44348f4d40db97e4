/*
 * An orc enemy that walks toward the nearest player, stops and turns when that player is close or
 * behind it, hops up to players well above it, and drops through jump-through platforms to reach
 * players below. When PlayerWithinRange(128, playerList) holds it switches to a timed melee swing.
 * The constructor sets physics, hitbox size, three sprite-sheet animations and three counters in
 * the inherited timer list, then calls Constructor. Each Update runs the base update, wall
 * collisions and movement, then a two-state machine. In that machine timer[0] paces turning and
 * the jump wind-up, timer[1] drives the swing, and timer[2] counts down a fall-through period.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class Orc : Enemy
    {
        /// <summary>
        /// Moving covers walking, turning, jumping and dropping; Attacking covers the swing, which
        /// either restarts or hands control back to Moving.
        /// </summary>
        public enum State
        {
            Moving, Attacking
        }

        public State state;

        /// <summary>
        /// True during the crouch before a jump; while it is set, the Moving branch only counts
        /// timer[0] toward takeoff instead of seeking the player.
        /// </summary>
        private bool jumping;

        private FrameAnimation
            animWalking,
            animAttacking,
            animJumping;

        public Orc(
            Texture2D texture,
            float X,
            float Y)
        {
            sprite = texture;

            position.X = X;
            position.Y = Y;

            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 5;

            damage = 20;

            rect.Width = 78;
            rect.Height = 112;

            // Attack and jump frames are taller than walking frames, so their draw offsets use -39
            // on Y instead of -16; the attack frames are also wider, hence -48 on X.
            animWalking = new FrameAnimation(6, 128, 128, 0, 0);
            animAttacking = new FrameAnimation(3, 192, 128 + 23, 0, 169);
            // Attack frames are set by hand from timer[1] in Update, so automatic playback is
            // turned off.
            animAttacking.FramesPerSecond = 0;
            animJumping = new FrameAnimation(3, 128, 128 + 23, 0, 321);
            animJumping.FramesPerSecond = 4;

            currentAnim = animWalking;

            spriteOffset.X = -32;
            spriteOffset.Y = -16;

            // Index 0 paces turning and the jump wind-up, index 1 counts the attack swing, and
            // index 2 counts down the fall-through period. Update reads all three, so they must
            // exist before it first runs.
            timer.Add(0);
            timer.Add(0);
            timer.Add(0);

            Constructor();
        }

        public override void Update
            (List<Wall> wallList,
            List<Ordnance> ordnanceList,
            List<Enemy> enemyList,
            List<Player> playerList,
            GameTime gameTime)

        {
            base.Update(
                wallList,
                ordnanceList,
                enemyList,
                playerList,
                gameTime);

            // Collision points are refreshed before any wall test, so the slant and horizontal
            // checks use the position left by the base update.
            UpdateCollisionPoints(wallList);

            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);

            //when not being juggled
            if (timer[2] == 0)
                WallCollideVert(wallList);

            //update position
            position += velocity;

            //gravity update
            if (vaccuumed == false)
                velocity.Y += gravity;

            // The rectangles follow the moved position before the state logic tests ranges, ground
            // and vertRect.
            rectUpdate();

            //juggle timer update
            if (timer[2] > 0)
                timer[2] -= 1;

            switch (state)
            {
                case State.Moving:

                    if (onGround == true)
                    {
                        currentAnim = animWalking;
                        spriteOffset.X = -32;
                        spriteOffset.Y = -16;
                    }

                    // The closest player is recomputed every tick, so the target switches as
                    // players move.
                    closestPlayer = ClosestPlayer(playerList);

                    if (jumping == false)
                    {
                        // Stop when the player is within 96 pixels horizontally or on the side the
                        // orc is not facing; otherwise reset the turn delay and keep walking.
                        if (
                            PlayerWithinRangeHoriz(96, closestPlayer) ||
                            rightFacing == true && !PlayerIsRight(closestPlayer) ||
                            rightFacing == false && PlayerIsRight(closestPlayer))
                        {
                            // Turning waits 20 stopped updates, so a player who keeps crossing
                            // sides does not make the orc flip every tick.
                            if (timer[0] >= 20)
                            {
                                rightFacing = PlayerIsRight(closestPlayer);

                                // A player more than 130 pixels above the center starts a jump
                                // wind-up instead of only a turn; timer[0] is reused to count that
                                // wind-up.
                                if (
                                    onGround == true &&
                                    closestPlayer.Center.Y < Center.Y - 130)
                                {
                                    jumping = true;
                                    currentAnim = animJumping;
                                    currentAnim.CurrentFrame = 0;
                                    currentAnim.playAnimation = true;
                                    spriteOffset.X = -32;
                                    spriteOffset.Y = -39;
                                    timer[0] = 0;
                                }
                                else if (
                                    onGround == true &&
                                    vaccuumed == false &&
                                    closestPlayer.Center.Y > Center.Y + 96)
                                {
                                    // Only solid walls under vertRect count as ground here, so an
                                    // orc standing only on jump-through blocks drops toward a
                                    // player more than 96 pixels below.
                                    bool groundBelow = false;

                                    //outter wall loop
                                    for (int j = 0; j < wallList.Count; j++)
                                    {
                                        //make sure jumpthrough block is still solid
                                        if (wallList[j].jumpThrough == false)
                                        {
                                            if (vertRect.Intersects(wallList[j].rect))
                                            {
                                                groundBelow = true;
                                                break;
                                            }
                                        }
                                    }

                                    //fall through certain platforms when player below
                                    if (groundBelow == false)
                                    {
                                        currentAnim = animJumping;
                                        currentAnim.CurrentFrame = 2;
                                        spriteOffset.X = -32;
                                        spriteOffset.Y = -39;
                                        // For the next 10 updates WallCollideVert is skipped,
                                        // which lets the orc pass down through the platform.
                                        timer[2] = 10;
                                    }
                                }
                            }
                            else
                                timer[0] += 1;

                            // Whether it is turning or waiting, the orc brakes for as long as the
                            // player stays near or behind it.
                            SlowToStop();
                        }
                        else
                        {
                            // Leaving the stop condition resets the turn delay, so a later stop
                            // waits the full 20 updates again.
                            timer[0] = 0;
                            MovementGround();
                        }

                        // Playback speed follows horizontal speed: at the max speed of 5 the walk
                        // runs at 10 frames per second, and standing still gives 0.
                        currentAnim.FramesPerSecond = (int)(System.Math.Abs(velocity.X) * 2);

                        //start attacking sequence
                        if (vaccuumed == false &&
                            PlayerWithinRange(128, playerList) == true)
                        {
                            // timer[1] is zeroed so the swing sequence in Attacking starts from
                            // its first step.
                            currentAnim = animAttacking;
                            state = State.Attacking;
                            spriteOffset.X = -48;
                            spriteOffset.Y = -39;
                            timer[1] = 0;
                        }
                    }
                    else
                    {
                        currentAnim = animJumping;
                        spriteOffset.X = -32;
                        spriteOffset.Y = -39;
                        timer[0] += 1;

                        // After 31 wind-up updates the orc launches with an upward speed of 14,
                        // and its rect is refreshed to match the takeoff pose.
                        if (timer[0] > 30)
                        {
                            velocity.Y = -14;
                            jumping = false;
                            timer[0] = 0;
                            rectUpdate();
                        }
                    }
                    break;

                case State.Attacking:

                    SlowToStop();

                    timer[1] += 1;

                    // The swing tick is scaled by freezeCoeff before matching, so a step fires
                    // only when the scaled value lands exactly on 1, 20, 30 or 75.
                    switch ((int)(timer[1] * freezeCoeff))
                    {
                        case 1:
                            animAttacking.CurrentFrame = 0;
                            break;

                        case 20:
                            animAttacking.CurrentFrame = 1;
                            break;

                        case 30:
                            animAttacking.CurrentFrame = 2;
                            // The hit is created on the third frame; from then on melee is updated
                            // against the players on every tick of this state while it is
                            // non-null.
                            melee = new EnemyMelee(this, damage);
                            fired = true;
                            break;

                        case 75:

                            // At step 75 the swing restarts, re-aimed at the closest player, while
                            // a player is still in range; otherwise the orc goes back to walking.
                            if (PlayerWithinRange(128, playerList) == true)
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
                                spriteOffset.Y = -16;
                            }
                            break;
                    }

                    if (melee != null)
                        melee.Update(playerList);

                    break;
            }

            //temporary fix for enemy slowly bouncing
            if (onGround == false && vaccuumed == false)
            {
                // While airborne and not vaccuumed, the orc is held on the last jump frame and
                // forced back to Moving, which also cancels a swing begun before it left the
                // ground.
                currentAnim = animJumping;
                currentAnim.CurrentFrame = 2;
                currentAnim.playAnimation = false;
                state = State.Moving;
                spriteOffset.X = -32;
                spriteOffset.Y = -39;
            }

            currentAnim.Update(gameTime);
        }
    }
}
