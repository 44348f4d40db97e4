/*
 * Runs an enemy that faces the nearest player on each update and fires a three-bullet fan on
 * updates where its shoot flag is set, then clears the flag.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class RTypeHeavy : Enemy
    {
        /// <summary>
        /// Nothing in this class sets this true; Shoot clears it, so each setting fires exactly one
        /// fan.
        /// </summary>
        internal bool shoot;

        public RTypeHeavy(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;

            position.X = X;
            position.Y = Y;
            HP = 20;
            ordnanceTextures.Add(bulletTexture);

            rect.Width = 68;
            rect.Height = 45;

            spriteOffset.X = -32;
            spriteOffset.Y = -5;

            damage = 2;

            material = mat.mechanical;

            Constructor();
        }
        public void Shoot(List<Ordnance> ordnanceList)
        {
            bullet b;

            // The angles step by 15: facing right gives -15, 0 and 15, and facing left gives -195,
            // -180 and -165. Each bullet starts 24 pixels to the facing side of center.
            for (int i = 0; i < 3; i++)
            {
                b = new bullet(ordnanceTextures[0], Center.X + (rightFacing ? 24 : -24), Center.Y,
                    (rightFacing ? -15 : -195) + i * 15, 24 + random.Next(4), damage, 0, 0f, Engine.CELL_WIDTH / 10);
                b.centerOffset.Y = 6;
                b.centerOffset.X = 60;
                b.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(b);
            }

            shoot = false;
            fired = true;
        }
        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            // Facing is set after base.Update and before Shoot, so the fan points toward the
            // nearest player as of this update.
            rightFacing = PlayerIsRight(ClosestPlayer(playerList));

            if (shoot)
            {
                Shoot(ordnanceList);

            }
        }
    }
}
