/*
 * A short-lived hit box the player swings in front of them. For its first ten updates it follows
 * the player and damages what it touches; then it idles until its 30-update life ends and clears
 * the player's combo, draw offset and melee reference. Outside PvP it hits enemies and the level
 * boss's weak points, and in PvP it hits other players instead. Points and stats go to the
 * swinging player's statTracker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class melee
    {
        public Vector2 position;
        public Player player;
        public Rectangle rect;
        public float damage;
        public bool alive = true;
        public List<Enemy> enemiesHit = new List<Enemy>();
        public List<Player> playersHit = new List<Player>();
        public List<Wall> wallsHit = new List<Wall>();
        public int lifeLeft = 30;
        bool rightFacing;
        public bool partSpray;
        public bool hit;
        bool bossHit;

        /// <summary>
        /// The box is 72 pixels wide, starting at the player's center and extending toward the side
        /// the player faces; the facing is fixed for the whole swing.
        /// </summary>
        public melee(Player character, float dmg)
        {
            player = character;
            damage = dmg;
            rightFacing = player.rightFacing;
            if (rightFacing)
                position = new Vector2(player.Center.X, player.position.Y);
            else
                position = new Vector2(player.Center.X - 72, player.position.Y);
            RectUpdate();
        }

        /// <summary>
        /// Box size is fixed at 72 by 128, with its top at the player's Y.
        /// </summary>
        void RectUpdate()
        {
            rect.X = (int)position.X;
            rect.Y = (int)position.Y;
            rect.Width = 72;
            rect.Height = 128;
        }
        public void Update(List<Player> playerList, List<Enemy> enemyList, Boss levelBoss)
        {
            // Because the count drops first, the active window is lifeLeft 29 through 20, ten
            // updates, and cleanup runs on the thirtieth call.
            lifeLeft--;
            if (lifeLeft <= 0)
            {
                alive = false;
                player.combo = 0;
                player.characterDrawOffset.Y = 0;
                player.melee = null;
            }
            else
            {
                if (lifeLeft >= 20)
                {
                    position.Y = player.position.Y;
                    position.X = (rightFacing) ? player.Center.X : player.Center.X - 72;
                    RectUpdate();
                    if (!Engine.PvP)
                    {
                        for (int i = 0; i < enemyList.Count; i++)
                        {
                            // enemiesHit keeps each enemy from being damaged more than once per
                            // swing.
                            if (!enemiesHit.Contains(enemyList[i]))
                            {
                                if (rect.Intersects(enemyList[i].rect))
                                {
                                    enemyList[i].Damage(damage);
                                    if (player != null)
                                    {
                                        // Points scale with the fraction of max HP removed, plus
                                        // half that again per difficulty step, and are doubled
                                        // after truncation. Example: damage 10, maxHP 100, points
                                        // 50 and difficulty 1 give 5 plus 2.5, truncated to 7,
                                        // then 14 points.
                                        player.statTracker.points += (int)(damage / enemyList[i].maxHP * enemyList[i].points + Engine.difficulty * damage / enemyList[i].maxHP * enemyList[i].points / 2f) * 2;
                                        player.statTracker.damageDealt += damage;
                                        player.statTracker.shotsHit++;
                                        // A killing hit also earns the enemy's full points and
                                        // counts a kill.
                                        if (enemyList[i].HP <= 0)
                                        {
                                            player.statTracker.points += enemyList[i].points;
                                            player.statTracker.enemiesKilled++;
                                        }
                                    }
                                    enemiesHit.Add(enemyList[i]);
                                }
                            }
                        }
                        // Only the first weak point touched is damaged, and bossHit keeps the boss
                        // from being hit again during the same swing.
                        if (levelBoss != null && !bossHit)
                        {
                            if (levelBoss.alive && levelBoss.active)
                            {
                                for (int i = 0; i < levelBoss.weakPoints.Length; i++)
                                {
                                    if (rect.Intersects(levelBoss.weakPoints[i]))
                                    {
                                        bossHit = true;
                                        levelBoss.Damage(damage, null);
                                        if (player != null)
                                        {
                                            player.statTracker.points += (int)(damage / levelBoss.maxHP * levelBoss.points + Engine.difficulty * damage / levelBoss.maxHP * levelBoss.points / 2f) * 2;
                                            player.statTracker.damageDealt += damage;
                                            player.statTracker.shotsHit++;
                                            if (levelBoss.HP <= 0)
                                            {
                                                player.statTracker.points += levelBoss.points;
                                                player.statTracker.enemiesKilled++;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every player other than the swinger who is not yet in playersHit and
                        // overlaps the box takes damage.
                        for (int i = 0; i < playerList.Count; i++)
                        {
                            if (player != playerList[i] && !playersHit.Contains(playerList[i]))
                            {
                                if (rect.Intersects(playerList[i].rect))
                                {
                                    playerList[i].Damage(damage);
                                    // Living victims are added to playersHit, so they are hit once
                                    // per swing; a player killed by the hit is not added and
                                    // instead credits a kill to the attacker's name in
                                    // Engine.PvPCharsKills.
                                    if (playerList[i].alive)
                                    {
                                        playersHit.Add(playerList[i]);
                                    }
                                    else
                                    {
                                        if (player != null)
                                        {
                                            Engine.PvPCharsKills[player.name]++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
