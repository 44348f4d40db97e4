/*
 * Holds the game's shared state: four-slot per-player arrays, entity lists, HUD layout offsets,
 * menu textures, sounds and weapon tables, all of which the game loop reads and rewrites. The
 * constructor wires up the graphics device manager, a second content manager, the gamer-services
 * and storage components, and sets the back buffer size from Engine. During play, PlaySound turns
 * a world X position into stereo pan around the current view, and ChooseVacantRespawnPoint picks
 * the respawn point farthest from its nearest player. UpdateWeaponStats must run before the
 * per-weapon tables are read, because it fills them with values for the current mode. CreateEnemy
 * builds an enemy from an enum value, wiring in the projectile textures and shared lists that type
 * needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using LevelEngine;

namespace Plague
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private bool saveGameFound = true;

        //Enable developer tools?
        private bool devTools = true;

        //Player input and status for the HUD
        private GamePadState[] pads = new GamePadState[4];
        /// <summary>
        /// Each respawn point's distance check in ChooseVacantRespawnPoint runs against this list,
        /// and that method only ranks respawn points when the list has at least one entry.
        /// </summary>
        private List<LevelEngine.Player> players = new List<LevelEngine.Player>();
        /// <summary>
        /// Like pads, these three arrays hold one entry per player slot, indexed 0 to 3.
        /// </summary>
        private int[] playerLives = new int[4];
        private int[] playerPoints = new int[4];
        private int[] continuesUsed = new int[4];
        /// <summary>
        /// -1 lies outside the 0–3 slot range, so it cannot name any player.
        /// </summary>
        private int playerPaused = -1;

        //For speed, list of walls on the screen only
        private List<LevelEngine.Wall> wallsOnScreen = new List<LevelEngine.Wall>();

        //Enemy lists
        private List<LevelEngine.Enemy> enemyList = new List<LevelEngine.Enemy>();
        private List<LevelEngine.Enemy> EnemiesOnScreen = new List<LevelEngine.Enemy>();

        //Weapon pickups and ordnance
        private List<LevelEngine.WeaponPickup> weaponPickupList = new List<LevelEngine.WeaponPickup>();
        private List<LevelEngine.Ordnance> ordnanceList = new List<LevelEngine.Ordnance>();

        //Spawn point list.  These guys bring the enemies.
        private List<LevelEngine.SpawnPoint> spawnPoints = new List<LevelEngine.SpawnPoint>();

        //Melee weapon "hit boxes"
        private List<LevelEngine.melee> meleeList = new List<LevelEngine.melee>();
        private List<ReverseParticle> RevParticles = new List<ReverseParticle>();

        //Particle pool
        private Particle[] particles = new Particle[maxParticles];

        //Pyrotechnics
        private List<LevelEngine.Fireworks> fireworkList = new List<LevelEngine.Fireworks>();
        private List<LevelEngine.TorchFlame> torchList = new List<LevelEngine.TorchFlame>();

        //Drawn scenes
        private List<LevelEngine.DialogScene> dialogScenes = new List<LevelEngine.DialogScene>();
        private Vector2[] dialogScenePositions = new Vector2[5];

        //Respawns are stupid if they're done when the player dies :)
        private LevelEngine.RespawnPoint[] respawnPoints = new LevelEngine.RespawnPoint[4];
        private List<LevelEngine.WeaponSpawn> weaponSpawnPoints = new List<LevelEngine.WeaponSpawn>();

        //Weapon stats
        private float[] damage = new float[18];
        private string[] weaponNames = new string[18];
        private int[] refireRate = new int[18];

        //TV's payload.  Where do we lead people to?
        private Vector2 levelExitPos = new Vector2(0f, 0f);

        //This one has a bunch of superenemy textures
        private Dictionary<Enemies, Texture2D> superTextures = new Dictionary<Enemies, Texture2D>();

        //Textures used for menus
        private Texture2D[] HUDPortraits = new Texture2D[4];
        /// <summary>
        /// Sized to 18 to line up with the weapon stat arrays, so one weapon number indexes all of
        /// them.
        /// </summary>
        private Texture2D[] weaponTextures = new Texture2D[18];

        private Texture2D[] pauseMenuBG = new Texture2D[3];
        private Dictionary<LevelEngine.Player.character, Texture2D> charPortraits = new Dictionary<LevelEngine.Player.character, Texture2D>();
        private Texture2D[] btnChsPortraits = new Texture2D[4];
        private Texture2D[] sprChsNames = new Texture2D[4];
        /// <summary>
        /// Holds 14 level button textures; entries stay null until they are assigned.
        /// </summary>
        private Texture2D[] btnLvls = new Texture2D[14];

        //Sound effect and music volume
        private float sndEfcVolume = 0.9f;
        /// <summary>
        /// The game's sound effect volume, sndEfcVolume, scales every PlaySound call before
        /// clamping. This separate value is kept for background music.
        /// </summary>
        private float bgmVolume = 0.6f;

        //Weapon sound effects
        private float weaponSoundCoeff = 1.0f;
        /// <summary>
        /// Each array's length is the number of variants kept for that sound: two for most, three
        /// for the sword swing. Entries are null until textures and sounds are loaded.
        /// </summary>
        private SoundEffect[] sndFlamethrower = new SoundEffect[2],
            sndVines = new SoundEffect[2],
            sndSwordSwing = new SoundEffect[3],
            sndMetalRicochet = new SoundEffect[2],
            sndAircraftEngine = new SoundEffect[2];

        //This rectangle is rewritten often, never needs to be instantiated twice
        private Rectangle screenIntersectRect2 = new Rectangle();

        //Background color
        Color bkgColor = Color.White;

        //Upper corner of the HUD; useful for increased performance
        private Rectangle[] HUDRects = new Rectangle[4];
        /// <summary>
        /// One flag per player slot, paired by index with the HUD rectangles above.
        /// </summary>
        private bool[] playerCollideHUD = new bool[4];

        //Level/HUD NPC's sans enemies
        private List<LevelEngine.AnimatedSprite> NPCs = new List<LevelEngine.AnimatedSprite>();
        private List<LevelEngine.ScreenLock> screenLocks = new List<LevelEngine.ScreenLock>();

        private LevelEngine.TileMap tileMap = new LevelEngine.TileMap();
        private List<LevelEngine.TileSheetLayer> tileSheetLayers = new List<LevelEngine.TileSheetLayer>();

        //Title screen logo
        private float titleOffsetAngle = (float)(random.NextDouble() * Math.PI);

        //Chrome
        private Rectangle portaitRect = new Rectangle(0, 386, 260, 578);
        /// <summary>
        /// Half of the 260x578 size of portaitRect, so (130, 289) is that rectangle's centre, used
        /// as a rotation and scale origin.
        /// </summary>
        private Vector2 portraitCenter = new Vector2(130, 578 / 2);
        /// <summary>
        /// Four separate Vector2 values, one per player slot, each starting at (0, 90).
        /// </summary>
        private Vector2[] charSelectBackgroundTL = new Vector2[4]{new Vector2(0, 90), new Vector2(0, 90), new Vector2(0, 90), new Vector2(0, 90)};

        //player's choice of character is now saved as an index
        private int[] charSelected = new int[4];
        /// <summary>
        /// One flag per player slot, all starting false. weaponNames[17] is the "Potpourri" weapon.
        /// </summary>
        private bool[] potpourri = new bool[] { false, false, false, false };
        /// <summary>
        /// Every slot starts its countdown at 5.
        /// </summary>
        private int[] charJustSelectedTimer = new int[4] { 5, 5, 5, 5 };
        private int[] buttonHighlighted = new int[4];
        private bool[] controllerActivated = new bool[4];
#region Controls
        /// <summary>
        /// Four rows of four key bindings. The first index is the player slot.
        /// </summary>
        private Keys[,] keys = new Keys[4, 4];
        #endregion
        /// <summary>
        /// Each base coordinate is scaled by 0.969697. For example, (674, 663) becomes roughly
        /// (653.6, 642.9).
        /// </summary>
        private Vector2[] gearPos = new Vector2[]{
            new Vector2( 314,0) * 0.969697f,
            new Vector2(674,663) * 0.969697f,
            new Vector2( 1185,0) * 0.969697f,
            new Vector2(1350,55) * 0.969697f,
            new Vector2(1280,55) * 0.969697f};

        //Rotation, scale...
        private Vector2[] gearRotScale = new Vector2[]{
            new Vector2((float)(random.NextDouble() * Math.PI * 2), 0.969697f),
            new Vector2((float)(random.NextDouble() * Math.PI * 2), -0.92121214f),
            new Vector2((float)(random.NextDouble() * Math.PI * 2), 1.1151515f),
            new Vector2((float)(random.NextDouble() * Math.PI * 2), -1.0181818f),
            new Vector2((float)(random.NextDouble() * Math.PI * 2), 1.4060607f)};
        /// <summary>
        /// Half of 177x171, giving (88.5, 85.5), the centre of the gear sprite used as its origin.
        /// Each gearRotScale entry pairs a random start angle in [0, 2π) with a per-gear scale.
        /// </summary>
        private Vector2 gearCenter = new Vector2(177, 171) / 2;

        //Change selected level smoothly
        private Vector2 lvlSelDefPos = new Vector2(640f, 480f);

        //The levels themselves are accessable by the ID; give me a phrase instead
        private Dictionary<int, string> levelNames = new Dictionary<int, string>();

        //loader's origin = the middle of the leaf
        Vector2 loaderOrigin = new Vector2(58f, 192f);

        /// <summary>
        /// Ten slots; entries stay at (0, 0) until assigned.
        /// </summary>
        private Vector2[] screenLocksPos = new Vector2[10];

        //Positions the spawn points on each level themes
        private Vector2[] spawnPointsOnLevel = new Vector2[20];

        //smoothly transition from pause menu to charselect instead of jumping
        private int transitionTimer = -30;
        private List<LevelEngine.TileLayer> tileLayers = new List<LevelEngine.TileLayer>();

        /// <summary>
        /// Starts 550 pixels above the origin, so the crate begins off the top of the screen.
        /// </summary>
        private float sho1CrateY = -550f;

#region Colors
        /// <summary>
        /// Colours shared by particle effects. Where no alpha is given, the Color constructor makes
        /// them fully opaque.
        /// </summary>
        private Color rainColor = new Color(80, 80, 105, 255), //Color of the rain
            flameColor1 = new Color(200, 60, 0), //Color of the flames in default flame color combination
            flameColor2 = new Color(255, 110, 0), //Color of the sparks that jump off the flames at the default flame color combo
            flameColor3 = new Color(190, 150, 120), //Color of the smoke at the default flame color combo
            iceColor1 = new Color(0, 75, 185), //Color of the ice in the default ice color combination
            iceColor2 = new Color(0, 95, 200), //Color of the steam off the ice at the default ice color combo
            superVirusColor = new Color(255, 64, 64); //Color of the blood when a super virus dies!
#endregion
#region HUD
        //Colors used for the HUD
        private Color HUDFadeTextColor1 = new Color(240, 240, 240, 200);
        /// <summary>
        /// The HUD fade colours carry partial alpha: 200 of 255 for the light text and 120 for the
        /// dark shadow.
        /// </summary>
        private Color HUDFadeTextColor2 = new Color(0, 0, 0, 120);
        private Color alarmColor = new Color(255, 0, 0, 255);
        #endregion

        //HUD stuffs
        Vector2 livesOffset = new Vector2(80, 69);
        /// <summary>
        /// Offsets relative to each player's HUD corner in HUDRects, used to place lives, health,
        /// indicators and ammo.
        /// </summary>
        Vector2 healthOffset = new Vector2(120, 29);
        Vector2 indOffset = new Vector2(114, 27);
        Vector2 ammoOffset = new Vector2(69, 64);

        /// <summary>
        /// More HUD offsets for the ammo text, points, portrait and weapon name.
        /// </summary>
        Vector2 ammoTextOffset = new Vector2(211, 86);
        Vector2 pointsOffset = new Vector2(213, 24);
        Vector2 portraitOffset = new Vector2(39, 4);
        Vector2 weaponNameOffset = new Vector2(140, 86);

        /// <summary>
        /// These three are rewritten each time they are used rather than allocated again per frame.
        /// </summary>
        Rectangle healthRect = new Rectangle();
        Vector2 indOffset2 = new Vector2();
        Rectangle ammoRect = new Rectangle();

        /// <summary>
        /// Records heap usage once at construction. Passing false means no collection is forced
        /// before measuring.
        /// </summary>
        private long bytesCurrentlyAllocated = GC.GetTotalMemory(false);

        /// <summary>
        /// Steps of 20 pixels along X and Y, for laying out debug text.
        /// </summary>
        Vector2 debugPosX = new Vector2(20, 0),
            debugPosY = new Vector2(0, 20);

        //Tutorial level cutscene appears here
        Vector2 tutorialTextPosition1 = new Vector2(1728, 1075);
        /// <summary>
        /// World positions in the tutorial level where the second and third cutscene texts appear.
        /// </summary>
        Vector2 tutorialTextPosition2 = new Vector2(4866, 1240);
        Vector2 tutorialTextPosition3 = new Vector2(7826, 1064);

        /// <summary>
        /// The graphics manager has to exist before the back buffer preferences below can be set,
        /// and both are set before the game initialises its device.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // A separate ContentManager over the same service provider and "Content" folder.
            // Assets loaded through it can be unloaded apart from the main Content manager.
            // CreateEnemy loads several enemy textures through it.
            ContentDisposable = new ContentManager(base.Services, "Content");

            Content.RootDirectory = "Content";
            // Components added to the game's collection are initialised and updated with the game
            // each frame.
            Components.Add(new GamerServicesComponent(this));

            // The storage device manager is kept in a field and also registered as a component, so
            // it is updated along with the game.
            deviceManager = new StorageDeviceManager(this);
            Components.Add(deviceManager);

            // Screen size comes from Engine, so the back buffer matches the dimensions the rest of
            // the game uses.
            screenWidth = Engine.ScreenWidth;
            screenHeight = Engine.ScreenHeight;

            graphics.PreferredBackBufferWidth = screenWidth;
            graphics.PreferredBackBufferHeight = screenHeight;
        }

        //moved in here from Player file
        public static Vector2 PolarToRect(float angle, float magnitude)
        {
            // The angle is in degrees and is converted to radians. For example, angle 90 and
            // magnitude 10 give about (0, 10), which points down the screen when Y grows downward.
            return new Vector2((float)Math.Cos(MathHelper.ToRadians(angle)), (float)Math.Sin(MathHelper.ToRadians(angle))) * magnitude;
        }

        /// <summary>
        /// Volume is scaled by sndEfcVolume and clamped to [0, 1], and pitch is clamped to [-1, 1].
        /// Pan divides the offset from the view centre by the view width in world units. With
        /// screenWidth 1280 and zoomScale 1, a sound 640 units right of centre pans 0.5, and a
        /// sound 1280 or more units right pans fully right at 1.
        /// </summary>
        public void PlaySound(SoundEffect sound, float positionX, float volume, float pitch)
        {
            //pan ranges from -1 to 1
            sound.Play(MathHelper.Clamp(volume * sndEfcVolume, 0.0f, 1.0f), MathHelper.Clamp(pitch, -1.0f, 1.0f), MathHelper.Clamp((positionX - screenRect.Center.X) / (screenWidth / camera.zoomScale), -1, 1));
        }

        /// <summary>
        /// Returns the respawn point whose nearest player is farthest away. The array must have at
        /// least one element, because a random fallback is drawn from it.
        /// </summary>
        public RespawnPoint ChooseVacantRespawnPoint(RespawnPoint[] respawnPoints, int playerIndex)
        {
            // Each point first updates its closestPlayerDist against the current players list, so
            // the comparison below uses fresh values.
            int i;
            //Calculate closest player dist
            for (i = 0; i < respawnPoints.Length; i++)
            respawnPoints[i].FindClosestPlayer(players);
                

            // Starting at -1 means any distance of zero or more beats it, so the first eligible
            // point is always taken.
            float bestDist = -1;
            // This random pick is returned unchanged when there are no players.
            RespawnPoint best = respawnPoints[random.Next(respawnPoints.Length)];
            if (players.Count > 0)
            {
                for (int j = 0; j < respawnPoints.Length; j++)
                {
                    // The point whose index equals playerIndex is skipped. A strict greater-than
                    // keeps the earlier point on a tie. Example: distances 100, 400 and 250 with
                    // playerIndex 1 skip the 400 and return the point at index 2.
                    if (j != playerIndex && respawnPoints[j].closestPlayerDist > bestDist)
                    {
                        bestDist = respawnPoints[j].closestPlayerDist;
                        best = respawnPoints[j];
                    }
                }
            }
            return best;
        }

        //Updates weapon attributes according to game mode
        public void UpdateWeaponStats()
        {
            // Outside PvP, the solo values are used. In PvP, Engine.difficulty is forced to 0 and
            // most weapons get lower damage and ammo; for example, the rocket drops from 30 damage
            // and 30 ammo to 15 and 8.
            if (!Engine.PvP)
            {
                //Pistol
                damage[0] = 20; refireRate[1] = 5; damage[1] = 5;
                // Int32.MaxValue gives the basic gun effectively unlimited ammo. damage[0] is set
                // separately from the basic gun's own entry at index 1.
                LevelEngine.Engine.maxAmmo[1] = Int32.MaxValue;
                weaponNames[1] = "Basic Gun";

                //Shotgun
                refireRate[2] = 20; damage[2] = 3; LevelEngine.Engine.maxAmmo[2] = 25;
                weaponNames[2] = "Shotgun";

                //Assault
                refireRate[3] = 2; damage[3] = 5; LevelEngine.Engine.maxAmmo[3] = 175;
                weaponNames[3] = "Assault Rifle";

                //Minigun
                refireRate[4] = 0; damage[4] = 3; LevelEngine.Engine.maxAmmo[4] = 300;
                weaponNames[4] = "Minigun";

                //Torch
                refireRate[5] = 1; damage[5] = 6; LevelEngine.Engine.maxAmmo[5] = 150;
                weaponNames[5] = "Flamethrower";

                //Freeze
                refireRate[6] = 12; damage[6]= 25; LevelEngine.Engine.maxAmmo[6] = 80;
                weaponNames[6] = "Freeze Gun";

                //Laser
                refireRate[7] = 0; damage[7] = 2; LevelEngine.Engine.maxAmmo[7] = 350;
                weaponNames[7] = "Laser";

                //Rocket
                refireRate[8] = 25; damage[8] = 30; LevelEngine.Engine.maxAmmo[8] = 30;
                weaponNames[8] = "Rocket";

                //Boomerang
                refireRate[9] = 1; damage[9] = 10; LevelEngine.Engine.maxAmmo[9] = 3;
                weaponNames[9] = "Boomerang";

                //Shield
                refireRate[10] = 0; damage[10] = 4; LevelEngine.Engine.maxAmmo[10] = 240;
                weaponNames[10] = "Shield";

                //Lemming
                refireRate[11] = 30; damage[11] = 30; LevelEngine.Engine.maxAmmo[11] = 15;
                weaponNames[11] = "Lemming";

                //StarGun
                refireRate[12] = 15; damage[12] = 30; LevelEngine.Engine.maxAmmo[12] = 30;
                weaponNames[12] = "Star Gun";

                //Asteroid
                refireRate[13] = 30; damage[13] = 50; LevelEngine.Engine.maxAmmo[13] = 10;
                weaponNames[13] = "Asteroid";

                //Centipede
                refireRate[14] = 90; damage[14] = 5 ; LevelEngine.Engine.maxAmmo[14] = 7;
                weaponNames[14] = "Centipede";

                //Magic
                refireRate[15] = 10; damage[15] = 20; LevelEngine.Engine.maxAmmo[15] = 40;
                weaponNames[15] = "Magic Gun";

                //BlackHole
                refireRate[16] = 180; damage[16] = 1; LevelEngine.Engine.maxAmmo[16] = 3;
                weaponNames[16] = "Black Hole";

                //Revert Weapon
                refireRate[17] = 1; LevelEngine.Engine.maxAmmo[17] = Int32.MaxValue;
                weaponNames[17] = "Potpourri";
            }
            else //Multiplayer weapon damage
            {
                //Force Level to Normal (or restrict editing of Level!)
                LevelEngine.Engine.difficulty = 0;

                //Pistol
                damage[0] = 7; refireRate[1] = 5; damage[1] = 2;
                // The PvP branch does not assign weapons 6, 16 and 17. They keep whatever values
                // an earlier call left, or zero/null if UpdateWeaponStats has not run before.
                LevelEngine.Engine.maxAmmo[1] = Int32.MaxValue;
                weaponNames[1] = "Basic Gun";

                //Shotgun
                refireRate[2] = 20; damage[2] = 2; LevelEngine.Engine.maxAmmo[2] = 10;
                weaponNames[2] = "Shotgun";

                //Assault
                refireRate[3] = 2; damage[3] = 2; LevelEngine.Engine.maxAmmo[3] = 70;
                weaponNames[3] = "Assault Rifle";

                //Minigun
                refireRate[4] = 0; damage[4] = 1; LevelEngine.Engine.maxAmmo[4] = 120;
                weaponNames[4] = "Minigun";

                //Torch
                refireRate[5] = 1; damage[5] = 3; LevelEngine.Engine.maxAmmo[5] = 60;
                weaponNames[5] = "Flamethrower";

                //Laser
                refireRate[7] = 0; damage[7] = 1; LevelEngine.Engine.maxAmmo[7] = 150;
                weaponNames[7] = "Laser";

                //Rocket
                refireRate[8] = 20; damage[8] = 15; LevelEngine.Engine.maxAmmo[8] = 8;
                weaponNames[8] = "Rocket";

                //Boomerang
                refireRate[9] = 1; damage[9] = 2; LevelEngine.Engine.maxAmmo[9] = 3;
                weaponNames[9] = "Boomerang";

                //Shield
                refireRate[10] = 0; damage[10] = 2; LevelEngine.Engine.maxAmmo[10] = 120;
                weaponNames[10] = "Shield";

                //Lemming
                refireRate[11] = 30; damage[11] = 10; LevelEngine.Engine.maxAmmo[11] = 15;
                weaponNames[11] = "Lemming";

                //StarGun
                refireRate[12] = 15; damage[12] = 12; LevelEngine.Engine.maxAmmo[12] = 15;
                weaponNames[12] = "Star Gun";

                //Asteroid
                refireRate[13] = 30; damage[13] = 25; LevelEngine.Engine.maxAmmo[13] = 6;
                weaponNames[13] = "Asteroid";

                //Centipede
                refireRate[14] = 90; damage[14] = 5 ; LevelEngine.Engine.maxAmmo[14] = 4;
                weaponNames[14] = "Centipede";

                //Magic
                refireRate[15] = 10; damage[15] = 10; LevelEngine.Engine.maxAmmo[15] = 15;
                weaponNames[15] = "Magic Gun";
            }
        }

        //New Enemy Assembler.  Asks for the type of the enemy
        private LevelEngine.Enemy CreateEnemy(Enemies type, bool super)
        {
            // If type matches no case below, ret stays null and the superEnemy assignment at the
            // end throws. Every type passed in must therefore be one of these cases.
            LevelEngine.Enemy ret = null;
            switch (type)
            {
                case Enemies.Armadillo: //No projectile type -> no cast needed
                    ret = new LevelEngine.Armadillo(LoadTexture("sprEnmPltArmadillo"), 0f, 0f);
                    break;

                case Enemies.Banana:
                    ret = new LevelEngine.Banana(LoadTexture("sprEnmPltBanana"), sprRedBullet, 0f, 0f);
                    break;

                case Enemies.Pelican:
                    ret = new LevelEngine.Pelican(LoadTexture("sprEnmPltPelican"), sprEnemyBomb, 0f, 0f);
                    break;

                case Enemies.Penguin:
                    ret = new LevelEngine.Penguin(LoadTexture("sprEnmPltPenguin"), sprRedBullet, 0f, 0f);
                    break;

                case Enemies.Shark:
                    ret = new LevelEngine.Shark(LoadTexture("sprEnmPltShark"), 0, 0);
                    break;

                case Enemies.Sunflower:
                    ret = new LevelEngine.SunFlower(LoadTexture("animSunflower"), 0, 0);
                    break;

                case Enemies.Thwomp:
                    ret = new LevelEngine.Thwomp(LoadTexture("sprEnmPltThwomp"), 0f, 0f);
                    //Add the thwomp floor to the walllist
                    LevelEngine.Thwomp square = (LevelEngine.Thwomp)ret;
                    // The thwomp's platform joins wallList as soon as the enemy is built, so it
                    // sits alongside the level's walls.
                    wallList.Add(square.platform);
                    break;

                case Enemies.Infantry:
                    ret = new LevelEngine.Infantry(LoadTexture("sprInfantry"), sprRedBullet, 0, 0);
                    break;

                case Enemies.B29Bomber:
                    ret = new LevelEngine.B29Bomber(LoadTexture("sprEnmShotB29Bomber"), sprEnemyBomberBomb);
                    break;

                case Enemies.P38Lightning:
                    ret = new LevelEngine.P38Lightning(LoadTexture("sprEnmShoLightning"), sprRedBullet);
                    break;

                case Enemies.P47Thunderbird:
                    ret = new LevelEngine.P47Thunderbird(LoadTexture("sprEnmShoThunderbird"), sprRedBullet);
                    break;

                case Enemies.Tank:
                    ret = new LevelEngine.Tank(LoadTexture("sprTank"), sprRedBullet, 0, 0);
                    break;

                case Enemies.RtypeHeavyFormX:
                    // Formations take the member enemy type through typeof, plus the shared
                    // enemyList and laser bullet texture. The X and Square variants differ only in
                    // the Formations value.
                    ret = new LevelEngine.RTypeFormation(ContentDisposable.Load<Texture2D>("Sprites/Enemies/Shooter/spr_Ene_sho_heavyspace"), typeof(LevelEngine.RTypeHeavy), this.sprLaserBullet, enemyList, 0, 0, LevelEngine.RTypeFormation.Formations.X);
                    break;

                case Enemies.RtypeMediumFormX:
                    ret = new LevelEngine.RTypeFormation(ContentDisposable.Load<Texture2D>("Sprites/Enemies/Shooter/spr_Ene_sho_mediumspace"), typeof(LevelEngine.RTypeMed), this.sprLaserBullet, enemyList, 0, 0, LevelEngine.RTypeFormation.Formations.X);
                    break;

                case Enemies.RtypeLightFormX:
                    ret = new LevelEngine.RTypeFormation(ContentDisposable.Load<Texture2D>("Sprites/Enemies/Shooter/spr_Ene_sho_lightspace"), typeof(LevelEngine.RTypeLight), this.sprLaserBullet, enemyList, 0, 0, LevelEngine.RTypeFormation.Formations.X);
                    break;

                case Enemies.RtypeHeavyFormSq:
                    ret = new LevelEngine.RTypeFormation(ContentDisposable.Load<Texture2D>("Sprites/Enemies/Shooter/spr_Ene_sho_heavyspace"), typeof(LevelEngine.RTypeHeavy), this.sprLaserBullet, enemyList, 0, 0, LevelEngine.RTypeFormation.Formations.Square);
                    break;

                case Enemies.RtypeMediumFormSq:
                    ret = new LevelEngine.RTypeFormation(ContentDisposable.Load<Texture2D>("Sprites/Enemies/Shooter/spr_Ene_sho_mediumspace"), typeof(LevelEngine.RTypeMed), this.sprLaserBullet, enemyList, 0, 0, LevelEngine.RTypeFormation.Formations.Square);
                    break;

                case Enemies.RtypeLightFormSq:
                    ret = new LevelEngine.RTypeFormation(ContentDisposable.Load<Texture2D>("Sprites/Enemies/Shooter/spr_Ene_sho_lightspace"), typeof(LevelEngine.RTypeLight), this.sprLaserBullet, enemyList, 0, 0, LevelEngine.RTypeFormation.Formations.Square);
                    break;

                case Enemies.Turret:
                    ret = new LevelEngine.Turret(LoadTexture("sprTurret"), sprRedBullet, 0, 0);
                    break;

                //Slow paced enemies
                case Enemies.Archer:
                    // Archer builds an Elf. Its arrow texture is loaded by full path through
                    // ContentDisposable rather than through LoadTexture.
                    ret = new LevelEngine.Elf(LoadTexture("sprArcher"),
                        ContentDisposable.Load<Texture2D>("Sprites/sprArcherArrow"), 0, 0);
                    break;

                case Enemies.Goblin: //Slow paced guy with a blade (no projectile needed)
                    ret = new LevelEngine.Goblin(LoadTexture("sprGoblin"), 0f, 0f);
                    break;

                case Enemies.Knight:
                    ret = new LevelEngine.Knight(LoadTexture("sprKnight"), 0f, 0f);
                    break;

                case Enemies.OozeRed:
                    ret = new LevelEngine.OozeLarge(LoadTexture("sprOozeLarge"), 0f, 0f);
                    break;

                case Enemies.Orc:
                    ret = new LevelEngine.Orc(LoadTexture("sprOrc"), 0f, 0f);
                    break;

                case Enemies.SiegeTower:
                    // The siege tower reuses the same arrow texture asset as the archer.
                    ret = new LevelEngine.SiegeTower(LoadTexture("sprSiegeTower"), ContentDisposable.Load<Texture2D>("Sprites/sprArcherArrow"), 0, 0);
                    break;

                //Virus enemies
                case Enemies.VirusSpider:
                    ret = new LevelEngine.VirusA(LoadTexture("animVirusA"), 0f, 0f);
                    break;

                case Enemies.VirusFodder:
                    // The fodder, flying and strider viruses share sprLaserBullet, while the virus
                    // tank uses its own sprVirusBullet.
                    ret = new LevelEngine.VirusE1(LoadTexture("animVirusE1"), sprLaserBullet, 0f, 0f);
                    break;

                case Enemies.VirusMelee:
                    ret = new LevelEngine.VirusE2(LoadTexture("animVirusMelee"), 0, 0);
                    break;

                case Enemies.VirusFlame:
                    ret = new LevelEngine.VirusF(LoadTexture("animVirusFlame"), 0, 0);
                    break;

                case Enemies.VirusFlying:
                    ret = new LevelEngine.VirusFlying(LoadTexture("sprVirusFlying"), sprLaserBullet, 0f, 0f);
                    break;

                case Enemies.VirusStrider:
                    ret = new LevelEngine.VirusStrider(LoadTexture("animStrider"), sprLaserBullet, 0, 0);
                    break;

                case Enemies.VirusTank:
                    ret = new LevelEngine.VirusTank(LoadTexture("animVirusTank"), sprVirusBullet, 0f, 0f);
                    break;

                case Enemies.VirusWasp:
                    ret = new LevelEngine.VirusWasp(LoadTexture("sprVirusWasp"), 0f, 0f);
                    break;
            }
            // The super flag is applied after construction, the same way for every enemy type.
            ret.superEnemy = super;
            return ret;
        }
    }
}
