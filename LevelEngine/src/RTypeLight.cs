/*
 * A small mechanical enemy with 5 HP that turns toward the closest player on every update and
 * fires one bullet in its facing direction whenever its shoot flag is set.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace LevelEngine
{
    public class RTypeLight : Enemy
    {
        /// <summary>
        /// Nothing here sets it to true; the next Update after it is set fires once and clears it.
        /// </summary>
        internal bool shoot;
        
        public RTypeLight(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;

            HP = 5f;

            ordnanceTextures.Add(bulletTexture);

            rect.Width = 89;
            rect.Height = 63;
            spriteOffset.X = -10f;
            spriteOffset.Y = 0f;

            damage = 2f;
            material = mat.mechanical;

            Constructor();
        }

        public void Shoot(List<Ordnance> ordnanceList)
        {
            // Spawns 24 units ahead of the center at angle 0 facing right or -180 facing left; the
            // fourth argument varies from 24 to 27 per shot.
            bullet b = new bullet(ordnanceTextures[0], Center.X + (rightFacing ? 24 : -24), Center.Y, rightFacing ? 0 : -180,
                24 + random.Next(4), damage, 0, 0f, 6);
            b.centerOffset.Y = 6f;
            b.centerOffset.X = 60f;
            b.origin = Ordnance.Origin.enemy;

            ordnanceList.Add(b);
            shoot = false;
            fired = true;
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            // Facing is updated before the shot, so the bullet follows the direction chosen this
            // frame.
            rightFacing = PlayerIsRight(ClosestPlayer(playerList));

            if (shoot)
                Shoot(ordnanceList);
        }

    }
}
