/*
 * Drives an enemy that waits until it sees a player, then hops toward the closest one and bites
 * when close. Each update runs the base Enemy logic, resolves wall collisions, moves, applies
 * gravity, then runs a three-state machine. Idle switches to Hopping once a player has been
 * sighted or comes within 640 pixels. Hopping leaps after a pause on the ground and switches to
 * Attacking within 128 pixels. Attacking plays a timed bite that either repeats or returns to
 * Hopping, with two timer slots pacing the hop and the bite.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class Goblin : Enemy
    {
        public enum State
        {
            Idle, Hopping, Attacking
        }

        public State state;

        public bool jumped;
        public int soundCooldown;

        /// <summary>
        /// The hopping and attacking frames are chosen by hand from state: hopping playback is
        /// switched off and attacking runs at 0 frames per second, so only the idle animation
        /// advances on its own timer.
        /// </summary>
        private FrameAnimation
            animIdle,
            animHopping,
            animAttacking;

        public Goblin(
            Texture2D texture,
            float X,
            float Y)
        {
            sprite = texture;

            position.X = X;
            position.Y = Y;

            gravity = 0.5f;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 4;

            damage = 15;

            rect.Width = 64;
            rect.Height = 64;

            animIdle = new FrameAnimation(2, 96, 96, 0, 0);
            animIdle.FramesPerSecond = 2;
            animHopping = new FrameAnimation(3, 96, 96, 0, 96);
            animHopping.playAnimation = false;
            animAttacking = new FrameAnimation(3, 96, 96, 0, 192);
            animAttacking.FramesPerSecond = 0;

            currentAnim = animIdle;

            spriteOffset.X = -16;
            spriteOffset.Y = -32;

            // timer[0] paces the pause between hops, and timer[1] paces the steps of the bite.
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

            // jumped marks a single frame; it is cleared here and set again only on the frame a
            // hop starts.
            jumped = false;
            if (soundCooldown > 0)
                soundCooldown--;

            // Collisions are resolved against the current velocity before the position moves, then
            // gravity is added for the next frame; a vaccuumed goblin gets no gravity.
            UpdateCollisionPoints(wallList);

            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);

            //update position
            position += velocity;

            //gravity update
            if (vaccuumed == false)
                velocity.Y += gravity;

            rectUpdate();

            closestPlayer = ClosestPlayer(playerList);

            switch (state)
            {
                case State.Idle:

                    SlowToStop();
                    currentAnim = animIdle;

                    if (playerSighted || PlayerWithinRange(640, playerList) == true)
                    {
                        playerSighted = true;
                        state = State.Hopping;
                        timer[0] = 0;
                    }
                    break;

                case State.Hopping:

                    // In the air the frame shows rising (1) or falling (2) by the sign of the
                    // vertical velocity; on the ground it is held at frame 0.
                    currentAnim = animHopping;

                    if (onGround == true)
                    {
                        SlowToStop();
                        animHopping.CurrentFrame = 0;
                        // Time on the ground accumulates scaled by freezeCoeff: at 1 a hop comes
                        // after 20 grounded updates, and at 0.5 after 40.
                        timer[0] += freezeCoeff;

                        //hop towards the player
                        if (timer[0] >= 20 && vaccuumed == false)
                        {
                            rightFacing = PlayerIsRight(closestPlayer);
                            // Each hop launches upward at 9 pixels per update with maxSpeed (4 as
                            // set in the constructor) sideways toward the player.
                            velocity.Y = -9;
                            velocity.X = rightFacing ? maxSpeed : -maxSpeed;
                            jumped = true;
                            timer[0] = 0;
                        }
                    }
                    else
                        animHopping.CurrentFrame = velocity.Y < 0 ? 1 : 2;

                    //start biting sequence
                    if (vaccuumed == false &&
                        onGround == true &&
                        PlayerWithinRange(128, playerList) == true)
                    {
                        // The bite can start on any grounded update within 128 pixels, even
                        // partway through the pause between hops, and it turns to face the player
                        // once at its start.
                        currentAnim = animAttacking;
                        state = State.Attacking;
                        rightFacing = PlayerIsRight(closestPlayer);
                        timer[1] = 0;
                    }
                    break;

                case State.Attacking:

                    SlowToStop();

                    timer[1] += 1;

                    // The step count is scaled by freezeCoeff, so with freezeCoeff 0.5 the strike
                    // comes at timer 30 instead of 15 and the cycle ends at 80 instead of 40.
                    switch ((int)(timer[1] * freezeCoeff))
                    {
                        case 1:
                            animAttacking.CurrentFrame = 0;
                            break;

                        case 10:
                            animAttacking.CurrentFrame = 1;
                            break;

                        case 15:
                            animAttacking.CurrentFrame = 2;
                            // The melee hitbox is created on the strike step with lifeLeft 20 and
                            // is updated below on every update while it exists.
                            melee = new EnemyMelee(this, damage);
                            melee.lifeLeft = 20;
                            fired = true;
                            break;

                        // At step 40 the bite either restarts from step 0, turning to face the
                        // player again, or goes back to Hopping if no player is within 128 pixels.
                        case 40:
                            if (PlayerWithinRange(128, playerList) == true)
                            {
                                timer[1] = 0;
                                rightFacing = PlayerIsRight(closestPlayer);
                            }
                            else
                            {
                                state = State.Hopping;
                                currentAnim = animHopping;
                            }
                            break;
                    }

                    if (melee != null)
                        melee.Update(playerList);

                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
