/*
 * Drives one enemy at a time against a flat floor and a single player without Game1's loop,
 * checking how it moves, when it attacks, what its hits cost and how its stats scale. The
 * constructor sets Engine's statics and builds the floor and player. Frame advances the enemy and
 * its shots and applies enemy hits, RunUntil repeats Frame up to a cap, and ShotAndKilled ends
 * most tests by killing the enemy with two player bullets. xUnit makes a new instance per test, so
 * every test starts from reset statics, and the Game1 collection keeps these tests from running in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// Needs a GraphicsDevice for the textures: run under xvfb-run.
[Collection("Game1")]
public class EnemyTests : IClassFixture<GameFixture>
{
    /// <summary>
    /// One blank 64 by 64 texture serves every enemy and bullet here.
    /// </summary>
    Texture2D tex;
    /// <summary>
    /// These bounds go to each shot's Update and span -1280 to 3840 across and -1280 to 2560 down,
    /// well beyond the 1280 by 720 ScreenRect.
    /// </summary>
    Rectangle screen = new Rectangle(-1280, -1280, 5120, 3840);
    /// <summary>
    /// Every Update sees the same 1/60 s elapsed time.
    /// </summary>
    GameTime gameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
    List<Wall> walls = new List<Wall>();
    /// <summary>
    /// Shots in flight carry over between frames; enemies add to this list and Frame prunes it.
    /// </summary>
    List<Ordnance> ords = new List<Ordnance>();
    List<Enemy> enemies = new List<Enemy>();
    List<Player> players = new List<Player>();
    Player player;

    public EnemyTests(GameFixture fixture)
    {
        tex = new Texture2D(fixture.Game.GraphicsDevice, 64, 64);
        Engine.PvP = false;
        Engine.playerCount = 1;
        Engine.difficulty = 0;
        Engine.ScreenRect = new Rectangle(0, 0, 1280, 720);
        // Forty tiles in row 10 give a floor from x 0 to 2560.
        for (int x = 0; x < 40; x++)
            walls.Add(new WallStandard(new Vector2(x, 10)));   // floor top at y = 640
        // P1 stands on the floor at x 64, left of most enemies placed below, so they attack
        // leftward.
        player = new Player(null, 64, 512, Player.character.Beta);
        player.bulletStart = player.Center;
        players.Add(player);
    }

    // One game frame for the enemy and the shots in flight; enemy shots hurt the player as in Game1.
    void Frame(Enemy e)
    {
        e.Update(walls, ords, enemies, players, gameTime);
        foreach (Ordnance o in ords)
        {
            o.Update(screen);
            // Only live enemy or neutral shots hurt the player, and a shot dies on its first hit,
            // so it cannot hurt twice.
            if (o.alive && o.origin != Ordnance.Origin.player && o.RectsColliding(player.rect))
            {
                player.Damage(o);
                o.alive = false;
            }
        }
        // Dead shots are pruned after the loop, because removing them inside a foreach over the
        // same list would throw.
        ords.RemoveAll(o => !o.alive);
    }

    /// <summary>
    /// Checks done before each frame, so it returns 0 if the condition already holds. Otherwise it
    /// returns the frames taken and fails the test at maxFrames; the default 600 is ten seconds at
    /// 60 frames a second.
    /// </summary>
    int RunUntil(Enemy e, Func<bool> done, int maxFrames = 600)
    {
        int frames = 0;
        while (!done() && frames < maxFrames)
        {
            Frame(e);
            frames++;
        }
        Assert.True(done(), e.GetType().Name + " did not get there in " + maxFrames + " frames");
        return frames;
    }

    void MovePlayer(float x, float y)
    {
        player.position = new Vector2(x, y);
        // Collision reads rect, so it is rebuilt after each move.
        player.rectUpdate();
    }

    // A player shot wounds it, a second one kills it and counts for the player.
    void ShotAndKilled(Enemy e)
    {
        // The first bullet deals 5 and the second exactly the remaining HP. The kill count is 1
        // because each test has a fresh player and this is its only kill.
        float hp = e.HP;
        e.Damage(new bullet(tex, player, 0, 31, 5));
        Assert.Equal(hp - 5, e.HP);
        Assert.True(e.alive);
        e.Damage(new bullet(tex, player, 0, 31, e.HP));
        Assert.False(e.alive);
        Assert.Equal(1, player.statTracker.enemiesKilled);
    }

    [Fact]
    public void GoblinHopsToThePlayerAndBitesOnce()
    {
        // Tile (10, 9) is x 640, y 576, so the goblin must close the distance to the player before
        // its 15 point bite.
        Goblin goblin = new Goblin(tex, 10 * 64, 9 * 64);   // WriteObjects, tile -400
        Assert.Equal(Goblin.State.Idle, goblin.state);
        bool hopped = false;
        RunUntil(goblin, () => { hopped |= goblin.jumped; return goblin.fired; });
        Assert.True(hopped);
        Assert.Equal(Goblin.State.Attacking, goblin.state);
        RunUntil(goblin, () => player.HP < 100, 5);
        Assert.Equal(85, player.HP);
        for (int i = 0; i < 20; i++)
            Frame(goblin);
        Assert.Equal(85, player.HP);   // one bite per swing
        ShotAndKilled(goblin);
    }

    [Fact]
    public void LargeOozeWindsUpBeforeEveryBite()
    {
        OozeLarge ooze = new OozeLarge(tex, 180, 592);
        // On the first Attacking frame melee is still null, which is the wind-up, then the ooze
        // returns to Moving; this holds for each of two attacks.
        for (int attack = 0; attack < 2; attack++)
        {
            RunUntil(ooze, () => ooze.state == OozeLarge.State.Attacking);
            Frame(ooze);
            Assert.Null(ooze.melee);
            RunUntil(ooze, () => ooze.state == OozeLarge.State.Moving);
        }
    }

    [Fact]
    public void ElfsArrowsArcOntoThePlayerAboveOrBelowIt()
    {
        Elf elf = new Elf(tex, tex, 15 * 64, 528);   // WriteObjects, tile -401 stands on the floor
        // The elf is tested once with the player level on the floor and once far above at y 100,
        // and each arrow costs 7.
        foreach (float y in new float[] { 512, 100 })
        {
            MovePlayer(64, y);
            float hp = player.HP;
            RunUntil(elf, () => player.HP < hp);
            Assert.Equal(hp - 7, player.HP);
        }
        ShotAndKilled(elf);
    }

    [Fact]
    public void BananaFiresLevelBurstsAtItsReloadSpeed()
    {
        Banana banana = (Banana)Spawned(new Banana(tex, tex, 0f, 0f), 600, 512);   // CreateEnemy
        Assert.Equal(20, banana.firingSpeed);
        Assert.Equal(10, banana.reloadSpeed);
        List<int> shotFrames = new List<int>();
        for (int f = 0; f < 200 && shotFrames.Count < 3; f++)
        {
            Frame(banana);
            if (banana.fired)
            {
                shotFrames.Add(f);
                bullet b = (bullet)ords.Last();
                Assert.Equal(Ordnance.Origin.enemy, b.origin);
                // Shots fly left, almost level, at over 19 a frame. Subtracting one velocity
                // undoes the Update that Frame gave the shot, so it started 38 px left of the
                // banana's centre.
                Assert.True(Math.Abs(b.velocity.Y) < 1 && b.velocity.X < -19);
                Assert.Equal(banana.Center.X - 38, b.center.X - b.velocity.X, 0);
            }
        }
        Assert.Equal(3, shotFrames.Count);
        Assert.True(shotFrames[1] - shotFrames[0] >= 10 && shotFrames[2] - shotFrames[1] >= 10);
        RunUntil(banana, () => player.HP < 100);
        Assert.Equal(95, player.HP);
        ShotAndKilled(banana);
    }

    Enemy Spawned(Enemy e, float x, float y)   // as SpawnPoint places what CreateEnemy made
    {
        e.position = new Vector2(x, y);
        e.rectUpdate();
        return e;
    }

    [Fact]
    public void VirusE2ChargesAndSlashes()
    {
        VirusE2 virus = new VirusE2(tex, 9 * 64, 8 * 64);   // WriteObjects, tile -104
        Assert.True(virus.HP > 0);
        Assert.Equal(Enemy.mat.virus, virus.material);
        RunUntil(virus, () => virus.fired);
        // Starting from x 576, the virus must end its charge left of x 376, and its slash then
        // costs 12.
        Assert.True(virus.position.X < 9 * 64 - 200);
        RunUntil(virus, () => player.HP < 100, 5);
        Assert.Equal(88, player.HP);
        ShotAndKilled(virus);
    }

    [Fact]
    public void TurretTurnsOntoAPlayerInRangeBeforeFiring()
    {
        Turret turret = new Turret(tex, tex, 10 * 64, 5 * 64);   // WriteObjects, tile -300
        MovePlayer(1100, 512);   // behind it: a 155 degree turn at .02 rad a frame
        int frames = RunUntil(turret, () => turret.fired);
        // A 155 degree turn is about 2.71 rad, which takes about 135 frames at .02 rad a frame,
        // hence more than 130.
        Assert.True(frames > 130);
        double toPlayer = MathHelper.ToDegrees((float)Math.Atan2(player.Center.Y - turret.Center.Y, player.Center.X - turret.Center.X));
        // The angle is in degrees and must lie within 2 of the line to the player; shots fly at 17
        // and cost 7.
        Assert.InRange(turret.angle - toPlayer, -2, 2);
        Assert.Equal(17, ords.Last().velocity.Length(), 1);
        RunUntil(turret, () => player.HP < 100);
        Assert.Equal(93, player.HP);

        // 800 px further right is outside the 685 range, and clearing old shots means only new
        // firing could show up.
        MovePlayer(1100 + 800, 512);   // out of range: it stops firing
        ords.Clear();
        for (int i = 0; i < 200; i++)
        {
            Frame(turret);
            Assert.False(turret.fired);
        }
        ShotAndKilled(turret);
    }

    [Fact]
    public void InfantryStopsToShootAndWalksOnWhenThePlayerLeaves()
    {
        Infantry soldier = new Infantry(tex, tex, 9 * 64, 8 * 64);   // WriteObjects, tile -303
        RunUntil(soldier, () => soldier.fired);
        // The soldier stands still while firing. Its shot leaves 28 px above its centre, flies
        // left and flat, and costs 4.
        Assert.Equal(0, soldier.velocity.X);
        bullet b = (bullet)ords.Last();
        Assert.True(Math.Abs(b.velocity.Y) < 1 && b.velocity.X < 0);
        Assert.Equal(soldier.Center.Y - 28, b.center.Y - b.velocity.Y, 0);
        RunUntil(soldier, () => player.HP < 100);
        Assert.Equal(96, player.HP);

        MovePlayer(-2000, 512);
        for (int i = 0; i < 10; i++)
            Frame(soldier);
        // With the player 2000 px off to the left, the soldier walks again within 10 frames.
        Assert.NotEqual(0, soldier.velocity.X);
        ShotAndKilled(soldier);
    }

    [Fact]
    public void P47CrossesTheScreenOnceFiringAtThePlayer()
    {
        MovePlayer(600, 512);
        P47Thunderbird plane = new P47Thunderbird(tex, tex);   // CreateEnemy
        Assert.True(plane.rightFacing);
        Assert.True(plane.position.X < 0);
        RunUntil(plane, () => plane.fired);
        Vector2 aim = ords.Last().velocity;
        Vector2 toPlayer = player.Center - plane.Center;
        // The first shot's direction must match the line to the player, compared to one decimal
        // place of radians.
        Assert.Equal(Math.Atan2(toPlayer.Y, toPlayer.X), Math.Atan2(aim.Y, aim.X), 1);
        RunUntil(plane, () => player.HP < 100, 100);
        Assert.Equal(95, player.HP);
        RunUntil(plane, () => !plane.alive, 200);
        // The plane dies by passing the right edge of ScreenRect, which is not a kill, so
        // ShotAndKilled uses a second plane.
        Assert.True(plane.position.X > Engine.ScreenRect.Right);

        P47Thunderbird second = new P47Thunderbird(tex, tex);
        Frame(second);
        ShotAndKilled(second);
    }

    [Fact]
    public void LemmingSpawnWarnsThenSendsOutAVirusLemmingThatHurtsThePlayer()
    {
        MovePlayer(600, 512);
        // This wall block shares tile (2, 9), at x 128, y 576, with the spawn.
        walls.Add(new WallStandard(new Vector2(2, 9)));   // WriteObjects, tile -513
        LemmingSpawn spawn = new LemmingSpawn(tex, tex, true, 2 * 64, 9 * 64);
        walls.Add(spawn);
        bool warned = false;
        for (int i = 0; i < 60; i++)
        {
            // Checked before each of 60 Updates: no lemming appears before the 60th, and the timer
            // passes 45 on the way, which is the warning.
            Assert.Empty(enemies);
            warned |= spawn.timer > 45;
            spawn.Update(enemies);
        }
        Assert.True(warned);
        Lemming lemming = (Lemming)Assert.Single(enemies);
        // The timer restarts at 0, and the lemming appears one tile right of the spawn, at x 192.
        Assert.Equal(0, spawn.timer);
        Assert.True(lemming.rightFacing && lemming.virus);
        Assert.Equal(192, lemming.position.X);

        RunUntil(lemming, () => !lemming.alive, 200);
        // The lemming dies within 200 frames after costing 10 HP, and Explode then adds 16 neutral
        // shots.
        Assert.Equal(90, player.HP);
        lemming.Explode(ords);   // Game1 does this when it dies
        Assert.Equal(16, ords.Count(o => o.origin == Ordnance.Origin.neutral));
    }

    [Fact]
    public void FilterEnemyGivesEachItsStatsScaledByDifficultyAndPlayers()
    {
        Engine.difficulty = 2;
        Engine.playerCount = 2;   // HP x (1 + 2*0.5 + 1*0.5)
        Enemy[] made = { new Goblin(tex, 0f, 0f), new Elf(tex, tex, 0, 0), new Banana(tex, tex, 0f, 0f), new VirusE2(tex, 0, 0),
            new Turret(tex, tex, 0, 0), new Infantry(tex, tex, 0, 0), new P47Thunderbird(tex, tex) };
        // With difficulty 2 and two players the factor is 2.5, so the goblin's 20 HP becomes 50;
        // damage and points are asserted unscaled.
        float[] hp = { 20, 25, 20, 50, 25, 30, 20 };
        float[] dmg = { 15, 7, 5, 12, 7, 4, 5 };
        int[] points = { 35, 60, 50, 100, 60, 50, 50 };
        for (int i = 0; i < made.Length; i++)
        {
            Assert.Equal(hp[i] * 2.5f, made[i].maxHP);
            Assert.Equal(made[i].maxHP, made[i].HP);
            Assert.Equal(dmg[i], made[i].damage);
            Assert.Equal(points[i], made[i].points);
        }
        Turret turret = (Turret)made[4];
        Assert.Equal(new float[] { 30, 17, 685, .02f }, new float[] { turret.maxRefireRate, turret.bulletSpeed, turret.range, turret.turnSpeed });
        Assert.Equal(40, ((P47Thunderbird)made[6]).maxRefireRate);
        // The statics are restored here, although each test's constructor also resets them.
        Engine.difficulty = 0;
        Engine.playerCount = 1;
    }
}
