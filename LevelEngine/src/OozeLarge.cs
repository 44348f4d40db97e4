/*
 * A large ooze melee enemy with a two-state loop. In Moving it faces the nearest player and walks
 * until some player is within 128 pixels; after enough updates it switches to Attacking. Attacking
 * plays the attack animation once, then holds an EnemyMelee on the last frame for a fixed span
 * before going back to Moving and the walking animation. Wall collision routines run before
 * velocity and gravity are applied on each update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class OozeLarge : Enemy
    {
        public enum State
        {
            Moving, Attacking
        }
        FrameAnimation animWalking;
        FrameAnimation animAttacking;

        public State state;
        /// <summary>
        /// Counts updates in Moving and, during Attacking, the updates the melee is held. It is
        /// reset to 0 on each state change.
        /// </summary>
        int stateTimer;

        public OozeLarge(Texture2D texture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            gravity = 0.5f;
            acceleration = 0.25f;
            initMaxSpeed = maxSpeed = 3.0f;
            damage = 20.0f;
            rect.Width = 98;
            rect.Height = 48;
            spriteOffset.X = -16;
            spriteOffset.Y = -16;

            animWalking = new FrameAnimation(4, 128, 64, 0, 0);
            animWalking.FramesPerSecond = 10;

            animAttacking = new FrameAnimation(2, 128, 64, 0, 65);
            animAttacking.FramesPerSecond = 10;

            currentAnim = animWalking;

            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList,
            List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            position += velocity;
            if (!vaccuumed)
                velocity.Y += gravity;
            rectUpdate();

            switch (state)
            {
                case State.Moving:
                    closestPlayer = ClosestPlayer(playerList);
                    rightFacing = PlayerIsRight(closestPlayer);
                    stateTimer++;
                    // Walk animation speed follows horizontal speed. For example, 3 pixels per
                    // update gives 4.5, which truncates to 4 frames per second.
                    currentAnim.FramesPerSecond = (int)Math.Abs(velocity.X * 1.5);

                    if (!PlayerWithinRange(128, playerList))
                    {
                        if ((onGround && collisionAtPoint[0]) || collisionAtPoint[2])
                            MovementGround();
                        else SlowToStop();
                    }
                    else if (!vaccuumed && stateTimer >= 45 / freezeCoeff)
                    {
                        currentAnim = animAttacking;
                        state = State.Attacking;
                        stateTimer = 0;
                        currentAnim.CurrentFrame = 0;
                        currentAnim.playAnimation = true;
                    }
                    else SlowToStop();
                    break;

                case State.Attacking:
                    SlowToStop();
                    currentAnim.FramesPerSecond = 10 * freezeCoeff;

                    // The first update on the last frame creates the melee. Later updates call
                    // melee.Update while stateTimer counts from 0 to 44, so there are 45 calls in
                    // total before the ooze returns to Moving.
                    if (currentAnim.CurrentFrame == (currentAnim.frames.Length - 1))
                    {
                        currentAnim.playAnimation = false;
                        if (melee == null)
                            melee = new EnemyMelee(this, damage);
                        else
                        {
                            melee.Update(playerList);
                            if (stateTimer < 44) stateTimer++;
                            else
                            {
                                melee = null;
                                state = State.Moving;
                                currentAnim = animWalking;
                                stateTimer = 0;
                            }
                        }
                    }

                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
