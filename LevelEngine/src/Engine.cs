/*
 * Holds game-wide settings and shared state as static fields that other classes read directly;
 * enemies scale HP from difficulty and playerCount and place themselves relative to ScreenRect. It
 * also converts tile cells to pixel positions and adds a list extension that removes items
 * matching a predicate.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public static class Engine
    {

        public static int TileWidth = 64;
        public static int TileHeight = 64;
        public const int CELL_WIDTH = 64;

        public static class Weapon
        {
            public const int Boomerang = 9;
        }
        public static int ScreenWidth = 1280;
        public static int ScreenHeight = 720;
        /// <summary>
        /// Computed once from ScreenWidth and ScreenHeight when the class initializes; later
        /// changes to those fields do not resize it.
        /// </summary>
        public static Rectangle FullScreen = new Rectangle(0, 0, Engine.ScreenWidth, Engine.ScreenHeight);

        /// <summary>
        /// Enemy.Constructor scales HP by (playerCount - 1), so this must be set before enemies are
        /// built; at 0 it lowers the factor by 0.5.
        /// </summary>
        public static int playerCount = 0;
        public static int levelsUnlocked = 0;
        public static int difficulty = 0;
        public static int healthParticles = 0;
        public static int CurrentLevel = 0;
        public static int[] highScores = new int[16];
        public static bool PvP = false;
        /// <summary>
        /// Takes number of kills scored after a match of PvP, In the format [Player.character, kills]
        /// </summary>
        public static Dictionary<Player.character, int> PvPCharsKills = new Dictionary<Player.character, int>();

        public static int[] maxAmmo = new int[18];

        public static Texture2D sprPixel;

        public static Texture2D[] sprParticleNumbers = new Texture2D[2];

        public static Texture2D sprHealthBarBase, sprHealthBar, sprHealthBarBlack;


        public static int TileCount = 0;

        public static bool showDebug = false, showCollisions = false, showStats, paused = false;

        public static Rectangle ScreenRect;

        /// <summary>
        /// Multiplies cell indices by tile size, so cell (3,2) maps to (192,128) with 64-pixel
        /// tiles.
        /// </summary>
        public static Vector2 ConvertCellToPosition(Point point)
        {
            return new Vector2(point.X * TileWidth, point.Y * TileHeight);
        }
        public static Vector2 ConvertCellToPosition(int X, int Y)
        {
            return new Vector2(X * TileWidth, Y * TileHeight);
        }

        /// <summary>
        /// Removes all elements that match the condition defined by the specified predicate
        /// </summary>
        public static void RemoveAll<T>(this List<T> list, Func<T, bool> match)
        {
            // Walks backward so each RemoveAt only shifts elements already visited; a forward pass
            // would skip the item after every removal.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (match(list[i])) list.RemoveAt(i);
            }
        }
    }
}
