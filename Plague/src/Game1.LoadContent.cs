/*
 * Fires four weapon types, sets up and tears down the game's content, and chooses the music for
 * each level. Each fire routine first looks in ordnanceList for a projectile of its own type that
 * is no longer alive and resets it. Only when none is free does it add a new one, so the list
 * grows only to the peak number of shots alive at once. Initialize builds the Dialog and
 * InputHandler components, the four HUD rectangles, the key table and the level-name table.
 * LoadContent loads shared assets once, guarded by gameLoaded, and on every call rebuilds the
 * camera and picks the music. ActivateGame runs UnloadContent, sets State to Game, then runs
 * LoadContent. UnloadContent empties the per-level lists and releases everything that LoadTexture
 * loaded through ContentDisposable.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LevelEngine;

namespace Plague
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private void AsteroidGun(Player player)
        {
            // Slot 13 is shared by the refire counter and the damage table for this weapon, so
            // both index lookups below must stay in step.
            player.refire[13] = 0;
            // Ammo is spent on every shot except when weaponEquip equals 17 or godMode is on; the
            // same guard appears in each fire routine.
            if (player.weaponEquip != 17 && !godMode) player.ammo--;

            // Any and then First scan the list twice, and both use the same predicate, so First
            // cannot throw here; the first dead asteriodShot found is reused instead of allocating
            // a new one.
            if (ordnanceList.OfType<asteriodShot>().Any(item => !item.alive))
                ordnanceList.OfType<asteriodShot>().First(item => !item.alive).Reset(player, damage[13]);
            else
            {
                // Reached only when every asteriodShot in the list is still alive, so the pool
                // grows by one.
                ordnanceList.Add(new asteriodShot(sprAsteroid96, player, damage[13]));
            }
            // The sound is placed at the horizontal position of the bullet start; the last
            // argument is a random value in [-0.05, 0.05), because NextDouble is in [0, 1) and is
            // divided by 10 and shifted down by 0.05.
            PlaySound(sndAsteroidGun, player.bulletStart.X, 0.5f * weaponSoundCoeff, ((float)random.NextDouble() / 10) - 0.05f);
            player.statTracker.shotsFired += 1;
            return;
        }

        private void CentipedeGun(Player player)
        {
            // Slot 14 indexes both refire and damage for this weapon.
            player.refire[14] = 0;
            if (player.weaponEquip != 17 && !godMode) player.ammo--;

            // Held in a local because both branches must hand the same instance to
            // player.centipedeControlled below.
            centipede newCentipede;
            if (ordnanceList.OfType<centipede>().Any(item => !item.alive))
            {
                newCentipede = ordnanceList.OfType<centipede>().First(item => !item.alive);
                // A recycled centipede receives fresh head and body sprites and the current damage
                // value, the same inputs the constructor takes.
                newCentipede.Reset(sprCentipedeHead, sprCentipedeBody, player, damage[14]);
            }
            else
            {
                newCentipede = new centipede(sprCentipedeHead, sprCentipedeBody, player, damage[14]);
                ordnanceList.Add(newCentipede);
            }
            // One firing adds 11 to shotsFired, not 1 as the other guns do.
            player.statTracker.shotsFired += 11;
            // The player keeps a reference to the centipede just fired, whether it was reused or
            // newly made, so this always points at a live instance after the call.
            player.centipedeControlled = newCentipede;
        }

        private void MagicGun(Player player)
        {
            // Slot 15 indexes both refire and damage for this weapon.
            player.refire[15] = 0;
            if (player.weaponEquip != 17 && !godMode) player.ammo--;

            // The player's angle is cast to float at the moment of firing, so the bullet starts
            // along the player's current aim; 32 is passed unchanged in both the reuse and the
            // create path.
            if (ordnanceList.OfType<MagicBullet>().Any(item => !item.alive))
                ordnanceList.OfType<MagicBullet>().First(item => !item.alive).Reset(alphaGradient, player, (float)player.angle, 32, damage[15]);
            else
            {
                ordnanceList.Add(new MagicBullet(alphaGradient, player, (float)player.angle, 32, damage[15]));
            }
            // Unlike the asteroid gun, the random offset here is not shifted, so it lies in [0,
            // 0.1).
            PlaySound(sndMagicGun, player.bulletStart.X, 0.45f * weaponSoundCoeff, ((float)random.NextDouble() / 10));
            player.statTracker.shotsFired += 1;
            return;
        }

        private void PortalGun(Player player)
        {
            // Slot 16 resets the refire counter; no damage value is passed to BlackHole in either
            // branch.
            player.refire[16] = 0;
            if (player.weaponEquip != 17 && !godMode) player.ammo--;

            if (ordnanceList.OfType<BlackHole>().Any(item => !item.alive))
                ordnanceList.OfType<BlackHole>().First(item => !item.alive).Reset(sprPortal, player);
            else
            {
                ordnanceList.Add(new BlackHole(sprPortal, player));
            }
            // Played at full weaponSoundCoeff volume with a fixed last argument of 0, so every
            // portal shot sounds the same.
            PlaySound(sndPortalGun, player.bulletStart.X, 1f * weaponSoundCoeff, 0f);
            player.statTracker.shotsFired += 1;
            return;
        }

        protected override void Initialize()
        {
            // Developer tools are switched off at start-up each time the game initializes.
            devTools = false;

            // A 480-line display turns on standardDef, which later picks the larger font in
            // LoadContent and is passed to Dialog; the ammo text is moved down to 89 to match.
            if (GraphicsDevice.DisplayMode.Height == 480)
            {
                this.standardDef = true;
                ammoTextOffset.Y = 89;
            }
            // With vertical sync off and IsFixedTimeStep false, Update and Draw run as often as
            // possible with a varying elapsed time instead of a fixed step.
            graphics.SynchronizeWithVerticalRetrace = false;
            IsFixedTimeStep = false;
            graphics.PreferMultiSampling = true;
            // Only a width of 1280 changes HUDspacing; any other width keeps its current value.
            switch (screenWidth)
            {
                case (1280):
                    HUDspacing = 88;
                    break;
            }

            // The dialog must exist before base.Initialize, because XNA runs LoadContent from
            // there and LoadContent writes dialog.dialogBox.
            dialog = new Dialog(this, Content, standardDef);
            Components.Add(dialog);
            // Added disabled and hidden, so it neither updates nor draws until something turns it
            // on.
            dialog.Enabled = false;
            dialog.Visible = false;

            // X is fixed at 1 and Y holds the viewport's width-to-height ratio; the vector is
            // handed to camera.Update in LoadContent.
            aspectRatio = new Vector2(1.0f, graphics.GraphicsDevice.Viewport.AspectRatio);
            base.Initialize();
            input = new InputHandler(this);
            Components.Add(input);

            // HUDbase is read here after base.Initialize has already run LoadContent.
            for (int i = 0; i < 4; i++)
            {
                // Each of the four player slots starts at -1.
                playerLives[i] = -1;
                // The four boxes are centred: total width is 4 widths plus 3 gaps, and the first
                // left edge is half the screen minus half that total. For example, screenWidth
                // 1280, HUDspacing 88 and a 200-wide HUDbase give 640 - (400 + 132) = 108, then
                // 396, 684 and 972, each at y 35.
                HUDRects[i] = new Rectangle((int)((screenWidth / 2) - ((HUDbase.Width * 2) + 1.5f * HUDspacing) + i * (HUDbase.Width + HUDspacing)), 35, HUDbase.Width, HUDbase.Height);
            }

            // The first index picks one of four actions and the second picks the player column;
            // column 0 uses the arrow keys, Enter and Back.
            keys[0, 0] = Keys.Left;
            keys[1, 0] = Keys.Right;
            keys[2, 0] = Keys.Enter;
            keys[3, 0] = Keys.Back;

            // Columns 1 to 3 each take a row of the number pad plus one key from the block above
            // the arrows.
            keys[0, 1] = Keys.NumPad8;
            keys[1, 1] = Keys.NumPad9;
            keys[2, 1] = Keys.NumPad7;
            keys[3, 1] = Keys.Insert;

            keys[0, 2] = Keys.NumPad5;
            keys[1, 2] = Keys.NumPad6;
            keys[2, 2] = Keys.NumPad4;
            keys[3, 2] = Keys.Home;

            keys[0, 3] = Keys.NumPad2;
            keys[1, 3] = Keys.NumPad3;
            keys[2, 3] = Keys.NumPad1;
            keys[3, 3] = Keys.PageUp;

            // Engine level numbers map to display names starting at -1, so index 0 shows as "2-1"
            // and 11 as "5-3".
            levelNames.Add(-1, "1-1");
            levelNames.Add(0, "2-1");
            levelNames.Add(1, "2-2");
            levelNames.Add(2, "2-3");
            levelNames.Add(3, "3-1");
            levelNames.Add(4, "3-2");
            levelNames.Add(5, "3-3");
            levelNames.Add(6, "4-1");
            levelNames.Add(7, "4-2");
            levelNames.Add(8, "4-3");
            levelNames.Add(9, "5-1");
            levelNames.Add(10, "5-2");
            levelNames.Add(11, "5-3");
        }

        protected override void LoadContent()
        {
            // XNA calls LoadContent once from base.Initialize, and ActivateGame calls it again;
            // the gameLoaded flag keeps fonts, sounds, interface art and particles from being
            // loaded or rebuilt on later calls.
            if (!gameLoaded)
            {
                spriteBatch = new SpriteBatch(GraphicsDevice);
                // standardDef, set in Initialize, chooses Arial18 for 480-line displays and
                // Arial14 otherwise; font2 is the same in both cases.
                if (!standardDef)
                    font = Content.Load<SpriteFont>("Fonts\\Arial14");
                else
                {
                    font = Content.Load<SpriteFont>("Fonts\\Arial18");
                }
                font2 = Content.Load<SpriteFont>("Fonts\\Arial21");
                // The title-safe area is captured once with the first viewport.
                titleSafeArea = GraphicsDevice.Viewport.TitleSafeArea;
                LoadTexturesInit();
                LoadSounds();
                LoadInterface();

                // Title music starts looping at bgmVolume, and genre records it so the level
                // switch below can tell which track is running.
                genre = Genre.Title;
                currentSong = Content.Load<Song>("Sounds/Music/Titlesong");
                dialog.dialogBox = Content.Load<Texture2D>("Interface\\int_dialogueBox");
                MediaPlayer.Play(currentSong);
                MediaPlayer.Volume = bgmVolume;
                MediaPlayer.IsRepeating = true;

                // Every particle object is created here once; UnloadContent only zeroes lifeLeft,
                // so these objects are reused for the whole run.
                for (int i = 0; i < maxParticles; i++) particles[i] = new Particle();

                gameLoaded = true;
            }

            // A new camera is made on every call, so zoom and position never carry over from the
            // previous level.
            camera = new Camera();
            // Only the Game state picks level or boss music; any other state falls through to the
            // title song.
            if (State == GameState.Game)
            {
                // Each level case restarts music only if its genre differs or the boss song is
                // playing. For example, going from level 1 to level 2 keeps Platform1 playing
                // without restarting the track, while leaving a boss fight restarts the level
                // song.
                if (!Engine.PvP)
                {
                    switch (Engine.CurrentLevel)
                    {
                        case (0):
                            if (genre != Genre.Tutorial || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Rising Infection");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Tutorial;
                                bossSongPlaying = false;
                            }
                            break;
                        case (1):
                        case (2):
                            if (genre != Genre.Platform1 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Retro Guido redux");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Platform1;
                                bossSongPlaying = false;
                            }
                            break;
                        case (3):
                            if (genre != Genre.Platform2 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Platform");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Platform2;
                                bossSongPlaying = false;
                            }
                            break;
                        case (4):
                            if (genre != Genre.Shooter1 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Shooter");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Shooter1;
                                bossSongPlaying = false;
                            }
                            break;
                        case (5):
                            if (genre != Genre.Shooter2 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Raining Disease");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Shooter2;
                                bossSongPlaying = false;
                            }
                            break;
                        case (6):
                            if (genre != Genre.Shooter3 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Digital Dirtwalk");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Shooter3;
                                bossSongPlaying = false;
                            }
                            break;
                        case (7):
                        case (8):
                            if (genre != Genre.RPG1 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/RPG");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.RPG1;
                                bossSongPlaying = false;
                            }
                            break;
                        case (9):
                            if (genre != Genre.RPG2 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Sea Chum");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.RPG2;
                                bossSongPlaying = false;
                            }
                            break;
                        case (10):
                            if (genre != Genre.Final1 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Boss Killer");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Final1;
                                bossSongPlaying = false;
                            }
                            break;
                        case (11):
                            if (genre != Genre.Final2 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Final");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Final2;
                                bossSongPlaying = false;
                            }
                            break;
                        case (12):
                            if (genre != Genre.Final3 || bossSongPlaying)
                            {
                                currentSong = Content.Load<Song>("Sounds/Music/Skybolt");
                                MediaPlayer.Play(currentSong);
                                genre = Genre.Final3;
                                bossSongPlaying = false;
                            }
                            break;
                        // Any level number without a case restarts the tutorial track
                        // unconditionally, even if it is already playing.
                        default:
                            currentSong = Content.Load<Song>("Sounds/Music/Rising Infection");
                            MediaPlayer.Play(currentSong);
                            genre = Genre.Tutorial;
                            bossSongPlaying = false;
                            break;
                    }
                }
                else if (!bossSongPlaying)
                {
                    // In PvP the boss track is started only once; bossSongPlaying stops it
                    // restarting when LoadContent runs again between PvP rounds.
                    currentSong = bossMusic;
                    MediaPlayer.Play(currentSong);
                    genre = Genre.Boss;
                    bossSongPlaying = true;
                }
            }
            else
            {
                // Outside the Game state the title song is restarted on every call, with no check
                // of the current genre.
                currentSong = Content.Load<Song>("Sounds/Music/Titlesong");
                MediaPlayer.Play(currentSong);
                genre = Genre.Title;
                bossSongPlaying = false;
            }

            // Width / 2 is integer division before dividing by the zoom, giving the screen centre
            // in world units. For example, a 1280x720 viewport at zoomScale 2 gives (320, 180).
            screenCenter = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 / camera.zoomScale, graphics.GraphicsDevice.Viewport.Height / 2 / camera.zoomScale);
            // The camera limits are the level size in pixels minus one tile in each direction,
            // taken from the largest layer.
            camera.Update(players, screenCenter, aspectRatio, GetLevelWidthInPixels() - TileSheetLayer.tileWidth, GetLevelHeightInPixels() - TileSheetLayer.tileHeight);
            // Loading is raised and updateTimer restarted after every content load.
            Loading = true;
            updateTimer = 0;
        }

        protected override void UnloadContent()
        {
            // Only per-level state is dropped here; fonts, sounds and interface art loaded through
            // Content in the first LoadContent call stay in memory.
            tileSheetLayers.Clear();
            players.Clear();
            wallList.Clear();
            wallsOnScreen.Clear();
            enemyList.Clear();
            EnemiesOnScreen.Clear();
            weaponPickupList.Clear();
            ordnanceList.Clear();
            spawnPoints.Clear();
            screenLocks.Clear();
            meleeList.Clear();
            RevParticles.Clear();
            torchList.Clear();
            NPCs.Clear();
            dialogScenes.Clear();
            weaponSpawnPoints.Clear();

            Engine.PvPCharsKills.Clear();
            // Spawn and screen-lock position arrays are reallocated at fixed sizes of 20 and 10,
            // so a level cannot use more slots than these.
            spawnPointsOnLevel = new Vector2[20];
            screenLocksPos = new Vector2[10];

            // Points and continues are cleared for all four player slots.
            playerPoints = new int[4];
            continuesUsed = new int[4];
            levelBoss = null;
            currentCinematic = null;

            loaderAngle = 0;
            maxBytesAllocated = 0;
            gameOverTimer = 0;

            bkgColor = Color.White;
            exitCreated = false;
            // Particles are expired in place rather than removed, which needs every entry to have
            // been created by the first LoadContent call.
            for (int i = 0; i < particles.Length; i++) particles[i].lifeLeft = 0;

            // This releases every asset loaded through ContentDisposable, including each texture
            // returned by LoadTexture, so those references must not be drawn after this point.
            ContentDisposable.Unload();
        }

        private int GetLevelWidth()
        {
            // The result is the widest layer in tiles. With no layers it stays at -10000, which
            // makes the pixel width below negative.
            int max = -10000;
            foreach (TileSheetLayer iLayer in tileSheetLayers)
            {
                // For example, layers 40 and 60 tiles wide give 60.
                max = Math.Max(max, iLayer.Width);
            }

            return max;
        }

        public int GetLevelHeight()
        {
            int max = -10000;
            foreach (TileSheetLayer iLayer in tileSheetLayers)
            {
                max = Math.Max(max, iLayer.Height);
            }

            return max;
        }

        private int GetLevelWidthInPixels()
        {
            // For example, 60 tiles at a tile width of 32 gives 1920 pixels.
            return GetLevelWidth() * Engine.TileWidth;
        }

        public int GetLevelHeightInPixels()
        {
            return GetLevelHeight() * Engine.TileHeight;
        }

        private void ActivateGame()
        {
            // UnloadContent must run first so the old level's lists are empty; State is set before
            // LoadContent so its music switch takes the Game branch.
            UnloadContent();
            State = GameState.Game;
            LoadContent();
        }

        private Texture2D LoadTexture(string textureString)
        {
            // Each key maps to a content path loaded through ContentDisposable, whose
            // ContentManager caches by path, so repeated keys return the same texture until the
            // next UnloadContent. Some keys share one asset, such as sprVirusWasp and animWasp.
            switch (textureString)
            {
                case ("animVirusA"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\VirusA");
                case ("animVirusE1"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\spr_Ene_Virusfodder");
                case ("sprVirusFlying"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\spr_Ene_VirusFlying");
                case ("animVirusFlame"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\spr_Ene_VirusFlamethrower");
                case ("sprVirusWasp"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\spr_ene_VirusWasp");
                case ("animVirusMelee"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\spr_Ene_VirusMelee");
                case ("animVirusTank"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\spr_Ene_VirusTank");
                case ("animWallClimber"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\Wall Climber");
                case ("animWasp"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\spr_ene_VirusWasp");
                case ("animStrider"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Viruses\\spr_Ene_Strider");
                case ("sprEnmBanana"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Platform\\spr_Ene_plt_Banadito");
                case ("sprEnmPltShark"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Platform\\spr_Ene_plt_shark");
                case ("sprEnmPltArmadillo"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Platform\\spr_Ene_plt_armadillo");
                case ("sprEnmPltBanana"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Platform\\spr_Ene_plt_Banadito");
                case ("sprEnmPltPenguin"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Platform\\spr_Ene_plt_Hunterpenguin");
                case ("sprEnmPltPelican"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Platform\\spr_Ene_plt_Pelican");
                case ("sprEnmPltThwomp"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Platform\\spr_Ene_ply_Pizzasmasher");
                case ("animSunflower"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Platform\\spr_Ene_plt_Sunflower");
                case ("sprEnmShoThunderbird"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Shooter\\spr_Ene_sho_P51");
                case ("sprEnmShoLightning"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Shooter\\spr_Ene_sho_P40");
                case ("sprEnmShotB29Bomber"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Shooter\\spr_Ene_sho_B29");
                case ("sprInfantry"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Shooter\\spr_Ene_sho_infantry");
                case ("sprTurret"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Shooter\\spr_Ene_sho_spaceturret");
                case ("sprTank"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Shooter\\spr_enm_sho_tank");
                case ("sprOrc"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\spr_ene_rpg_Orcfinal");
                case ("sprGoblin"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\spr_rpg_goblin");
                case ("sprKnight"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\Spr_Ene_Rpg_Knightfinal");
                case ("sprBlackKnight"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\Spr_Ene_Rpg_BlackKnight");
                case ("sprSiegeTower"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\spr_rpg_siegeTower");
                case ("sprArcherTower"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\spr_Ene_rpg_archertower");
                case ("sprOozeRanged"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\Spr_Ene_rpg_BlueRangedOoze");
                case ("sprOozeLarge"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\spr_rpg_redooze");
                case ("sprArcher"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\RPG\\spr_Ene_rpg_Archer");
                case ("animScorpionBoss"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_tut_boss");
                case ("animDirbyBoss"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_dirby_boss");
                case ("animFlytrapBoss"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_piranha_boss");
                case ("sprFlytrapSeed"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\sprFlytrapSeed");
                case ("sprFlytrapVine"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_piranha_vines");
                case ("animRTypeBoss"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_Rtype_boss");
                case ("animRTypeBossBullet"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\blueBullet");
                case ("animGearBoss"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_Gear");
                case ("animGearBossMini"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_GearMini");
                case ("animAirship"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_Airship");
                case ("animAirshipBomb"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\airshipBomb");
                case ("animDragonBoss"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_redneckDragon");
                case ("animRatBoss"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_RatBoss");
                case ("animRatSlice"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_RatSlice");
                case ("animFinalBoss"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\spr_enm_final_boss");
                case ("animFinalBossLaserStart"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\finBossLaserStart");
                case ("animFinalBossLaserScale"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\Enemies\\Bosses\\finBossLaserScale");
                case ("sprFinBossPlat"):
                    return ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\fin3_plt_bossPlatforms");
            }
            // Any key not listed returns null instead of throwing, so callers receive a null
            // texture.
            return null;
        }
    }
}
