/*
 * Unit tests for the ordnance layer (bullets, shrapnel, flames, fireworks, stars, lasers, black
 * holes, centipedes, ice blocks and the shield's rotated rectangle), run against the shared Game1
 * fixture. The constructor empties Game1's own player, enemy, wall, ordnance and particle
 * collections through reflection, so each test starts from a clean world. Each test then reuses
 * those lists so that Game1.OrdnanceCollisions sees what the test added. Most tests step an object
 * with Update a set number of frames and assert on its state at exact frame boundaries.
 */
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
    /// <summary>
    /// Screen bounds handed to every ordnance Update; ordnance that leaves this area is expected to
    /// die.
    /// </summary>
    Rectangle screen = new Rectangle(0, 0, 1280, 720);
    /// <summary>
    /// A local floor of twenty tiles; it reaches Game1 only when a test copies it into
    /// wallsOnScreen or passes it to Update itself.
    /// </summary>
    List<Wall> walls = new List<Wall>();
    List<Player> players;
    List<Enemy> enemies;
    Player player;

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one; the shared
    /// Game1 and the static Engine flags still carry over between tests.
    /// </summary>
    public OrdnanceTests(GameFixture fixture)
    {
        game = fixture.Game;
        tex = new Texture2D(game.GraphicsDevice, 64, 64);
        Engine.PvP = false;
        // Tiles sit at row 10, so with 64-pixel tiles the floor's top is 10 * 64 = 640.
        for (int x = 0; x < 20; x++)
            walls.Add(new WallStandard(new Vector2(x, 10)));   // floor top at y = 640
        player = new Player(null, 64, 512, Player.character.Beta);
        // Ordnance built from this player starts at bulletStart, so it is pinned to the player's
        // centre.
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
        // Zeroing every particle's lifeLeft lets the first test tell that a hit spawned new
        // particles.
        foreach (Particle p in Get<Particle[]>(game, "particles"))
            p.lifeLeft = 0;
        Set(game, "pI", 0);
    }

    [Fact]
    public void PlayerShotFliesIntoAnEnemyAndHurtsIt()
    {
        Knight knight = new Knight(tex, 600, 532);
        enemies.Add(knight);
        // The Knight stands on the player's line of fire to the right; the final argument of 10
        // matches the HP loss the test expects.
        bullet b = new bullet(tex, player, player.angle, 31, 10);
        int frames = 0;
        // The 60-frame cap stops the loop if the shot never dies, so a miss fails the assertions
        // instead of hanging.
        while (b.alive && frames++ < 60)
        {
            b.Update(screen);
            game.OrdnanceCollisions(b);
        }
        Assert.False(b.alive);
        Assert.Equal(knight.maxHP - 10, knight.HP);
        Assert.True(knight.alive);
        Assert.Equal(1, player.statTracker.shotsHit);
        // A hit must leave at least one live particle; the constructor zeroed all of them
        // beforehand.
        Assert.Contains(Get<Particle[]>(game, "particles"), p => p.lifeLeft > 0);
    }

    [Fact]
    public void CannonballBurstsIntoShrapnelOnAWallAndShrapnelDiesAfterItsRange()
    {
        // Only the cannonball test puts the floor on screen, so the other tests fly ordnance
        // through empty space.
        Get<List<Wall>>(game, "wallsOnScreen").AddRange(walls);
        // Fired downward from y = 500 with explodeImpact set, the ball should reach the floor top
        // at 640 and burst.
        bullet ball = new bullet(tex, 300, 500, 90, 13, 15, 0, 0.5f, 48);
        ball.explodeImpact = true;
        int frames = 0;
        while (ball.alive && frames++ < 60)
        {
            ball.Update(screen);
            game.OrdnanceCollisions(ball);
        }
        List<Ordnance> shrapnel = Get<List<Ordnance>>(game, "ordnanceList");
        // The burst should add exactly 16 pieces to Game1's ordnanceList, all marked as enemy
        // ordnance.
        Assert.Equal(16, shrapnel.Count);
        Assert.All(shrapnel, o => Assert.Equal(Ordnance.Origin.enemy, o.origin));

        // A plain bullet built from coordinates rather than from a player is checked for its
        // default origin and timer.
        bullet b = new bullet(tex, 100, 100, 0, 10, 5, 0, 0, 8);
        b.Update(screen);
        // After one Update the timer holds Int32.MinValue, the value a bullet keeps when no timer
        // is in use.
        Assert.Equal(Int32.MinValue, b.timer);
        Assert.Equal(Ordnance.Origin.enemy, b.origin);

        // With the timer at 3, five updates go 3, 2, 1, 0, 0, 0: it counts down and stays at 0
        // instead of going negative.
        b.timer = 3;
        for (int i = 0; i < 5; i++)
            b.Update(screen);
        Assert.Equal(0, b.timer);

        // The test picks an upward-moving piece so that it does not meet the floor; only its range
        // can end it. It lives through 7 updates and dies on the 8th.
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
        // Fired straight up from y = 600 with a gravity of 0.5, this bullet should rise more than
        // 100 pixels and, by frame 48, fall back near its start height while still moving down.
        bullet goo = new bullet(tex, 300, 600, -90, 12, 2, 0, .5f, 0);
        float top = 600;
        for (int i = 0; i < 48; i++)
        {
            goo.Update(screen);
            top = Math.Min(top, goo.center.Y);
        }
        Assert.True(top < 500);
        Assert.True(goo.center.Y > 595 && goo.velocity.Y > 0);

        // A firework launched upward at speed 20 with a life of 100 should have used up its life
        // after 100 updates and fallen below its launch height.
        Fireworks fw = new Fireworks(300, 600, Ordnance.PolarToRect(-90, 20), 100);
        for (int i = 0; i < 100; i++)
            fw.Update();
        Assert.Equal(0, fw.lifeLeft);
        Assert.True(fw.center.Y > 600);

        // A negative gravity pulls this flame upward, so after two updates it sits above y = 300.
        Flame f = new Flame(300, 300, 0, 10, 5, 30, -0.5f);   // VirusF's spit
        Assert.True(f.flame);
        Assert.Equal(Ordnance.Origin.enemy, f.origin);
        f.Update(screen);
        f.Update(screen);
        Assert.True(f.center.Y < 300);
        // The rotation must follow the velocity's angle to 4 decimal places, so the sprite points
        // where the flame is moving.
        Assert.Equal(Math.Atan2(f.velocity.Y, f.velocity.X), f.rotation, 4);
    }

    [Fact]
    public void LifetimesRangeLeavingTheScreenAndAStuckStarBursting()
    {
        // A player shot should still be alive after 40 frames and dead by frame 50, which bounds
        // its range.
        bullet b = new bullet(tex, player, 0, 31, 10);
        for (int i = 0; i < 40; i++)
            b.Update(screen);
        Assert.True(b.alive);
        for (int i = 0; i < 10; i++)
            b.Update(screen);
        Assert.False(b.alive);

        // An ice flame with a life of 45 survives 44 updates and dies on the 45th. Reset must then
        // make the same object alive again, so it can be pooled.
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
        // Once stuck, the star must stay where it was until it sets explode. It is still alive on
        // that frame and dies on the next Update.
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
        // The test fires five ice flames in turn, and each one runs until it dies; together they
        // should freeze the Knight.
        for (int i = 0; i < 5; i++)
        {
            Flame f = new Flame(player, 0, 31, 1, 45, 0, false);
            while (f.alive)
            {
                f.Update(screen);
                game.OrdnanceCollisions(f);
            }
        }
        // The frozen Knight is replaced by a single breakable, frozen WallPickup in Game1's
        // wallList, with exactly the Knight's rectangle.
        WallPickup ice = Assert.IsType<WallPickup>(Assert.Single(wallList));
        Assert.True(ice.frozen && ice.breakable);
        Assert.False(knight.alive);
        Assert.Equal(knight.rect, ice.rect);

        // The test links block and player both ways as a pickup would. Damaging the block in steps
        // of 3 until it dies must clear the player's pickedUpWall.
        ice.held = true;
        ice.player = player;
        player.pickedUpWall = ice;
        while (ice.alive)
            ice.Damage(3);
        Assert.Null(player.pickedUpWall);

        // a block landing on someone leaves them free to walk out of it
        WallPickup block = new WallPickup(tex, new Vector2(600, 400));
        Knight other = new Knight(tex, 600, 532);
        // Forty updates let the block fall from y = 400 onto the Knight at 532 and come to rest;
        // the Knight is then recorded in stuckEnemies.
        for (int i = 0; i < 40; i++)
            block.Update(walls, players, new List<Enemy> { other });
        Assert.True(block.OnGround);
        Assert.Contains(other, block.stuckEnemies);
        // After the Knight moves clear to x = 800 and its rect is refreshed, one update should
        // drop it from stuckEnemies.
        other.position.X = 800;
        other.rectUpdate();
        block.Update(walls, players, new List<Enemy> { other });
        Assert.Empty(block.stuckEnemies);

        // a block thrown to the left hurts the enemy it hits
        WallPickup thrown = new WallPickup(tex, other.position);
        thrown.player = player;
        thrown.velocity.X = -12;
        thrown.rectUpdate();
        other.velocity.X = 1;
        float hp = other.HP;
        // The Knight moves right into a block flying left at 12. The test expects an HP loss of
        // 12, the same as the block's horizontal speed.
        other.WallCollideHoriz(new List<Wall> { thrown });
        Assert.Equal(hp - 12, other.HP);
    }

    // A laser along the player's middle from x = 0; a wall stands at x 640 to 704.
    Laser Shoot(Player shooter, Ordnance.Origin origin, Boss boss, bool wall = true)
    {
        // With no shooter, the laser is built from coordinates; either way, origin, rotation and
        // start point are then forced so that every shot runs rightward from x = 0.
        Laser l = shooter == null ? new Laser(tex, tex, 0, 0, 0, 5) : new Laser(tex, tex, shooter, 5);
        l.origin = origin;
        l.rotation = 0;
        // The beam runs at the height of the player's centre, so it passes through the player and
        // through anything placed at that y.
        l.startPosition = new Vector2(0, player.rect.Center.Y);
        List<Wall> wallList = new List<Wall>();
        // Integer division turns the pixel height into a tile row, so the wall tile occupies x 640
        // to 704 on the beam's row.
        if (wall)
            wallList.Add(new WallStandard(new Vector2(10, player.rect.Center.Y / 64)));
        l.InstantCollide(wallList, enemies, players, boss);
        return l;
    }

    [Fact]
    public void LaserHitsPlayersEnemiesAndBossUpToTheFirstWall()
    {
        // InstantCollide presumably measures against Engine.ScreenRect, so the test sets it to the
        // same 1280 by 720 area first.
        Engine.ScreenRect = screen;
        int y = player.rect.Center.Y;
        Laser neutral = Shoot(null, Ordnance.Origin.neutral, null);
        Assert.Contains(player, neutral.players);
        // The neutral beam lists the player, and OrdnanceCollisions then applies its 5 damage to
        // the player.
        game.OrdnanceCollisions(neutral);
        Assert.Equal(5, player.statTracker.damageTaken);

        // an enemy with one part before the wall and one beyond it is hit
        Knight knight = new Knight(tex, 300, 532);
        // The Knight's hit boxes are replaced by one part at x 300, in front of the wall at 640,
        // and one at x 800, behind it. The part in front is enough for a hit.
        knight.rectArray = new[] { new Rectangle(300, y - 10, 20, 20), new Rectangle(800, y - 10, 20, 20) };
        enemies.Add(knight);
        Assert.Contains(knight, Shoot(player, Ordnance.Origin.player, null).enemies);

        // the boss's weak point is hit before the wall, not behind it
        BossGear boss = new BossGear(tex, tex, new List<Enemy>(), 21120f, 832f, 800f);
        boss.active = true;
        boss.hitBoxes = new Rectangle[0];
        // With no hit boxes and a weak point at x 400, the boss is hit. Moving the weak point to x
        // 900, behind the wall, makes the beam miss. Removing the wall makes it hit again.
        boss.weakPoints[0] = new Rectangle(400, y - 32, 64, 64);
        Assert.Same(boss, Shoot(player, Ordnance.Origin.player, boss).boss);
        boss.weakPoints[0].X = 900;
        Assert.Null(Shoot(player, Ordnance.Origin.player, boss).boss);
        Assert.Same(boss, Shoot(player, Ordnance.Origin.player, boss, false).boss);

        // in a deathmatch a player's laser passes a player waiting to respawn; an enemy laser lists a player once
        Engine.PvP = true;
        Player other = new Player(null, 200, 512, Player.character.Ram);
        // A nonzero respawnTimer marks this player as waiting to respawn, and the player's own
        // beam must skip them.
        other.respawnTimer = 60;
        players.Add(other);
        Assert.DoesNotContain(other, Shoot(player, Ordnance.Origin.player, null).players);
        Laser enemyLaser = Shoot(null, Ordnance.Origin.enemy, null);
        // The enemy beam must list the shooting player exactly once. Its 5 damage raises the
        // damageTaken total from 5 to 10, and PvP is switched back off for the other tests.
        Assert.Single(enemyLaser.players, p => p == player);
        game.OrdnanceCollisions(enemyLaser);
        Assert.Equal(10, player.statTracker.damageTaken);
        Engine.PvP = false;
    }

    [Fact]
    public void BlackHoleLetsGoOnlyOfWhatItPulledAndStartsEmptyWhenReused()
    {
        GameTime gameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
        BlackHole hole = new BlackHole(tex, player);
        bullet near = new bullet(tex, player, 0, 31, 10);
        bullet far = new bullet(tex, 5000, 100, 0, 10, 5, 0, 0, 8);
        List<Ordnance> ords = new List<Ordnance> { hole, near, far };
        // Vaccum should catch the bullet at the player's position but not the one at x = 5000.
        hole.Vaccum(enemies, ords);
        Assert.True(near.vaccuumed);
        Assert.False(far.vaccuumed);

        // With one frame of life left, an Update ends the hole. The pulled bullet gets its gravity
        // of 0.5 back, and the bullet it never pulled keeps its 0.
        hole.lifeLeft = 1;
        hole.Update(ords, gameTime);
        Assert.False(hole.alive);
        Assert.Equal(0.5f, near.gravity.Y);
        Assert.Equal(0f, far.gravity.Y);

        // Moving bulletStart far away before Reset means the reused hole starts at (3000, 100), so
        // it must not pull the old bullet. A flag left over from the earlier pull would fail this.
        player.bulletStart = new Vector2(3000, 100);
        hole.Reset(tex, player);
        hole.Vaccum(enemies, ords);
        Assert.False(near.vaccuumed);
    }

    [Fact]
    public void CentipedeHandsItsChainToTheNextSegmentAndItsHeadStartsANewOne()
    {
        centipede head = new centipede(tex, tex, player, 5);
        player.centipedeControlled = head;
        List<Ordnance> ords = new List<Ordnance> { head };
        // Each of the three updates adds one segment to the head's centipedesFollowing.
        for (int i = 0; i < 3; i++)
            head.Update(ords, screen);
        Assert.Equal(3, head.centipedesFollowing.Count);

        // Killing the head makes another segment the player's controlled centipede, and that
        // segment carries the remaining 2 followers.
        head.Kill();
        centipede next = player.centipedeControlled;
        Assert.NotSame(head, next);
        Assert.Equal(2, next.centipedesFollowing.Count);

        // After Reset, the head starts a new chain: one update gives it a single follower, and the
        // handed-off chain still has its 2.
        head.Reset(tex, tex, player, 5);
        player.centipedeControlled = head;
        head.Update(ords, screen);
        Assert.Single(head.centipedesFollowing);
        Assert.Equal(2, next.centipedesFollowing.Count);
    }

    [Fact]
    public void ShieldsRotatedRectangleMeetsCirclesInsideIt()
    {
        Rectangle rect = new Rectangle(100, 100, 32, 128);
        RectangleRotatable upright = new RectangleRotatable(rect, 0);
        // The upright rectangle spans x 100 to 132 and y 100 to 228, so a circle at its centre
        // (116, 164) meets it and one at x 300 does not.
        Assert.True(upright.Intersects(new Circle(116, 164, 4)));
        Assert.False(upright.Intersects(new Circle(300, 164, 4)));

        // tilted: a circle just inside its top end meets it, and the circle is left where it was
        RectangleRotatable tilted = new RectangleRotatable(rect, 45);
        // This point lies 80% of the way from the centre to the middle of the tilted top edge, so
        // it is just inside that end.
        Vector2 top = ((tilted.UR + tilted.UL) / 2) * 0.8f + new Vector2(116, 164) * 0.2f;
        Circle circle = new Circle((int)top.X, (int)top.Y, 2);
        Assert.True(tilted.Intersects(circle));
        // Intersects must leave the circle's position unchanged.
        Assert.Equal(new Vector2((int)top.X, (int)top.Y), circle.position);
        Assert.False(tilted.Intersects(new Circle(116 + 40, 164 + 40, 2)));
    }
}
