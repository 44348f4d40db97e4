/*
 * Models a short-lived melee hit area, spawned by an enemy or a boss, that damages each
 * overlapping player at most once. It lasts 45 updates. The enemy form follows its owner on every
 * update and clears the owner's melee reference when it expires. The boss form stays where it was
 * placed beside weak point 0.
 */
namespace LevelEngine
{
    using Microsoft.Xna.Framework;

    using System.Collections.Generic;

    using System;
    public class EnemyMelee
    {
        public Enemy enemy;
        public Boss boss;

        public Rectangle rect;

        public float damage;
        public bool damageDealt = false;

        public List<Player> playersHit = new List<Player>();

        /// <summary>
        /// Counts down once per Update; at zero or below the area stops hitting.
        /// </summary>
        public int lifeLeft = 45;

        public EnemyMelee(Enemy character, float dmg)
        {
            this.enemy = character;
            this.damage = dmg;
            // A 128-pixel square that overlaps the enemy's right edge by 64 pixels when facing
            // right.
            this.rect.Width = 128;
            this.rect.Height = 128;
            if (this.enemy.rightFacing)
            {
                // X and Height slightly modified depending on melee rectangle width increase or decrease
                // Y and Width slightly modified depending on enemy sprite
                this.rect.X = this.enemy.rect.Right - 64;
                this.rect.Y = this.enemy.rect.Y;
            }
            else
            {
                this.rect.X = this.enemy.rect.Left + 64;
                this.rect.Y = this.enemy.rect.Y;
            }
        }

        public EnemyMelee(Boss character, float dmg)
        {
            this.boss = character;
            this.damage = dmg;
            this.rect.Width = 128;
            this.rect.Height = 128;
            // Placed flush against weak point 0: to its right when facing right, or ending at its
            // left edge when facing left.
            if (this.boss.rightFacing)
            {
                // X and Height slightly modified depending on melee rectangle width increase or decrease
                // Y and Width slightly modified depending on enemy sprite
                this.rect.X = this.boss.weakPoints[0].Right;
                this.rect.Y = this.boss.weakPoints[0].Y;
            }
            else
            {
                
                this.rect.X = this.boss.weakPoints[0].Left - this.rect.Width;
                this.rect.Y = this.boss.weakPoints[0].Y;
            }
        }

        public void Update(List<Player> playerList)
        {
            this.lifeLeft--;
            if (this.lifeLeft <= 0)
            {
                // Only the enemy form clears its owner's reference; the boss form just stops
                // acting.
                if (enemy != null)
                    this.enemy.melee = null;
                return;
            }
            if (this.enemy != null)
            {
                // Re-anchors on the enemy every update so the box moves with it, at the facing
                // edge minus 64.
                this.rect.X = (this.enemy.rightFacing ? this.enemy.rect.Right : this.enemy.rect.Left) - 64;
                this.rect.Y = this.enemy.rect.Y;
            }
            for (int i = 0; i < playerList.Count; i++)
            {
                // playersHit limits damage to one hit per player per melee, even though players
                // overlap it for many updates.
                if (!this.playersHit.Contains(playerList[i]) && this.rect.Intersects(playerList[i].rect))
                {

                    playerList[i].Damage(this.damage);
                    this.playersHit.Add(playerList[i]);
                }
            }
        }
    }
}
