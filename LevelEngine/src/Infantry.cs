/*
 * Drives a foot soldier that patrols back and forth and stops to shoot at the closest player. Each
 * update runs the base Enemy logic, resolves wall collisions, moves and applies gravity, then runs
 * a two-state machine. Moving patrols and turns at obstacles or at the patrol limits, and switches
 * to Shooting once a grounded soldier sees a player. Shooting faces the player and fires on a
 * refire counter until sight is lost.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class Infantry : Enemy
    {
        int maxRefireRate = 45;
        float refire;
        int range = 768;
        float initialPositionX;
        float walkingDistanceMax = 1024;

        enum State
        {
            Moving, Shooting
        }

        State state;
        FrameAnimation walking;
        FrameAnimation shooting;

        public Infantry(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            initialPositionX = position.X = X;
            position.Y = Y;
            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 3.0f;
            ordnanceTextures.Add(bulletTexture);
            damage = 4;
            rect.Width = 64;
            rect.Height = 128;
            spriteOffset.X = -32;

            walking = new FrameAnimation(4, 128, 128, 0, 0);
            walking.FramesPerSecond = 8;
            shooting = new FrameAnimation(2, 192, 128, 0, 128);
            shooting.FramesPerSecond = 0;

            currentAnim = walking;
            Constructor();
        }

        void Shoot(List<Ordnance> ordnanceList)
        {
            if (refire >= maxRefireRate)
            {
                // Bullets leave 82 pixels ahead of the centre and 28 above it, aimed at 0 or -180
                // plus a random spread of up to one degree either way, at speed 24 to 29.
                bullet bullet = new bullet(ordnanceTextures[0], Center.X + (rightFacing ? 82 : -82), Center.Y - 28,
                    (rightFacing ? 0 : -180) + (float)(random.NextDouble() * 2) - 1, 24 + random.Next(6), damage, 0, 0f, 8);
                bullet.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(bullet);
                shooting.CurrentFrame = 1;
                refire = 0;
                fired = true;
            }
            else
            {
                // After a shot the firing frame stays until refire reaches 5, then frame 0
                // returns; refire grows by freezeCoeff, so at 1 a shot comes every 46 updates: 45
                // counting up and one firing.
                if (refire >= 5) shooting.CurrentFrame = 0;
                refire += freezeCoeff;
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList,
                    List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            closestPlayer = ClosestPlayer(playerList);

            // On the first update the soldier faces the player, and the patrol centre is re-read
            // from wherever it stands by then.
            if (!playerPositionChecked)
            {
                rightFacing = PlayerIsRight(closestPlayer);
                playerPositionChecked = true;
                initialPositionX = position.X;
            }

            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            position += velocity;
            if (!vaccuumed) velocity.Y += gravity;
            rectUpdate();

            // A player counts as in sight within 768 pixels only when the two rectangles overlap
            // vertically, so a player far above or below is ignored; a vaccuumed soldier sees no
            // one.
            bool inSight = !vaccuumed && Vector2.Distance(closestPlayer.Center, Center) <= range &&
                closestPlayer.rect.Bottom >= rect.Top && closestPlayer.rect.Top <= rect.Bottom;

            switch (state)
            {
                case State.Moving:
                    currentAnim = walking;
                    spriteOffset.X = -32;
                    // The direction flips when collision points 0 and 2 both report nothing while
                    // grounded, or when point 1 reports contact.
                    if ((!collisionAtPoint[2] && !collisionAtPoint[0] && onGround) || collisionAtPoint[1])
                        rightFacing = !rightFacing;

                    // The patrol is held within 1024 pixels either side of its start by forcing
                    // the facing back toward it.
                    if (position.X <= initialPositionX - walkingDistanceMax) rightFacing = true;
                    else if (position.X >= initialPositionX + walkingDistanceMax) rightFacing = false;

                    MovementGround();

                    if (inSight && onGround)
                    {
                        state = State.Shooting;
                        currentAnim = shooting;
                        velocity.X = 0;
                        // 45 / 2 is integer division, so refire starts at 22 and, at freezeCoeff
                        // 1, the first shot comes on the 24th Shooting update instead of the 46th.
                        refire = maxRefireRate / 2;
                    }
                    break;

                case State.Shooting:
                    SlowToStop();
                    rightFacing = PlayerIsRight(closestPlayer);
                    // Offsets -32 and -96 place the 192-pixel shooting frame in mirror positions
                    // about the 64-pixel body's centre, spanning -32 to 160 or -96 to 96 from its
                    // left edge.
                    spriteOffset.X = rightFacing ? -32 : -96;
                    Shoot(ordnanceList);
                    if (!inSight)
                        state = State.Moving;
                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
