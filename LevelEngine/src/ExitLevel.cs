/*
 * Places a level-exit tile at a grid cell. The constructor converts the cell to a world position
 * and sets a 64-pixel square rect that shots pass through, and Draw renders the texture at twice
 * size.
 */
namespace LevelEngine
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class ExitLevel : Wall
    {
        private Vector2 drawOrigin;

        public ExitLevel(Texture2D texture, Vector2 vectorPos)
        {
            if (texture != null)
            {
                this.texture = texture;
                // The origin is a quarter of the width and half the height. Drawn at scale 2, a
                // 64-wide texture would reach 32 pixels left of position and 96 right. With a null
                // texture the origin stays zero and no texture is stored.
                this.drawOrigin.X = texture.Width / 4;
                this.drawOrigin.Y = texture.Height / 2;
            }
            this.position = Engine.ConvertCellToPosition(new Point((int)vectorPos.X, (int)vectorPos.Y));
            this.rect = new Rectangle((int)position.X, (int)position.Y, 64, 64);

            this.shootThrough = true;

            
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.texture, this.position, null, Color.White, 0, this.drawOrigin, 2, SpriteEffects.None, 0);
        }
    }
}
