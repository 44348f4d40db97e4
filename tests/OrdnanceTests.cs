using System;
using System.Collections.Generic;
using System.Linq;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Plague;
using Xunit;
using static GameDriver;

// Needs a GraphicsDevice: run under xvfb-run with ALSOFT_DRIVERS=null.
[Collection("Game1")]
public class OrdnanceTests : IClassFixture<GameFixture>
{
    Game1 game;
    Texture2D tex;
    Rectangle screen = new Rectangle(0, 0, 1280, 720);
    List<Wall> walls = new List<Wall>();
    List<Player> players;
    List<Enemy> enemies;
    Player player;

    public OrdnanceTests(GameFixture fixture)
    {
        game = fixture.Game;
        tex = new Texture2D(game.GraphicsDevice, 64, 64);
        Engine.PvP = false;
        for (int x = 0; x < 20; x++)
            walls.Add(new WallStandard(new Vector2(x, 10)));   // floor top at y = 640
        player = new Player(null, 64, 512, Player.character.Beta);
        player.bulletStart = player.Center;
        // Game1's own lists, so its OrdnanceCollisions see them
        players = Get<List<Player>>(game, "players");
        players.Clear();
        players.Add(player);
        enemies = Get<List<Enemy>>(game, "EnemiesOnScreen");
        enemies.Clear();
        Get<List<Wall>>(game, "wallsOnScreen").Clear();
        Get<List<Ordnance>>(game, "ordnanceList").Clear();
        Get<List<Wall>>(game, "wallList").Clear();
        foreach (Particle p in Get<Particle[]>(game, "particles"))
            p.lifeLeft = 0;
        Set(game, "pI", 0);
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
        Assert.Contains(Get<Particle[]>(game, "particles"), p => p.lifeLeft > 0);
    }

    [Fact]
    public void CannonballBurstsIntoShrapnelOnAWallAndShrapnelDiesAfterItsRange()
    {
        Get<List<Wall>>(game, "wallsOnScreen").AddRange(walls);
        bullet ball = new bullet(tex, 300, 500, 90, 13, 15, 0, 0.5f, 48);
        ball.explodeImpact = true;
        int frames = 0;
        while (ball.alive && frames++ < 60)
        {
            ball.Update(screen);
            game.OrdnanceCollisions(ball);
        }
        List<Ordnance> shrapnel = Get<List<Ordnance>>(game, "ordnanceList");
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
        List<Wall> wallList = Get<List<Wall>>(game, "wallList");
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
