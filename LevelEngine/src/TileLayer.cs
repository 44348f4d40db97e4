/*
 * Draws a grid of tile indices, stored as map[row, column], from a tile-sheet texture, one
 * Engine.TileWidth by Engine.TileHeight cell per entry. Draw covers the whole map, while DrawCells
 * draws an inclusive range of cells and returns how many tiles it drew.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class TileLayer
    {
        public int[,] map;
        public Texture2D texture;

        public int Width
        {
            get { return map.GetLength(1); }
        }

        public int Height
        {
            get { return map.GetLength(0); }
        }

        public void Draw(SpriteBatch spriteBatch, Camera camera)
        {
            DrawCells(spriteBatch, 0, 0, Width - 1, Height - 1);
        }

        /// <summary>
        /// left, top, right and bottom are inclusive cell indices. A null texture draws nothing and
        /// returns 0.
        /// </summary>
        protected int DrawCells(SpriteBatch spriteBatch, int left, int top, int right, int bottom)
        {
            int count = 0;
            if (texture == null)
                return count;

            int sheetCols = texture.Width / Engine.TileWidth;
            for (int i = top; i <= bottom; i++)
            {
                for (int j = left; j <= right; j++)
                {
                    int tile = map[i, j];
                    // Negative entries are skipped and are not counted.
                    if (tile < 0)
                        continue;

                    // The source cell is read left to right, then top to bottom. With a sheet 4
                    // tiles wide, tile 9 comes from column 1, row 2.
                    spriteBatch.Draw(texture, new Rectangle(j * Engine.TileWidth, i * Engine.TileHeight, Engine.TileWidth, Engine.TileHeight),
                        new Rectangle((tile % sheetCols) * Engine.TileWidth, (tile / sheetCols) * Engine.TileHeight, Engine.TileWidth, Engine.TileHeight), Color.White);
                    count++;
                }
            }
            return count;
        }
    }
}
