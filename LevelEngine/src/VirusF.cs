/*
 * Runs a ground enemy that patrols around where it first updated and, on seeing a player, stops
 * and sprays flames. Each Update applies the base update, wall collisions, movement and gravity,
 * and turns around at ledges or walls. It then runs a two-state machine. Moving patrols and
 * watches for players. Attacking runs a 60-update cycle that aims, fires a burst, then either
 * repeats or resumes patrolling.
 */
namespace LevelEngine
{
    using Microsoft.Xna.Framework.Graphics;

    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;

    public class VirusF : Enemy
    {
        private enum AIState
        {
            Moving,
            Attacking
        }

        private VirusF.AIState State;

        private FrameAnimation animWalking = new FrameAnimation(7, 201, 127, 0, 1);

        private FrameAnimation animAttacking = new FrameAnimation(1, 192, 127, 0, 129);

        /// <summary>
        /// Patrol half-width: Moving turns around once the enemy is more than 768 pixels either
        /// side of initialPositionX.
        /// </summary>
        private int patrolDist = 768;

        private float initialPositionX;

        /// <summary>
        /// Read once when the object is built; with difficulty 2 this is 512 + 256 + 96 = 864.
        /// </summary>
        private int range = 512 + Engine.difficulty * 128 + 96;

        public VirusF(Texture2D spriteSheet, int X, int Y)
        {
            this.sprite = spriteSheet;
            this.position.X = (float)X;
            this.position.Y = (float)Y;
            this.HP = 85f;
            this.gravity = 0.5f;
            this.acceleration = 0.25f;
            this.initMaxSpeed = (this.maxSpeed = 3f);
            this.initialPositionX = this.position.X;
            this.damage = 2f;
            this.rect.Width = 139;
            this.rect.Height = 97;
            this.spriteOffset.X = -27f;
            this.spriteOffset.Y = -31f;
            this.material = Enemy.mat.virus;
            this.animAttacking.playAnimation = false;
            this.currentAnim = this.animWalking;
            // timer[0] is the attack clock, and the slot must exist before Attacking indexes it.
            this.timer.Add(0f);
            this.Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            // On the first update, the enemy faces the nearest player and moves the patrol centre
            // here, replacing the spawn X from the constructor.
            if (!this.playerPositionChecked)
            {
                this.rightFacing = this.PlayerIsRight(this.ClosestPlayer(playerList));
                this.playerPositionChecked = true;
                this.initialPositionX = this.position.X;
            }
            this.UpdateCollisionPoints(wallList);
            this.WallSlantCollisions(wallList);
            this.WallCollideHoriz(wallList);
            this.WallCollideVert(wallList);
            this.position += this.velocity;
            if (!this.vaccuumed)
            {
                this.velocity.Y += this.gravity;
            }
            this.rectUpdate();
            // && binds tighter than ||, so facing flips when points 0 and 2 both report no
            // collision while on ground, or whenever point 1 reports one.
            if (!this.collisionAtPoint[2] && !this.collisionAtPoint[0] && this.onGround || this.collisionAtPoint[1])
            {
                this.rightFacing = !this.rightFacing;
            }
            switch (this.State)
            {
                case VirusF.AIState.Moving:
                    this.closestPlayer = this.ClosestPlayer(playerList);
                    if (this.position.X < this.initialPositionX - (float)this.patrolDist)
                    {
                        this.rightFacing = true;
                    }
                    else if (this.position.X > this.initialPositionX + (float)this.patrolDist)
                    {
                        this.rightFacing = false;
                    }
                    // Walk speed drives frame rate: 3 pixels per update gives 12 frames per
                    // second.
                    this.animWalking.FramesPerSecond = (int)(Math.Abs((double)this.velocity.X) * 4.0);
                    if (this.PlayerWithinRange(this.range, playerList) && this.closestPlayer.rect.Bottom > this.rect.Top - 64)
                    {
                        this.playerSighted = true;
                    }
                    else
                    {
                        this.playerSighted = false;
                    }
                    if (this.playerSighted)
                    {
                        this.State = VirusF.AIState.Attacking;
                        this.currentAnim = this.animAttacking;
                        this.currentAnim.CurrentFrame = 0;
                        this.SlowToStop();
                    }
                    else
                    {
                        this.MovementGround();
                    }
                    break;
                case VirusF.AIState.Attacking:
                    this.SlowToStop();
                    this.timer[0] += 1f;
                    // At tick 25 the enemy turns to face the player. From 26 to 58 it adds one
                    // Flame on every even tick, 17 in all. At 60 it resets and decides again.
                    if (this.timer[0] == 25f)
                    {
                        this.rightFacing = this.PlayerIsRight(this.closestPlayer);
                    }
                    else if (this.timer[0] > 25f)
                    {
                        if (this.timer[0] < 60f)
                        {
                            if (this.timer[0] % 2f == 0f)
                            {
                                // The third argument is 9 to 12 when facing right or 167 to 170
                                // when facing left, since Next excludes its upper bound. The last
                                // argument lies between -0.5 and -0.35.
                                Flame flame = new Flame(this.Center.X + (this.rightFacing ? 70 : -70), this.Center.Y - 55f, (float)(this.rightFacing ? Enemy.random.Next(9, 13) : Enemy.random.Next(167, 171)), (float)Enemy.random.Next(17, 24), this.damage, Enemy.random.Next(25, 30) + Engine.difficulty * 3, (float)(Enemy.random.NextDouble() * 0.15f) - 0.5f);
                                ordnanceList.Add(flame);
                                this.fired = true;
                            }
                        }
                        else
                        {
                            this.timer[0] = 0f;
                            this.closestPlayer = this.ClosestPlayer(playerList);
                            // Uses the same sighting test as Moving. If it passes, the burst
                            // restarts from frame 0; otherwise patrolling resumes.
                            if (this.PlayerWithinRange(this.range, playerList) && this.closestPlayer.rect.Bottom > this.rect.Top - 64)
                            {
                                this.currentAnim.CurrentFrame = 0;
                                this.rightFacing = this.PlayerIsRight(this.closestPlayer);
                            }
                            else
                            {
                                this.State = VirusF.AIState.Moving;
                                this.currentAnim = this.animWalking;
                            }
                        }
                    }
                    break;
            }
            this.currentAnim.Update(gameTime);
        }
    }
}
