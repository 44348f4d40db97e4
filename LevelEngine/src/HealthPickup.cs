/*
 * Places a pickup as a wall that shots pass through and lets it fall under gravity until it lands.
 * Each update adds 0.5 to its fall speed, moves it only vertically and settles it on top of any
 * standard or slanted wall it overlaps.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class HealthPickup : Wall
    {
        public bool extraLife;

        private float velocity;

        public HealthPickup(Texture2D texture, Vector2 position, bool extraLife)
        {
            this.texture = texture;
            this.position = position;
            this.extraLife = extraLife;
            rect = new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height);
            shootThrough = true;
        }

        public void Update(List<Wall> walls)
        {
            velocity += 0.5f;
            position.Y += velocity;
            rect.Y = (int)position.Y;
            for (int i = 0; i < walls.Count; i++)
            {
                if ((walls[i] is WallStandard || walls[i] is WallSlant) && rect.Intersects(walls[i].rect))
                {
                    // Landing snaps the pickup's bottom to the wall rectangle's top edge and stops
                    // the fall; on a slanted wall this uses the rectangle top, not the slope.
                    position.Y = walls[i].rect.Top - rect.Height;
                    rect.Y = (int)position.Y;
                    velocity = 0;
                }
            }
        }
    }
}
