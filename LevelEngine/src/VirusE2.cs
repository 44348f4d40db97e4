/*
 * A ground enemy with two states. In Moving it patrols up to 1024 pixels either side of where it
 * stood on its first Update, or charges the closest player once that player is within 512 pixels.
 * When PlayerWithinRange(128) holds and it is not vaccuumed, it switches to Attacking, a timed
 * swing that creates an EnemyMelee. Update runs the wall collisions first, then moves by velocity
 * and adds gravity, then runs the state machine, and finally advances the current animation.
 * timer[0] delays turning while charging and timer[1] counts the frames of an attack.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class VirusE2 : Enemy
    {
        public enum State { Moving, Attacking };
        public State state = State.Moving;
        FrameAnimation animMoving;
        FrameAnimation animAttacking;
        int range = 512;
        float initialPositionX;
        float walkingDistanceMax = 1024;

        public VirusE2(Texture2D texture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;

            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 4;

            HP = 50;
            damage = 12;

            rect.Width = 64;
            rect.Height = 128;
            spriteOffset.X = -35;

            material = mat.virus;

            animMoving = new FrameAnimation(8, 128, 131, -3, 0);
            animAttacking = new FrameAnimation(3, 192, 131, -3, 133);
            animAttacking.FramesPerSecond = 0;

            // These create timer[0] and timer[1], which the state machine in Update indexes.
            timer.Add(0);
            timer.Add(0);

            currentAnim = animMoving;
            Constructor();
        }

        public override void Damage(Ordnance ord)
        {
            base.Damage(ord);

            // Turns toward the closest player found in the last Update.
            rightFacing = PlayerIsRight(closestPlayer);
        }

        public override void Damage(float damage, Player player)
        {
            base.Damage(damage, player);

            rightFacing = PlayerIsRight(closestPlayer);
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            closestPlayer = ClosestPlayer(playerList);

            // This runs on the first Update only: it fixes the starting facing and the patrol
            // centre, initialPositionX.
            if (!playerPositionChecked) //find which player to face once.
            {
                rightFacing = PlayerIsRight(closestPlayer);
                playerPositionChecked = true;
                initialPositionX = position.X;
            }

            //Collisions
            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            // Position moves by the velocity left after the collision checks, and gravity is then
            // added for the next frame unless it is vaccuumed.
            position += velocity;
            if (!vaccuumed) velocity.Y += gravity;
            rectUpdate();

            //State Machine:
            switch (state)
            {
                case State.Moving:
                    if (Vector2.Distance(closestPlayer.Center, Center) <= range)
                    {
                        //charge the player
                        if (timer[0] < 20 && rightFacing != PlayerIsRight(closestPlayer)) timer[0]++;
                        else
                        {
                            timer[0] = 0;
                            rightFacing = PlayerIsRight(closestPlayer);
                        }
                        if ((onGround && collisionAtPoint[0]) || collisionAtPoint[2]) MovementGround();
                        else SlowToStop();
                    }
                    else
                    {
                        // Out of range, it reverses when collision points 0 and 2 are both clear
                        // while it is on the ground, or when point 1 collides. The patrol limits
                        // then override that: beyond 1024 left of initialPositionX it faces right,
                        // and beyond 1024 right it faces left.
                        if ((!collisionAtPoint[2] && !collisionAtPoint[0] && onGround) || collisionAtPoint[1]) rightFacing = !rightFacing;

                        if (position.X <= initialPositionX - walkingDistanceMax) rightFacing = true;
                        else if (position.X >= initialPositionX + walkingDistanceMax) rightFacing = false;

                        MovementGround();
                    }

                    // Walk animation speed follows horizontal speed; at velocity.X 4 it plays at
                    // 14 frames per second.
                    currentAnim.FramesPerSecond = (int)Math.Abs(velocity.X * 3.5f);

                    // Transition into melee attacking state
                    if (!vaccuumed && PlayerWithinRange(128, playerList))
                    {
                        currentAnim = animAttacking;
                        state = State.Attacking;
                        // During the attack the sprite offset depends on facing, -35 to the right
                        // and -99 to the left. It goes back to -35 on return to Moving.
                        spriteOffset.X = rightFacing ? -35 : -99;
                        timer[1] = 0;
                    }
                    break;

                case State.Attacking:
                    SlowToStop();
                    timer[1]++;
                    // With freezeCoeff 1, the swing frames change at timer[1] 1, 10 and 18, the
                    // hit is created at 18, and the attack repeats or ends at 45. A freezeCoeff
                    // below 1 stretches these times.
                    switch ((int)(timer[1] * freezeCoeff))
                    {
                        case 1:
                            animAttacking.CurrentFrame = 0;
                            break;
                        case 10:
                            animAttacking.CurrentFrame = 1;
                            break;
                        case 18:
                            animAttacking.CurrentFrame = 2;
                            melee = new EnemyMelee(this, damage);
                            melee.lifeLeft = 20;
                            fired = true;
                            break;
                        case 45:
                            // If a player is still within 128, it restarts the swing facing the
                            // closest player; otherwise it returns to Moving.
                            if (PlayerWithinRange(128, playerList))
                            {
                                timer[1] = 0;
                                rightFacing = PlayerIsRight(closestPlayer);
                                spriteOffset.X = rightFacing ? -35 : -99;
                            }
                            else
                            {
                                state = State.Moving;
                                currentAnim = animMoving;
                                spriteOffset.X = -35;
                            }
                            break;
                    }
                    // Once an EnemyMelee exists it is updated on every Attacking frame, and it is
                    // not cleared here.
                    if (melee != null)
                        melee.Update(playerList);
                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
