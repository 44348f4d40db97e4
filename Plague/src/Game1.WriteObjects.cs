/*
 * Turns one tile layer of a level map into game objects by reading every cell code. Each code
 * either builds a wall, trap, pickup, enemy, decoration or teleport, or only records a position
 * such as the player start, spawn points, screen locks or dialog scenes. Most objects go straight
 * into the shared lists (wallList, enemyList, NPCs, torchList, weaponPickupList,
 * weaponSpawnPoints). Standard walls and damage tiles are first held in local grids indexed by
 * cell. After the scan, neighbouring grid entries are merged into larger rectangles and the
 * survivors are appended to wallList, with teleports added last as linked pairs. The method only
 * appends to lists and overwrites position slots; it never clears anything itself.
 */
using System.Collections.Generic;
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
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// map is indexed [row, column], so the cell at column j and row i is map[i, j]. Most
        /// objects are placed at pixel position cell times 64.
        /// </summary>
        private void WriteObjects(TileSheetLayer tileSheetLayer)
        {
            // Scratch variables shared by all cases; every case assigns a fresh object before
            // using one, so nothing carries over from one cell to the next.
            WallStandard wallStandard;
            WallStandard jumpThroughWall;
            WallSlant wallSlant;
            WeaponPickup weaponPickup;
            // Indexed [column, row], the reverse of map. It holds the standard walls so the merge
            // passes can reach right and lower neighbours by cell. Walls put straight into
            // wallList, such as slants and lemming walls, never enter it and are never merged.
            WallStandard[,] wallGrid = new WallStandard[tileSheetLayer.Width, tileSheetLayer.Height];
            // Same layout as wallGrid, but for damage tiles, which are merged separately from
            // walls.
            DamageOverTime[,] damageGrid = new DamageOverTime[tileSheetLayer.Width, tileSheetLayer.Height];
            // Slot 0 and slot 1 each hold one end of a teleport pair. Codes -25/-26 fill slot 0
            // and -27/-28 fill slot 1; orangeTeleports uses the same slots for the other end.
            TeleportTile[] blueTeleports = new TeleportTile[2];
            TeleportTile[] orangeTeleports = new TeleportTile[2];
            Enemy enemy;
            ExitLevel exitLevel;
            WallPickup wallPickup;
            DamageOverTime damageTile;
            HealthPickup healthPickup;
            Thwomp thwomp;
            AnimatedSprite animSprite;
            TorchFlame torchFlame;

            // Scans column by column (j is x), top to bottom within each column. Where a code that
            // fills a single slot appears more than once, the cell scanned last wins: the
            // rightmost column first, then the lowest row in it.
            for (int j = 0; j < tileSheetLayer.Width; j++)
            {
                for (int i = 0; i < tileSheetLayer.Height; i++)
                {
                    // Every case ends in continue, which moves the inner loop to the next row.
                    // Codes with no case fall to default and create nothing. Pixel positions are
                    // cell times 64, so cell (3, 5) becomes (192, 320).
                    switch (tileSheetLayer.map[i, j])
                    {
                        // Codes -513 to -508 put an ordinary wall into the grid and also add a
                        // second object at the same cell's pixel position. The merge passes can
                        // then fold that wall into a larger block like any other.
                        case -513:
                            wallStandard = new WallStandard(new Vector2(j, i));
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            // The boolean is the only difference from -512; both load the same
                            // lemming sprite and use sprRedBullet.
                            wallList.Add(new LemmingSpawn(ContentDisposable.Load<Texture2D>("Sprites/Enemies/spr_Enm_VirusLemming"), sprRedBullet, true, j * 64, i * 64));
                            continue;
                        case -512:
                            wallStandard = new WallStandard(new Vector2(j, i));
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            wallList.Add(new LemmingSpawn(ContentDisposable.Load<Texture2D>("Sprites/Enemies/spr_Enm_VirusLemming"), sprRedBullet, false, j * 64, i * 64));
                            continue;
                        case -511:
                            wallStandard = new WallStandard(new Vector2(j, i));
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            // random.Next excludes its upper bound, so each trap draws its own
                            // first value from 55 to 64 and second from 85 to 94. Traps of one
                            // direction do not all share the same numbers. Codes -511 to -508
                            // differ only in direction.
                            wallList.Add(new TimedTrap(j * 64, i * 64, random.Next(55, 65), random.Next(85, 95), TimedTrap.Direction.Down, ContentDisposable.Load<Texture2D>("Sprites/alphaGradient32")));
                            continue;
                        case -510:
                            wallStandard = new WallStandard(new Vector2(j, i));
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            wallList.Add(new TimedTrap(j * 64, i * 64, random.Next(55, 65), random.Next(85, 95), TimedTrap.Direction.Up, ContentDisposable.Load<Texture2D>("Sprites/alphaGradient32")));
                            continue;
                        case -509:
                            wallStandard = new WallStandard(new Vector2(j, i));
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            wallList.Add(new TimedTrap(j * 64, i * 64, random.Next(55, 65), random.Next(85, 95), TimedTrap.Direction.Right, ContentDisposable.Load<Texture2D>("Sprites/alphaGradient32")));
                            continue;
                        case -508:
                            wallStandard = new WallStandard(new Vector2(j, i));
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            wallList.Add(new TimedTrap(j * 64, i * 64, random.Next(55, 65), random.Next(85, 95), TimedTrap.Direction.Left, ContentDisposable.Load<Texture2D>("Sprites/alphaGradient32")));
                            continue;
                        case -494:
                            // Codes -494, -491 and -490 are scenery. Animation is switched off,
                            // each texture has its own fixed origin offset applied relative to the
                            // cell's pixel position, and the sprite goes to NPCs, not wallList.
                            animSprite = new AnimatedSprite(ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg2_towerEntrance"));
                            animSprite.animating = false;
                            animSprite.OriginOffset = new Vector2(576f, 704f);
                            animSprite.Position = new Vector2(j * 64, i * 64);
                            NPCs.Add(animSprite);
                            continue;
                        case -493:
                            // Codes -493 and -492 both place a torch at the cell; only the boolean
                            // differs.
                            torchFlame = new TorchFlame(j * 64, i * 64, true);
                            torchList.Add(torchFlame);
                            continue;
                        case -492:
                            torchFlame = new TorchFlame(j * 64, i * 64, false);
                            torchList.Add(torchFlame);
                            continue;
                        case -491:
                            animSprite = new AnimatedSprite(ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\RPG_2_Treetops2"));
                            animSprite.animating = false;
                            animSprite.OriginOffset = new Vector2(256f, 320f);
                            animSprite.Position = new Vector2(j * 64, i * 64);
                            NPCs.Add(animSprite);
                            continue;
                        case -490:
                            animSprite = new AnimatedSprite(ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\RPG_2_Treetops"));
                            animSprite.animating = false;
                            animSprite.OriginOffset = new Vector2(448f, 926f);
                            animSprite.Position = new Vector2(j * 64, i * 64);
                            NPCs.Add(animSprite);
                            continue;
                        // Enemy codes come in pairs 50 apart. The more negative code builds the
                        // same enemy as its partner with superEnemy set, e.g. -455 is the super
                        // version of -405. Enemy sprites come from LoadTexture by short name,
                        // while extra textures such as arrows are loaded by full content path.
                        case -455:
                            enemy = new Elf(LoadTexture("sprArcher"), ContentDisposable.Load<Texture2D>("Sprites/sprArcherArrow"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -454:
                            enemy = new Orc(LoadTexture("sprOrc"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -453:
                            enemy = new OozeRanged(LoadTexture("sprOozeRanged"), j * 64, i * 64, 100, sprRedBullet);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -452:
                            enemy = new OozeLarge(LoadTexture("sprOozeLarge"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -451:
                            enemy = new Knight(LoadTexture("sprKnight"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -450:
                            enemy = new Goblin(LoadTexture("sprGoblin"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        // -407 and -406 have no super partner. The siege tower reuses the archer's
                        // arrow texture, and -406 is a Knight with the black knight sprite.
                        case -407:
                            enemy = new SiegeTower(LoadTexture("sprSiegeTower"), ContentDisposable.Load<Texture2D>("Sprites/sprArcherArrow"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -406:
                            enemy = new Knight(LoadTexture("sprBlackKnight"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -405:
                            enemy = new Elf(LoadTexture("sprArcher"), ContentDisposable.Load<Texture2D>("Sprites/sprArcherArrow"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -404:
                            enemy = new Orc(LoadTexture("sprOrc"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -403:
                            enemy = new OozeRanged(LoadTexture("sprOozeRanged"), j * 64, i * 64, 100, sprRedBullet);
                            enemyList.Add(enemy);
                            continue;
                        case -402:
                            enemy = new OozeLarge(LoadTexture("sprOozeLarge"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -401:
                            enemy = new Knight(LoadTexture("sprKnight"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -400:
                            enemy = new Goblin(LoadTexture("sprGoblin"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        // Codes -350 to -353 are the super versions of -300 to -303. All four
                        // kinds fire sprRedBullet except VirusFlying, which gets sprLaserBullet.
                        case -353:
                            enemy = new Infantry(LoadTexture("sprInfantry"), sprRedBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -352:
                            enemy = new Tank(LoadTexture("sprTank"), sprRedBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -351:
                            enemy = new VirusFlying(LoadTexture("sprVirusFlying"), sprLaserBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -350:
                            enemy = new Turret(LoadTexture("sprTurret"), sprRedBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -303:
                            enemy = new Infantry(LoadTexture("sprInfantry"), sprRedBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -302:
                            enemy = new Tank(LoadTexture("sprTank"), sprRedBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -301:
                            enemy = new VirusFlying(LoadTexture("sprVirusFlying"), sprLaserBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -300:
                            enemy = new Turret(LoadTexture("sprTurret"), sprRedBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        // Codes -251 to -257 are the super versions of -201 to -207. There is no
                        // case for -253 or -203, so those cells create nothing.
                        case -257:
                            enemy = new SunFlower(LoadTexture("animSunflower"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -256:
                            enemy = new Shark(LoadTexture("sprEnmPltShark"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -255:
                            enemy = new Penguin(LoadTexture("sprEnmPltPenguin"), sprRedBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -254:
                            enemy = new Pelican(LoadTexture("sprEnmPltPelican"), sprRedBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -252:
                            enemy = new Banana(LoadTexture("sprEnmPltBanana"), sprRedBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -251:
                            enemy = new Armadillo(LoadTexture("sprEnmPltArmadillo"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        // Codes -210 to -232 only store raw cell numbers, not pixels, into
                        // screenLocksPos and spawnPointsOnLevel. The highest indices used are 15
                        // and 6, so those arrays need at least 16 and 7 entries or these writes
                        // throw.
                        case -232:
                            screenLocksPos[6].X = j;
                            screenLocksPos[6].Y = i;
                            continue;
                        case -231:
                            screenLocksPos[5].X = j;
                            screenLocksPos[5].Y = i;
                            continue;
                        case -230:
                            // Codes -223 to -230 map in order onto spawn points 8 to 15: -223
                            // gives index 8 and -230 gives index 15.
                            spawnPointsOnLevel[15].X = j;
                            spawnPointsOnLevel[15].Y = i;
                            continue;
                        case -229:
                            spawnPointsOnLevel[14].X = j;
                            spawnPointsOnLevel[14].Y = i;
                            continue;
                        case -228:
                            spawnPointsOnLevel[13].X = j;
                            spawnPointsOnLevel[13].Y = i;
                            continue;
                        case -227:
                            spawnPointsOnLevel[12].X = j;
                            spawnPointsOnLevel[12].Y = i;
                            continue;
                        case -226:
                            spawnPointsOnLevel[11].X = j;
                            spawnPointsOnLevel[11].Y = i;
                            continue;
                        case -225:
                            spawnPointsOnLevel[10].X = j;
                            spawnPointsOnLevel[10].Y = i;
                            continue;
                        case -224:
                            spawnPointsOnLevel[9].X = j;
                            spawnPointsOnLevel[9].Y = i;
                            continue;
                        case -223:
                            spawnPointsOnLevel[8].X = j;
                            spawnPointsOnLevel[8].Y = i;
                            continue;
                        case -222:
                            // From -210 to -222 the codes interleave. Screen lock n sits at -210 -
                            // 3n, followed by spawn points 2n and 2n + 1, e.g. -213 is lock 1 and
                            // -214/-215 are spawn points 2 and 3.
                            screenLocksPos[4].X = j;
                            screenLocksPos[4].Y = i;
                            continue;
                        case -221:
                            spawnPointsOnLevel[7].X = j;
                            spawnPointsOnLevel[7].Y = i;
                            continue;
                        case -220:
                            spawnPointsOnLevel[6].X = j;
                            spawnPointsOnLevel[6].Y = i;
                            continue;
                        case -219:
                            screenLocksPos[3].X = j;
                            screenLocksPos[3].Y = i;
                            continue;
                        case -218:
                            spawnPointsOnLevel[5].X = j;
                            spawnPointsOnLevel[5].Y = i;
                            continue;
                        case -217:
                            spawnPointsOnLevel[4].X = j;
                            spawnPointsOnLevel[4].Y = i;
                            continue;
                        case -216:
                            screenLocksPos[2].X = j;
                            screenLocksPos[2].Y = i;
                            continue;
                        case -215:
                            spawnPointsOnLevel[3].X = j;
                            spawnPointsOnLevel[3].Y = i;
                            continue;
                        case -214:
                            spawnPointsOnLevel[2].X = j;
                            spawnPointsOnLevel[2].Y = i;
                            continue;
                        case -213:
                            screenLocksPos[1].X = j;
                            screenLocksPos[1].Y = i;
                            continue;
                        case -212:
                            spawnPointsOnLevel[1].X = j;
                            spawnPointsOnLevel[1].Y = i;
                            continue;
                        case -211:
                            spawnPointsOnLevel[0].X = j;
                            spawnPointsOnLevel[0].Y = i;
                            continue;
                        case -210:
                            screenLocksPos[0].X = j;
                            screenLocksPos[0].Y = i;
                            continue;
                        // Each thwomp makes two entries: its platform joins wallList and the
                        // thwomp itself joins enemyList. It has no super variant.
                        case -209:
                            thwomp = new Thwomp(LoadTexture("sprEnmPltThwomp"), j * 64, i * 64);
                            wallList.Add(thwomp.platform);
                            enemyList.Add(thwomp);
                            continue;
                        case -207:
                            enemy = new SunFlower(LoadTexture("animSunflower"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -206:
                            enemy = new Shark(LoadTexture("sprEnmPltShark"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -205:
                            enemy = new Penguin(LoadTexture("sprEnmPltPenguin"), sprRedBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -204:
                            enemy = new Pelican(LoadTexture("sprEnmPltPelican"), sprRedBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -202:
                            enemy = new Banana(LoadTexture("sprEnmPltBanana"), sprRedBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -201:
                            enemy = new Armadillo(LoadTexture("sprEnmPltArmadillo"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        // -2 is the plain solid wall. It only enters the grid and reaches wallList
                        // after the merge passes.
                        case -2:
                            wallStandard = new WallStandard(new Vector2(j, i));
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            continue;
                        // Slants go straight into wallList with a null texture and take part in no
                        // merge; the boolean is all that separates -3 from -4.
                        case -3:
                            wallSlant = new WallSlant(null, new Vector2(j, i), true);
                            wallList.Add(wallSlant);
                            continue;
                        case -4:
                            wallSlant = new WallSlant(null, new Vector2(j, i), false);
                            wallList.Add(wallSlant);
                            continue;
                        // -5 is a thin platform 24 pixels tall that can be jumped and shot
                        // through. It is excluded from the solid merges and joins only other -5
                        // cells, in the third pass.
                        case -5:
                            wallStandard = new WallStandard(new Vector2(j, i));
                            wallStandard.rect.Height = 24;
                            wallStandard.jumpThrough = true;
                            wallStandard.shootThrough = true;
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            continue;
                        // Breakable blocks stay one cell each, because every merge pass rejects
                        // breakable walls both as a start and as a neighbour.
                        case -6:
                            wallStandard = new WallStandard(sprBreakableBlock, new Vector2(j, i));
                            wallStandard.breakable = true;
                            wallGrid[j, i] = wallStandard;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            continue;
                        // The exit gets no sign texture when Engine.CurrentLevel is 11. Both -7
                        // and -14 set levelExitPos, but -14 adds no object, so a map using only
                        // -14 records an exit position with no ExitLevel at it.
                        case -7:
                            exitLevel = new ExitLevel((Engine.CurrentLevel != 11) ? sprExitSign : null, new Vector2(j, i));
                            levelExitPos.X = j;
                            levelExitPos.Y = i;
                            wallList.Add(exitLevel);
                            continue;
                        // playerStart goes through Engine.ConvertCellToPosition instead of being
                        // multiplied by 64 like most positions here.
                        case -9:
                            playerStart = Engine.ConvertCellToPosition(new Point(j, i));
                            continue;
                        // -10 is a full-height jump-through wall without shootThrough. It matches
                        // neither the solid merges nor the thin-platform merge, so it stays one
                        // cell.
                        case -10:
                            jumpThroughWall = new WallStandard(new Vector2(j, i));
                            jumpThroughWall.jumpThrough = true;
                            wallGrid[j, i] = jumpThroughWall;
                            jumpThroughWall.cellX = j;
                            jumpThroughWall.cellY = i;
                            continue;
                        // The block pickup is placed through Engine.ConvertCellToPosition and goes
                        // straight into wallList.
                        case -11:
                            wallPickup = new WallPickup(sprPickupBlock, Engine.ConvertCellToPosition(j, i));
                            wallList.Add(wallPickup);
                            continue;
                        // Damage tiles, each built with 0.5f, go into their own grid so that runs
                        // of them can be merged apart from walls. A cell has one code, so it holds
                        // either a wall or a damage tile, never both.
                        case -12:
                            damageTile = new DamageOverTime(Engine.ConvertCellToPosition(j, i), 0.5f);
                            damageGrid[j, i] = damageTile;
                            damageTile.cellX = j;
                            damageTile.cellY = i;
                            continue;
                        // -13 walls are flagged lemming and go straight into wallList, outside the
                        // grid. They are never merged and are not stored in wallGrid.
                        case -13:
                            wallStandard = new WallStandard(null, new Vector2(j, i));
                            wallStandard.lemming = true;
                            wallStandard.cellX = j;
                            wallStandard.cellY = i;
                            wallList.Add(wallStandard);
                            continue;
                        case -14:
                            levelExitPos.X = j;
                            levelExitPos.Y = i;
                            continue;
                        // -15 and -16 differ only in sprite and in the boolean passed to
                        // HealthPickup.
                        case -15:
                            healthPickup = new HealthPickup(sprHealthPickup, Engine.ConvertCellToPosition(j, i), false);
                            wallList.Add(healthPickup);
                            continue;
                        case -16:
                            healthPickup = new HealthPickup(sprLifePickup, Engine.ConvertCellToPosition(j, i), true);
                            wallList.Add(healthPickup);
                            continue;
                        // Codes -20 to -23 fill respawnPoints slots 0 to 3 with cell coordinates.
                        // The array must already exist with at least four slots.
                        case -20:
                            respawnPoints[0] = new RespawnPoint(j, i);
                            continue;
                        case -21:
                            respawnPoints[1] = new RespawnPoint(j, i);
                            continue;
                        case -22:
                            respawnPoints[2] = new RespawnPoint(j, i);
                            continue;
                        case -23:
                            respawnPoints[3] = new RespawnPoint(j, i);
                            continue;
                        // Unlike the single-slot codes, each -24 cell adds its own weapon spawn,
                        // so any number can coexist.
                        case -24:
                            weaponSpawnPoints.Add(new WeaponSpawn(sprWeaponSpawn, weaponTextures, sprHealthPickup, j, i));
                            continue;
                        // Teleports are only kept in the local arrays here. Linking them and
                        // adding them to wallList happen after the merge passes.
                        case -25:
                            blueTeleports[0] = new TeleportTile(sprTeleportalBlue, j * 64, i * 64, true);
                            continue;
                        case -26:
                            orangeTeleports[0] = new TeleportTile(sprTeleportalOrange, j * 64, i * 64, false);
                            continue;
                        case -27:
                            blueTeleports[1] = new TeleportTile(sprTeleportalBlue, j * 64, i * 64, true);
                            continue;
                        case -28:
                            orangeTeleports[1] = new TeleportTile(sprTeleportalOrange, j * 64, i * 64, false);
                            continue;
                        // Codes -50 to -65 map to weapon index 2 to 17 (-50 gives 2, -58 gives 10,
                        // -65 gives 17). The same index picks the texture, the weapon id and
                        // Engine.maxAmmo, so weaponTextures and maxAmmo need at least 18 entries.
                        case -50:
                            weaponPickup = new WeaponPickup(weaponTextures[2], j * 64, i * 64, 2, Engine.maxAmmo[2]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -51:
                            weaponPickup = new WeaponPickup(weaponTextures[3], j * 64, i * 64, 3, Engine.maxAmmo[3]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -52:
                            weaponPickup = new WeaponPickup(weaponTextures[4], j * 64, i * 64, 4, Engine.maxAmmo[4]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -53:
                            weaponPickup = new WeaponPickup(weaponTextures[5], j * 64, i * 64, 5, Engine.maxAmmo[5]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -54:
                            weaponPickup = new WeaponPickup(weaponTextures[6], j * 64, i * 64, 6, Engine.maxAmmo[6]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -55:
                            weaponPickup = new WeaponPickup(weaponTextures[7], j * 64, i * 64, 7, Engine.maxAmmo[7]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -56:
                            weaponPickup = new WeaponPickup(weaponTextures[8], j * 64, i * 64, 8, Engine.maxAmmo[8]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -57:
                            weaponPickup = new WeaponPickup(weaponTextures[9], j * 64, i * 64, 9, Engine.maxAmmo[9]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -58:
                            weaponPickup = new WeaponPickup(weaponTextures[10], j * 64, i * 64, 10, Engine.maxAmmo[10]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -59:
                            weaponPickup = new WeaponPickup(weaponTextures[11], j * 64, i * 64, 11, Engine.maxAmmo[11]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -60:
                            weaponPickup = new WeaponPickup(weaponTextures[12], j * 64, i * 64, 12, Engine.maxAmmo[12]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -61:
                            weaponPickup = new WeaponPickup(weaponTextures[13], j * 64, i * 64, 13, Engine.maxAmmo[13]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -62:
                            weaponPickup = new WeaponPickup(weaponTextures[14], j * 64, i * 64, 14, Engine.maxAmmo[14]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -63:
                            weaponPickup = new WeaponPickup(weaponTextures[15], j * 64, i * 64, 15, Engine.maxAmmo[15]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -64:
                            weaponPickup = new WeaponPickup(weaponTextures[16], j * 64, i * 64, 16, Engine.maxAmmo[16]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        case -65:
                            weaponPickup = new WeaponPickup(weaponTextures[17], j * 64, i * 64, 17, Engine.maxAmmo[17]);
                            weaponPickupList.Add(weaponPickup);
                            continue;
                        // Each wasp and virus code from -101 to -107 is listed next to its super
                        // partner from -151 to -157. Case order has no effect on which case a
                        // switch picks.
                        case -101:
                            enemy = new VirusWasp(LoadTexture("sprVirusWasp"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -151:
                            enemy = new VirusWasp(LoadTexture("sprVirusWasp"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -102:
                            enemy = new VirusF(LoadTexture("animVirusFlame"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -152:
                            enemy = new VirusF(LoadTexture("animVirusFlame"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -103:
                            enemy = new VirusE1(LoadTexture("animVirusE1"), sprLaserBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -153:
                            enemy = new VirusE1(LoadTexture("animVirusE1"), sprLaserBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -104:
                            enemy = new VirusE2(LoadTexture("animVirusMelee"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -154:
                            enemy = new VirusE2(LoadTexture("animVirusMelee"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -105:
                            enemy = new VirusStrider(LoadTexture("animStrider"), sprLaserBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -155:
                            enemy = new VirusStrider(LoadTexture("animStrider"), sprLaserBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -106:
                            enemy = new VirusA(LoadTexture("animVirusA"), j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -156:
                            enemy = new VirusA(LoadTexture("animVirusA"), j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        case -107:
                            enemy = new VirusTank(LoadTexture("animVirusTank"), sprVirusBullet, j * 64, i * 64);
                            enemyList.Add(enemy);
                            continue;
                        case -157:
                            enemy = new VirusTank(LoadTexture("animVirusTank"), sprVirusBullet, j * 64, i * 64);
                            enemy.superEnemy = true;
                            enemyList.Add(enemy);
                            continue;
                        // Dialog scene positions are stored in pixels (cell times 64), unlike
                        // spawn points and screen locks, which keep raw cell numbers. Codes -170
                        // to -175 fill slots 0 to 5.
                        case -170:
                            dialogScenePositions[0] = new Vector2(j * 64, i * 64);
                            continue;
                        case -171:
                            dialogScenePositions[1] = new Vector2(j * 64, i * 64);
                            continue;
                        case -172:
                            dialogScenePositions[2] = new Vector2(j * 64, i * 64);
                            continue;
                        case -173:
                            dialogScenePositions[3] = new Vector2(j * 64, i * 64);
                            continue;
                        case -174:
                            dialogScenePositions[4] = new Vector2(j * 64, i * 64);
                            continue;
                        case -175:
                            dialogScenePositions[5] = new Vector2(j * 64, i * 64);
                            continue;
                        // Any other code, including codes for tiles that need no object, is
                        // skipped.
                        default:
                            continue;
                    }
                }
            }

            // Pass 1 joins runs of solid walls along each row. OfType drops null cells and reads
            // the grid lazily while this loop clears cells, so a wall absorbed by a neighbour on
            // its left is never visited. The grid enumerates column by column, so the leftmost
            // wall of a run is reached before any cell to its right.
            IEnumerable<WallStandard> mergeableWalls = wallGrid.OfType<WallStandard>().Where(item => !item.jumpThrough && !item.breakable && !item.lemming);
            foreach (WallStandard wall in mergeableWalls)
            {
                // The neighbour column stops at Width - 2. With Width 10 and a wall at column 6, i
                // runs over 1 and 2, checking columns 7 and 8 only.
                for (int i = 1; i < tileSheetLayer.Width - 1 - wall.cellX; i++)
                {
                    WallStandard neighbour = wallGrid[wall.cellX + i, wall.cellY];
                    // A run ends at the first cell that is empty, breakable, jump-through or
                    // lemming, so special walls break a row into separate pieces.
                    if (neighbour == null || neighbour.breakable || neighbour.jumpThrough || neighbour.lemming)
                    {
                        break;
                    }

                    // Widths add up. If each cell is 64 wide, walls at columns 2, 3 and 4 leave a
                    // single wall 192 wide at column 2.
                    wall.rect.Width += neighbour.rect.Width;
                    // Clearing the absorbed cell keeps it from being visited, merged again or
                    // added to wallList as a duplicate.
                    wallGrid[wall.cellX + i, wall.cellY] = null;
                }
            }

            // Pass 2 stacks the strips from pass 1 downward, enumerating the grid as pass 1 left
            // it.
            mergeableWalls = wallGrid.OfType<WallStandard>().Where(item => !item.jumpThrough && !item.breakable && !item.lemming);
            foreach (WallStandard wall in mergeableWalls)
            {
                // As in pass 1, the row checked stops at Height - 2.
                for (int j = 1; j < tileSheetLayer.Height - 1 - wall.cellY; j++)
                {
                    WallStandard neighbour = wallGrid[wall.cellX, wall.cellY + j];
                    // Only a strip starting in the same column with the same width can join, so
                    // the result is always a rectangle. With 64-pixel cells, two 192-wide strips
                    // at rows 5 and 6 of column 2 become one 192 by 128 block, while a 128-wide
                    // strip below ends the stack.
                    if (neighbour == null || wall.rect.Width != neighbour.rect.Width || neighbour.breakable || neighbour.jumpThrough || neighbour.lemming)
                    {
                        break;
                    }

                    // The heights of the stacked strips add up, and the lower strip's cell is
                    // cleared; its other cells were already cleared in pass 1.
                    wall.rect.Height += neighbour.rect.Height;
                    wallGrid[wall.cellX, wall.cellY + j] = null;
                }
            }

            // Pass 3 joins neighbouring thin platforms (jumpThrough and shootThrough, as set by
            // -5) along the row only. Solid walls and -10 walls never match, and platforms are
            // never stacked vertically.
            mergeableWalls = wallGrid.OfType<WallStandard>().Where(item => item.jumpThrough && item.shootThrough);
            foreach (WallStandard wall in mergeableWalls)
            {
                for (int i = 1; i < tileSheetLayer.Width - 1 - wall.cellX; i++)
                {
                    WallStandard neighbour = wallGrid[wall.cellX + i, wall.cellY];
                    // A platform run ends at the first cell that is empty or lacks either flag.
                    if (neighbour == null || !neighbour.jumpThrough || !neighbour.shootThrough)
                    {
                        break;
                    }

                    // Both ends of a run are -5 platforms, so they share the same 24-pixel height
                    // and only the width grows.
                    wall.rect.Width += neighbour.rect.Width;
                    wallGrid[wall.cellX + i, wall.cellY] = null;
                }
            }

            // Pass 4 does the same for damage tiles along each row, with no vertical pass.
            // damageGrid holds only DamageOverTime, so the only stopping rule is an empty cell.
            IEnumerable<DamageOverTime> damageTiles = damageGrid.OfType<DamageOverTime>().Where(item => item != null);
            foreach (DamageOverTime tile in damageTiles)
            {
                for (int i = 1; i < tileSheetLayer.Width - 1 - tile.cellX; i++)
                {
                    DamageOverTime neighbour = damageGrid[tile.cellX + i, tile.cellY];
                    if (neighbour == null)
                    {
                        break;
                    }

                    // As with walls, the first tile of a run takes the combined width and each
                    // absorbed cell is cleared so it is not added again.
                    tile.rect.Width += neighbour.rect.Width;
                    damageGrid[tile.cellX + i, tile.cellY] = null;
                }
            }

            // Surviving grid entries are appended row by row, top to bottom and left to right,
            // after everything the scan added directly. A merged object is added once, at its
            // top-left cell.
            for (int i = 0; i < tileSheetLayer.Height; i++)
            {
                for (int j = 0; j < tileSheetLayer.Width; j++)
                {
                    if (wallGrid[j, i] != null)
                    {
                        wallList.Add(wallGrid[j, i]);
                    }

                    if (damageGrid[j, i] != null)
                    {
                        wallList.Add(damageGrid[j, i]);
                    }
                }
            }

            // A pair is linked and added only when both its blue and orange ends exist. A lone end
            // is dropped here and never reaches wallList.
            for (int j = 0; j < blueTeleports.Length; j++)
            {
                if (blueTeleports[j] != null && orangeTeleports[j] != null)
                {
                    // The link runs both ways, so each end knows its partner.
                    blueTeleports[j].linkedTeleport = orangeTeleports[j];
                    orangeTeleports[j].linkedTeleport = blueTeleports[j];
                    wallList.Add(blueTeleports[j]);
                    wallList.Add(orangeTeleports[j]);
                }
            }
        }
    }
}
