/*
 * Holds the state and behaviour that boss enemies share: hit points with score and statistics
 * credit for the player who did the damage, horizontal steering with capped speed, choice of a
 * target player, and contact damage. Subclasses set HP, maxHP, hitBoxes, weakPoints and the
 * movement values, and call Constructor to create the health bar. The virtual Update runs each
 * frame: it clears the hit flag that Damage sets and throws any touching, living player away.
 * Position plus deathOrigin is the boss's reference point, used both for distance to players and
 * for knockback direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace LevelEngine
{
    public abstract class Boss
    {
        /// <summary>
        /// One generator is shared by every boss instance, so all random target picks draw from the
        /// same sequence.
        /// </summary>
        protected static Random random = new Random();
        public int aliveTimer;
        public bool active;
        public bool alive = true;
        public bool hit;
        public Vector2 position;
        public Vector2 velocity;
        protected Texture2D spriteSheet;
        protected float acceleration;
        protected float maxSpeed;
        internal float HP;
        internal float maxHP;
        public Rectangle[] hitBoxes;
        public Rectangle[] weakPoints;
        public bool rightFacing;
        protected Camera camera;
        public BossHealthBar healthBar;
        public DialogScene deathDialog;

        public int deathTimer = 180;
        public float deathExplosionDist;
        public Vector2 deathOrigin;

        internal int points = 1000;

        

        protected Player target;

        /// <summary>
        /// Creates the health bar bound to this boss. Update skips the bar while it is null, so a
        /// subclass that never calls this gets no bar.
        /// </summary>
        public void Constructor()
        {
            healthBar = new BossHealthBar(this);
        }

        /// <summary>
        /// Marks the boss hit for this frame and subtracts the damage. On the first drop to zero or
        /// below, the alive check grants the kill bonus once: half of points plus one kill. Every
        /// credited hit also pays points in proportion to the share of maxHP removed, raised by
        /// difficulty. For example, damage 50, maxHP 1000, points 1000 and difficulty 2 give 50 +
        /// 2*50/1000*1000/2 = 100.
        /// </summary>
        public virtual void Damage(Ordnance ord)
        {
            hit = true;
            HP -= ord.damage;
            if (HP <= 0 && alive)
            {
                alive = false;

                if (ord.player != null)
                {
                    ord.player.statTracker.points += points / 2;
                    ord.player.statTracker.enemiesKilled++;
                }
            }

            if (ord.player != null)
            {
                ord.player.statTracker.points += (int)(ord.damage / maxHP * points +
                    Engine.difficulty * ord.damage / maxHP * points / 2f);

                ord.player.statTracker.damageDealt += ord.damage;

                // A boomerang adds to shotsHit only while its own hit flag is still false, while
                // other ordnance adds one on every call.
                if (ord is boomerang)
                {
                    boomerang boom = (boomerang)ord;
                    if (!boom.hit)
                    {
                        boom.player.statTracker.shotsHit++;
                    }
                }
                else
                {
                    ord.player.statTracker.shotsHit++;
                }
            }
        }

        /// <summary>
        /// Applies the same bookkeeping for damage without a projectile, leaving shotsHit
        /// untouched. A null player only lowers HP.
        /// </summary>
        public virtual void Damage(float damage, Player player)
        {
            hit = true;
            HP -= damage;
            if (HP <= 0 && alive)
            {
                alive = false;

                if (player != null)
                {
                    player.statTracker.points += points / 2;
                    player.statTracker.enemiesKilled++;
                }
            }

            if (player != null)
            {
                player.statTracker.points += (int)(damage / maxHP * points +
                    Engine.difficulty * damage / maxHP * points / 2f);

                player.statTracker.damageDealt += damage;
            }
        }

        /// <summary>
        /// Pushes X velocity one acceleration step toward the facing side, then clamps it to plus
        /// or minus maxSpeed.
        /// </summary>
        public void MovementHoriz()
        {
            velocity.X = MathHelper.Clamp((rightFacing) ? velocity.X + acceleration : velocity.X - acceleration, -maxSpeed, maxSpeed);
        }

        /// <summary>
        /// Brakes by one acceleration step per call and snaps to zero once the speed is under one
        /// step, so it never crosses zero. For example, acceleration 2 takes velocity 5 to 3, then
        /// 1, then 0.
        /// </summary>
        public void SlowToStop()
        {
            if (velocity.X >= acceleration)
            {
                velocity.X -= acceleration;
            }
            else if (velocity.X <= -acceleration)
            {
                velocity.X += acceleration;
            }
            else if (velocity.X < acceleration && velocity.X > -acceleration)
            {
                velocity.X = 0;
            }
        }

        /// <summary>
        /// Does a linear search from the boss reference point. The list must hold at least one
        /// player because entry 0 seeds the minimum, and on a tie the earlier player is kept.
        /// </summary>
        public Player ClosestPlayer(List<Player> playerList)
        {
            float minDistance = Vector2.Distance(playerList[0].Center, position + deathOrigin);
            Player closestPlayer = playerList[0];

            for (int i = 1; i < playerList.Count; i++)
            {
                if (Vector2.Distance(playerList[i].Center, position + deathOrigin) < minDistance)
                {
                    minDistance = Vector2.Distance(playerList[i].Center, position + deathOrigin);
                    closestPlayer = playerList[i];
                }
            }
            return closestPlayer;
        }

        /// <summary>
        /// With more than one player and at least one whose respawnTimer is zero, it redraws until
        /// the pick's respawnTimer is not positive. Otherwise, including a one-player list, any
        /// entry may come back, even one still respawning.
        /// </summary>
        public Player chooseRandomPlayer(List<Player> playerList)
        {
            Player player;
            bool allDead = true;
            for (int i = 0; i < playerList.Count; i++)
            {
                if (playerList[i].respawnTimer == 0)
                {
                    allDead = false;
                    break;
                }
            }
            if (playerList.Count > 1 && !allDead)
            {
                do
                {
                    player = playerList[random.Next(playerList.Count)];
                } while (player.respawnTimer > 0);
            }
            else
            {
                player = playerList[random.Next(playerList.Count)];
            }
            return player;
        }

        public virtual void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime)
        {
            // The hit flag covers only damage taken since the previous Update, because Damage sets
            // it and this line clears it.
            hit = false;
            if (healthBar != null)
            {
                healthBar.Update();
            }
            aliveTimer++;

            bool hitPlayer = false;
            for (int i = 0; i < playerList.Count; i++)
            {
                hitPlayer = false;
                if (playerList[i].respawnTimer == 0)
                {
                    // A player touching any hit box takes 2 damage. The break keeps overlapping
                    // boxes from hurting the same player twice in one frame.
                    for (int j = 0; j < hitBoxes.Length; j++)
                    {
                        if (playerList[i].rect.Intersects(hitBoxes[j]))
                        {
                            playerList[i].Damage(2);
                            // Launches the player at speed 16 along the line from position +
                            // deathOrigin to the player's centre.
                            double angle = Math.Atan2(playerList[i].rect.Center.Y - position.Y - deathOrigin.Y, playerList[i].rect.Center.X - position.X - deathOrigin.X);
                            playerList[i].velocity.X = (float)Math.Cos(angle) * 16;
                            playerList[i].velocity.Y = (float)Math.Sin(angle) * 16;
                            hitPlayer = true;
                            break;
                        }
                    }
                    // Weak points are tested only when no hit box touched this player, so touching
                    // both still costs 2, with the same knockback.
                    if (!hitPlayer)
                    {
                        for (int j = 0; j < weakPoints.Length; j++)
                        {
                            if (playerList[i].rect.Intersects(weakPoints[j]))
                            {
                                playerList[i].Damage(2);
                                double angle = Math.Atan2(playerList[i].rect.Center.Y - position.Y - deathOrigin.Y, playerList[i].rect.Center.X - position.X - deathOrigin.X);
                                playerList[i].velocity.X = (float)Math.Cos(angle) * 16;
                                playerList[i].velocity.Y = (float)Math.Sin(angle) * 16;
                                break;
                            }
                        }
                    }

                }
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch) { }
    }
}
