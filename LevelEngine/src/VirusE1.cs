/*
 * Defines a ranged enemy that patrols around its spawn point and, when the closest player comes
 * within range, stops and fires bursts of bullets aimed in one of three directions. Update moves
 * it with gravity and wall collisions, then runs a two-state machine. A single counter, timer[1],
 * paces both the random checks for entering Attacking and the timing of shots within a burst. The
 * attack frame chosen from the angle to the player sets both the drawn pose and, in Shoot, the
 * muzzle offset and firing angle. The Damage overrides turn it toward the closest player found in
 * the last Update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace LevelEngine
{
    public class VirusE1 : Enemy
    {
        float pointAngle;
        public enum State { Moving, Attacking };
        public State state = State.Moving;
        FrameAnimation animMoving;
        FrameAnimation animAttacking;
        /// <summary>
        /// One shot per burst normally; the first Update raises this to three for super enemies.
        /// </summary>
        int shotsPerBurst = 1;
        int shotCount;
        /// <summary>
        /// Attack range; the constructor adds 0 to 255, so each instance ends up between 768 and
        /// 1023.
        /// </summary>
        int range = 768;
        float initialPositionX;
        /// <summary>
        /// Patrol half-width around initialPositionX, which is captured on the first Update.
        /// </summary>
        float walkingDistanceMax = 1024;

        public VirusE1(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;

            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 5;

            ordnanceTextures.Add(bulletTexture);

            rect.Width = 64;
            rect.Height = 128;
            spriteOffset.X = -35;

            material = mat.virus;

            range += random.Next(256);

            animMoving = new FrameAnimation(8, 128, 131, -3, 0);
            animAttacking = new FrameAnimation(3, 128, 131, -3, 133);
            // Attack frames are chosen by aim rather than played in sequence.
            animAttacking.playAnimation = false;

            // Two timer slots are added so that timer[1], the state counter, exists.
            timer.Add(0);
            timer.Add(0);

            currentAnim = animMoving;
            Constructor();
        }

        void Shoot(Texture2D texture, List<Ordnance> ordnanceList, List<Player> playerList)
        {
            Vector2 posOffset = Vector2.Zero;

            // Frame 0 aims level, frame 1 upward and frame 2 downward; the offsets place the
            // bullet at the matching muzzle, mirrored when facing left.
            switch (currentAnim.CurrentFrame)
            {
                case 0:
                    posOffset.X = rightFacing ? 72 : -72; posOffset.Y = -11;
                    pointAngle = rightFacing ? 0 : -180;
                    break;
                case 1:
                    posOffset.X = rightFacing ? 50 : -50; posOffset.Y = -62;
                    pointAngle = rightFacing ? -45 : -135;
                    break;
                case 2:
                    posOffset.X = rightFacing ? 39 : -39; posOffset.Y = 40;
                    pointAngle = rightFacing ? 45 : 135;
                    break;
            }

            // The first shot of a burst flies exactly at pointAngle, while later shots deviate by
            // up to 1.5 either way; the speed is a random value from 29 to 31.
            bullet bullet1 = new bullet(texture, Center.X + posOffset.X, Center.Y + posOffset.Y, 
                shotCount > 0 ? pointAngle + (float)(random.NextDouble()*3 - 1.5) : pointAngle, random.Next(29, 32), damage);
            bullet1.centerOffset.Y = 6;
            bullet1.centerOffset.X = 60;
            bullet1.origin = Ordnance.Origin.enemy;
            ordnanceList.Add(bullet1);
            shotCount++;

            fired = true;
        }

        public override void Damage(Ordnance ord)
        {
            base.Damage(ord);

            // Turns to face the closest player recorded in the last Update.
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
            // closestPlayer is refreshed on every Update, before any state logic uses it.
            closestPlayer = ClosestPlayer(playerList);

            if (!playerPositionChecked) //find which player to face once.
            {
                if (PlayerIsRight(closestPlayer))
                    rightFacing = true;
                else
                    rightFacing = false;
                playerPositionChecked = true;

                initialPositionX = position.X;

                if (superEnemy)
                {
                    shotsPerBurst = 3;
                }
            }

            //Collisions
            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            position += velocity;
            if (!vaccuumed) velocity.Y += gravity;
            rectUpdate();

            //State Machine:
            switch (state)
            {
                case State.Moving:
                    if ((!collisionAtPoint[2] && !collisionAtPoint[0] && onGround) || collisionAtPoint[1]) rightFacing = !rightFacing;

                    // Patrol limits: from a start X of 1000 it turns right at or below -24 and
                    // left at or above 2024.
                    if (position.X <= initialPositionX - walkingDistanceMax) rightFacing = true;
                    else if (position.X >= initialPositionX + walkingDistanceMax) rightFacing = false;

                    if (Vector2.Distance(closestPlayer.Center, Center) <= range) SlowToStop();
                    else MovementGround();

                    // Walk animation speed follows horizontal speed; a velocity.X of 5 gives 17
                    // frames per second.
                    currentAnim.FramesPerSecond = (int)Math.Abs(velocity.X*3.5f);
                    // Adds 0 or 1 per Update, so range checks come on a random schedule that
                    // averages one per 30 Updates. The counter is reset whether or not an attack
                    // starts, so Attacking always begins from 0.
                    timer[1] += random.Next(2);
                    if (timer[1] >= 15)
                    {
                        if (Vector2.Distance(closestPlayer.Center, Center) <= range)
                        {
                            shotCount = 0;
                            state = State.Attacking;
                            currentAnim = animAttacking;
                            rightFacing = PlayerIsRight(closestPlayer);
                            double pointTo = Math.Atan2(closestPlayer.Center.Y - Center.Y, closestPlayer.Center.X - Center.X);
                            // Y grows downward on screen, so angles between 30° and 150° pick the
                            // downward frame 2, angles between -30° and -150° pick the upward
                            // frame 1, and all others pick the level frame 0.
                            if (pointTo > Math.PI / 6 && pointTo < Math.PI / 6 * 5) currentAnim.CurrentFrame = 2;
                            else if (pointTo < -Math.PI / 6 && pointTo > -Math.PI / 6 * 5) currentAnim.CurrentFrame = 1;
                            else currentAnim.CurrentFrame = 0;
                        }
                        timer[1] = 0;
                    }
                    break;

                case State.Attacking:
                    SlowToStop();
                    // Counts one per Update, and shots fire on multiples of 5 from 15 to 25: a
                    // single shot at 15 normally, or three shots at 15, 20 and 25 for a super
                    // enemy.
                    timer[1] += 1.0f;

                    if (timer[1] >= 15 && timer[1] < 30)
                    {
                        if (shotCount < shotsPerBurst && timer[1] % 5 == 0)
                            Shoot(ordnanceTextures[0], ordnanceList, playerList);
                    }
                    else if (timer[1] >= 30/freezeCoeff)
                    {
                        // Once timer[1] reaches 30 divided by freezeCoeff, the burst ends: it
                        // returns to Moving if the player is out of range, otherwise it
                        // re-targets.
                        timer[1] = 0;
                        if (Vector2.Distance(closestPlayer.Center, Center) > range)
                        {
                            state = State.Moving;
                            currentAnim = animMoving;
                        }
                        else //reinitialize
                        {
                            // Starting at -15 delays the next burst by 30 Updates, until timer[1]
                            // is back at 15.
                            timer[1] = -15;

                            shotCount = 0;

                            // Target, facing and aim frame are picked again for each burst, so a
                            // player who has moved gets fresh aim.
                            closestPlayer = ClosestPlayer(playerList);
                            rightFacing = PlayerIsRight(closestPlayer);

                            //pick the animation
                            double pointTo = Math.Atan2(closestPlayer.Center.Y - Center.Y, closestPlayer.Center.X - Center.X);
                            if (pointTo > Math.PI/6 && pointTo < Math.PI/6*5) currentAnim.CurrentFrame = 2;
                            else if (pointTo < -Math.PI/6 && pointTo > -Math.PI/6*5) currentAnim.CurrentFrame = 1;
                            else currentAnim.CurrentFrame = 0;
                        }
                    }
                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
