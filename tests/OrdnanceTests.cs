using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Plague;
using Xunit;

public class OrdnanceGameFixture : IDisposable
{
    public Game1 Game;

    public OrdnanceGameFixture()
    {
        Environment.SetEnvironmentVariable("PLAGUE_SAVE_DIR", Directory.CreateTempSubdirectory().FullName);
        Game = new Game1();
        Game.RunOneFrame();
    }

    public void Dispose()
    {
        Game.Dispose();
    }
}

// Needs a GraphicsDevice: run under xvfb-run with ALSOFT_DRIVERS=null.
[Collection("Game1")]
public class OrdnanceTests : IClassFixture<OrdnanceGameFixture>
{
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
    Game1 game;
    Texture2D tex;
    Rectangle screen = new Rectangle(0, 0, 1280, 720);
    List<Wall> walls = new List<Wall>();
    List<Player> players;
    List<Enemy> enemies;
    Player player;

    public OrdnanceTests(OrdnanceGameFixture fixture)
    {
        game = fixture.Game;
        tex = new Texture2D(game.GraphicsDevice, 64, 64);
        Engine.PvP = false;
        for (int x = 0; x < 20; x++)
            walls.Add(new WallStandard(new Vector2(x, 10)));   // floor top at y = 640
        player = new Player(null, 64, 512, Player.character.Beta);
        player.bulletStart = player.Center;
        // Game1's own lists, so its OrdnanceCollisions see them
        players = Get<List<Player>>("players");
        players.Clear();
        players.Add(player);
        enemies = Get<List<Enemy>>("EnemiesOnScreen");
        enemies.Clear();
        Get<List<Wall>>("wallsOnScreen").Clear();
        Get<List<Ordnance>>("ordnanceList").Clear();
        Get<List<Wall>>("wallList").Clear();
        foreach (Particle p in Get<Particle[]>("particles"))
            p.lifeLeft = 0;
        typeof(Game1).GetField("pI", Flags).SetValue(game, 0);
    }

    T Get<T>(string name)
    {
        return (T)typeof(Game1).GetField(name, Flags).GetValue(game);
    }

    [Fact]
    public void PlayerShotFliesIntoAnEnemyAndHurtsIt()
    {
        Knight knight = new Knight(tex, 600, 532);
        enemies.Add(knight);
        bullet b = new bullet(tex, player, player.angle, 31, 10);
        int frames = 0;
        while (b.alive && frames++ < 60)
        {
            b.Update(screen);
            game.OrdnanceCollisions(b);
        }
        Assert.False(b.alive);
        Assert.Equal(knight.maxHP - 10, knight.HP);
        Assert.True(knight.alive);
        Assert.Equal(1, player.statTracker.shotsHit);
        Assert.Contains(Get<Particle[]>("particles"), p => p.lifeLeft > 0);
    }

    [Fact]
    public void BlockIsLiftedCarriedThrownAndLandsFurtherOn()
    {
        WallPickup block = new WallPickup(tex, new Vector2(256, 512));
        walls.Add(block);
        for (int i = 0; i < 30; i++)
            block.Update(walls, players, enemies);
        Assert.True(block.OnGround);
        Assert.Equal(640, block.rect.Bottom);

        // LB: as Game1 lifts it above the player's head
        block.held = true;
        block.player = player;
        player.pickedUpWall = block;
        block.OnGround = false;
        block.position.X = player.Center.X - block.rect.Width / 2;
        block.position.Y = player.position.Y - block.rect.Height;
        block.velocity = Vector2.Zero;
        block.rectUpdate();
        player.position.X += 100;
        player.rectUpdate();
        block.Update(walls, players, enemies);
        Assert.Equal((int)player.Center.X, block.rect.Center.X);
        Assert.Equal(player.position.Y - 64, block.position.Y);

        // LB again: thrown along the aim
        block.velocity.X += (float)Math.Cos(MathHelper.ToRadians(player.angle)) * 17;
        block.velocity.Y += (float)Math.Sin(MathHelper.ToRadians(player.angle)) * 15 - 2;
        block.held = false;
        player.pickedUpWall = null;
        float thrownFrom = block.position.X;
        int frames = 0;
        while (!block.OnGround && frames++ < 120)
            block.Update(walls, players, enemies);
        Assert.True(block.OnGround);
        Assert.Null(block.player);
        Assert.Equal(Vector2.Zero, block.velocity);
        Assert.Equal(640, block.rect.Bottom);
        Assert.True(block.position.X > thrownFrom + 100);
    }

