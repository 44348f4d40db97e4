/*
 * A Cloud enemy that is held at Y 512 on every update and drifts sideways. It matches the first
 * player's horizontal speed once that player is more than 512 pixels ahead in their direction of
 * travel, and otherwise brakes. It spawns an Armadillo into the enemy list. Two random
 * action/timer slots drive it. When either timer runs out, the stored Armadillo reference is
 * cleared, which lets Shoot add a new one if action[0] is 0.5 or less.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class Cloud : Enemy
    {
        Texture2D projectileTexture;
        Armadillo armadillo;

        public Cloud(Texture2D texture, float X, float Y, int HP, Texture2D bulletTexture)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            this.HP = HP;

            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 5.0f;

            projectileTexture = bulletTexture;

            // Timers start at 0 to 59 and actions at 0. Because action[0] starts at 0, the first
            // update already spawns an Armadillo unless the cloud is vaccuumed.
            for (int i = 0; i < 2; i++)
            {
                action.Add(0);
                timer.Add(random.Next(60));
            }

            Constructor();
        }

        void Shoot(Texture2D texture, List<Enemy> enemyList)
        {
            // Only one Armadillo per timer cycle: the reference stays set until a timer in Update
            // expires and clears it.
            if (armadillo == null)
            {
                armadillo = new Armadillo(texture, position.X - 64, position.Y - 64);
                enemyList.Add(armadillo);
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList,
                 List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            position += velocity;
            rectUpdate();

            for (int i = 0; i < 2; i++)
            {
                if (timer[i] <= 0)
                {
                    action[i] = random.NextDouble();
                    timer[i] = 60 + random.Next(60);
                    armadillo = null;
                }
                else timer[i]--;
            }

            // This reads playerList[0] directly, so the list must hold at least one player.
            if (playerList[0].velocity.X > 0 && playerList[0].position.X > position.X + 512)
                velocity.X = playerList[0].velocity.X;
            else if (playerList[0].velocity.X < 0 && playerList[0].position.X < position.X - 512)
                velocity.X = playerList[0].velocity.X;
            else
                SlowToStop();

            position.Y = 512;
            
            if (action[0] <= 0.5 && !vaccuumed)
                Shoot(projectileTexture, enemyList);
        }
    }
}
