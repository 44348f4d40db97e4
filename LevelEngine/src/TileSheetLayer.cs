using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    /// <summary>
    /// A level layer read from a plain-text .lyr file (opened with TitleContainer, so relative to the app folder).
    /// Line 1: content name of the tile-sheet texture, or "none" for a layer that draws nothing.
    /// Every further line is one row of cells (map[row, col]), integers separated by spaces:
    /// -1 empty, 0 and up a tile index into the sheet (64x64 cells, left to right then top to bottom),
    /// -2 and below the object markers read by Game1.WriteObjects. A short row is padded with -1.
    /// </summary>
    public class TileSheetLayer : TileLayer
    {
        /// <summary>
        /// These are shared by all layers and used only for culling. DrawCells places tiles using
        /// Engine.TileWidth and Engine.TileHeight.
        /// </summary>
        public static int tileWidth = 64;
        public static int tileHeight = 64;
        public int tempTileCount;

        public static TileSheetLayer FromFile(ContentManager content, string path)
        {
            TileSheetLayer layer = new TileSheetLayer();
            List<string[]> rows = new List<string[]>();
            int width = 0;

            using (StreamReader reader = new StreamReader(TitleContainer.OpenStream(path)))
            {
                // An empty file returns null here and Trim throws.
                string textureName = reader.ReadLine().Trim();
                if (textureName != "none")
                    layer.texture = content.Load<Texture2D>(textureName);

                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Runs of spaces collapse into one. A blank line gives no cells and becomes a
                    // row of -1.
                    string[] cells = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    rows.Add(cells);
                    width = Math.Max(width, cells.Length);
                }
            }

            layer.map = new int[rows.Count, width];
            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // A token that is not an integer makes int.Parse throw.
                    layer.map[i, j] = j < rows[i].Length ? int.Parse(rows[i][j]) : -1;
                }
            }
            return layer;
        }

        public void Draw(SpriteBatch spriteBatch, Camera camera, Rectangle screenRect)
        {
            // Visible cell range, clamped to the map, including the cell that holds each screen
            // edge. A screenRect from x 130 to 1410 covers columns 2 through 22.
            tempTileCount = DrawCells(spriteBatch, Math.Max(0, screenRect.Left / tileWidth), Math.Max(0, screenRect.Top / tileHeight),
                Math.Min(Width - 1, screenRect.Right / tileWidth), Math.Min(Height - 1, screenRect.Bottom / tileHeight));
        }
    }
}
