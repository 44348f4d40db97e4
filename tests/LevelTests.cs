/*
 * Loads every campaign level (-1 to 12) and the seven deathmatch arenas into the shared
 * GameFixture game. It sets the game's private state, then calls UnloadContent, LoadContent and
 * LoadLevel in that order. It then checks the markers each level placed: the players' start, spawn
 * points, screen locks, the boss and the level exit. For the arenas it only checks that every
 * respawn point is set.
 */
using System.Collections.Generic;
using System.Linq;
using LevelEngine;
using Microsoft.Xna.Framework;
using Plague;
using Xunit;
using static GameDriver;

[Collection("Game1")]
public class LevelTests : IClassFixture<GameFixture>
{
    Game1 game;

    public LevelTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

    // level, PvP, spawn points, screen locks (boss lock included), has boss, exit placed at once (-7)
    public static IEnumerable<object[]> Levels()
    {
        // Both arrays are indexed by level + 1, so the first entry is level -1 and each array
        // needs one entry for every level from -1 to 12.
        int[] spawns = { 0, 6, 7, 9, 4, 10, 3, 3, 4, 0, 12, 0, 10, 5 };
        int[] locks = { 0, 4, 4, 3, 3, 6, 3, 3, 3, 0, 7, 1, 4, 2 };
        for (int level = -1; level <= 12; level++)
        {
            bool boss = level >= 0 && level != 2 && level != 8 && level != 11;
            // These are exactly the levels without a boss.
            bool exitAtOnce = level == -1 || level == 2 || level == 8 || level == 11;
            yield return new object[] { level, false, spawns[level + 1], locks[level + 1], boss, exitAtOnce };
        }
        for (int arena = 0; arena < 7; arena++)
        {
            yield return new object[] { arena, true, 0, 0, false, false };
        }
    }

    [Theory]
    [MemberData(nameof(Levels))]
    public void LevelLoadsWithItsStartLocksBossAndExit(int level, bool pvp, int spawnCount, int lockCount, bool hasBoss, bool exitAtOnce)
    {
        game.State = Game1.GameState.Game;
        Engine.PvP = pvp;
        Engine.CurrentLevel = level;
        // Pad 0 plays character 0. Pad 1 joins as character 1 only in deathmatch; in the campaign,
        // -1 leaves it unchosen.
        Get<bool[]>(game, "controllerActivated")[0] = true;
        Get<bool[]>(game, "controllerActivated")[1] = pvp;
        Get<int[]>(game, "charSelected")[0] = 0;
        Get<int[]>(game, "charSelected")[1] = pvp ? 1 : -1;
        // not reset by UnloadContent, so clear them to see this level's own markers
        Set(game, "playerStart", Vector2.Zero);
        Set(game, "levelExitPos", Vector2.Zero);
        Set(game, "respawnPoints", new RespawnPoint[4]);

        Call(game, "UnloadContent");
        Call(game, "LoadContent");
        Call(game, "LoadLevel");

        List<Player> players = Get<List<Player>>(game, "players");
        Assert.Equal(pvp ? 2 : 1, players.Count);
        Assert.True(players.All(p => p.position.Y > 0), "players start on the level");
        if (pvp)
        {
            Assert.All(Get<RespawnPoint[]>(game, "respawnPoints"), rp => Assert.NotNull(rp));
            return;
        }

        Vector2 start = Get<Vector2>(game, "playerStart");
        Assert.NotEqual(Vector2.Zero, start);
        Assert.Equal(start, players[0].position);

        List<SpawnPoint> spawnPoints = Get<List<SpawnPoint>>(game, "spawnPoints");
        Assert.Equal(spawnCount, spawnPoints.Count);
        Assert.All(spawnPoints, sp => Assert.NotEqual(Vector2.Zero, sp.position));

        List<ScreenLock> screenLocks = Get<List<ScreenLock>>(game, "screenLocks");
        Assert.Equal(lockCount, screenLocks.Count);
        Assert.All(screenLocks, sl => Assert.True(sl.trigger.X > start.X, "screen lock marker placed ahead of the start"));
        if (level != 9)
        {
            // met in the order they were made by a player walking right (level 9 rides the elevator up instead)
            Assert.Equal(screenLocks.Select(sl => sl.trigger.X).OrderBy(x => x), screenLocks.Select(sl => sl.trigger.X));
        }

        Assert.Equal(hasBoss, Get<Boss>(game, "levelBoss") != null);
        // levelExitPos is multiplied by 64, the tile size, so it can be compared with the start in
        // pixels.
        Vector2 exit = Get<Vector2>(game, "levelExitPos") * 64;
        Assert.True(exit.X > start.X, "exit marker placed ahead of the start");
        // Right after loading, the exit wall is among the walls only on the boss-less levels.
        Assert.Equal(exitAtOnce, Get<List<Wall>>(game, "wallList").OfType<ExitLevel>().Any());
    }
}