    [Fact]
    public void HealthPickupFallsToTheFloorWhereThePlayerTouchesIt()
    {
        HealthPickup hp = new HealthPickup(tex, new Vector2(96, 100), true);
        walls.Add(hp);
        Assert.True(hp.shootThrough);
        for (int i = 0; i < 60; i++)
            hp.Update(walls);
        Assert.Equal(640, hp.rect.Bottom);
        Assert.True(player.rect.Intersects(hp.rect));
    }

    [Fact]
    public void ParticleMovesFadesAndFreesItsSlotExactlyAtTheEndOfItsLife()
    {
        Particle p = new Particle();
        p.reset(tex, 100, 100, Color.White, 0, 10, 5, 0, 0, 1f, 1f, 0, true, 0, false, false);
        Assert.True(p.additive);
        for (int i = 0; i < 10; i++)
        {
            Assert.True(p.lifeLeft > 0);
            p.Update(null);
        }
        Assert.Equal(0, p.lifeLeft);

        p.reset(tex, 0, 0, Color.Gray, 0, 37, 24, 60, 10, 15f, new Vector2(30, 1), 0);
        Assert.True(p.envir);
        Assert.False(p.additive);
        p.reset(tex, 0, 0, Color.Gray, 4, 5, 2, 0.5f, 1f, 0, 0.1f, false);
        Assert.False(p.envir);
        Assert.False(p.behindCollison);
    }

    [Fact]
    public void CannonballBurstsIntoShrapnelOnAWallAndShrapnelDiesAfterItsRange()
    {
        Get<List<Wall>>("wallsOnScreen").AddRange(walls);
        bullet ball = new bullet(tex, 300, 500, 90, 13, 15, 0, 0.5f, 48);
        ball.explodeImpact = true;
        int frames = 0;
        while (ball.alive && frames++ < 60)
        {
            ball.Update(screen);
            game.OrdnanceCollisions(ball);
        }
        List<Ordnance> shrapnel = Get<List<Ordnance>>("ordnanceList");
        Assert.Equal(16, shrapnel.Count);
        Assert.All(shrapnel, o => Assert.Equal(Ordnance.Origin.enemy, o.origin));

        bullet b = new bullet(tex, 100, 100, 0, 10, 5, 0, 0, 8);
        b.Update(screen);
        Assert.Equal(Int32.MinValue, b.timer);
        Assert.Equal(Ordnance.Origin.enemy, b.origin);

        b.timer = 3;
        for (int i = 0; i < 5; i++)
            b.Update(screen);
        Assert.Equal(0, b.timer);

        bullet piece = (bullet)shrapnel.First(o => o.velocity.Y < 0);
        for (int i = 0; i < 7; i++)
            piece.Update(screen);
        Assert.True(piece.alive);
        piece.Update(screen);
        Assert.False(piece.alive);
    }

    [Fact]
    public void FireOnAWallLeavesAdditiveSmokeFromTheShortParticleCall()
    {
        Get<List<Wall>>("wallsOnScreen").AddRange(walls);
        Flame f = new Flame(player, 90, 31, 1, 20, 0, true);
        while (f.alive)
        {
            f.Update(screen);
            game.OrdnanceCollisions(f);
        }
        Particle[] smoke = Get<Particle[]>("particles").Where(p => p.lifeLeft > 0).ToArray();
        Assert.Equal(3, smoke.Length);
        Assert.All(smoke, p => Assert.True(p.lifeLeft == 30 && p.additive && !p.behindCollison && !p.envir));
    }

