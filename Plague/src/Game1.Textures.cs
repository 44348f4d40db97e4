/*
 * Loads the game's sprite textures through the content manager and stores them in Game1 fields and
 * in static members of Engine, so later drawing code can use them without loading anything itself.
 * The one method runs the loads in sequence. It writes into two existing arrays,
 * Engine.sprParticleNumbers and weaponTextures, which must already be allocated. It creates the
 * guts, ice and lightning arrays itself. It has to run after Content is usable and before any code
 * reads these fields, because nothing here checks whether a field is already set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LevelEngine;
using System.Xml.Serialization;

namespace Plague
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Each Content.Load call throws if its asset is missing, so a failure partway stops the
        /// method and leaves every field after that point unassigned. The XNA content manager
        /// caches assets by name, so calling this method again returns the same texture instances
        /// rather than loading new copies.
        /// </summary>
        private void LoadTexturesInit()
        {
            // Stored on the static Engine type rather than on Game1, so code in the LevelEngine
            // namespace can draw with this single-pixel texture without holding a Game1 reference.
            Engine.sprPixel = Content.Load<Texture2D>("Sprites/1x1pixel");
            alphaGradient = Content.Load<Texture2D>("Sprites/AlphaGradient");
            sprSmokeGradient = Content.Load<Texture2D>("Sprites/smokeGradient");
            plainCircle = Content.Load<Texture2D>("Sprites/plainCircle");
            sprRedBullet = Content.Load<Texture2D>("Sprites/redBullet");
            sprVirusBullet = Content.Load<Texture2D>("Sprites/spr_virusBullet");
            sprLaserBullet = Content.Load<Texture2D>("Sprites/spr_laserBullet");
            sprEnemyBomb = Content.Load<Texture2D>("Sprites/Spr_Ene_Bomb");
            sprEnemyBomberBomb = Content.Load<Texture2D>("Sprites/spr_sho_bomb");

            // One texture for each of the four playable characters, each kept in its own field
            // rather than in an array.
            sprPlayerGlitch = Content.Load<Texture2D>("Sprites/Players/spr_Ply_Gli");
            sprPlayerBeta = Content.Load<Texture2D>("Sprites/Players/spr_Ply_Beta");
            sprPlayerRam = Content.Load<Texture2D>("Sprites/Players/spr_Ply_Ram");
            sprPlayerReboot = Content.Load<Texture2D>("Sprites/Players/spr_Ply_Reb");

            sprPortal = Content.Load<Texture2D>("Sprites/portal");
            sprTeleportalBlue = Content.Load<Texture2D>("Sprites/teleportalBlue");
            sprTeleportalOrange = Content.Load<Texture2D>("Sprites/teleportalOrange");
            sprShield = Content.Load<Texture2D>("Sprites/shield");
            sprRocket = Content.Load<Texture2D>("Sprites/Rocket");
            sprBoomerang = Content.Load<Texture2D>("Sprites/Boomerang");
            sprStar = Content.Load<Texture2D>("Sprites/Star");
            sprExitSign = Content.Load<Texture2D>("Sprites/ExitSign");
            sprHealthPickup = Content.Load<Texture2D>("Sprites/spr_healthPickup");
            sprLifePickup = Content.Load<Texture2D>("Sprites/spr_lifePickup");
            sprWeaponSpawn = Content.Load<Texture2D>("Sprites/weapon_spawn");
            sprIndTriangle = Content.Load<Texture2D>("Sprites/spr_Arrow");
            // Only indexes 0 and 1 are written, so sprParticleNumbers must already hold at least
            // two elements or this line throws IndexOutOfRangeException or NullReferenceException.
            Engine.sprParticleNumbers[0] = Content.Load<Texture2D>("Sprites/spr_particle_zero");
            Engine.sprParticleNumbers[1] = Content.Load<Texture2D>("Sprites/spr_particle_one");
            sprLaser = Content.Load<Texture2D>("Sprites/laser");
            sprGreenLaser = Content.Load<Texture2D>("Sprites/greenLaser");

            sprCentipedeHead = Content.Load<Texture2D>("Sprites/sprCentipedeHead");
            sprCentipedeBody = Content.Load<Texture2D>("Sprites/sprCentipedeBody");

            sprGameOver = Content.Load<Texture2D>("Sprites/game_over");


            // Holds 22 textures: files 1 to 18, then 20 to 23. Because file 19 is absent, array
            // index and file number drift apart after index 17. For example, sprGutsMetallic[17]
            // is metallic18, but sprGutsMetallic[18] is metallic20. Code that picks a frame should
            // use sprGutsMetallic.Length rather than the highest file number.
            sprGutsMetallic = new Texture2D[] { Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic1"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic2"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic3"), 
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic4"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic5"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic6"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic7"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic8"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic9"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic10"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic11"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic12"), 
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic13"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic14"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic15"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic16"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic17"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic18"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic20"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic21"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic22"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_metallic23") };
            // Holds 17 textures: files 1 and 2, then 4 to 18. File 3 is not in the list, so from
            // index 2 onward the index is two below the file number. For example,
            // sprGutsOrganic[2] is organic4 and sprGutsOrganic[16] is organic18.
            sprGutsOrganic = new Texture2D[] { Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic1"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic2"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic4"), 
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic5"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic6"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic7"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic8"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic9"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic10"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic11"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic12"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic13"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic14"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic15"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic16"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic17"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_organic18") };
            // Holds 22 textures numbered 01 to 22 with none skipped, so index i is file i+1. For
            // example, sprGutsVirus[0] is virus01 and sprGutsVirus[21] is virus22.
            sprGutsVirus = new Texture2D[] { Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus01"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus02"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus03"), 
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus04"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus05"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus06"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus07"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus08"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus09"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus10"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus11"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus12"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus13"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus14"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus15"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus16"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus17"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus18"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus19"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus20"), Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus21"),
                Content.Load<Texture2D>("Sprites/Guts/spr_guts_virus22") };

            // Seven textures from the "Ice Particles" folder. The space in the folder name is part
            // of the asset path and must match the content project exactly.
            sprGutsIce = new Texture2D[] { Content.Load<Texture2D>("Sprites/Ice Particles/spr_iceshat1"), Content.Load<Texture2D>("Sprites/Ice Particles/spr_iceshat2"), Content.Load<Texture2D>("Sprites/Ice Particles/spr_iceshat3"), 
                Content.Load<Texture2D>("Sprites/Ice Particles/spr_iceshat4"), Content.Load<Texture2D>("Sprites/Ice Particles/spr_iceshat5"), Content.Load<Texture2D>("Sprites/Ice Particles/spr_iceshat6"),
                Content.Load<Texture2D>("Sprites/Ice Particles/spr_iceshat7") };

            // Four frames, lightning1 to lightning4, at indexes 0 to 3.
            sprLightning = new Texture2D[] { Content.Load<Texture2D>("Sprites/LevelSpecific/lightning1"), Content.Load<Texture2D>("Sprites/LevelSpecific/lightning2"), Content.Load<Texture2D>("Sprites/LevelSpecific/lightning3"), Content.Load<Texture2D>("Sprites/LevelSpecific/lightning4")};

            // Slots 1 to 17 are filled and slot 0 is not written here, so weaponTextures needs at
            // least 18 elements. A weapon number used as an index reads its texture directly, for
            // example weaponTextures[8] is the rocket launcher sprite. Adding a weapon means
            // adding a slot here and making sure the array is large enough.
            weaponTextures[1] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_default");
            weaponTextures[2] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_shotgun");
            weaponTextures[3] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_assaultrifle");
            weaponTextures[4] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_minigun");
            weaponTextures[5] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_flamethrower");
            weaponTextures[6] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_icethrower");
            weaponTextures[7] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_laser");
            weaponTextures[8] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_rocketlauncher");
            weaponTextures[9] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_boomeranglauncher");
            weaponTextures[10] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_shield");
            weaponTextures[11] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_lemminglauncher");
            weaponTextures[12] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_starlauncher");
            weaponTextures[13] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_asteroidlauncher");
            weaponTextures[14] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_centipede");
            weaponTextures[15] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_magic");
            weaponTextures[16] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_portal");
            weaponTextures[17] = Content.Load<Texture2D>("Sprites/Weapons/spr_Weapons_potpourri");

            // Each of these two textures gets its own field rather than a weaponTextures slot, so
            // it is read by field name and not by weapon number.
            sprAsteroid96 = Content.Load<Texture2D>("Sprites/Weapons/Asteroid-96");
            sprLemming = Content.Load<Texture2D>("Sprites/Enemies/spr_Enm_Lemming");


        }
    
    }
}
