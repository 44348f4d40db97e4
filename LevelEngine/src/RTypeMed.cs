using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class RTypeMed : Enemy
    {
        internal bool shoot;
        int refireTimer = 0;

        public RTypeMed(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;
            HP = 10;
            ordnanceTextures.Add(bulletTexture);

            rect.Width = 66;
            rect.Height = 57;

            spriteOffset.X = -15;
            spriteOffset.Y = -18;

            damage = 2;
            material = mat.mechanical;

            Constructor();
        }

        public void Shoot(List<Ordnance> ordnanceList)
        {
            // Spawns 24 pixels ahead of centre on the facing side, at angle 0 or -180, with speed
            // 24 to 27.
            bullet newBullet = new bullet(ordnanceTextures[0], Center.X + (rightFacing ? 24 : -24), Center.Y, rightFacing ? 0 : -180,
                24 + random.Next(4), damage, 0, 0, 6);


            newBullet.centerOffset.Y = 6;
            newBullet.centerOffset.X = 60;
            newBullet.origin = Ordnance.Origin.enemy;
            ordnanceList.Add(newBullet);

            refireTimer = 10;
            shoot = false;
            fired = true;
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            //adjust rightFacing accordingly
            rightFacing = PlayerIsRight(ClosestPlayer(playerList));


            if (shoot)
            {
                Shoot(ordnanceList);
            }

            refireTimer--;

            if (refireTimer == 0)
            {
                Shoot(ordnanceList);
                refireTimer = 0;
            }

            // Mirrors the sprite offset when facing left.
            spriteOffset.X = rightFacing ? -15 : -48;

        }
    }
}
