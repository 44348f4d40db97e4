/*
 * Runs a patrolling enemy that walks back and forth within walkingDistanceMax of its starting X
 * and turns around based on its collision points. When the closest player is close and vertically
 * level with it, it stops and fires a short burst of slightly spread bullets. Each Update first
 * does the base update, wall collisions and movement, then runs a two-state machine. Both states
 * share timer[0], which is reset on every switch. Timers and the refire counter advance by
 * freezeCoeff rather than by 1 per frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class Banana : Enemy
    {
        public float firingSpeed, reloadSpeed;
        float refire;
        int shotCount;
        /// <summary>
        /// Cap on shots per shooting phase; shotCount is reset to 0 each time Shooting is entered.
        /// </summary>
        int shotsPerBurst = 3;
        float initialPositionX;
        /// <summary>
        /// Half-width of the patrol band around initialPositionX.
        /// </summary>
        float walkingDistanceMax = 1024;

        enum State
        {
            Moving, Shooting
        }

        State state;
        FrameAnimation walking;
        FrameAnimation shooting;

        public Banana(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            initialPositionX = position.X = X;
            position.Y = Y;
            gravity = 0.5f;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 3.0f;
            ordnanceTextures.Add(bulletTexture);
            damage = 5;
            rect.Width = 64;
            rect.Height = 128;
            spriteOffset.X = -32;

            walking = new FrameAnimation(4, 128, 128, 0, 0);
            walking.FramesPerSecond = 8;
            shooting = new FrameAnimation(2, 128, 128, 0, 128);
            // Frames per second is 0, and Shoot sets CurrentFrame directly to show the firing or
            // resting pose.
            shooting.FramesPerSecond = 0;

            currentAnim = walking;
            // timer[0] counts updates spent in the current state.
            timer.Add(0);
            Constructor();
        }

        void Shoot(List<Ordnance> ordnanceList)
        {
            // With reloadSpeed 10 and freezeCoeff 1, refire climbs by 1 on each non-firing call,
            // so shots come every 11th call. The first shot also waits, because refire is zeroed
            // on entering Shooting.
            if (refire >= reloadSpeed && shotCount < shotsPerBurst)
            {
                // The bullet spawns 38 px ahead of center, at 0 or -180 degrees plus a random
                // offset in [-2,2) degrees.
                bullet bullet = new bullet(ordnanceTextures[0], Center.X + (rightFacing ? 38 : -38), Center.Y,
                    (rightFacing ? 0 : -180) + (float)(random.NextDouble() * 4) - 2, firingSpeed, damage, 0, 0f, 8);
                bullet.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(bullet);
                shooting.CurrentFrame = 1;
                refire = 0;
                shotCount++;
                fired = true;
            }
            else
            {
                shooting.CurrentFrame = 0;
                refire += freezeCoeff;
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList,
                    List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            closestPlayer = ClosestPlayer(playerList);

            // Runs on the first update only: it faces the player and re-anchors the patrol center
            // to the current X.
            if (!playerPositionChecked)
            {
                rightFacing = PlayerIsRight(closestPlayer);
                playerPositionChecked = true;
                initialPositionX = position.X;
            }

            // Collisions adjust velocity before it is applied to position below.
            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            position += velocity;
            if (!vaccuumed) velocity.Y += gravity;
            rectUpdate();

            switch (state)
            {
                case State.Moving:
                    currentAnim = walking;
                    // Reverses when it is on ground and neither point 0 nor point 2 reports a
                    // collision, or whenever point 1 does.
                    if ((!collisionAtPoint[2] && !collisionAtPoint[0] && onGround) || collisionAtPoint[1])
                        rightFacing = !rightFacing;

                    // Forces the direction back inward once it reaches ±1024 px from
                    // initialPositionX.
                    if (position.X <= initialPositionX - walkingDistanceMax) rightFacing = true;
                    else if (position.X >= initialPositionX + walkingDistanceMax) rightFacing = false;

                    MovementGround();

                    timer[0] += freezeCoeff;
                    // Needs 30 scaled updates of walking, no vacuum, ground contact, center
                    // distance of 640 px or less, and overlapping vertical extents.
                    if (timer[0] >= 30 && !vaccuumed && onGround && Vector2.Distance(closestPlayer.Center, Center) <= 640 &&
                        closestPlayer.rect.Bottom >= rect.Top && closestPlayer.rect.Top <= rect.Bottom)
                    {
                        state = State.Shooting;
                        currentAnim = shooting;
                        rightFacing = PlayerIsRight(closestPlayer);
                        velocity.X = 0;
                        refire = shotCount = 0;
                        timer[0] = 0;
                    }
                    break;

                case State.Shooting:
                    SlowToStop();
                    Shoot(ordnanceList);
                    timer[0] += freezeCoeff;
                    // The shooting phase lasts 60 scaled updates, whatever the burst count, and
                    // then walking resumes with timer[0] at 0.
                    if (timer[0] >= 60)
                    {
                        timer[0] = 0;
                        state = State.Moving;
                    }
                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
