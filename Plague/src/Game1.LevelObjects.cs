/*
 * Fills the current level with its scripted objects: enemy portals grouped behind screen locks,
 * dialog scenes, a boss and its lock, the boss warp point, extra walls, secret areas and
 * decorative sprites. Local lambdas share the spawnGroup list: portals collect there until
 * lockGroup builds a ScreenLock from them, copies them into spawnPoints and empties the list.
 * Story levels are picked by Engine.CurrentLevel, while in PvP only the wall material changes for
 * some levels. Portal and lock cells come from spawnPointsOnLevel and screenLocksPos, but boss
 * positions and bounds are written as pixel values. setWallMaterial affects only the walls already
 * in wallList when it runs, so the order of calls within a case decides which walls it changes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LevelEngine;

namespace Plague {
	public partial class Game1 : Microsoft.Xna.Framework.Game {
		/// <summary>
		/// Appends to the shared lists spawnPoints, screenLocks, dialogScenes, NPCs, wallList and
		/// weaponSpawnPoints and clears none of them. It assigns warpToBoss and levelBoss only in
		/// the cases that set them, so in other cases those fields keep their previous values.
		/// </summary>
		private void PlaceLevelObjects() {
			// Portals made by newSpawnPoint collect here until lockGroup hands them over.
			// lockGroup then empties the list, so each ScreenLock gets only the portals created
			// since the previous lockGroup call.
			List<SpawnPoint> spawnGroup = new List<SpawnPoint>();
			// Holds the last portal from newSpawnPoint when a case must change it after creation,
			// for example its visibility, maxEnemies, an extra CreateEnemy(..., true) entry or
			// timed enemiesToSpawn entries.
			SpawnPoint spawnPoint;
			// Pixel position of the current screenLocksPos entry; each case reassigns it just
			// before building a trigger and bounds rectangle from it.
			Vector2 lockPosition;
			// Reused for each decorative AnimatedSprite; each sprite is fully set up and added to
			// NPCs before the variable is reassigned.
			AnimatedSprite sprite;

			// Creates a portal on the given level cell and puts it in the current group.
			Func<int, SpawnPoint> newSpawnPoint = index => {
				// The table's X and Y are cast to int, which drops any fraction, before conversion
				// to a pixel position. index must be valid for spawnPointsOnLevel. The indices are
				// not used in sequence (level 0 uses 1, 9, 2, 12, 4, 5), so each one names a fixed
				// table entry, not a creation order.
				Vector2 position = Engine.ConvertCellToPosition((int)spawnPointsOnLevel[index].X, (int)spawnPointsOnLevel[index].Y);
				// The portal texture is loaded through Content, while the level-specific art below
				// is loaded through ContentDisposable.
				SpawnPoint created = new SpawnPoint(position, Content.Load<Texture2D>("Sprites/spr_plague_portal"));
				spawnGroup.Add(created);
				// The portal is returned after it has joined spawnGroup, so callers can still
				// change it.
				return created;
			};
			// Calls CreateEnemy once for each array entry, in array order. A shared enum array
			// such as squadron therefore gets its own CreateEnemy calls for every portal that uses
			// it, and repeated entries give one enemy each. An empty array adds nothing.
			Action<SpawnPoint, Enemies[]> addEnemies = (target, enemies) => {
				foreach (Enemies enemy in enemies) {
					target.Add(CreateEnemy(enemy, false));
				}
			};
			// Shorthand for the common case, a visible portal plus its enemy list. For example,
			// addSpawnPoint(1, five VirusFodder) gives the portal at table entry 1 five enemies.
			Action<int, Enemies[]> addSpawnPoint = (index, enemies) => addEnemies(newSpawnPoint(index), enemies);
			// Works like addSpawnPoint but clears visible before the enemies are added; only level
			// 4's aircraft waves use it.
			Action<int, Enemies[]> addHiddenSpawnPoint = (index, enemies) => {
				SpawnPoint hidden = newSpawnPoint(index);
				hidden.visible = false;
				addEnemies(hidden, enemies);
			};
			// Converts a screenLocksPos entry the same way portal cells are converted. Most cases
			// use only its X; levels 3, 6, 9, 11 and 12 use Y as well.
			Func<int, Vector2> lockCell = index => Engine.ConvertCellToPosition((int)screenLocksPos[index].X, (int)screenLocksPos[index].Y);
			// Locks the screen on the current group of portals and starts a new group.
			Action<Rectangle, Rectangle, float> lockGroup = (trigger, bounds, zoom) => {
				// One zoom value fills both ScreenLock zoom arguments here; the boss locks further
				// down pass their two values separately.
				screenLocks.Add(new ScreenLock(trigger, bounds, spawnGroup, zoom, zoom));
				// Portals reach the global spawnPoints only here, so a portal created after a
				// case's last lockGroup would never get into spawnPoints. Every case below that
				// makes portals finishes them with a lockGroup call.
				spawnPoints.AddRange(spawnGroup);
				// Emptying the list starts the next group. Without it, the next ScreenLock would
				// also get every earlier portal, and AddRange would add those portals to
				// spawnPoints a second time.
				spawnGroup.Clear();
			};
			// Builds a DialogScene from the shared dialog object and a script asset. Boss intro
			// and outro scenes use Vector2.Zero as their position, while level scenes use a
			// dialogScenePositions entry.
			Func<string, Vector2, DialogScene> loadDialog = (script, position) => new DialogScene(dialog, ContentDisposable.Load<Script>(script), position);
			// Changes only walls already in wallList at call time. Walls added later keep the
			// material their constructor gives them unless a case sets it by hand, as level 9 does
			// for its elevator.
			Action<Wall.mat> setWallMaterial = material => {
				for (int i = 0; i < wallList.Count; i++) {
					wallList[i].material = material;
				}
			};

			// Story mode places portals, locks, dialog and bosses, while the PvP branch only sets
			// wall material. A CurrentLevel with no matching case places nothing, but
			// ApplyEnemyUpgrades still runs.
			if (!Engine.PvP) {
				switch (Engine.CurrentLevel) {
				case 0:
					// Level 0 shows the pattern most levels use: two or three portals, then a lock
					// at the next screenLocksPos entry. Here trigger and bounds are the same
					// zero-width rectangle at the lock's X, running from Y 0 down 1408 pixels.
					addSpawnPoint(1, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder });
					addSpawnPoint(9, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder });
					lockPosition = lockCell(0);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.65f);

					addSpawnPoint(2, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder });
					addSpawnPoint(12, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder });
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					addSpawnPoint(4, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder });
					addSpawnPoint(5, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFodder });
					lockPosition = lockCell(2);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					dialogScenes.Add(loadDialog("Scripts/0-1", dialogScenePositions[0]));
					// warpToBoss and the boss coordinates are pixel values written into the code,
					// not entries from the level tables.
					warpToBoss = new Vector2(9427f, 896f);
					levelBoss = new BossScorpion(LoadTexture("animScorpionBoss"), sprGreenLaser, alphaGradient, new Vector2(10914f, 1374f), camera, 500);
					levelBoss.deathDialog = loadDialog("Scripts/0-1 Boss Outro", Vector2.Zero);
					// For the boss lock, the trigger is a zero-size point at (10624, 1216) and the
					// bounds start at (10112, 128) with zero width and 1472 height. The boss and
					// an intro dialog are passed in place of a portal group, so spawnGroup is left
					// untouched.
					screenLocks.Add(new ScreenLock(new Rectangle(10624, 1216, 0, 0), new Rectangle(10112, 128, 0, 1472), levelBoss, loadDialog("Scripts/0-1 Boss Intro", Vector2.Zero), 0.575f, 0.575f));
					// Runs after the groups and the boss are set up; level 0 adds no walls, so
					// only the walls already loaded become metal.
					setWallMaterial(Wall.mat.metal);
					break;
				case 1:
					addSpawnPoint(0, new[] { Enemies.VirusFodder, Enemies.Armadillo, Enemies.Pelican, Enemies.VirusFodder });
					addSpawnPoint(1, new[] { Enemies.Banana, Enemies.VirusFodder, Enemies.Penguin, Enemies.Pelican });
					lockPosition = lockCell(0);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					// Kept in spawnPoint so that one extra Penguin made with CreateEnemy(...,
					// true) can be added after the three ordinary enemies, giving this portal four
					// entries.
					spawnPoint = newSpawnPoint(2);
					addEnemies(spawnPoint, new[] { Enemies.VirusFodder, Enemies.Penguin, Enemies.Banana });
					spawnPoint.Add(CreateEnemy(Enemies.Penguin, true));
					addSpawnPoint(3, new[] { Enemies.Penguin, Enemies.Pelican, Enemies.VirusFodder });
					addSpawnPoint(9, new[] { Enemies.VirusFodder, Enemies.Penguin });
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					addSpawnPoint(4, new[] { Enemies.Banana, Enemies.Pelican, Enemies.VirusFodder, Enemies.Penguin });
					addSpawnPoint(5, new[] { Enemies.Armadillo, Enemies.Penguin, Enemies.VirusFodder, Enemies.Penguin });
					lockPosition = lockCell(2);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					sprite = new AnimatedSprite(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/MauriceInPipe"));
					// Offset from the first dialog position by (128, 128) plus (640, 0), which is
					// (768, 128) in total; a dialog position of (1000, 500) puts the sprite at
					// (1768, 628).
					sprite.Position = dialogScenePositions[0] + Vector2.One * 128f + Vector2.UnitX * 640f;
					sprite.Animations.Add("anim", new FrameAnimation(7, 258, 243, 0, 0));
					// Puts the origin at the bottom centre of the whole texture: half its width
					// across and its full height down.
					sprite.OriginOffset = new Vector2(sprite.texture.Width / 2, sprite.texture.Height);
					// The sprite starts with animating off, at frame 7 and with playForward false;
					// nothing in this method turns animating on.
					sprite.animating = false;
					sprite.Animations["anim"].CurrentFrame = 7;
					sprite.Animations["anim"].FramesPerSecond = 11f;
					sprite.Animations["anim"].playForward = false;
					sprite.currentAnimation = "anim";
					NPCs.Add(sprite);

					dialogScenes.Add(loadDialog("Scripts/1-1", dialogScenePositions[0]));
					warpToBoss = new Vector2(12111f, 190f);
					// The hat texture is loaded through ContentDisposable, while the boss
					// animation comes from LoadTexture.
					levelBoss = new BossDirby(LoadTexture("animDirbyBoss"), ContentDisposable.Load<Texture2D>("Sprites/Enemies/Bosses/spr_enm_dirbyHat"), new Vector2(13824f, 1088f), 1000);
					levelBoss.deathDialog = loadDialog("Scripts/1-1 Boss Outro", Vector2.Zero);
					// The second zoom argument is camera.maxZoom, not a second copy of the
					// constant as in the other boss locks.
					screenLocks.Add(new ScreenLock(new Rectangle(13120, 640, 0, 0), new Rectangle(12800, 0, 0, 1344), levelBoss, loadDialog("Scripts/1-1 Boss Intro", Vector2.Zero), 0.675f, camera.maxZoom));
					// Runs before the secret area on the next line is added to wallList, so that
					// object does not get dirt from this call.
					setWallMaterial(Wall.mat.dirt);
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/plt1_sct_1"), new Vector2(11264f, 768f), new Vector2(384f, 192f), -Vector2.UnitX * 64f));
					break;
				case 2:
					// Level 2 puts three portals in each group, and table entries 9, 10 and 12
					// fall between the lower indices.
					addSpawnPoint(0, new[] { Enemies.VirusFodder, Enemies.Penguin, Enemies.Pelican, Enemies.VirusFodder, Enemies.Shark });
					addSpawnPoint(1, new[] { Enemies.Shark, Enemies.VirusFodder, Enemies.Banana, Enemies.Penguin });
					addSpawnPoint(9, new[] { Enemies.Penguin, Enemies.VirusFodder, Enemies.VirusFodder });
					lockPosition = lockCell(0);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					spawnPoint = newSpawnPoint(2);
					addEnemies(spawnPoint, new[] { Enemies.Banana, Enemies.VirusFodder, Enemies.Banana });
					spawnPoint.Add(CreateEnemy(Enemies.Banana, true));
					addSpawnPoint(3, new[] { Enemies.Pelican, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.Shark, Enemies.Banana });
					addSpawnPoint(10, new[] { Enemies.Penguin, Enemies.VirusFodder, Enemies.VirusFodder });
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					addSpawnPoint(4, new[] { Enemies.VirusFodder, Enemies.VirusMelee, Enemies.Penguin, Enemies.VirusFodder });
					addSpawnPoint(5, new[] { Enemies.Penguin, Enemies.VirusFodder, Enemies.Shark, Enemies.VirusMelee, Enemies.Banana });
					addSpawnPoint(12, new[] { Enemies.VirusFodder, Enemies.Penguin, Enemies.Penguin, Enemies.VirusFodder });
					lockPosition = lockCell(2);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					// This case assigns warpToBoss but does not assign levelBoss or add a boss
					// lock.
					warpToBoss = new Vector2(29645f, 832f);
					setWallMaterial(Wall.mat.dirt);
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/plt2_sct_1"), new Vector2(26624f, 0f), new Vector2(192f, 384f), -Vector2.UnitX * 64f));
					break;
				case 3:
					addSpawnPoint(0, new[] { Enemies.Penguin, Enemies.Banana, Enemies.Penguin, Enemies.VirusFodder, Enemies.Penguin, Enemies.VirusFodder, Enemies.Pelican });
					addSpawnPoint(1, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.Penguin, Enemies.Pelican, Enemies.Banana, Enemies.VirusFodder, Enemies.Penguin });
					lockPosition = lockCell(0);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.6f);

					addSpawnPoint(4, new[] { Enemies.Banana, Enemies.Penguin, Enemies.Banana, Enemies.VirusFodder, Enemies.VirusMelee });
					spawnPoint = newSpawnPoint(5);
					addEnemies(spawnPoint, new[] { Enemies.VirusFodder, Enemies.Banana, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.Penguin });
					spawnPoint.Add(CreateEnemy(Enemies.Penguin, true));
					lockPosition = lockCell(2);
					// This lock is shifted 512 pixels above the lock cell. The trigger covers 1408
					// pixels and the bounds only 768. A lock cell at Y 2000 gives a trigger over Y
					// 1488 to 2896 and bounds over 1488 to 2256.
					lockGroup(new Rectangle((int)lockPosition.X, (int)lockPosition.Y - 512, 0, 1408), new Rectangle((int)lockPosition.X, (int)lockPosition.Y - 512, 0, 768), 0.6f);

					dialogScenes.Add(loadDialog("Scripts/1-3", dialogScenePositions[0]));
					// Three NPC textures are stored in fields; no sprite is built from them in
					// this method.
					sprLuis = ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/spr_NPC_Louis");
					sprMaurice = ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/MauriceInPipe");
					sprPrincess = ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/princessInCage");
					warpToBoss = new Vector2(20620f, 2112f);
					levelBoss = new VirusFlytrap(LoadTexture("animFlytrapBoss"), LoadTexture("sprFlytrapSeed"), LoadTexture("sprFlytrapVine"), new Vector2(22720f, 1728f), camera, 1000);
					levelBoss.deathDialog = loadDialog("Scripts/1-3 Boss Outro", Vector2.Zero);
					screenLocks.Add(new ScreenLock(new Rectangle(21888, 1728, 0, 0), new Rectangle(21184, 832, 0, 1408), levelBoss, loadDialog("Scripts/1-3 Boss Intro", Vector2.Zero), 0.6f, 0.6f));
					setWallMaterial(Wall.mat.dirt);
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/plt3_sct_1"), new Vector2(18048f, 1536f), new Vector2(896f, 192f), Vector2.Zero));
					break;
				case 4:
					// squadronWithBomber is squadron with one B29Bomber added at the end. The
					// groups after the first pair one portal of each; the first group uses its own
					// six-plane list as its second portal.
					Enemies[] squadron = { Enemies.P38Lightning, Enemies.P47Thunderbird, Enemies.P38Lightning, Enemies.P47Thunderbird, Enemies.P38Lightning, Enemies.P47Thunderbird };
					Enemies[] squadronWithBomber = { Enemies.P38Lightning, Enemies.P47Thunderbird, Enemies.P38Lightning, Enemies.P47Thunderbird, Enemies.P38Lightning, Enemies.P47Thunderbird, Enemies.B29Bomber };

					// All level 4 portals are hidden. The first lock is 1792 pixels tall against
					// 1408 for the next three, and the last lock has an 832-pixel trigger with
					// 1152-pixel bounds.
					addHiddenSpawnPoint(0, squadronWithBomber);
					addHiddenSpawnPoint(1, new[] { Enemies.P47Thunderbird, Enemies.P47Thunderbird, Enemies.P38Lightning, Enemies.P47Thunderbird, Enemies.P38Lightning, Enemies.P47Thunderbird });
					lockPosition = lockCell(0);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1792), new Rectangle((int)lockPosition.X, 0, 0, 1792), 0.45f);

					addHiddenSpawnPoint(2, squadronWithBomber);
					addHiddenSpawnPoint(3, squadron);
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.45f);

					addHiddenSpawnPoint(4, squadronWithBomber);
					addHiddenSpawnPoint(5, squadron);
					lockPosition = lockCell(2);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.45f);

					addHiddenSpawnPoint(6, squadronWithBomber);
					addHiddenSpawnPoint(7, squadron);
					lockPosition = lockCell(3);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1408), new Rectangle((int)lockPosition.X, 0, 0, 1408), 0.45f);

					addHiddenSpawnPoint(8, squadronWithBomber);
					addHiddenSpawnPoint(9, squadron);
					lockPosition = lockCell(4);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 832), new Rectangle((int)lockPosition.X, 0, 0, 1152), 0.45f);

					dialogScenes.Add(loadDialog("Scripts/2-1", dialogScenePositions[0]));
					// Four WallStandard pieces share one texture and differ only in their vector
					// argument. They are added before setWallMaterial at the end of this case, so
					// all four become dirt.
					wallList.Add(new WallStandard(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho_bunkerAndGround"), new Vector2(317f, 20f), 256, 192, 75));
					wallList.Add(new WallStandard(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho_bunkerAndGround"), new Vector2(340f, 16f), 256, 192, 75));
					wallList.Add(new WallStandard(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho_bunkerAndGround"), new Vector2(377f, 16f), 256, 192, 75));
					wallList.Add(new WallStandard(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho_bunkerAndGround"), new Vector2(404f, 16f), 256, 192, 75));
					warpToBoss = new Vector2(29440f, 1024f);
					levelBoss = new BossRType(LoadTexture("animRTypeBoss"), new Vector2(30976f, 714f), 750, sprRedBullet, sprRedBullet, sprGreenLaser, alphaGradient, 0.375f);
					// These Game1 fields keep their values between level loads. This case
					// therefore resets the crate's flag, its height of -550 and its velocity of 0
					// every time level 4 is placed.
					sho1CrateDrop = false;
					sho1CrateY = -550f;
					sho1CrateVel = 0f;
					screenLocks.Add(new ScreenLock(new Rectangle(30144, 896, 0, 0), new Rectangle(29568, 0, 0, 1344), levelBoss, loadDialog("Scripts/2-1 Boss Intro", Vector2.Zero), 0.7f, 0.7f));

					sprite = new AnimatedSprite(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/spr_purple_plague_portal"));
					// levelExitPos is multiplied by 64: an exit at (300, 15) puts the sprite at
					// (19200, 960). The sprite starts hidden.
					sprite.Position = levelExitPos * 64f;
					sprite.Animations.Add("anim", new FrameAnimation(5, 128, 192, 0, 0));
					sprite.OriginOffset = new Vector2(32f, 64f);
					sprite.visible = false;
					sprite.Animations["anim"].CurrentFrame = 0;
					sprite.Animations["anim"].FramesPerSecond = 60f;
					sprite.Animations["anim"].playForward = true;
					sprite.currentAnimation = "anim";
					NPCs.Add(sprite);

					setWallMaterial(Wall.mat.dirt);
					sprTVBehind = ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho1_TVBehind");
					sprTVInFront = ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho1_TVInFront");
					sprTVCrack = ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho1_TVCrack");
					// Four overlay textures in a fixed order, indexed 0 to 3.
					sprTVOverlay = new Texture2D[] {
						ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho1_TVOverlay1"),
						ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho1_TVOverlay2"),
						ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho1_TVOverlay3"),
						ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho1_TVOverlay4")
					};
					sprTVCrate = ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/sho1_TVCrate");
					break;
				case 5:
					// This single portal is hidden, has maxEnemies set to 1 and holds the four
					// enemy types in the listed order.
					spawnPoint = newSpawnPoint(0);
					spawnPoint.visible = false;
					spawnPoint.maxEnemies = 1;
					addEnemies(spawnPoint, new[] { Enemies.RtypeLightFormX, Enemies.RtypeMediumFormX, Enemies.RtypeMediumFormSq, Enemies.RtypeHeavyFormX });
					lockPosition = lockCell(0);
					// The bounds start 210 pixels left of the trigger: a lock cell at X 6400 gives
					// a trigger at 6400 and bounds at 6190.
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1792), new Rectangle((int)lockPosition.X - 210, 0, 0, 1792), 0.6f);

					addSpawnPoint(2, new[] { Enemies.VirusWasp, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusTank });
					addSpawnPoint(3, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusMelee });
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X, 0, 0, 1792), new Rectangle((int)lockPosition.X, 0, 0, 1792), 0.6f);

					dialogScenes.Add(loadDialog("Scripts/2-2", dialogScenePositions[0]));
					// The floor is built from the vector (0, 25), and its rect width is then
					// multiplied by 44, whatever the default width is. shootThrough is set, and
					// setWallMaterial at the end of this case makes it metal.
					WallStandard floor = new WallStandard(Vector2.UnitY * 25f);
					floor.rect.Width *= 44;
					floor.shootThrough = true;
					wallList.Add(floor);
					warpToBoss = new Vector2(19693f, 1344f);
					// BossGear receives the enemyList object itself, plus separate float
					// coordinates instead of a Vector2.
					levelBoss = new BossGear(LoadTexture("animGearBoss"), LoadTexture("animGearBossMini"), enemyList, 21120f, 832f, 800f);
					levelBoss.deathDialog = loadDialog("Scripts/2-2 Boss Outro", Vector2.Zero);
					screenLocks.Add(new ScreenLock(new Rectangle(21184, 1024, 0, 0), new Rectangle(20160, 0, 0, 1408), levelBoss, loadDialog("Scripts/2-2 Boss Intro", Vector2.Zero), 0.6f, 0.6f));
					setWallMaterial(Wall.mat.metal);
					break;
				case 6:
					addSpawnPoint(0, new[] { Enemies.VirusFlying, Enemies.VirusFlying, Enemies.VirusFlying });
					addSpawnPoint(1, new[] { Enemies.VirusFlying, Enemies.VirusFlying, Enemies.VirusFlying });
					lockPosition = lockCell(0);
					// Level 6 locks use both coordinates of the lock cell: the trigger runs 640
					// pixels down from it and the bounds 1088.
					lockGroup(new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 640), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 1088), 0.6f);

					addSpawnPoint(2, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusSpider, Enemies.VirusStrider });
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 640), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 1088), 0.6f);

					dialogScenes.Add(loadDialog("Scripts/2-3", dialogScenePositions[0]));
					// Uses the same boss class as level 4 at a different position, with 1000
					// instead of 750 for the third argument and 0.625 instead of 0.375 for the
					// last.
					levelBoss = new BossRType(LoadTexture("animRTypeBoss"), new Vector2(22153f, 384f), 1000, sprRedBullet, sprRedBullet, sprGreenLaser, alphaGradient, 0.625f);
					levelBoss.deathDialog = loadDialog("Scripts/2-3 Boss Outro", Vector2.Zero);
					screenLocks.Add(new ScreenLock(new Rectangle(21089, 0, 0, 0), new Rectangle(20477, 0, 0, 1344), levelBoss, loadDialog("Scripts/2-3 Boss Intro", Vector2.Zero), 0.6f, 0.6f));
					warpToBoss = new Vector2(19755f, 832f);
					setWallMaterial(Wall.mat.metal);
					break;
				case 7:
					// Level 7 repeats the level 1 pattern: in each group, one portal gets an extra
					// CreateEnemy(..., true) enemy after its ordinary list.
					addSpawnPoint(0, new[] { Enemies.Knight, Enemies.VirusFodder, Enemies.Knight, Enemies.Goblin, Enemies.VirusFlame, Enemies.VirusFodder });
					spawnPoint = newSpawnPoint(1);
					addEnemies(spawnPoint, new[] { Enemies.Orc, Enemies.Goblin, Enemies.Knight, Enemies.VirusFodder, Enemies.Knight, Enemies.VirusMelee });
					spawnPoint.Add(CreateEnemy(Enemies.Knight, true));
					lockPosition = lockCell(0);
					lockGroup(new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 640), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 1088), 0.6f);

					addSpawnPoint(2, new[] { Enemies.VirusFlame, Enemies.Orc, Enemies.VirusFodder, Enemies.Orc, Enemies.VirusWasp, Enemies.VirusFodder, Enemies.VirusSpider });
					spawnPoint = newSpawnPoint(3);
					addEnemies(spawnPoint, new[] { Enemies.Orc, Enemies.VirusSpider, Enemies.VirusWasp, Enemies.VirusFodder });
					spawnPoint.Add(CreateEnemy(Enemies.Orc, true));
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 640), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 1088), 0.6f);

					dialogScenes.Add(loadDialog("Scripts/3-1", dialogScenePositions[0]));
					// Runs before the altar and the eight secret areas are added, so none of them
					// get dirt from this call.
					setWallMaterial(Wall.mat.dirt);
					warpToBoss = new Vector2(18955f, 2752f);
					levelBoss = new BossAirship(LoadTexture("animAirship"), LoadTexture("animAirshipBomb"), LoadTexture("sprOrc"), new Vector2(20044f, 2434f), 2000f);
					levelBoss.deathDialog = loadDialog("Scripts/3-1 Boss Outro", Vector2.Zero);
					screenLocks.Add(new ScreenLock(new Rectangle(20096, 2624, 0, 0), new Rectangle(19136, 2112, 0, 1344), levelBoss, loadDialog("Scripts/3-1 Boss Intro", Vector2.Zero), 0.575f, 0.575f));
					// Uses the same WallStandard overload as level 4's bunker pieces: a texture, a
					// vector and three ints.
					wallList.Add(new WallStandard(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_altar"), new Vector2(101f, 12f), 192, 128, 75));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_sct_1"), new Vector2(1856f, 1216f), new Vector2(1856f, 640f), -Vector2.UnitX * 64f));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_sct_2"), new Vector2(9280f, 3136f), new Vector2(256f, 512f), -Vector2.One * 64f));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_sct_3"), new Vector2(3584f, 2688f), new Vector2(256f, 192f), -Vector2.One * 64f));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_sct_5"), new Vector2(2368f, 2752f), new Vector2(448f, 256f), -Vector2.One * 64f));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_sct_6"), new Vector2(13760f, 3712f), new Vector2(576f, 192f), -Vector2.One * 64f));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_sct_7"), new Vector2(4864f, 2496f), new Vector2(384f, 192f), -Vector2.One * 64f));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_sct_4"), new Vector2(1536f, 2752f), new Vector2(1536f, 576f), -Vector2.One * 64f));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/rpg1_sct_8"), new Vector2(7360f, 1984f), new Vector2(320f, 128f), -Vector2.One * 64f));
					break;
				case 8:
					// Level 8 places no portals or locks, only two dialog scenes at the first two
					// dialogScenePositions entries and a warp target.
					dialogScenes.Add(loadDialog("Scripts/3-2", dialogScenePositions[0]));
					dialogScenes.Add(loadDialog("Scripts/3-2 Outro", dialogScenePositions[1]));
					warpToBoss = new Vector2(31071f, 2816f);
					setWallMaterial(Wall.mat.dirt);
					break;
				case 9:
					addSpawnPoint(0, new[] { Enemies.Knight, Enemies.VirusFodder, Enemies.Goblin });
					addSpawnPoint(1, new[] { Enemies.Knight, Enemies.VirusMelee, Enemies.Knight });
					lockPosition = lockCell(0);
					// The trigger is a zero-size point at the centre of the 1280 by 320 bounds, at
					// X+640 and Y+160. A lock cell at (3200, 960) gives bounds (3200, 960, 1280,
					// 320) and a trigger at (3840, 1120).
					lockGroup(new Rectangle((int)lockPosition.X + 640, (int)lockPosition.Y + 160, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 1280, 320), 0.6f);

					addSpawnPoint(2, new[] { Enemies.Orc, Enemies.VirusSpider, Enemies.VirusFodder, Enemies.Orc });
					addSpawnPoint(3, new[] { Enemies.VirusMelee, Enemies.VirusFodder, Enemies.Orc, Enemies.Knight });
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X + 640, (int)lockPosition.Y + 160, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 1280, 320), 0.6f);

					addSpawnPoint(4, new[] { Enemies.VirusFodder, Enemies.Knight, Enemies.VirusFodder, Enemies.Knight, Enemies.VirusFodder, Enemies.Knight });
					spawnPoint = newSpawnPoint(5);
					addEnemies(spawnPoint, new[] { Enemies.Orc, Enemies.VirusFodder, Enemies.VirusFodder, Enemies.Goblin });
					spawnPoint.Add(CreateEnemy(Enemies.Orc, true));
					lockPosition = lockCell(2);
					lockGroup(new Rectangle((int)lockPosition.X + 640, (int)lockPosition.Y + 160, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 1280, 320), 0.6f);

					addSpawnPoint(6, new[] { Enemies.VirusMelee, Enemies.Knight, Enemies.VirusFodder, Enemies.VirusMelee, Enemies.VirusSpider, Enemies.Orc });
					addSpawnPoint(7, new[] { Enemies.VirusFodder, Enemies.VirusMelee, Enemies.Orc, Enemies.Goblin, Enemies.VirusSpider, Enemies.VirusFlame });
					lockPosition = lockCell(3);
					lockGroup(new Rectangle((int)lockPosition.X + 640, (int)lockPosition.Y + 160, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 1280, 320), 0.6f);

					addSpawnPoint(8, new[] { Enemies.Knight, Enemies.VirusFodder, Enemies.VirusMelee, Enemies.Knight, Enemies.VirusSpider, Enemies.VirusFlame });
					addSpawnPoint(9, new[] { Enemies.Orc, Enemies.Goblin, Enemies.VirusFodder, Enemies.Orc, Enemies.VirusSpider, Enemies.VirusFlame });
					lockPosition = lockCell(4);
					lockGroup(new Rectangle((int)lockPosition.X + 640, (int)lockPosition.Y + 160, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 1280, 320), 0.6f);

					spawnPoint = newSpawnPoint(10);
					addEnemies(spawnPoint, new[] { Enemies.Orc, Enemies.VirusMelee, Enemies.VirusFodder });
					spawnPoint.Add(CreateEnemy(Enemies.Orc, true));
					addSpawnPoint(11, new[] { Enemies.VirusFodder, Enemies.Orc, Enemies.Goblin, Enemies.VirusFodder });
					lockPosition = lockCell(5);
					lockGroup(new Rectangle((int)lockPosition.X + 640, (int)lockPosition.Y + 160, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 1280, 320), 0.6f);

					dialogScenes.Add(loadDialog("Scripts/3-3", dialogScenePositions[0]));
					warpToBoss = new Vector2(4310f, 1024f);
					setWallMaterial(Wall.mat.dirt);
					// Position and the last value are passed as separate numbers, not a Vector2.
					// The boss lock bounds below are 1280 by 320, the same size as this level's
					// group locks.
					levelBoss = new BossRedneckDragon(LoadTexture("animDragonBoss"), sprRedBullet, 5900, 1152, 1700);
					levelBoss.deathDialog = loadDialog("Scripts/3-3 Boss Outro", Vector2.Zero);
					screenLocks.Add(new ScreenLock(new Rectangle(5120, 672, 0, 0), new Rectangle(4480, 832, 1280, 320), levelBoss, loadDialog("Scripts/3-3 Boss Intro", Vector2.Zero), 0.6f, 0.6f));
					// The elevator is created after setWallMaterial has already run, so its
					// material is set by hand before it is added to wallList.
					WallStandard elevator = new WallStandard(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/RPG_3_Elevator"), 70f, 23f, 179f, 7, 1280);
					// Two weapon spawns at (76, 179) and (83, 179), the same 179 the elevator gets
					// as one of its arguments.
					weaponSpawnPoints.Add(new WeaponSpawn(sprWeaponSpawn, weaponTextures, sprHealthPickup, 76f, 179f));
					weaponSpawnPoints.Add(new WeaponSpawn(sprWeaponSpawn, weaponTextures, sprHealthPickup, 83f, 179f));
					elevator.material = Wall.mat.dirt;
					wallList.Add(elevator);
					break;
				case 10:
					dialogScenes.Add(loadDialog("Scripts/4-1", dialogScenePositions[0]));
					warpToBoss = new Vector2(26841f, 1920f);
					// The boss position is passed as separate ints, 28633 and 2048.
					levelBoss = new BossRat(LoadTexture("animRatBoss"), LoadTexture("animRatSlice"), sprRocket, 28633, 2048, 1700);
					levelBoss.deathDialog = loadDialog("Scripts/4-1 Boss Outro", Vector2.Zero);
					screenLocks.Add(new ScreenLock(new Rectangle(27840, 1792, 0, 0), new Rectangle(27008, 1408, 0, 768), levelBoss, loadDialog("Scripts/4-1 Boss Intro", Vector2.Zero), 0.595f, 0.595f));
					wallList.Add(new SecretAreaObject(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/fin1_sct_1"), new Vector2(20992f, 1152f), new Vector2(192f, 320f), -Vector2.One * 64f));
					break;
				case 11:
					// waspFirst is flyingFirst with each pair swapped; each array is used by two
					// portals.
					Enemies[] flyingFirst = { Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp };
					Enemies[] waspFirst = { Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying };

					addSpawnPoint(0, flyingFirst);
					addSpawnPoint(1, waspFirst);
					lockPosition = lockCell(0);
					// Triggers are points inside the area: (X+96, Y+448) here, (X+128, Y+448) for
					// the next two groups and (X+128, Y+576) for the last.
					lockGroup(new Rectangle((int)lockPosition.X + 96, (int)lockPosition.Y + 448, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 1152), 0.685f);

					addSpawnPoint(2, flyingFirst);
					addSpawnPoint(3, new[] { Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying });
					addSpawnPoint(11, waspFirst);
					lockPosition = lockCell(1);
					lockGroup(new Rectangle((int)lockPosition.X + 128, (int)lockPosition.Y + 448, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 832), 0.6f);

					spawnPoint = newSpawnPoint(6);
					addEnemies(spawnPoint, new[] { Enemies.VirusFodder, Enemies.VirusMelee, Enemies.VirusSpider, Enemies.VirusFodder });
					spawnPoint.Add(CreateEnemy(Enemies.VirusFodder, true));
					addSpawnPoint(7, new[] { Enemies.VirusFodder, Enemies.VirusFodder, Enemies.VirusSpider, Enemies.VirusMelee });
					// Lock entries are taken out of order: the third group uses entry 3 and the
					// fourth uses entry 2, so screenLocks follows call order, not table order.
					lockPosition = lockCell(3);
					lockGroup(new Rectangle((int)lockPosition.X + 128, (int)lockPosition.Y + 448, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 576), 0.6f);

					// The last group has three portals with ten flying enemies each, alternating
					// the two types.
					addSpawnPoint(4, new[] { Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying });
					addSpawnPoint(12, new[] { Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp });
					addSpawnPoint(13, new[] { Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp, Enemies.VirusFlying, Enemies.VirusWasp });
					lockPosition = lockCell(2);
					lockGroup(new Rectangle((int)lockPosition.X + 128, (int)lockPosition.Y + 576, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 832), 0.6f);

					dialogScenes.Add(loadDialog("Scripts/4-2", dialogScenePositions[0]));
					warpToBoss = new Vector2(31028f, 1472f);

					sprite = new AnimatedSprite(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/spr_purple_plague_portal"));
					sprite.Position = levelExitPos * 64f;
					sprite.Animations.Add("anim", new FrameAnimation(5, 128, 192, 0, 0));
					// Unlike level 4's exit sprite, this one is left visible and has origin (32,
					// 96).
					sprite.OriginOffset = new Vector2(32f, 96f);
					sprite.Animations["anim"].CurrentFrame = 0;
					sprite.Animations["anim"].FramesPerSecond = 60f;
					sprite.Animations["anim"].playForward = true;
					sprite.currentAnimation = "anim";
					NPCs.Add(sprite);
					break;
				case 12:
					// Timed waves: each key is the moment the enemy appears.
					spawnPoint = newSpawnPoint(0);
					// Each entry pairs a key with an enemy from CreateEnemy. Within a burst the
					// keys step by 90 (90, 180, 270), and the spider runs step by 45. All five
					// level 12 portals are created before the single lockGroup call, so they form
					// one group.
					spawnPoint.enemiesToSpawn.Add(90, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(180, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(270, CreateEnemy(Enemies.VirusFodder, false));
					// The first bursts take turns between portals: portal 0 at 90 to 270, portal 2
					// at 360 to 540, portal 1 at 630 to 810 and portal 3 at 900 to 1080.
					spawnPoint.enemiesToSpawn.Add(1530, CreateEnemy(Enemies.VirusFodder, true));
					spawnPoint.enemiesToSpawn.Add(2310, CreateEnemy(Enemies.Armadillo, false));
					spawnPoint.enemiesToSpawn.Add(2280, CreateEnemy(Enemies.Armadillo, false));
					spawnPoint.enemiesToSpawn.Add(2370, CreateEnemy(Enemies.Banana, false));
					spawnPoint.enemiesToSpawn.Add(3330, CreateEnemy(Enemies.Shark, true));
					spawnPoint.enemiesToSpawn.Add(4380, CreateEnemy(Enemies.VirusMelee, false));
					spawnPoint.enemiesToSpawn.Add(4470, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(6270, CreateEnemy(Enemies.Orc, false));
					spawnPoint.enemiesToSpawn.Add(6420, CreateEnemy(Enemies.Orc, false));
					spawnPoint.enemiesToSpawn.Add(7920, CreateEnemy(Enemies.Orc, true));
					// The spider runs continue across portals in steps of 45: portal 0 from 9060
					// to 9195, portal 1 from 9240 to 9375, portal 2 from 9420 to 9555 and portal 3
					// from 9600 to 9735.
					spawnPoint.enemiesToSpawn.Add(9060, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9105, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9150, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9195, CreateEnemy(Enemies.VirusSpider, false));

					spawnPoint = newSpawnPoint(1);
					spawnPoint.enemiesToSpawn.Add(630, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(720, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(810, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(1620, CreateEnemy(Enemies.VirusFodder, true));
					spawnPoint.enemiesToSpawn.Add(2460, CreateEnemy(Enemies.Penguin, false));
					spawnPoint.enemiesToSpawn.Add(2550, CreateEnemy(Enemies.Penguin, false));
					spawnPoint.enemiesToSpawn.Add(3420, CreateEnemy(Enemies.Banana, true));
					spawnPoint.enemiesToSpawn.Add(4560, CreateEnemy(Enemies.VirusFlame, false));
					spawnPoint.enemiesToSpawn.Add(4650, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(6450, CreateEnemy(Enemies.Goblin, false));
					spawnPoint.enemiesToSpawn.Add(6540, CreateEnemy(Enemies.Goblin, false));
					spawnPoint.enemiesToSpawn.Add(6630, CreateEnemy(Enemies.Knight, false));
					spawnPoint.enemiesToSpawn.Add(8040, CreateEnemy(Enemies.Knight, true));
					spawnPoint.enemiesToSpawn.Add(9240, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9285, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9330, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9375, CreateEnemy(Enemies.VirusSpider, false));

					spawnPoint = newSpawnPoint(2);
					spawnPoint.enemiesToSpawn.Add(360, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(450, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(540, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(1440, CreateEnemy(Enemies.VirusFodder, true));
					spawnPoint.enemiesToSpawn.Add(2640, CreateEnemy(Enemies.Penguin, false));
					spawnPoint.enemiesToSpawn.Add(2730, CreateEnemy(Enemies.Shark, false));
					spawnPoint.enemiesToSpawn.Add(3510, CreateEnemy(Enemies.Penguin, true));
					spawnPoint.enemiesToSpawn.Add(4740, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(4830, CreateEnemy(Enemies.VirusMelee, false));
					spawnPoint.enemiesToSpawn.Add(6720, CreateEnemy(Enemies.Goblin, false));
					spawnPoint.enemiesToSpawn.Add(6810, CreateEnemy(Enemies.Goblin, false));
					spawnPoint.enemiesToSpawn.Add(6960, CreateEnemy(Enemies.Knight, false));
					spawnPoint.enemiesToSpawn.Add(8160, CreateEnemy(Enemies.Knight, true));
					spawnPoint.enemiesToSpawn.Add(9420, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9465, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9510, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9555, CreateEnemy(Enemies.VirusSpider, false));

					spawnPoint = newSpawnPoint(3);
					spawnPoint.enemiesToSpawn.Add(900, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(990, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(1080, CreateEnemy(Enemies.VirusFodder, false));
					spawnPoint.enemiesToSpawn.Add(1710, CreateEnemy(Enemies.VirusFodder, true));
					spawnPoint.enemiesToSpawn.Add(2820, CreateEnemy(Enemies.Penguin, false));
					spawnPoint.enemiesToSpawn.Add(2910, CreateEnemy(Enemies.Shark, false));
					spawnPoint.enemiesToSpawn.Add(3600, CreateEnemy(Enemies.Shark, true));
					spawnPoint.enemiesToSpawn.Add(4920, CreateEnemy(Enemies.VirusFlame, false));
					spawnPoint.enemiesToSpawn.Add(5010, CreateEnemy(Enemies.VirusMelee, false));
					spawnPoint.enemiesToSpawn.Add(6990, CreateEnemy(Enemies.Orc, false));
					spawnPoint.enemiesToSpawn.Add(7140, CreateEnemy(Enemies.Orc, false));
					spawnPoint.enemiesToSpawn.Add(8280, CreateEnemy(Enemies.Orc, true));
					spawnPoint.enemiesToSpawn.Add(9600, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9645, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9690, CreateEnemy(Enemies.VirusSpider, false));
					spawnPoint.enemiesToSpawn.Add(9735, CreateEnemy(Enemies.VirusSpider, false));

					spawnPoint = newSpawnPoint(4);
					// This portal gets only two flying enemies, at 4860 and 4950, and still joins
					// the same group as the other four.
					spawnPoint.enemiesToSpawn.Add(4860, CreateEnemy(Enemies.VirusFlying, false));
					spawnPoint.enemiesToSpawn.Add(4950, CreateEnemy(Enemies.VirusFlying, false));
					lockPosition = lockCell(0);
					// The trigger point sits 384 pixels right of and 384 below the lock cell; the
					// bounds run 1152 pixels down from the cell.
					lockGroup(new Rectangle((int)lockPosition.X + 384, (int)lockPosition.Y + 384, 0, 0), new Rectangle((int)lockPosition.X, (int)lockPosition.Y, 0, 1152), 0.5f);

					dialogScenes.Add(loadDialog("Scripts/4-3", dialogScenePositions[0]));

					// Builds a 320 by 24 platform wall at the given cell, flagged jumpThrough,
					// shootThrough and finBossPlat, plus a sprite placed at the wall's position.
					Action<Vector2, int> addBossPlatform = (cell, wallIndex) => {
						WallStandard platform = new WallStandard(cell);
						platform.rect.Width = 320;
						platform.rect.Height = 24;
						platform.jumpThrough = true;
						platform.shootThrough = true;
						platform.finBossPlat = true;
						// Insert instead of Add puts the platforms at the front of wallList.
						// Inserting at index 0 and then 1 keeps them in creation order ahead of
						// all earlier walls. wallIndex must not be larger than wallList.Count.
						wallList.Insert(wallIndex, platform);
						AnimatedSprite platformSprite = new AnimatedSprite(LoadTexture("sprFinBossPlat"));
						// Read after construction, so the sprite uses whatever position
						// WallStandard worked out from the cell.
						platformSprite.Position = platform.position;
						platformSprite.Animations.Add("anim", new FrameAnimation(1, 320, 128, 0, 0));
						// An origin Y of 12 is half the wall's 24-pixel height.
						platformSprite.OriginOffset = new Vector2(0f, 12f);
						// playAnimation is cleared, so the one-frame animation does not advance.
						platformSprite.Animations["anim"].playAnimation = false;
						platformSprite.currentAnimation = "anim";
						NPCs.Add(platformSprite);
					};
					addBossPlatform(new Vector2(198f, 41f), 0);
					// The second platform is in the same column, three cells below the first:
					// (198, 41) and (198, 44).
					addBossPlatform(new Vector2(198f, 44f), 1);

					sprite = new AnimatedSprite(ContentDisposable.Load<Texture2D>("Sprites/LevelSpecific/spr_red_portal"));
					// Two cells up and left of the exit before scaling: an exit at (300, 15) gives
					// (298, 13) times 64, which is (19072, 832). The sprite starts hidden at scale
					// 4.
					sprite.Position = (levelExitPos - Vector2.One * 2f) * 64f;
					sprite.Animations.Add("anim", new FrameAnimation(5, 128, 192, 0, 0));
					sprite.OriginOffset = new Vector2(32f, 64f);
					sprite.visible = false;
					sprite.Scale = 4f;
					sprite.Animations["anim"].CurrentFrame = 0;
					sprite.Animations["anim"].FramesPerSecond = 60f;
					sprite.Animations["anim"].playForward = true;
					sprite.currentAnimation = "anim";
					NPCs.Add(sprite);

					warpToBoss = new Vector2(12249f, 2880.5f);
					// The three enemy textures are passed as one array, followed by the laser
					// bullet, coordinates, the last value and the camera.
					levelBoss = new BossFinal(LoadTexture("animFinalBoss"), sprRocket, alphaGradient, LoadTexture("animFinalBossLaserStart"), LoadTexture("animFinalBossLaserScale"), new Texture2D[] { LoadTexture("sprVirusFlying"), LoadTexture("animVirusA"), LoadTexture("sprVirusWasp") }, sprLaserBullet, 13898f, 3008f, 4500f, camera);
					levelBoss.deathDialog = loadDialog("Scripts/4-3 Boss Outro", Vector2.Zero);
					screenLocks.Add(new ScreenLock(new Rectangle(13760, 2688, 0, 0), new Rectangle(12800, 2432, 0, 1280), levelBoss, loadDialog("Scripts/4-3 Boss Intro", Vector2.Zero), 0.65f, 0.65f));
					break;
				}
			}
			else {
				// In PvP, levels 0, 1, 2 and 4 get dirt walls; other levels keep their constructed
				// material, and no level objects are placed.
				switch (Engine.CurrentLevel) {
				case 0:
				case 1:
				case 2:
				case 4:
					setWallMaterial(Wall.mat.dirt);
					break;
				}
			}
			// Runs once after both branches, so it comes after every CreateEnemy call above.
			ApplyEnemyUpgrades();
		}
	}
}
