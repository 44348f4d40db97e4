/*
 * Implements a small walking enemy that works in two modes. It can be a projectile fired by a
 * player, which spawns at the player's bulletStart and spins while airborne, or a standalone virus
 * walker placed in the level. Each Update applies base movement and wall collisions, then contact
 * damage, then walking or spinning, then gravity and position. Contact damage hits players in PvP
 * or virus mode and otherwise hits non-Lemming enemies, crediting the owner's stats. The virus
 * flag and the owning player reference decide targets, kill credit and the origin tag of Explode's
 * 16 shrapnel bullets.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class Lemming : Enemy
    {
        public Player player;

        private float rotation;

        // Conditions
        public bool launched;

        private float rotRate;

        /// <summary>
        /// Walking uses 6 frames of 128x58; launched uses a single 99x99 frame that is not played.
        /// </summary>
        FrameAnimation walkingAnim = new FrameAnimation(6, 128, 58, 0, 1);
        FrameAnimation launchedAnim = new FrameAnimation(1, 99, 99, 0, 60);
        public bool virus;

        /// <summary>
        /// Counts down only in virus mode; at zero, about 300 updates later, the lemming dies.
        /// </summary>
        public int lifeTimer = 300;


        /// <summary>
        /// Rotation pivot for Draw; Update swaps it between walking (64, 27) and airborne (59, 49)
        /// values.
        /// </summary>
        Vector2 origin = new Vector2(58, 58);


        public Lemming(Texture2D sprite, Player player, Vector2 vel, int hp, float damage,
            Texture2D sprShrapnel)
        {
            this.sprite = sprite;
            // Spawn point is the owner's bulletStart moved 29 pixels up and left.
            this.position.X = player.bulletStart.X-29;
            this.position.Y = player.bulletStart.Y-29;
            this.HP = hp;
            this.player = player;
            this.velocity = vel;
            this.damage = damage;
            this.points = 0;

            gravity = 0.5f;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 4;

            ordnanceTextures.Add(sprShrapnel);

            spriteScale = 0.8f;
            spriteOffset.X = -28;

            // Facing and spin follow launch velocity; zero or positive X faces right and spins 0.3
            // radians per update.
            if (velocity.X < 0)
            {
                rightFacing = false;
                rotRate = -0.3f;
            }
            else
            {
                rightFacing = true;
                rotRate = 0.3f;
            }


            rect.Width = 48;
            rect.Height = 48;

            walkingAnim.FramesPerSecond = 11;
            launchedAnim.playAnimation = false;


            Constructor();
        }

        /// <summary>
        /// Standalone virus variant: no owner, virus material, walking from the start with the
        /// walking pivot.
        /// </summary>
        public Lemming(Texture2D sprite, Vector2 position, int hp, float damage,
            Texture2D sprShrapnel)
        {
            this.sprite = sprite;
            this.position = position;
            this.HP = hp;
            this.damage = damage;
            this.points = 0;

            gravity = 0.5f;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 4;

            ordnanceTextures.Add(sprShrapnel);

            spriteScale = 0.8f;
            spriteOffset.X = -28;


            rect.Width = 48;
            rect.Height = 48;

            walkingAnim.FramesPerSecond = 11;
            launchedAnim.playAnimation = false;
            currentAnim = walkingAnim;

            origin.X = 64;
            origin.Y = 27;
            material = mat.virus;

            virus = true;

            Constructor();
        }

        public void Explode(List<Ordnance> list)
        {
            // Sixteen bullets 22.5 degrees apart form a full ring, rotated by a random 0 to 22.5
            // offset. A 10-degree offset, for example, fires at 10, 32.5, up to 347.5.
            float startAngle = (float)(random.NextDouble() * 22.5f);
            for (int i = 0; i < 16; i++)
            {
                bullet newBullet;

                // Ownerless lemmings use the positional bullet constructor; either way, the centre
                // is then overwritten with the lemming's position, 5 pixels lower.
                if (player == null)
                {
                    newBullet = new bullet(ordnanceTextures[0], rect.Center.X, rect.Center.Y, i * 22.5f + startAngle, 24, 4, 7, 0, 8);
                }
                else
                {
                    newBullet = new bullet(ordnanceTextures[0], player, i * 22.5f + startAngle, 24, 4, 7, 0);
                }
                

                newBullet.center.X = position.X;
                newBullet.center.Y = position.Y + 5;
                newBullet.rectArray[0].Width = newBullet.rectArray[0].Height = 8;

                // Virus shrapnel is tagged neutral; other shrapnel is tagged enemy.
                newBullet.origin = virus ? Ordnance.Origin.neutral : Ordnance.Origin.enemy;
                list.Add(newBullet);
            }

        }
        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            //Movement
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            // Collision points are refreshed only on the ground, where collisionAtPoint[1] drives
            // turning.
            if (!launched)
            {
                UpdateCollisionPoints(wallList);
            }

                WallSlantCollisions(wallList);
                WallCollideHoriz(wallList);
                WallCollideVert(wallList);


            // Collisions
            if (Engine.PvP || virus)
            {

                for (int e = 0; e < playerList.Count; e++)
                {
                    Player player = playerList[e];
                    if (player.alive)
                    {
                        // virus is tested first, so virus lemmings, whose player is null, never
                        // read owner fields. They hit any living player. Player-owned lemmings
                        // skip their owner and hit nobody while the owner's respawnTimer is
                        // non-zero.
                        if (virus || (player != this.player && this.player.respawnTimer == 0))
                        {
                            if (rect.Intersects(player.rect))
                            {
                                // The first touched player takes damage, the owner gets a kill if
                                // that player died, and the lemming is spent.
                                player.Damage(damage);
                                if (this.player != null && !player.alive)
                                    Engine.PvPCharsKills[this.player.name]++;
                                this.alive = false;
                                break;
                            }
                        }
                    }
                }

                if (virus)
                {
                    lifeTimer--;
                    if (lifeTimer <= 0)
                    {
                        alive = false;
                    }
                }
            }
            else
            {

                // Without a break, every overlapping non-Lemming enemy is damaged in the same
                // update.
                for (int b = 0; b < enemyList.Count; b++)
                {
                    if (enemyList[b].GetType() != typeof(Lemming))
                    {
                        if (rect.Intersects(enemyList[b].rect))
                        {
                            enemyList[b].Damage(damage);

                            if (this.player != null)
                            {
                                // Points scale with the share of max HP dealt, plus a difficulty
                                // bonus. With damage 5, maxHP 20, points 100 and difficulty 2,
                                // that is 25 + 2*5/20*100/2 = 25 + 25 = 50.
                                this.player.statTracker.points += (int)(damage / enemyList[b].maxHP * (enemyList[b]).points + Engine.difficulty * damage / enemyList[b].maxHP * enemyList[b].points / 2);
                                this.player.statTracker.damageDealt += damage;
                                this.player.statTracker.shotsHit += 1;
                                if (enemyList[b].HP <= 0)
                                {
                                    // A kill adds half the enemy's points on top.
                                    this.player.statTracker.points += (enemyList[b]).points / 2;
                                    this.player.statTracker.enemiesKilled += 1;
                                }
                            }
                            this.alive = false;
                        }
                    }

                }

            }


            if (!launched)
            {
                if (collisionAtPoint[1])
                    rightFacing = !rightFacing;

                MovementGround();
            }
            else
            {
                rotation += rotRate;
                // Landing ends the airborne state: rotation resets and the walking frames and
                // pivot return.
                if (onGround)
                {
                    launched = false;
                    currentAnim = walkingAnim;
                    rotation = 0;
                    origin.X = 64;
                    origin.Y = 27;
                    MovementGround();
                }
                else
                {
                    currentAnim = launchedAnim;
                    origin.X = 59;
                    origin.Y = 49;
                }
            }



            // Gravity is skipped while vaccuumed.
            if (!vaccuumed)
                velocity.Y += gravity;

            position += velocity;

            rectUpdate();

            currentAnim.Update(gameTime);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawn at Center around the current pivot, mirrored when facing left.
            spriteBatch.Draw(sprite, Center, currentAnim.CurrentRect, Color.White, rotation, origin, spriteScale, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0f);
        }
    }
}
