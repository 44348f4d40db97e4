/*
 * Runs an archer enemy that walks while facing the closest player, turning only after the player
 * has stayed on the other side for 20 updates. Once a player is in range it stops, draws for 15
 * scaled updates, and at 30 fires an arrow on a ballistic arc aimed at the player. It then waits
 * 30 more before walking again. Each Update does the base update, wall collisions and movement
 * first, then refreshes closestPlayer and runs the state machine. timer[0] counts the delay before
 * turning, and timer[1] times aiming and reloading.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class Elf : Enemy
    {
        public enum State
        {
            Moving, Aiming, Reloading
        }

        public State state;
        int range;
        float arrowSpeed = 24;
        float arrowGravity = 0.3f;
        FrameAnimation animWalking;
        FrameAnimation animShooting;

        public Elf(Texture2D texture, Texture2D arrowTexture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;

            gravity = 0.5f;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 3;

            ordnanceTextures.Add(arrowTexture);

            damage = 7;
            // Range grows by 128 per difficulty step: 1216 at difficulty 0, 1472 at 2.
            range = 1216 + (Engine.difficulty * 128);

            rect.Width = 64;
            rect.Height = 112;
            spriteOffset.X = -32;
            spriteOffset.Y = -16;

            animWalking = new FrameAnimation(6, 128, 128, 0, 0);
            animShooting = new FrameAnimation(3, 128, 128, 0, 128);
            // Shooting frames are set by the state machine, not by time.
            animShooting.FramesPerSecond = 0;

            currentAnim = animWalking;

            timer.Add(0);
            timer.Add(0);
            Constructor();
        }

        //Angle in degrees that makes an arrow with the given speed and gravity land on the target, the lower of the two arcs.
        float ArcAngle(Vector2 start, Vector2 target)
        {
            // x is horizontal distance and y the height gain (screen Y points down). The lower arc
            // uses tanθ = (v² − √(v⁴ − g(gx² + 2yv²)))/(gx). With v 24, g 0.3, x 600 and y 0, that
            // gives about 9.1°.
            float x = Math.Abs(target.X - start.X);
            float y = start.Y - target.Y;
            float v2 = arrowSpeed * arrowSpeed;
            float root = v2 * v2 - arrowGravity * (arrowGravity * x * x + 2 * y * v2);
            // A negative root means the target is out of reach, so it falls back to 45°, the
            // farthest-reaching angle.
            float up = root < 0 ? MathHelper.PiOver4 : (float)Math.Atan2(v2 - Math.Sqrt(root), arrowGravity * x);
            up = MathHelper.ToDegrees(up);
            // Negative degrees point upward on screen: -9.1 fires up-right and -170.9 up-left.
            return target.X >= start.X ? -up : -180 + up;
        }

        void Shoot(List<Ordnance> ordnanceList)
        {
            // The arrow spawns 48 px ahead of center and 20 px above it.
            Vector2 start = new Vector2(Center.X + (rightFacing ? 48 : -48), Center.Y - 20);
            bullet arrow = new bullet(ordnanceTextures[0], start.X, start.Y, ArcAngle(start, closestPlayer.Center), arrowSpeed, damage, 0, arrowGravity, 8);
            arrow.centerOffset.X = 83f;
            arrow.centerOffset.Y = 5.5f;
            arrow.origin = Ordnance.Origin.enemy;
            ordnanceList.Add(arrow);
            fired = true;
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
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

            // Refreshed after movement, so the state machine and Shoot aim at this frame's closest
            // player.
            closestPlayer = ClosestPlayer(playerList);

            switch (state)
            {
                case State.Moving:
                    currentAnim = animWalking;
                    // While the player is on the other side, it brakes and counts; it turns once
                    // timer[0] reaches 20, and the count resets when the facing matches again.
                    if (rightFacing != PlayerIsRight(closestPlayer))
                    {
                        timer[0]++;
                        if (timer[0] >= 20)
                            rightFacing = PlayerIsRight(closestPlayer);
                        SlowToStop();
                    }
                    else
                    {
                        timer[0] = 0;
                        // Walks only on ground with point 0 reporting a collision, or whenever
                        // point 2 does; otherwise it brakes.
                        if ((onGround && collisionAtPoint[0]) || collisionAtPoint[2])
                            MovementGround();
                        else SlowToStop();
                    }
                    // Walk animation speed follows speed: 3 px per frame gives 6 frames per
                    // second.
                    currentAnim.FramesPerSecond = (int)(Math.Abs(velocity.X) * 2);

                    // Aiming starts only when grounded and not vacuumed; facing is set once here
                    // and again just before the shot.
                    if (!vaccuumed && onGround && PlayerWithinRange(range, playerList))
                    {
                        state = State.Aiming;
                        currentAnim = animShooting;
                        animShooting.CurrentFrame = 0;
                        rightFacing = PlayerIsRight(closestPlayer);
                        timer[1] = 0;
                    }
                    break;

                case State.Aiming:
                    SlowToStop();
                    timer[1] += freezeCoeff;
                    // The draw pose appears at 15 scaled updates, and the shot comes at 30.
                    if (timer[1] >= 15)
                        animShooting.CurrentFrame = 1;
                    if (timer[1] >= 30)
                    {
                        rightFacing = PlayerIsRight(closestPlayer);
                        Shoot(ordnanceList);
                        animShooting.CurrentFrame = 2;
                        state = State.Reloading;
                        timer[1] = 0;
                    }
                    break;

                case State.Reloading:
                    SlowToStop();
                    timer[1] += freezeCoeff;
                    // timer[1] is not reset here, but it is zeroed again when Aiming is next
                    // entered.
                    if (timer[1] >= 30)
                    {
                        animShooting.CurrentFrame = 0;
                        state = State.Moving;
                    }
                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
