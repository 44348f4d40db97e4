/*
 * A ranged ooze that cycles through Moving, GunsOut, Attack and GunsBack. In Moving it approaches
 * the nearest player if one is within 640 pixels; after 120 updates in that state it stops to
 * raise its guns. Attack fires three bullets at set timer values and then waits. GunsBack plays
 * the raise animation in reverse before walking resumes. timer[0] times each state and timer[1]
 * delays turning around. Each state change resets the frame of the animation being left, so every
 * animation starts from its proper frame the next time it is used.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class OozeRanged : Enemy
    {
        public enum State
        {
            Moving, Attack, GunsOut, GunsBack
        }
        public State state;
        FrameAnimation animWalking = new FrameAnimation(4, 128, 64, 0, 0);
        /// <summary>
        /// animGunsOut and animGunsBack read the same sheet row. The constructor sets GunsBack to
        /// run backward starting from its last frame.
        /// </summary>
        FrameAnimation animAttacking = new FrameAnimation(3, 128, 64, 0, 128);
        FrameAnimation animGunsOut = new FrameAnimation(5, 128, 64, 0, 64);
        FrameAnimation animGunsBack = new FrameAnimation(5, 128, 64, 0, 64);
        public int bulletsPerBurst = 3;
        /// <summary>
        /// Left at its default of 0, so the refire check in Shoot passes for any non-negative
        /// refire. Shots are then limited by bulletCount and by the Attack timer.
        /// </summary>
        int maxRefireRate;
        float refire;
        int bulletCount;

        public OozeRanged(Texture2D texture, float X, float Y, int HP, Texture2D bulletTexture)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            this.HP = HP;

            gravity = 0.5f;
            acceleration = 0.25f;
            initMaxSpeed = maxSpeed = 3.0f;

            ordnanceTextures.Add(bulletTexture);
            damage = 1.0f;
            rect.Width = 98;
            rect.Height = 48;
            spriteOffset.X = -16;
            spriteOffset.Y = -16;
            animAttacking.FramesPerSecond = 0;
            animGunsOut.FramesPerSecond = 10;
            animGunsBack.FramesPerSecond = 10;
            animGunsBack.playForward = false;
            animGunsBack.CurrentFrame = animGunsBack.frames.Length - 1;
            currentAnim = animWalking;

            timer.Add(0);
            timer.Add(0);
            
            Constructor();
        }

        void Shoot(Texture2D texture, List<Ordnance> ordnanceList, List<Player> playerList)
        {
            if (refire >= maxRefireRate && playerList.Count > 0 && bulletCount < bulletsPerBurst)
            {
                // The bullet starts 32 pixels ahead of the centre and 16 above it. It is aimed at
                // 0 or -180, and random.Next(6) - 3 adds a spread of -3 to +2.
                bullet bullet = new bullet(texture, Center.X + (rightFacing ? 32 : -32), Center.Y - 16,
                                     (float)(((rightFacing == true) ? 0 : -180) - 3 + random.Next(6)),
                                     24, damage, 0, 0f, 8);
                bullet.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(bullet);
                refire = 0;
                bulletCount++;
            }
            else refire += freezeCoeff;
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
                    {
                        closestPlayer = ClosestPlayer(playerList);
                        timer[0]++;
                        currentAnim.FramesPerSecond = (int)Math.Abs(velocity.X * 1.5);
                        // timer[0] keeps counting even while no player is in range. A player who
                        // enters range after 120 updates therefore triggers GunsOut at once.
                        if (PlayerWithinRange(640, playerList))
                        {
                            if (timer[0] >= 120)
                            {
                                timer[0] = 0;
                                timer[1] = 0;
                                state = State.GunsOut;
                                currentAnim.CurrentFrame = 0;
                                currentAnim = animGunsOut;
                                SlowToStop();
                            }
                            else
                            {
                                // When facing away from the player, the ooze stops and counts
                                // timer[1] up to 20, turning on the 21st such update. Moving
                                // forward resets that delay.
                                if (rightFacing == true && !PlayerIsRight(closestPlayer) ||
                                rightFacing == false && PlayerIsRight(closestPlayer))
                                {
                                    if (timer[1] < 20) timer[1]++;
                                    else rightFacing = PlayerIsRight(closestPlayer);
                                    SlowToStop();
                                }
                                else if (collisionAtPoint[0] || collisionAtPoint[2])
                                {
                                    timer[1] = 0;
                                    MovementGround();
                                }
                            }
                        }
                        else
                        {
                            SlowToStop();
                        }
                    }
                    break;
                case State.GunsOut:
                    {
                        SlowToStop();
                        if (currentAnim.CurrentFrame == (currentAnim.frames.Length - 1))
                        {
                            state = State.Attack;
                            currentAnim.CurrentFrame = 0;
                            currentAnim = animAttacking;
                            currentAnim.playAnimation = false;
                        }
                    }
                    break;
                case State.Attack:
                    {
                        // timer[0] was reset on leaving Moving, and GunsOut does not touch it, so
                        // here it counts up from 1. Shots fall on 60, 62 and 64, which matches
                        // bulletsPerBurst of 3. Frame 1 shows from 60 to 65 and frame 0 after
                        // that. At 120 the state moves to GunsBack.
                        timer[0]++;
                        SlowToStop();
                        if (timer[0] >= 60)
                        {
                            if (timer[0] == 60 || timer[0] == 62 || timer[0] == 64)
                                Shoot(ordnanceTextures[0], ordnanceList, playerList);

                            if (timer[0] < 66) currentAnim.CurrentFrame = 1;
                            else currentAnim.CurrentFrame = 0;

                            if (timer[0] >= 120)
                            {
                                timer[0] = 0;
                                state = State.GunsBack;
                                currentAnim.CurrentFrame = 0;
                                currentAnim = animGunsBack;
                            }
                        }
                    }
                    break;
                case State.GunsBack:
                    {
                        SlowToStop();
                        // animGunsBack plays backward, so reaching frame 0 means the reverse
                        // animation has finished. bulletCount is cleared here so the next Attack
                        // can fire its three shots.
                        if (currentAnim.CurrentFrame == 0)
                        {
                            bulletCount = 0;
                            state = State.Moving;
                            currentAnim.CurrentFrame = (currentAnim.frames.Length - 1);
                            currentAnim = animWalking;
                        }
                    }           
                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
