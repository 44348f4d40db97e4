/*
 * Integration tests that drive three bosses frame by frame against one player on an empty wall
 * list, then check their attacks, their damage handling and their death. Each instance builds a 64
 * by 64 texture on the fixture's GraphicsDevice and resets Engine's PvP flag, difficulty and
 * player count. The shared collection keeps these tests from running in parallel with others that
 * use the same static state. StepOrdnance moves enemy ordnance and applies its hits to the player,
 * counting laser hits and other hits separately. ShootUntilDead fires still, 25-damage player
 * bullets into the first weak point until the boss dies.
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
public class BossTests : IClassFixture<GameFixture>
{
    Texture2D tex;
    List<Wall> walls = new List<Wall>();
    List<Ordnance> ords = new List<Ordnance>();
    List<Player> players = new List<Player>();
    /// <summary>
    /// Every update sees 1/60 of a second elapsed.
    /// </summary>
    GameTime gameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
    int shotHits, laserHits;

    public BossTests(GameFixture fixture)
    {
        tex = new Texture2D(fixture.Game.GraphicsDevice, 64, 64);
        Engine.PvP = false;
        Engine.difficulty = 0;
        Engine.playerCount = 1;
    }

    // Moves enemy ordnance and lets it hit players as Game1 does.
    void StepOrdnance(Player player)
    {
        // The loop iterates over a copy because items are removed during it.
        foreach (Ordnance o in ords.ToList())
        {
            if (o is Laser l)
            {
                // A laser resolves its hit at once and is removed in the same step, whether or not
                // it hit.
                l.InstantCollide(walls, new List<Enemy>(), players, null);
                if (l.players.Contains(player)) { player.Damage(l.damage); laserHits++; }
                ords.Remove(o);
            }
            else
            {
                o.Update(Engine.ScreenRect);
                // Other ordnance moves one step and is ended once it hits.
                if (o.RectsColliding(player.rect)) { player.Damage(o); shotHits++; o.alive = false; }
                if (!o.alive) ords.Remove(o);
            }
        }
    }

    [Fact]
    public void GearBossSpinsHurtsWithItsMiniGearsTakesHubDamageAndDies()
    {
        Engine.ScreenRect = new Rectangle(20160, 0, 2133, 1408);
        List<Enemy> enemyList = new List<Enemy>();
        BossGear boss = new BossGear(tex, tex, enemyList, 21120f, 832f, 800f);
        // The satellites the constructor made must be exactly the contents of the list that was
        // passed in.
        Assert.Equal(boss.satellites, enemyList);
        boss.active = true;
        Player player = new Player(null, 21104, 1216, Player.character.Beta);
        players.Add(player);

        int spawnFrames = 0;
        bool prevSpawn = false;
        // 1801 frames is 30 seconds plus one frame at 60 per second. In that span spawnWep must
        // never hold on two frames in a row, and must be seen exactly twice.
        for (int frame = 0; frame < 1801; frame++)
        {
            boss.enemyList = enemyList;
            boss.Update(walls, ords, players, gameTime);
            foreach (Enemy e in enemyList.ToList())
                e.Update(walls, ords, enemyList, players, gameTime);
            Assert.False(prevSpawn && boss.spawnWep);
            prevSpawn = boss.spawnWep;
            if (boss.spawnWep) spawnFrames++;
        }
        Assert.True(player.HP < 100);
        Assert.Equal(2, spawnFrames);
        Assert.NotEqual(0f, boss.gearRotRate);

        // a destroyed mini-gear is sent out again
        Enemy sat = boss.satellites[0];
        // After 1000 damage and removal of the dead, 300 boss updates must put a new satellite
        // both in satellites and in the list.
        sat.Damage(1000f);
        enemyList.RemoveAll(e => !e.alive);
        for (int i = 0; i < 300; i++)
            boss.Update(walls, ords, players, gameTime);
        Assert.NotSame(sat, boss.satellites[0]);
        Assert.Contains(boss.satellites[0], enemyList);

        // a melee strike on the hub hurts the boss
        Rectangle hub = boss.weakPoints[0];
        // The player stands 48 pixels left of and 32 pixels above the hub, facing right, so the
        // melee strike reaches the hub.
        player.position = new Vector2(hub.X - 48, hub.Y - 32);
        player.rectUpdate();
        player.rightFacing = true;
        boss.hit = false;
        new melee(player, 10).Update(players, enemyList, boss);
        Assert.True(boss.hit);

        ShootUntilDead(boss, player);
    }

    [Theory]
    [InlineData(30976f, 714f, 750, 0.375f)]  // 2-1, inside the TV
    [InlineData(22153f, 384f, 1000, 0.625f)] // 2-3
    public void RTypeBossEntersFiresCannonsAndEyeLaserTakesEyeDamageAndDies(float x, float y, int hp, float scale)
    {
        BossRType boss = new BossRType(tex, new Vector2(x, y), hp, tex, tex, tex, tex, scale);
        Engine.ScreenRect = new Rectangle((int)x - 2000, 0, 2200, 1408);
        boss.active = true;
        Player player = new Player(null, x - 1200, 1216, Player.character.Beta);
        players.Add(player);

        while (boss.AIstate == BossRType.AI.Enter)
            boss.Update(walls, ords, players, gameTime);
        Assert.Equal(x, boss.position.X);

        float maxCharge = 0;
        // Within 300 frames there must be at least one shot hit, one laser hit and a laser charge
        // above scale 1.
        for (int i = 0; i < 300; i++)
        {
            boss.Update(walls, ords, players, gameTime);
            maxCharge = Math.Max(maxCharge, boss.laserChargeScale);
            StepOrdnance(player);
        }
        Assert.True(shotHits > 0);
        Assert.True(laserHits > 0);
        Assert.True(maxCharge > 1f);

        ShootUntilDead(boss, player);
    }

    [Fact]
    public void FinalBossSwipesAtAPlayerCloseByAndDrawsItsClawBack()
    {
        Texture2D[] sheets = { tex, tex, tex };
        BossFinal boss = new BossFinal(tex, tex, tex, tex, tex, sheets, tex, 20000, 3000, 3000, new Camera());
        boss.enemyList = new List<Enemy>();
        Player player = new Player(null, 19600, 2600, Player.character.Beta);
        players.Add(player);
        bool swiped = false;
        // The loop stops once a swipe has happened and the boss is back in Idle, or after 600
        // frames.
        for (int frame = 0; frame < 600 && !(swiped && boss.AI == BossFinal.AIState.Idle); frame++)
        {
            boss.Update(walls, ords, players, gameTime);
            swiped |= boss.AI == BossFinal.AIState.Swipe;
        }
        Assert.True(swiped);
        Assert.Equal(BossFinal.AIState.Idle, boss.AI);
        Assert.True(player.HP < 100);
        // After the swipe, the claw rectangle is 192 high and starts 128 below the first weak
        // point.
        Assert.Equal(192, boss.meleeRect.Height);
        Assert.Equal(boss.weakPoints[0].Y + 128, boss.meleeRect.Y);
    }

    void ShootUntilDead(Boss boss, Player shooter)
    {
        int width = boss.healthBar.healthRect.Width;
        int shots = 0;
        // Capped at 1000 shots, so a boss that never dies fails the final assertion instead of
        // looping forever.
        while (boss.alive && shots < 1000)
        {
            Point p = boss.weakPoints[0].Center;
            // With speed 0 and angle 0 the bullet stays on the weak point's centre through its
            // Update.
            bullet b = new bullet(tex, p.X, p.Y, 0, 0, 25);
            b.player = shooter;
            b.origin = Ordnance.Origin.player;
            b.Update(Engine.ScreenRect);
            for (int q = 0; q < boss.weakPoints.Length; q++)
                if (b.RectsColliding(boss.weakPoints[q]))
                {
                    boss.Damage(b);
                    break;
                }
            // The boss updates only after the first shot, and that update must shrink the health
            // bar.
            if (shots++ == 0)
            {
                boss.Update(walls, ords, players, gameTime);
                Assert.True(boss.healthBar.healthRect.Width < width);
            }
        }
        Assert.False(boss.alive);
    }
}
