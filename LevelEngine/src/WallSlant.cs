/*
 * A one-cell wall with a 45-degree slope. rect is the cell's 64x64 square, used for cheap overlap
 * tests. rRect is a 110x20 bar rotated +45 or -45 degrees and is the shape actually collided with.
 * Intersects checks the square before the rotated bar, and Draw mirrors the sprite for upward
 * slopes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class WallSlant : Wall
    {
        public RectangleRotatable rRect;
        public bool slopeDown;

        public WallSlant(Texture2D texture, Vector2 vectorPos, bool slopeDown)
        {
            this.texture = texture;
            // Converts grid cell coordinates to a world position.
            position = Engine.ConvertCellToPosition(new Point((int)vectorPos.X, (int)vectorPos.Y)); ;
            this.slopeDown = slopeDown;

            // The bar is built at (X-22, Y+22) first. Rectangle is a struct, so rRect gets these
            // values before rect is reused as the 64x64 cell bound below.
            rect = new Rectangle();
            rect.Width = 110;
            rect.Height = 20;
            rect.Y = (int)position.Y + 22;
            rect.X = (int)position.X - 22;
            rRect = new RectangleRotatable(rect, slopeDown ? 45 : -45);

            rect.X = (int)position.X;
            rect.Y = (int)position.Y;
            rect.Width = 64;
            rect.Height = 64;
        }

        public override bool Intersects(Rectangle[] rectArray)
        {
            for (int i = 0; i < rectArray.Length; i++)
            {
                // Inclusive edge tests, so touching the square counts, filter cheaply before the
                // exact rotated test. The first rectangle that also hits the bar returns true.
                if (rectArray[i].Right >= rect.Left && 
                    rectArray[i].Left <= rect.Right &&
                    rectArray[i].Bottom >= rect.Top &&
                    rectArray[i].Top <= rect.Bottom)
                {
                    if (rRect.Intersects(rectArray[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawn unscaled at the cell position, mirrored when the slope rises.
            spriteBatch.Draw(texture, position, null, Color.White, 0f, Vector2.Zero, 1f,
                slopeDown ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0f);
        }
    }
}
