/*
 * Declares the shared state of the Game1 XNA game class: the graphics device manager and sprite
 * batch, two content managers, keyboard and mouse snapshots, fonts, textures, songs and sound
 * effects, the camera and tile layers of a level, screen geometry, and flags and timers for menus
 * and game flow. No logic lives here. Only the constant, standardDef and the three float counters
 * at the end are given values; every other field starts at its C# default (null for references and
 * arrays, zero for numbers, false for flags, zeroed structs) until some method assigns it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LevelEngine;
namespace Plague
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Graphics Variables
        /// <summary>
        /// Being const, this value is fixed at compile time and can serve where a constant
        /// expression is needed, such as an array size; it cannot change at runtime.
        /// </summary>
        const int maxParticles = 2048;
      
        
        /// <summary>
        /// In XNA a Game needs a GraphicsDeviceManager to create and configure its GraphicsDevice.
        /// </summary>
        GraphicsDeviceManager graphics;        
        /// <summary>
        /// SpriteBatch draws only between its Begin and End calls, so it must be created before the
        /// first draw.
        /// </summary>
        SpriteBatch spriteBatch;
        /// <summary>
        /// Unload on a second ContentManager frees its assets as a group without touching the
        /// game's main Content manager.
        /// </summary>
        ContentManager ContentDisposable; //This is used to store the content we want to dispose at some point
        
        //Our device manager            
        StorageDeviceManager deviceManager;
        bool saveGameLoaded;
        /// <summary>
        /// The explicit false matches the bool default, so the initializer changes nothing.
        /// </summary>
        bool standardDef = false;

        //Some gamey bits
        KeyboardState KeyboardState, prevKeyboardState;
        SpriteFont font, font2;

        
        LevelEngine.Boss levelBoss; // reference to a boss object
        LevelEngine.Cinematic currentCinematic;

        int pI;
        bool godMode, potpourriUnlocked, exitCreated;
        #endregion
        #region boolean Game variables
        /// <summary>
        /// All eight flags start false until assigned.
        /// </summary>
        bool gameLoaded, confirmDelete, confirmDelete2, gameOver, creditsShow, controlsShow, statScreen, SelectPvPRules;
        #endregion
        #region Integer and Vector2 game Variables
        //ints
        int gameOverTimer;
      
        
        //Vectors
        Vector2 screenCenter;
        int PvPTimer;
        /// <summary>
        /// Public, so code outside Game1 can read and replace these rules.
        /// </summary>
        public PvPRules currentPvPRules;
        #endregion
        #region Textures
        //Textures
        Texture2D sprLoadSegment;
        Texture2D HUDbase, HUDhealth, HUDind, HUDammo;
        Texture2D sprAsteroid96, sprLemming;
        
        Texture2D intBkgLoading;
        Texture2D sprTitleScreen, sprTitleScreenReflect, sprTitlePressStart;
        Texture2D bkgStatic, bkgParalaxTop, bkgParalaxBottom, mainMenuBG;
        Texture2D creditsPage, controlsPage;

        Texture2D btnMmuBkg,btnMmuBkgHighlighted, btnPmuBkg, btnPmuBkgHighlighted;
        Texture2D sprChsFrame, sprCharDoor;
        Texture2D sprLvlsFrame, sprLvlsGear;
        /// <summary>
        /// Array fields stay null until an array is allocated, and indexing them before that
        /// throws.
        /// </summary>
        Texture2D[] btnLvlsPvP;
        Vector2 btnLvlsOffset;

        Texture2D alphaGradient, sprSmokeGradient, plainCircle, sprRedBullet, sprVirusBullet, sprLaserBullet, sprEnemyBomb;
        Texture2D sprEnemyBomberBomb;
        Texture2D sprPlayerGlitch, sprPlayerBeta, sprPlayerRam, sprPlayerReboot;
        Texture2D sprPortal, sprTeleportalBlue, sprTeleportalOrange;
        Texture2D sprShield, sprRocket, sprBoomerang, sprStar, sprExitSign, sprHealthPickup, sprLifePickup;
        Texture2D sprBreakableBlock, sprPickupBlock, sprIndTriangle, sprLaser, sprGreenLaser;
        Texture2D sprCentipedeHead, sprCentipedeBody;
        Texture2D tutPressA, tutPressB, tutPressX, tutPressY, tutPressRB, tutThisHurts;
        Texture2D sprGameOver, sprWeaponSpawn;
        /// <summary>
        /// Each of these five fields is a separate array and starts as null.
        /// </summary>
        Texture2D[] sprGutsMetallic, sprGutsOrganic, sprGutsVirus, sprGutsIce, sprLightning;

        Texture2D sprTVBehind, sprTVInFront, sprTVCrack, sprTVCrate;
        Texture2D[] sprTVOverlay;
        Texture2D sprLuis, sprMaurice, sprPrincess;

        int overlayNum;
        #endregion
        #region Media and Genre
        //Media stuff
        bool bossSongPlaying;
        /// <summary>
        /// Song is the XNA type played through MediaPlayer, while the SoundEffect fields below hold
        /// short sounds.
        /// </summary>
        Song currentSong, bossMusic;

        //Genre enum
        Genre genre;
        //Sounds

        SoundEffect sndCharSelDoorOpen;
        SoundEffect sndCharSelDoorClose;
        SoundEffect sndButtonMove;
        SoundEffect sndButtonSelect;
        
        SoundEffect sndMeleeSwing;
        SoundEffect sndMeleeHit;

        SoundEffect sndBasicGun;
        SoundEffect sndShotgun;
        SoundEffect sndAssaultRifle;
        SoundEffect sndMinigun;
        SoundEffect sndMinigun2;
        SoundEffect sndIceGun;
        SoundEffect sndLaser;
        SoundEffect sndLaserCharge;
        SoundEffect sndLaserHit;
        SoundEffect sndRocket;
        SoundEffect sndRocketExplode;
        SoundEffect sndBombExplode;
        SoundEffect sndBoomerang;
        SoundEffect sndShield;

        SoundEffect sndLemming;
        SoundEffect sndStarGun;
        SoundEffect sndAsteroidGun, sndAsteroidCrumble;
        SoundEffect sndCentipede;
        SoundEffect sndCentipedeBullet;
        SoundEffect sndMagicGun;
        SoundEffect sndPortalGun;
        SoundEffect sndLaserBullet;
        SoundEffect sndSpawnOpen;
        SoundEffect sndVirusTankBullet;
        SoundEffect sndBossBoom;
        SoundEffect sndHatThrow;
        SoundEffect sndSpit;
        SoundEffect sndGearMove;
        SoundEffect sndScorpWheel;
        SoundEffect sndScorpWall;
        SoundEffect sndDerbyJump;
        SoundEffect sndDerbySlam;
        SoundEffect sndDragonSpit;
        SoundEffect sndDragonFlap;
        SoundEffect sndBlockBreak;
        SoundEffect sndBombFall;
        SoundEffect sndWasp;
        SoundEffect sndSunflowerBite;
        SoundEffect sndGoblinBite;
        SoundEffect sndGoblinJump;
        SoundEffect sndTankRoll;
        SoundEffect sndVirusTankRoll;
        SoundEffect sndLevelFolder;
        SoundEffect sndSlimeDamage;
        SoundEffect sndElevator;

        /// <summary>
        /// Both are arrays of sounds and are null until filled.
        /// </summary>
        SoundEffect[] sndSplat, sndVirusDeath;

        #endregion
        #region Vectors and Screen Rectangles

        //Vectors
        Vector2 screenPos;

        //rectangles
        Rectangle screenIntersect;
        /// <summary>
        /// Rectangle is a struct, so each of these starts at position zero with zero width and
        /// height rather than null.
        /// </summary>
        Rectangle bkgRectStatic, bkgRectParalaxTop, bkgRectParalaxBottom ;
        /// <summary>
        /// Both depth factors start at 0 until set.
        /// </summary>
        float paralaxDepthTop, paralaxDepthBottom;
        bool bkgWrapVert;
        #endregion
        #region Level Layers, 
        /// <summary>
        /// The behind, collision and in-front layers are separate fields, so each must be assigned
        /// on its own before use.
        /// </summary>
        LevelEngine.Camera camera;
        LevelEngine.TileSheetLayer[] lvlLayersBehind;
        LevelEngine.TileSheetLayer lvlCollisionLayer;
        LevelEngine.TileSheetLayer[] lvlLayersInFront;
        #endregion      

        Rectangle titleSafeArea;
        Vector2 titleOffset;

        bool skipDraw;
        long updateTimer;
        int btnSelectedIndex;
        LevelEngine.Dialog dialog;
        /// <summary>
        /// Public field of type GameState, so code outside the class can read and change it.
        /// </summary>
        public GameState State;
        LevelEngine.InputHandler input;

        //input
        int charSelectConfirmTimer;
        float arrowVar;
        bool selectDifficulty;
        float loaderAngle;

        Vector2 aspectRatio;
        Vector2 playerStart;
        Vector2 screenTopLeft;
        Rectangle screenRect;
        int screenWidth, screenHeight; 

        //ending vars
        bool sho1CrateDrop;
        float sho1CrateVel;
      

        Vector2 HUDpos;
        int HUDspacing;
        /// <summary>
        /// Declared as long, giving a far larger range than int.
        /// </summary>
        long maxBytesAllocated;
        bool Loading;
        //general stuff
        Vector2 warpToBoss;
        MouseState mouseState;
        Vector2 mousePos;
        /// <summary>
        /// These three float counters are explicitly set to 0, which matches the float default.
        /// </summary>
        float _Interval = 0;
        float _Frames = 0;
        float _DisplayFPS = 0;
    }
}
