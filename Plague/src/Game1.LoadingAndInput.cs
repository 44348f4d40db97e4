/*
 * Moves between levels, loads the game's textures and sounds, and gives the game a common way to
 * read player input. PrevLevel and NextLevel step Engine.CurrentLevel by one between an
 * UnloadContent and a LoadContent call, and past the top level NextLevel builds the closing
 * cinematic instead. LoadLevel records how many players have joined before it loads the level
 * parts. LoadInterface and LoadSounds fill the asset fields shared with the rest of Game1, and the
 * input helpers merge gamepad and keyboard checks from the shared input object.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using LevelEngine;


namespace Plague
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// Steps back one level by tearing down the loaded content and loading it again for the
		/// lower level index.
		/// </summary>
		private void PrevLevel()
		{
			// At level 0 nothing happens: no content is unloaded and the index is left unchanged.
			if (Engine.CurrentLevel > 0)
			{
				// The index changes between the unload and the reload, so LoadContent runs with
				// the new level value while UnloadContent ran with the old one.
				UnloadContent();
				Engine.CurrentLevel -= 1;
				LoadContent();
			}
		}

		/// <summary>
		/// Steps forward one level in the same unload, change index, reload pattern as PrevLevel,
		/// or ends the run with the closing cinematic once the last level is passed.
		/// </summary>
		private void NextLevel()
		{
			// Example: at level 11 the call unloads, sets 12 and reloads; at level 12 the else
			// branch runs, so CurrentLevel stays 12 and no content is unloaded before the
			// cinematic starts.
			if (Engine.CurrentLevel < 12)
			{
				UnloadContent();
				Engine.CurrentLevel += 1;
				LoadContent();
			}
			else
			{
				// Replaces currentCinematic with seven caption strings and seven textures, so the
				// two arrays have equal length. The textures come from ContentDisposable, a
				// separate manager from Content. Because a ContentManager caches assets by name,
				// the seven loads of the same image return one shared texture.
				currentCinematic = new Cinematic(new String[]
                {
                    "And so, our four unlikely heroes have saved" +
                                " the day. The computer and all of its games are safe.",
                    "But many more adventures await as " +
                                "our heroes continue their fight " +
                                "against the Plague across the Internet.",
                                "Programming: Dana Fields, Rowan Ellis.",
                                "Art: Casey Morgan, Jordan Blake, Avery Stone, " +
                                "Quinn Harper, Reese Carter, Skyler Lane, " +
                                "Taylor Brooks.",
                                "Music and Sound Effects: Jamie Morgan, " +
                                "Robin Hale.",
                                "Special thanks to: Drew Parker.",
                                "Thanks for playing!"
                },
                new Texture2D[] 
                {
        				ContentDisposable.Load<Texture2D>("Cinematics\\earth"), 
        				ContentDisposable.Load<Texture2D>("Cinematics\\earth"),
        				ContentDisposable.Load<Texture2D>("Cinematics\\earth"),
        				ContentDisposable.Load<Texture2D>("Cinematics\\earth"),
        				ContentDisposable.Load<Texture2D>("Cinematics\\earth"),
        				ContentDisposable.Load<Texture2D>("Cinematics\\earth"),
        				ContentDisposable.Load<Texture2D>("Cinematics\\earth")
                }
            );
			}
		}

		/// <summary>
		/// Builds the current level once the players are known: it counts them first, then loads
		/// the layers, places the level objects and creates the players, in that order.
		/// </summary>
		private void LoadLevel()
		{
			int numPlayers = 0;
			// Checks each of the four controller slots, whatever order the players joined in.
			for (int i = 0; i < 4; i++)
			{
				// A slot counts only when its controller is active and it has a selection above
				// -1. Example: slots 0 and 2 active with selections 1 and 3, and slot 1 active
				// with -1, give a count of 2.
				if (controllerActivated[i] && charSelected[i] > -1)
				{
					numPlayers++;
				}
			}
			// The count is stored on Engine before the three load steps run, so each of them can
			// read it.
			Engine.playerCount = numPlayers;
			LoadLayers();
			PlaceLevelObjects();
			LoadPlayers();
		}

		/// <summary>
		/// Loads all interface images and sounds
		/// </summary>
		private void LoadInterface()
		{
			//Loading Screen
			sprTitleScreen = ContentDisposable.Load<Texture2D>("Interface\\titleScreen");
			// The title screen images come from ContentDisposable, while everything from here on
			// loads through the long-lived Content manager.
			sprTitleScreenReflect = ContentDisposable.Load<Texture2D>("Interface\\titleScreenReflect");
			sprTitlePressStart = ContentDisposable.Load<Texture2D>("Interface\\press_start");

			mainMenuBG = Content.Load<Texture2D>("Interface/MainMenu/mainMenuBG");
			creditsPage = Content.Load<Texture2D>("Interface/MainMenu/credits");
			controlsPage = Content.Load<Texture2D>("Interface/MainMenu/Controller Layout");

			// The boss health bar images go into static fields on Engine rather than Game1, so
			// level code can draw the bar without a reference to the game.
			Engine.sprHealthBarBase = Content.Load<Texture2D>("Interface/HUD/spr_bossHealth1");
			Engine.sprHealthBarBlack = Content.Load<Texture2D>("Interface/HUD/spr_bossHealth2");
			Engine.sprHealthBar = Content.Load<Texture2D>("Interface/HUD/spr_bossHealth3");

			// The pause menu background comes in three pieces in slots 0 to 2 (top, middle,
			// bottom), so pauseMenuBG must already hold at least three slots.
			pauseMenuBG[0] = Content.Load<Texture2D>("Interface\\PauseMenu\\itf_pmu_btn_backgroundTop");
			pauseMenuBG[1] = Content.Load<Texture2D>("Interface\\PauseMenu\\itf_pmu_btn_backgroundMiddle");
			pauseMenuBG[2] = Content.Load<Texture2D>("Interface\\PauseMenu\\itf_pmu_btn_backgroundBottom");
			btnPmuBkg = Content.Load<Texture2D>("Interface\\PauseMenu\\itf_pmu_btn_normal");
			btnPmuBkgHighlighted = Content.Load<Texture2D>("Interface\\PauseMenu\\itf_pmu_btn_highlighted");
			btnMmuBkg = Content.Load<Texture2D>("Interface/MainMenu/btn_Mmu_Bkg");
			btnMmuBkgHighlighted = Content.Load<Texture2D>("Interface/MainMenu/btn_Mmu_Bkg_Over");
			intBkgLoading = Content.Load<Texture2D>("Interface\\int_bkg_loading");
			sprLoadSegment = Content.Load<Texture2D>("Interface\\Int_LoadingSegment");


			//Character Select
			charPortraits[Player.character.Beta] = Content.Load<Texture2D>("Sprites\\Dialog\\dia_beta");
			// charPortraits is indexed by the Player.character values themselves, while the button
			// portrait and name arrays below use the integer value of CharSelectButton.portraits.
			charPortraits[Player.character.Glitch] = Content.Load<Texture2D>("Sprites\\Dialog\\dia_glitch");
			charPortraits[Player.character.Ram] = Content.Load<Texture2D>("Sprites\\Dialog\\dia_ram");
			charPortraits[Player.character.Reboot] = Content.Load<Texture2D>("Sprites\\Dialog\\dia_reboot");
			sprChsFrame = Content.Load<Texture2D>("Interface/CharacterSelect/spr_int_character_select");
			sprCharDoor = Content.Load<Texture2D>("Interface/CharacterSelect/spr_int_character_select_door");

			// Each slot index is the enum's integer value, so btnChsPortraits and sprChsNames must
			// already be long enough for every portraits value used here.
			btnChsPortraits[(int)CharSelectButton.portraits.Beta] = Content.Load<Texture2D>("Interface/CharacterSelect/btn_Chs_betaPortrait");
			btnChsPortraits[(int)CharSelectButton.portraits.Glitch] = Content.Load<Texture2D>("Interface/CharacterSelect/btn_Chs_glitchPortrait");
			btnChsPortraits[(int)CharSelectButton.portraits.Ram] = Content.Load<Texture2D>("Interface/CharacterSelect/btn_Chs_ramPortrait");
			btnChsPortraits[(int)CharSelectButton.portraits.Reboot] = Content.Load<Texture2D>("Interface/CharacterSelect/btn_Chs_rebootPortrait");

			sprChsNames[(int)CharSelectButton.portraits.Beta] = Content.Load<Texture2D>("Interface/CharacterSelect/int_char_names_beta");
			sprChsNames[(int)CharSelectButton.portraits.Glitch] = Content.Load<Texture2D>("Interface/CharacterSelect/int_char_names_glitch");
			sprChsNames[(int)CharSelectButton.portraits.Ram] = Content.Load<Texture2D>("Interface/CharacterSelect/int_char_names_RAM");
			sprChsNames[(int)CharSelectButton.portraits.Reboot] = Content.Load<Texture2D>("Interface/CharacterSelect/int_char_names_reboot");

			//Level Select
			sprLvlsFrame = Content.Load<Texture2D>("Interface\\LevelSelect\\spr_lvs_frame");
			sprLvlsGear = Content.Load<Texture2D>("Interface\\LevelSelect\\spr_lvs_gear");
			// One texture per level button, indexed by the integer value of
			// LevelSelectButton.levels. The Locked entry holds the single image that can stand in
			// for any level not yet open.
			btnLvls[(int)LevelSelectButton.levels.Tutorial] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlTut");
			btnLvls[(int)LevelSelectButton.levels.Plateau01] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlPlt01");
			btnLvls[(int)LevelSelectButton.levels.Plateau02] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlPlt02");
			btnLvls[(int)LevelSelectButton.levels.Plateau03] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlPlt03");
			btnLvls[(int)LevelSelectButton.levels.Shore01] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlSho01");
			btnLvls[(int)LevelSelectButton.levels.Shore02] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlSho02");
			btnLvls[(int)LevelSelectButton.levels.Shore03] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlSho03");
			btnLvls[(int)LevelSelectButton.levels.RPGVillage01] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlRpg01");
			btnLvls[(int)LevelSelectButton.levels.RPGVillage02] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlRpg02");
			btnLvls[(int)LevelSelectButton.levels.RPGVillage03] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlRpg03");
			btnLvls[(int)LevelSelectButton.levels.End01] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlFin01");
			btnLvls[(int)LevelSelectButton.levels.End02] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlFin02");
			btnLvls[(int)LevelSelectButton.levels.End03] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlFin03");
			btnLvls[(int)LevelSelectButton.levels.Locked] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlLocked");
			// Allocated here with eight slots, one for each of the eight levelsPvP values assigned
			// below. This works only while those values fall in 0 to 7.
			btnLvlsPvP = new Texture2D[8];
			btnLvlsPvP[(int)LevelSelectButton.levelsPvP.Arena01] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlArena01");
			btnLvlsPvP[(int)LevelSelectButton.levelsPvP.Arena02] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlArena02");
			btnLvlsPvP[(int)LevelSelectButton.levelsPvP.Arena03] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlArena03");
			btnLvlsPvP[(int)LevelSelectButton.levelsPvP.Arena04] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlArena04");
			btnLvlsPvP[(int)LevelSelectButton.levelsPvP.Arena05] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlArena05");
			btnLvlsPvP[(int)LevelSelectButton.levelsPvP.Arena06] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlArena06");
			btnLvlsPvP[(int)LevelSelectButton.levelsPvP.Arena07] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlArena07");
			btnLvlsPvP[(int)LevelSelectButton.levelsPvP.RandomArena] = Content.Load<Texture2D>("Interface/LevelSelect/btnLvlArenaRandom");

			//HUD
			HUDbase = Content.Load<Texture2D>("Interface/HUD/HUDbkg");
			HUDhealth = Content.Load<Texture2D>("Interface/HUD/HUDhth");
			HUDind = Content.Load<Texture2D>("Interface/HUD/HUDind");
			HUDammo = Content.Load<Texture2D>("Interface/HUD/HUDammo");
			// HUD portraits are indexed by HUDPortraitState.portrait, a separate enum from the
			// character select portraits, so the two sets of slots can be ordered differently.
			HUDPortraits[(int)HUDPortraitState.portrait.Beta] = Content.Load<Texture2D>("Interface/HUD/Int_Hud_BetaPortrait");
			HUDPortraits[(int)HUDPortraitState.portrait.Glitch] = Content.Load<Texture2D>("Interface/HUD/Int_Hud_GlitchPortrait");
			HUDPortraits[(int)HUDPortraitState.portrait.Ram] = Content.Load<Texture2D>("Interface/HUD/Int_Hud_RamPortrait");
			HUDPortraits[(int)HUDPortraitState.portrait.Reboot] = Content.Load<Texture2D>("Interface/HUD/Int_Hud_RebootPortrait");
			// Interface sounds load as the last step of interface loading, so the character select
			// door sounds are ready whenever the interface textures are.
			LoadInterfaceSounds();
		}

		private void LoadSounds()
		{
			// Boss music is a Song, streamed through MediaPlayer, unlike the SoundEffect clips
			// below, which are loaded into memory and can overlap.
			bossMusic = Content.Load<Song>("Sounds/Music/Boss");

			//Action Sounds:
			sndMeleeSwing = Content.Load<SoundEffect>("Sounds/Weapons/Melee Swing");
			sndMeleeHit = Content.Load<SoundEffect>("Sounds/Weapons/Melee Hit");
			sndBasicGun = Content.Load<SoundEffect>("Sounds/Weapons/sg552-1");
			sndShotgun = Content.Load<SoundEffect>("Sounds/Weapons/sg550-1");
			sndAssaultRifle = Content.Load<SoundEffect>("Sounds/Weapons/m4a1_unsil-1");
			sndMinigun = Content.Load<SoundEffect>("Sounds/Weapons/minigun");
			sndMinigun2 = Content.Load<SoundEffect>("Sounds/Temp/shell");
			// The flamethrower uses two clips in slots 0 and 1, so sndFlamethrower must already
			// hold at least two slots. The same holds for the other fixed-index arrays below.
			sndFlamethrower[0] = Content.Load<SoundEffect>("Sounds/Weapons/flamethrower3");
			sndFlamethrower[1] = Content.Load<SoundEffect>("Sounds/Weapons/flamethrower4");
			sndIceGun = Content.Load<SoundEffect>("Sounds/Weapons/scraping-ice");
			sndLaser = Content.Load<SoundEffect>("Sounds/Weapons/Laser1");
			sndLaserCharge = Content.Load<SoundEffect>("Sounds/SFX/laserCharge");
			sndLaserHit = Content.Load<SoundEffect>("Sounds/Temp/ric3");
			sndRocket = Content.Load<SoundEffect>("Sounds/Weapons/glaunch2");
			sndRocketExplode = Content.Load<SoundEffect>("Sounds/Weapons/rocket_boom");
			sndBombExplode = Content.Load<SoundEffect>("Sounds/Weapons/misc186");
			sndBoomerang = Content.Load<SoundEffect>("Sounds/Weapons/Boomerang");
			sndShield = Content.Load<SoundEffect>("Sounds/Weapons/Shield Gun");
			sndLemming = Content.Load<SoundEffect>("Sounds/Weapons/glaunch");
			sndStarGun = Content.Load<SoundEffect>("Sounds/Weapons/StarLauncher");
			sndAsteroidGun = Content.Load<SoundEffect>("Sounds/Weapons/AsteroidGun1");
			sndAsteroidCrumble = Content.Load<SoundEffect>("Sounds/SFX/AsteroidCrumble1");
			sndCentipede = Content.Load<SoundEffect>("Sounds/Temp/shell");
			sndCentipedeBullet = Content.Load<SoundEffect>("Sounds/Weapons/centipede_bullet");
			sndMagicGun = Content.Load<SoundEffect>("Sounds/Weapons/Magic Gun");
			sndPortalGun = Content.Load<SoundEffect>("Sounds/Temp/portalgun");
			sndLaserBullet = Content.Load<SoundEffect>("Sounds/Weapons/scifi002");
			sndSpawnOpen = Content.Load<SoundEffect>("Sounds/SFX/PortalOpen1");
			sndVirusTankBullet = Content.Load<SoundEffect>("Sounds/SFX/VirusTankShoot2");
			sndBossBoom = Content.Load<SoundEffect>("Sounds/SFX/Bosses/bossBoom");
			sndSpit = Content.Load<SoundEffect>("Sounds/SFX/Bosses/Pirana Plant Spit");
			sndGearMove = Content.Load<SoundEffect>("Sounds/SFX/Bosses/Gear Movement");
			sndHatThrow = Content.Load<SoundEffect>("Sounds/SFX/Bosses/Dirby hat throw");
			sndScorpWheel = Content.Load<SoundEffect>("Sounds/SFX/Bosses/WheelCharger");
			sndScorpWall = Content.Load<SoundEffect>("Sounds/SFX/Bosses/ScorpionWall");
			sndDerbyJump = Content.Load<SoundEffect>("Sounds/SFX/Bosses/DerbyJump");
			sndDerbySlam = Content.Load<SoundEffect>("Sounds/SFX/Bosses/DerbySlam");
			sndDragonSpit = Content.Load<SoundEffect>("Sounds/SFX/Bosses/DragonSpit");
			sndDragonFlap = Content.Load<SoundEffect>("Sounds/SFX/Bosses/DragonWingFlap");
			sndBlockBreak = Content.Load<SoundEffect>("Sounds/SFX/Blocks breaking");
			sndBombFall = Content.Load<SoundEffect>("Sounds/SFX/BombDropping");
			sndWasp = Content.Load<SoundEffect>("Sounds/SFX/VirusWasp");
			sndSunflowerBite = Content.Load<SoundEffect>("Sounds/SFX/SunflowerBite");
			sndGoblinBite = Content.Load<SoundEffect>("Sounds/SFX/FerbyBite");
			sndGoblinJump = Content.Load<SoundEffect>("Sounds/SFX/FerbyJump");
			sndTankRoll = Content.Load<SoundEffect>("Sounds/SFX/TankRoll");
			sndVirusTankRoll = Content.Load<SoundEffect>("Sounds/SFX/VirusTankRoll");
			sndLevelFolder = Content.Load<SoundEffect>("Sounds/SFX/LevelFolder1");
			sndSlimeDamage = Content.Load<SoundEffect>("Sounds/SFX/PlagueDamage");
			sndElevator = Content.Load<SoundEffect>("Sounds/SFX/ElevatorUp");

			// Splats and virus deaths are built here as three-element arrays, so code picking a
			// clip must keep its index in the range 0 to 2.
			sndSplat = new SoundEffect[]
			{
				Content.Load<SoundEffect>("Sounds/SFX/Splat1"),
				Content.Load<SoundEffect>("Sounds/SFX/Splat2"),
				Content.Load<SoundEffect>("Sounds/SFX/Splat4")
			};

			sndVirusDeath = new SoundEffect[]
			{
				Content.Load<SoundEffect>("Sounds/SFX/virusDeath1"),
				Content.Load<SoundEffect>("Sounds/SFX/virusDeath2"),
				Content.Load<SoundEffect>("Sounds/SFX/virusDeath3")
			};

			// Both vine slots are filled, so any index 0 or 1 used to pick a clip finds a loaded
			// sound.
			sndVines[0] = Content.Load<SoundEffect>("Sounds/SFX/Bosses/VineCreep1");
			sndVines[1] = Content.Load<SoundEffect>("Sounds/SFX/Bosses/VineCreep1");

			// Three sword swing clips fill slots 0 to 2 of an array that must already hold at
			// least three slots.
			sndSwordSwing[0] = Content.Load<SoundEffect>("Sounds/SFX/SwordSwing1");
			sndSwordSwing[1] = Content.Load<SoundEffect>("Sounds/SFX/SwordSwing2");
			sndSwordSwing[2] = Content.Load<SoundEffect>("Sounds/SFX/SwordSwing3");

			sndMetalRicochet [0] = Content.Load<SoundEffect>("Sounds/Temp/ricmetal1");
			sndMetalRicochet [1] = Content.Load<SoundEffect>("Sounds/Temp/ricmetal2");

			// Menu navigation sounds: one plays when the highlight moves and the other when a
			// choice is confirmed.
			sndButtonMove = Content.Load<SoundEffect>("Sounds/SFX/cell-phone-1-nr1");
			sndButtonSelect = Content.Load<SoundEffect>("Sounds/SFX/cell-phone-1-nr2");

			// Two engine clips, in slots 0 and 1.
			sndAircraftEngine[0] = Content.Load<SoundEffect>("Sounds/SFX/aircraftEngine1");
			sndAircraftEngine[1] = Content.Load<SoundEffect>("Sounds/SFX/aircraftEngine2");
		}

		/// <summary>
		/// Loads the audio used in the character select screen
		/// </summary>
		private void LoadInterfaceSounds()
		{
			sndCharSelDoorOpen = Content.Load<SoundEffect>("Sounds/SFX/CharSelDoorOpen");
			sndCharSelDoorClose = Content.Load<SoundEffect>("Sounds/SFX/CharSelDoorClose");
		}

		/// <summary>
		/// Returns true for a new press on either the given player's gamepad button or the given
		/// keyboard key, so one call handles both devices. Example: a player holding A on the pad
		/// who then taps Enter gets true for that frame.
		/// </summary>
		public bool WasPressed(int playerIndex, Buttons button, Keys key)
		{
			if (input.ButtonHandler.WasButtonPressed(playerIndex, button) || input.KeyboardState.WasKeyPressed(key))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Held-state counterpart of WasPressed: true on every frame that the button or the key is
		/// down, not just the first.
		/// </summary>
		public bool IsPressed(int playerIndex, Buttons button, Keys key)
		{
			if (input.ButtonHandler.IsButtonPressed(playerIndex, button) || input.KeyboardState.IsKeyDown(key))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Checks only the keyboard for a new press of the key, with no gamepad check.
		/// </summary>
		public bool WasKeyPressed(int playerIndex, Keys key)
		{
			if (input.KeyboardState.WasKeyPressed(key))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Checks only the given player's gamepad for a new press of the button, with no keyboard
		/// check.
		/// </summary>
		public bool WasButtonPressed(int playerIndex, Buttons button)
		{
			if (input.ButtonHandler.WasButtonPressed(playerIndex, button))
				return true;
			else
				return false;
		}
	}
}
