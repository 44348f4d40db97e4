/*
 * Holds a map as two lists, tile layers and tile sheet layers, reports its size as the largest
 * layer in each list, and draws every layer. Pixel sizes are the tile counts times
 * Engine.TileWidth or Engine.TileHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LevelEngine
{
    public class TileMap
    {
        public List<TileLayer> Layers = new List<TileLayer>();
        public List<TileSheetLayer> TileSets = new List<TileSheetLayer>();

        /// <summary>
        /// Largest Width over all layers, in tiles; with no layers the result stays at the starting
        /// value of -10000.
        /// </summary>
        public int GetWidth()
        {
            int width = -10000;
            foreach (TileLayer l in Layers)
            {
                width = Math.Max(width, l.Width);
            }
            return width;
        }
        public int GetHeight()
        {

            int height = -10000;
            foreach (TileLayer l in Layers)
            {
                height = Math.Max(height, l.Height);
            }
            return height;
        }
        /// <summary>
        /// Multiplies the tile count, so an empty map gives a negative pixel width.
        /// </summary>
        public int GetWidthInPixels()
        {
            return GetWidth() * Engine.TileWidth;
        }
        public int GetHeightInPixels()
        {
            return GetHeight() * Engine.TileHeight;
        }

        /// <summary>
        /// Same maximum taken over the tile sheet layers; an empty list also returns -10000.
        /// </summary>
        public int GetTileSetWidth()
        {
            int width = -10000;
            foreach (TileSheetLayer l in TileSets)
            {
                width = Math.Max(width, l.Width);
            }
            return width;
        }
        public int GetTileSetHeight()
        {
            int height = -10000;
            foreach (TileSheetLayer l in TileSets)
            {
                height = Math.Max(height, l.Height);
            }
            return height;
        }
        public int GetTileSetWidthInPixels()
        {
            return GetTileSetWidth() * Engine.TileWidth;
        }
        public int GetTileSetHeightInPixels()
        {
            return GetTileSetHeight() * Engine.TileHeight;
        }
        /// <summary>
        /// All tile layers are drawn before any tile sheet layer, each in list order; only the
        /// sheet layers receive screenRect.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Camera camera, Rectangle screenRect)
        {
            foreach (TileLayer l in Layers)
            {
                l.Draw(spriteBatch, camera);
            }
            foreach (TileSheetLayer l in TileSets)
            {
                l.Draw(spriteBatch, camera, screenRect);
            }
        }
    }
}
