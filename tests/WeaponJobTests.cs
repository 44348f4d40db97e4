using System;
using System.Collections.Generic;
using System.Reflection;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Plague;
using Xunit;
using Xunit.Abstractions;
using static GameDriver;

// Job 6 of issue 10, its weapons part: pick up and switch weapons; each of the 17 weapons fires and hurts an enemy.
[Collection("Game1")]
public class WeaponJobTests
{
    readonly ITestOutputHelper output;

    public WeaponJobTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    [Fact]
    public void EachWeaponIsPickedUpWithLBAndItsShotsHurtAnEnemy()
    {
        Game1 game = NewGame();
        using (game)
        {
            GameDriver d = new GameDriver(game, 5000);
            List<string> hurtBy = new List<string>();
            List<string> dropped = new List<string>();
            // Weapon 1 is held from the start; weapons 2 to 17 are picked up in turn.
            int weapon = 1, t = 0;
            Enemy enemy = null;
            Vector2 start = Vector2.Zero;
            d.Run(frame =>
            {
                // Title, campaign, Beta, the tutorial (pad 1 only)
                if (!d.ToLevel(frame, 0, Game1.PvPRules.LMS, 0, 1))
                    return false;
                Player p = d.Get<List<Player>>("players")[0];
                List<Enemy> enemies = d.Get<List<Enemy>>("enemyList");
                List<WeaponPickup> pickups = d.Get<List<WeaponPickup>>("weaponPickupList");
                // The spot is taken once the player first lands, and he is pinned to it every
                // frame after.
                if (start == Vector2.Zero)
                {
                    if (!p.onGround)
                        return false;
                    start = p.position;
                }
                // The player stands still facing right, unhurt; the enemy is put 160 px in front of him
                p.position = start;
                p.HP = 100;
                p.rightFacing = true;
                // X hurts the enemy (the Black Hole swallows it; the Freeze Gun slows it down, then freezes it into a block, without damage)
                if (t > 10 && (enemy.HP < enemy.maxHP || enemy.freezeCoeff < 1))
                {
                    hurtBy.Add(weapon + ":" + (t - 10));
                    weapon++;
                    t = 0;
                    return weapon > 17;
                }
                // A Knight is made again whenever the last one is gone, for example swallowed by
                // the Black Hole.
                if (enemy == null || !enemies.Contains(enemy))
                {
                    enemy = (Enemy)Call(game, "CreateEnemy", Enum.Parse(typeof(Game1).GetNestedType("Enemies", BindingFlags.NonPublic), "Knight"), false);
                    enemies.Add(enemy);
                }
                t++;
                if (t <= 10)
                {
                    enemy.position = new Vector2(p.rect.Right + 160, p.rect.Bottom - enemy.rect.Height);
                    enemy.velocity = Vector2.Zero;
                    enemy.rectUpdate();
                }
                if (t == 1 && weapon > 1)
                    pickups.Add(new WeaponPickup(d.Get<Microsoft.Xna.Framework.Graphics.Texture2D[]>("weaponTextures")[weapon], p.rect.Center.X, p.rect.Center.Y, weapon, Engine.maxAmmo[weapon]));
                // LB takes the weapon lying at his feet (and drops the one he held), then X is held until the enemy is hurt
                d.Pads.SetButton(0, t < 10 ? LB : X, t == 2 || t > 10);
                if (t == 10 && weapon > 1)
                {
                    if (p.weaponEquip != weapon)
                        hurtBy.Add(weapon + " not picked up");
                    // Each switch from 3 to 17 must leave the old weapon lying there, which makes
                    // 15 entries.
                    if (weapon > 2)
                        dropped.Add(pickups.Exists(w => w.weaponNumber == weapon - 1) ? "" + (weapon - 1) : "lost " + (weapon - 1));
                    pickups.Clear();
                }
                if (t == 10)
                {
                    // nothing of the last weapon is left to hurt the enemy
                    d.Get<List<Ordnance>>("ordnanceList").Clear();
                    enemies.RemoveAll(e => e != enemy);
                    // The huge HP keeps the enemy alive so that every weapon gets its turn.
                    enemy.HP = enemy.maxHP = 100000;
                    enemy.freezeCoeff = 1;
                }
                // After 400 frames the entry carries no ":", which fails the check below.
                if (t > 400)
                {
                    hurtBy.Add(weapon + " no hurt");
                    weapon++;
                    t = 0;
                    return weapon > 17;
                }
                return false;
            });
            output.WriteLine("hurt by (weapon:frames) " + string.Join(" ", hurtBy) + "; dropped on switching " + string.Join(" ", dropped));
            Assert.Equal(17, hurtBy.Count);
            Assert.All(hurtBy, s => Assert.Contains(":", s));
            Assert.Equal(15, dropped.Count);
            Assert.All(dropped, s => Assert.DoesNotContain("lost", s));

            // aiming straight up, the Glitch's weapon 9 fires from above him
            Call(game, "CreatePlayer", 1, Player.character.Glitch);
            Player glitch = d.PlayerOn(1);
            glitch.weaponEquip = 9;
            glitch.Update(new GameTime(), new KeyboardState(Keys.W), new List<Wall>());
            Assert.Equal(-90, glitch.angle);
            Assert.True(glitch.bulletStart.Y < glitch.rect.Top);
        }
    }
}