    [Fact]
    public void GravityArcsBulletsFireworksAndLiftsEnemyFlame()
    {
        bullet goo = new bullet(tex, 300, 600, -90, 12, 2, 0, .5f, 0);
        float top = 600;
        for (int i = 0; i < 48; i++)
        {
            goo.Update(screen);
            top = Math.Min(top, goo.center.Y);
        }
        Assert.True(top < 500);
        Assert.True(goo.center.Y > 595 && goo.velocity.Y > 0);

        Fireworks fw = new Fireworks(300, 600, Ordnance.PolarToRect(-90, 20), 100);
        for (int i = 0; i < 100; i++)
            fw.Update();
        Assert.Equal(0, fw.lifeLeft);
        Assert.True(fw.center.Y > 600);

        Flame f = new Flame(300, 300, 0, 10, 5, 30, -0.5f);   // VirusF's spit
        Assert.True(f.flame);
        Assert.Equal(Ordnance.Origin.enemy, f.origin);
        f.Update(screen);
        f.Update(screen);
        Assert.True(f.center.Y < 300);
        Assert.Equal(Math.Atan2(f.velocity.Y, f.velocity.X), f.rotation, 4);
    }

    [Fact]
    public void LifetimesRangeLeavingTheScreenAndAStuckStarBursting()
    {
        bullet b = new bullet(tex, player, 0, 31, 10);
        for (int i = 0; i < 40; i++)
            b.Update(screen);
        Assert.True(b.alive);
        for (int i = 0; i < 10; i++)
            b.Update(screen);
        Assert.False(b.alive);

        Flame ice = new Flame(player, 0, 5, 1, 45, 0, false);
        for (int i = 0; i < 44; i++)
            ice.Update(screen);
        Assert.True(ice.alive);
        ice.Update(screen);
        Assert.False(ice.alive);
        ice.Reset(player, 0, 5, 1, 45, 0, false);
        Assert.True(ice.alive);

        star s = new star(tex, player, 0, 31, 10);
        s.Update(screen);
        s.stuck = true;
        Vector2 stuckAt = s.center;
        int frames = 0;
        while (!s.explode && frames++ < 600)
            s.Update(screen);
        Assert.True(s.explode);
        Assert.True(s.alive);
        Assert.Equal(stuckAt, s.center);
        s.Update(screen);
        Assert.False(s.alive);
    }

    [Fact]
    public void FrozenEnemyBecomesAnIceBlockThatLetsGoOfItsHolderWhenItBreaks()
    {
        Knight knight = new Knight(tex, 400, 532);
        enemies.Add(knight);
        List<Wall> wallList = Get<List<Wall>>("wallList");
        for (int i = 0; i < 5; i++)
        {
            Flame f = new Flame(player, 0, 31, 1, 45, 0, false);
            while (f.alive)
            {
                f.Update(screen);
                game.OrdnanceCollisions(f);
            }
        }
        WallPickup ice = Assert.IsType<WallPickup>(Assert.Single(wallList));
        Assert.True(ice.frozen && ice.breakable);
        Assert.False(knight.alive);
        Assert.Equal(knight.rect, ice.rect);

        ice.held = true;
        ice.player = player;
        player.pickedUpWall = ice;
        while (ice.alive)
            ice.Damage(3);
        Assert.Null(player.pickedUpWall);

        // a block landing on someone leaves them free to walk out of it
        WallPickup block = new WallPickup(tex, new Vector2(600, 400));
        Knight other = new Knight(tex, 600, 532);
        for (int i = 0; i < 40; i++)
            block.Update(walls, players, new List<Enemy> { other });
        Assert.True(block.OnGround);
        Assert.Contains(other, block.stuckEnemies);
        other.position.X = 800;
        other.rectUpdate();
        block.Update(walls, players, new List<Enemy> { other });
        Assert.Empty(block.stuckEnemies);
    }
}
