/*
 * Holds the game's shared enums, the static wall list and random source, the SaveGame record, the
 * debug and stats overlays, the tutorial prompts, and saving of progress to XNA storage. Save,
 * load and delete each get a container named "Storage" from OpenContainer, which blocks until the
 * device opens it, and work on "SaveData.sav", written as XML of SaveGame. LoadSavedGame copies
 * the file's values into LevelEngine.Engine.levelsUnlocked, LevelEngine.Engine.highScores and
 * potpourriUnlocked. If there is no file, it writes the current values out instead. DeleteSaveData
 * removes the file and resets those same three values in memory.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
#endregion

namespace Plague
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Members are numbered from 0 in the order declared, so inserting or reordering one
        /// changes the number of every member after it.
        /// </summary>
        enum Enemies
        {
            Armadillo,
            Banana,
            Pelican,
            Penguin,
            Shark,
            Sunflower,
            Thwomp,
            Infantry,
            B29Bomber,
            P38Lightning,
            P47Thunderbird,
            RtypeHeavyFormX,
            RtypeMediumFormX,
            RtypeLightFormX,
            RtypeHeavyFormSq,
            RtypeMediumFormSq,
            RtypeLightFormSq,
            Tank,
            Turret,
            Archer,
            Goblin,
            Knight,
            OozeRed,
            Orc,
            SiegeTower,
            Lemming,
            VirusSpider,
            VirusFodder,
            VirusMelee,
            VirusFlame,
            VirusFlying,
            VirusStrider,
            VirusTank,
            VirusWasp
        }
        /// <summary>
        /// DrawDebug shows its engine overlay only while State equals Game.
        /// </summary>
        public enum GameState
        {
            Splash,
            Game,
            MainMenu,
            PauseMenu,
            Help,
            HelpPause,
            CharacterSelect,
            LevelSelect
        }
        enum Genre
        {
            Title,
            Tutorial,
            Platform1,
            Platform2,
            Shooter1,
            Shooter2,
            Shooter3,
            RPG1,
            RPG2,
            Final1,
            Final2,
            Final3,
            Boss
        }
        public enum PvPRules
        {
            LMS,
            FirstTo5
        }

        //Collections
        static List<LevelEngine.Wall> wallList = new List<LevelEngine.Wall>();     //These are all the walls in the CURRENT level.

        /// <summary>
        /// A single static Random shared by all of Game1; System.Random is not thread-safe, so
        /// calls to it belong on one thread.
        /// </summary>
        static Random random = new Random();

        /// <summary>
        /// XmlSerializer writes each public field as an element named after the field. Renaming a
        /// field means older save files no longer fill it, and it loads as its default value.
        /// </summary>
        public struct SaveGame
        {
            public int levelsUnlocked;
            /// <summary>
            /// SaveData stores the engine's own array here, not a copy, and LoadSavedGame puts the
            /// loaded array in its place.
            /// </summary>
            public int[] highScores;
            public bool Potpourri;
        }

        private void DrawDebug()
        {
            // Each position is debugPosX times a column plus debugPosY times a row, so skipped row
            // numbers leave blank lines between groups.
            if (LevelEngine.Engine.showDebug && State == GameState.Game)
            {
                DrawOutlineText(font, "Player angle = " + players[0].angle, debugPosX * 2 + debugPosY * 1, Color.White, Color.Black);
                DrawOutlineText(font, "Player velocity = " + players[0].velocity, debugPosX * 2 + debugPosY * 3, Color.White, Color.Black);
                DrawOutlineText(font, "Player position = " + players[0].position, debugPosX * 2 + debugPosY * 4, Color.White, Color.Black);
                DrawOutlineText(font, "Current animation frame = " + players[0].torsoAnim.CurrentFrame, debugPosX * 2 + debugPosY * 5, Color.White, Color.Black);
                DrawOutlineText(font, "onGround = " + players[0].onGround, debugPosX * 2 + debugPosY * 6, Color.White, Color.Black);
                DrawOutlineText(font, "Player combo = " + players[0].combo, debugPosX * 2 + debugPosY * 8, Color.White, Color.Black);
                DrawOutlineText(font, "Wall in level = " + wallList.Count, debugPosX * 2 + debugPosY * 10, Color.White, Color.Black);
                DrawOutlineText(font, "Walls on screen = " + wallsOnScreen.Count, debugPosX * 2 + debugPosY * 11, Color.White, Color.Black);
                // Adds the enemies still queued in spawn points linked to screen locks to the live
                // ones, so enemies that have not spawned yet are counted too.
                DrawOutlineText(font, "Enemy count = " + (enemyList.Count + screenLocks.SelectMany(item => item.linkedSpawnPoints).Sum(item => item.enemiesToSpawn.Count)), debugPosX * 2 + debugPosY * 12, Color.White, Color.Black);
                DrawOutlineText(font, "Ordnance count = " + ordnanceList.Count, debugPosX * 2 + debugPosY * 13, Color.White, Color.Black);
                DrawOutlineText(font, "Enemy Ordnance Count = " + ordnanceList.Where(item => item.origin == LevelEngine.Ordnance.Origin.enemy).Count(), debugPosX * 2 + debugPosY * 14, Color.White, Color.Black);
                DrawOutlineText(font, "Particle count = " + particles.Where(item => item.lifeLeft > 0).Count(), debugPosX * 2 + debugPosY * 15, Color.White, Color.Black);
                DrawOutlineText(font, "Ordnance Updating = " + ordnanceList.Where(item => item.alive).Count(), debugPosX * 2 + debugPosY * 16, Color.White, Color.Black);
                DrawOutlineText(font, "Camera position = " + camera.Position.X + " " + camera.Position.Y, debugPosX * 2 + debugPosY * 18, Color.White, Color.Black);
                DrawOutlineText(font, "Camera zoom scale = " + camera.zoomScale, debugPosX * 2 + debugPosY * 19, Color.White, Color.Black);
                DrawOutlineText(font, "screenWidth = " + screenWidth, debugPosX * 2 + debugPosY * 20, Color.White, Color.Black);
                DrawOutlineText(font, "HUDspacing = " + HUDspacing, debugPosX * 2 + debugPosY * 21, Color.White, Color.Black);

                // Turns the mouse's screen position into world space: take its offset from the
                // screen centre, divide by zoom, then add the camera position. With mouse X 740,
                // screenWidth 1280, zoom 2 and camera X 1000, that gives (740 - 640) / 2 + 1000 =
                // 1050.
                mousePos.X = (int)((mouseState.X - screenWidth / 2) / camera.zoomScale + camera.Position.X);
                mousePos.Y = (int)((mouseState.Y - screenHeight / 2 + 0.5f) / camera.zoomScale + camera.Position.Y);
                DrawOutlineText(font, "Mouse Position = " + mousePos, debugPosX * 2 + debugPosY * 22, Color.White, Color.Black);

                // Dividing by 64 and flooring gives the index of the 64-unit cell under the mouse.
                // World (1050, 200) becomes (16, 3). Flooring makes negative fractions go down a
                // cell, not toward zero.
                mousePos.X /= 64;
                mousePos.Y /= 64;
                mousePos.X = (int)Math.Floor(mousePos.X);
                mousePos.Y = (int)Math.Floor(mousePos.Y);
                DrawOutlineText(font, "Cell under mouse = " + mousePos.ToString(), debugPosX * 2 + debugPosY * 23, Color.White, Color.Black);

                // Subtracting the measured text size puts the bottom-right corner of the text, not
                // its top-left, at column 60, row 32, so the FPS text grows leftward.
                DrawOutlineText(font, _DisplayFPS.ToString() + " FPS", debugPosX * 60 + debugPosY * 32 - font.MeasureString(_DisplayFPS.ToString() + " FPS"), Color.White, Color.Black);
                DrawOutlineText(font, "Bytes Allocated = " + bytesCurrentlyAllocated, debugPosX * 2 + debugPosY * 32, Color.White, Color.Black);
                DrawOutlineText(font, "Max Allocated = " + maxBytesAllocated, debugPosX * 2 + debugPosY * 33, Color.White, Color.Black);

                DrawOutlineText(font, "Current Level = " + LevelEngine.Engine.CurrentLevel, debugPosX * 22 + debugPosY * 33, Color.White, Color.Black);
                DrawOutlineText(font, "# of tiles = " + LevelEngine.Engine.TileCount, debugPosX * 34 + debugPosY * 33, Color.White, Color.Black);
            }
            // The stats panel does not depend on the debug flag or on the game state, only on
            // there being at least one player.
            if (LevelEngine.Engine.showStats && players.Count > 0)
            {
                DrawOutlineText(font, "Shots Fired = " + players[0].statTracker.shotsFired, debugPosX + debugPosY, Color.White, Color.Black);
                DrawOutlineText(font, "Shots Hit = " + players[0].statTracker.shotsHit, debugPosX + debugPosY * 2, Color.White, Color.Black);
                // The guard avoids dividing by zero. Otherwise accuracy is cut down to two
                // decimals, not rounded: 7 hits of 9 shots gives floor(77777.7 / 10) = 7777, which
                // is 77.77%.
                if (players[0].statTracker.shotsFired > 0)
                {
                    float shotsFired = players[0].statTracker.shotsFired;
                    float shotsHit = players[0].statTracker.shotsHit;
                    double accuracy = System.Math.Floor(shotsHit * 10000 / shotsFired);
                    accuracy = accuracy / 100;
                    DrawOutlineText(font, "Accuracy = " + accuracy + "%", debugPosX + debugPosY * 3, Color.White, Color.Black);
                }
                else
                {
                    DrawOutlineText(font, "Accuracy = 0%", debugPosX + debugPosY * 3, Color.White, Color.Black);
                }

                DrawOutlineText(font, "Damage Dealt = " + players[0].statTracker.damageDealt, debugPosX + debugPosY * 4, Color.White, Color.Black);
                DrawOutlineText(font, "Damage Taken = " + players[0].statTracker.damageTaken, debugPosX + debugPosY * 5, Color.White, Color.Black);

                // Treats 22 distance units as a foot. The remainder after whole feet is scaled to
                // inches with integer maths. Distance 100 has remainder 12, so 12 * 12 / 22 = 6
                // inches. Since the inches never exceed that remainder, (100 - 6) / 22 still gives
                // 4 feet.
                float inchDist = (int)(players[0].statTracker.distanceTraveled) % 22 * 12 / 22;
                int feetDist = (int)(players[0].statTracker.distanceTraveled - inchDist) / 22;
                DrawOutlineText(font, "Distance Traveled = " + feetDist + "ft " + inchDist + "in", debugPosX + debugPosY * 6, Color.White, Color.Black);

                DrawOutlineText(font, "Enemies Killed = " + players[0].statTracker.enemiesKilled, debugPosX + debugPosY * 7, Color.White, Color.Black);
                DrawOutlineText(font, "Weapons Found = " + players[0].statTracker.weaponsFound, debugPosX + debugPosY * 8, Color.White, Color.Black);
                DrawOutlineText(font, "Melee hits = " + players[0].statTracker.meleesHit, debugPosX + debugPosY * 9, Color.White, Color.Black);

                // Counts 3600 units to a minute, which is 60 per second. The seconds left over are
                // time / 60 to two decimals: 4000 gives 1 minute, then round(400 / 0.6) / 100 =
                // 6.67, shown as 0:1:6.67.
                int time = players[0].statTracker.timeTaken;
                int minutes = 0, hours = 0;
                while (time >= 3600)
                {
                    time -= 3600;
                    minutes++;
                }
                while (minutes >= 60)
                {
                    minutes -= 60;
                    hours++;
                }

                float seconds = (float)System.Math.Round(time / 0.6f * 1) / 100;
                DrawOutlineText(font, "Time alive = " + hours + ":" + minutes + ":" + seconds, debugPosX + debugPosY * 10, Color.White, Color.Black);
            }
        }

        private void DrawTutorialText()
        {
            // Grows screenRect by 396 on each side and 224 above and below, so prompts near the
            // edge still draw. The matching negative Inflate at the end must stay, or the
            // rectangle would keep growing every frame.
            screenRect.Inflate(396, 224);
            //Press X to fire
            if (screenRect.Contains((int)tutorialTextPosition1.X, (int)tutorialTextPosition1.Y))
            {
                // An origin of half the texture width centres each prompt horizontally on its
                // position, and 1.5 scales it up. The surrounding SpriteBatch Begin must already
                // be active.
                spriteBatch.Draw(tutPressX, tutorialTextPosition1, null, Color.White, 0, Vector2.UnitX * tutPressX.Width / 2, 1.5f, SpriteEffects.None, 0);
            }
            //Press A to jump
            if (screenRect.Contains((int)tutorialTextPosition1.X, (int)tutorialTextPosition1.Y + 40))
            {
                spriteBatch.Draw(tutPressA, tutorialTextPosition1 + debugPosY * 4, null, Color.White, 0, Vector2.UnitX * tutPressA.Width / 2, 1.5f, SpriteEffects.None, 0);
            }
            //Press B to reload
            if (screenRect.Contains((int)tutorialTextPosition1.X, (int)tutorialTextPosition1.Y + 40))
            {
                spriteBatch.Draw(tutPressB, tutorialTextPosition1 + debugPosY * 8, null, Color.White, 0, Vector2.UnitX * tutPressB.Width / 2, 1.5f, SpriteEffects.None, 0);
            }
            //Press Y to...
            if (screenRect.Contains((int)tutorialTextPosition1.X, (int)tutorialTextPosition1.Y))
            {
                spriteBatch.Draw(tutPressY, tutorialTextPosition1 + debugPosY * 12, null, Color.White, 0, Vector2.UnitX * tutPressY.Width / 2, 1.5f, SpriteEffects.None, 0);
            }
            //Hold RB to crouch
            if (screenRect.Contains((int)tutorialTextPosition2.X, (int)tutorialTextPosition2.Y))
            {
                // The second and third prompt positions are checked on their own, so each one
                // appears as soon as it comes near the screen.
                spriteBatch.Draw(tutPressRB, tutorialTextPosition2, null, Color.White, 0, Vector2.UnitX * tutPressRB.Width / 2, 1.5f, SpriteEffects.None, 0);
            }

            if (screenRect.Contains((int)tutorialTextPosition3.X, (int)tutorialTextPosition3.Y))
            {
                spriteBatch.Draw(tutThisHurts, tutorialTextPosition3, null, Color.White, 0, Vector2.UnitX * tutThisHurts.Width / 2, 1.5f, SpriteEffects.None, 0);
            }
            screenRect.Inflate(-396, -224);
        }

        /// <summary>
        /// Waits on the async open, so the calling thread stalls until the device answers. The
        /// caller owns the returned container and must Dispose it, which also commits any writes.
        /// </summary>
        private static Microsoft.Xna.Framework.Storage.StorageContainer OpenContainer(
    Microsoft.Xna.Framework.Storage.StorageDevice storageDevice, string saveGameName)
        {
            IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);

            result.AsyncWaitHandle.WaitOne();

            Microsoft.Xna.Framework.Storage.StorageContainer container = storageDevice.EndOpenContainer(result);

            result.AsyncWaitHandle.Close();

            return container;
        }

        /// <summary>
        /// Does nothing in trial mode or when the device is missing or disconnected.
        /// FileMode.Create replaces an existing save. The finally block closes the stream and
        /// disposes the container even if serialisation throws, so the container is never left
        /// open.
        /// </summary>
        private void SaveData(Microsoft.Xna.Framework.Storage.StorageDevice storageDevice)
        {
            if (Guide.IsTrialMode)
                return;

            if (storageDevice != null && storageDevice.IsConnected)
            {
                SaveGame data = new SaveGame();
                data.levelsUnlocked = LevelEngine.Engine.levelsUnlocked;
                // The array reference is stored as it is, so the file holds the engine's scores at
                // the moment of the call.
                data.highScores = LevelEngine.Engine.highScores;
                data.Potpourri = potpourriUnlocked;

                Microsoft.Xna.Framework.Storage.StorageContainer container = OpenContainer(storageDevice, "Storage");

                string filename = "SaveData.sav";

                Stream stream = container.OpenFile(filename, FileMode.Create);

                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
                    serializer.Serialize(stream, data);
                }
                finally
                {
                    stream.Close();
                    container.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Leaves the engine values untouched when the device is missing or disconnected, when the
        /// file is absent, or when the file cannot be parsed. They change only after a successful
        /// read.
        /// </summary>
        private void LoadSavedGame(Microsoft.Xna.Framework.Storage.StorageDevice storageDevice)
        {
            if (storageDevice != null && storageDevice.IsConnected)
            {

                Microsoft.Xna.Framework.Storage.StorageContainer container = OpenContainer(storageDevice, "Storage");


                // Check to see whether the save exists.
                if (!container.FileExists("SaveData.sav"))
                {
                    // Dispose the container, since it's no longer needed.
                    container.Dispose();

                    // If the save game didn't exist, save it now.
                    SaveData(storageDevice);

                    // Set once the new file has been written from the values already in memory, so
                    // callers get false here and also when the file cannot be parsed.
                    saveGameFound = false;
                    // Return now.
                    return;
                }

                // Open the file.
                Stream stream = container.OpenFile("SaveData.sav", FileMode.Open, FileAccess.Read);

                // Read the data from the file.
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
                SaveGame data;
                try
                {
                    // XmlSerializer reports malformed or mismatched XML as an
                    // InvalidOperationException. The return in that catch still runs the finally
                    // block, so the stream and container are closed.
                    data = (SaveGame)serializer.Deserialize(stream);
                }
                catch (InvalidOperationException)
                {
                    // A save that can't be read is treated as none.
                    saveGameFound = false;
                    return;
                }
                finally
                {
                    // Close the file.
                    stream.Close();

                    // Dispose the container, to commit changes.
                    container.Dispose();
                }

                // Apply the data that was read.
                LevelEngine.Engine.levelsUnlocked = data.levelsUnlocked;
                // The engine gets whatever array length the file held, which can differ from the
                // array it had before.
                LevelEngine.Engine.highScores = data.highScores;
                potpourriUnlocked = data.Potpourri;
            }
        }

        /// <summary>
        /// The in-memory reset below runs even with no device connected, so progress is cleared
        /// whether or not a file was deleted.
        /// </summary>
        private void DeleteSaveData(Microsoft.Xna.Framework.Storage.StorageDevice storageDevice)
        {
            if (storageDevice != null && storageDevice.IsConnected)
            {

                Microsoft.Xna.Framework.Storage.StorageContainer container = OpenContainer(storageDevice, "Storage");


                // Check to see whether the save exists.
                if (container.FileExists("SaveData.sav"))
                {
                    container.DeleteFile("SaveData.sav");
                }
                container.Dispose();
            }

            LevelEngine.Engine.levelsUnlocked = 0;
            // Zeroes the scores in place, keeping both the array's length and the reference that
            // SaveData will write out.
            for (int i = 0; i < LevelEngine.Engine.highScores.Length; i++)
            {
                LevelEngine.Engine.highScores[i] = 0;
            }
            potpourriUnlocked = false;
        }
    }

    public enum StorageDeviceSelectorEventResponse
    {
        None,
        Prompt,
        Force
    }
}
