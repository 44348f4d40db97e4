/*
 * Doubles or triples the stats of enemies flagged as super and swaps their sprites for recoloured
 * textures cached per enemy kind. It also emits particles by claiming the first idle slot in a
 * shared particle pool, starting from the cursor pI. The weapon routines each reset their own
 * refire slot, usually spend ammo, and add ordnance to ordnanceList, reusing dead Flame, shield
 * and star objects where one exists. They then play a sound panned by the muzzle's X and count the
 * shot. The emit methods here only ever raise pI, so once it reaches maxParticles every emit call
 * returns without spawning anything until pI is lowered again.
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
        /// Upgrades are applied in place to the enemy objects, so a second call on the same enemies
        /// compounds them: points double again and maxHP triples again.
        /// </summary>
        void ApplyEnemyUpgrades()
        {
            // Copying enemyList lets queued spawns be appended without adding them to the live
            // list; the copy still holds the same enemy references, so edits reach the real
            // objects.
            List<Enemy> enmList = new List<Enemy>(enemyList);
            for (int s = 0; s < spawnPoints.Count; s++)
            {
                // Enemies waiting in each spawn point's enemiesToSpawn dictionary are upgraded
                // too, so super enemies already have boosted stats when they appear.
                enmList.AddRange(spawnPoints[s].enemiesToSpawn.Values);
            }
            for (int i = 0; i < enmList.Count; i++)
            {
                if (enmList[i].superEnemy)
                {
                    enmList[i].points *= 2;
                    enmList[i].damage *= 2.0f;
                    enmList[i].maxHP *= 3;
                    // HP is refilled to the new maximum, so a super enemy with maxHP 10 starts at
                    // 30 of 30 rather than 10 of 30.
                    enmList[i].HP = enmList[i].maxHP;
                    // This test stands apart from the else-if chain below, so a VirusE1 is still
                    // checked against Shark and the rest afterwards.
                    if (enmList[i] is VirusE1)
                    {
                        // The recoloured texture is built once per enemy kind and cached in
                        // superTextures; every later super enemy of that kind shares the cached
                        // texture instead of calling ColorSwap again.
                        if (!superTextures.ContainsKey(Enemies.VirusFodder))
                            superTextures.Add(Enemies.VirusFodder, ColorSwap(enmList[i].sprite, new Color[] { new Color(0, 255, 0), new Color(59, 92, 59), new Color(41, 64, 41), new Color(118, 141, 118) }, new Color[] { new Color(255, 64, 64), new Color(92, 59, 59), new Color(64, 41, 41), new Color(141, 118, 118) }));
                        // Indexing is safe here because the key was added just above if it was
                        // missing.
                        enmList[i].sprite = superTextures[Enemies.VirusFodder];
                    }
                    if (enmList[i] is Shark)
                    {
                        // Each ColorSwap call takes two colour arrays of equal length, here ten
                        // entries each.
                        if (!superTextures.ContainsKey(Enemies.Shark))
                            superTextures.Add(Enemies.Shark, ColorSwap(enmList[i].sprite, new Color[] { new Color(236, 236, 236), new Color(165, 165, 165), new Color(174, 202, 220), new Color(125, 152, 171), new Color(99, 99, 99), new Color(146, 146, 146), new Color(69, 69, 69), new Color(78, 106, 125), new Color(111, 139, 157), new Color(187, 37, 56) }, new Color[] { new Color(201, 0, 10), new Color(153, 0, 6), new Color(161, 0, 9), new Color(115, 0, 7), new Color(91, 0, 4), new Color(135, 0, 6), new Color(63, 0, 2), new Color(72, 0, 5), new Color(103, 0, 7), new Color(37, 187, 56) }));
                        enmList[i].sprite = superTextures[Enemies.Shark];
                    }
                    else
                        if (enmList[i] is Banana)
                        {
                            if (!superTextures.ContainsKey(Enemies.Banana))
                                superTextures.Add(Enemies.Banana, ColorSwap(enmList[i].sprite, new Color[] { Color.Yellow, new Color(255, 255, 77), new Color(255, 255, 131), new Color(217, 217, 0), new Color(151, 151, 0) }, new Color[] { new Color(255, 0, 13), new Color(255, 77, 86), new Color(255, 131, 137), new Color(217, 0, 11), new Color(151, 0, 8) }));
                            enmList[i].sprite = superTextures[Enemies.Banana];
                        }
                        else
                            if (enmList[i] is Penguin)
                            {
                                if (!superTextures.ContainsKey(Enemies.Penguin))
                                    superTextures.Add(Enemies.Penguin, ColorSwap(enmList[i].sprite, new Color[] { new Color(255, 255, 255), new Color(217, 217, 217), new Color(185, 185, 185) }, new Color[] { new Color(255, 0, 13), new Color(255, 77, 86), new Color(255, 131, 137) }));
                                enmList[i].sprite = superTextures[Enemies.Penguin];
                            }
                            else
                                if (enmList[i] is SunFlower)
                                {
                                    if (!superTextures.ContainsKey(Enemies.Sunflower))
                                        superTextures.Add(Enemies.Sunflower, ColorSwap(enmList[i].sprite, new Color[] { Color.Yellow, new Color(204, 204, 0), new Color(178, 178, 0), new Color(142, 142, 0), new Color(62, 62, 0) }, new Color[] { new Color(255, 0, 0), new Color(204, 0, 0), new Color(178, 0, 0), new Color(142, 0, 0), new Color(62, 0, 0) }));
                                    enmList[i].sprite = superTextures[Enemies.Sunflower];
                                }
                                else
                                    if (enmList[i] is Orc)
                                    {
                                        if (!superTextures.ContainsKey(Enemies.Orc))
                                            superTextures.Add(Enemies.Orc, ColorSwap(enmList[i].sprite, new Color[] { new Color(95, 135, 88), new Color(123, 171, 115), new Color(70, 101, 65), new Color(57, 81, 53), new Color(143, 171, 138) }, new Color[] { new Color(157, 57, 62), new Color(171, 114, 114), new Color(102, 65, 65), new Color(82, 53, 53), new Color(171, 138, 138) }));
                                        enmList[i].sprite = superTextures[Enemies.Orc];
                                    }
                                    else
                                        if (enmList[i] is Elf)
                                        {
                                            // Elf enemies are cached under the Enemies.Archer key,
                                            // not under a key named after Elf.
                                            if (!superTextures.ContainsKey(Enemies.Archer))
                                                superTextures.Add(Enemies.Archer, ColorSwap(enmList[i].sprite, new Color[] { new Color(102, 59, 0), new Color(71, 41, 0), new Color(148, 118, 77) }, new Color[] { new Color(217, 0, 8), new Color(151, 0, 6), new Color(255, 0, 13) }));
                                            enmList[i].sprite = superTextures[Enemies.Archer];
                                        }
                                        else
                                            if (enmList[i] is Knight)
                                            {
                                                if (!superTextures.ContainsKey(Enemies.Knight))
                                                    superTextures.Add(Enemies.Knight, ColorSwap(enmList[i].sprite, new Color[] { new Color(172, 172, 172), new Color(89, 89, 89), new Color(153, 158, 153), new Color(209, 209, 209) }, new Color[] { new Color(165, 30, 30), new Color(63, 13, 13), new Color(148, 27, 27), new Color(207, 39, 39) }));
                                                enmList[i].sprite = superTextures[Enemies.Knight];
                                            }
                                            else
                                                if (enmList[i] is Goblin)
                                                {
                                                    if (!superTextures.ContainsKey(Enemies.Goblin))
                                                        superTextures.Add(Enemies.Goblin, ColorSwap(enmList[i].sprite, new Color[] { new Color(90, 104, 75), new Color(77, 86, 73), new Color(40, 48, 37), new Color(130, 145, 111), new Color(75, 72, 53) }, new Color[] { new Color(157, 44, 44), new Color(127, 23, 23), new Color(70, 27, 27), new Color(201, 32, 32), new Color(98, 25, 25) }));
                                                    enmList[i].sprite = superTextures[Enemies.Goblin];
                                                }
                }
            }
        }
        #region Particle Emitters
        /// <summary>
        /// The scan starts at pI and stops at the first particle whose lifeLeft is 0. pI stays on
        /// the claimed slot, so the next call resumes from there rather than from the start of the
        /// pool. If no idle slot lies between pI and maxParticles, the loop ends and the particle
        /// is dropped without any error.
        /// </summary>
        void particleEmit(float xOrigin, float yOrigin, Texture2D texture, Color color, int distFromOrigin, int maxLife, int partSpeed, float moveAngle, int angleWidth, float startingAlpha, float scale, float gravity = 0, bool additive = true, float rotationRate = 0, bool resetRotation = false, bool behindCollision = false)
        {
            while (pI < maxParticles)
            {
                if (particles[pI].lifeLeft == 0)
                {
                    // startingAlpha is doubled before it reaches reset; BasicGun's 0.45 arrives as
                    // 0.9.
                    particles[pI].reset(texture, xOrigin, yOrigin, color, distFromOrigin, maxLife, partSpeed, moveAngle, angleWidth, startingAlpha * 2.0f, scale, gravity, additive, rotationRate, resetRotation, behindCollision);
                    break;
                }
                pI++;
            }
        }
        /// <summary>
        /// This overload takes a non-uniform Vector2 scale and requires gravity and additive to be
        /// given; CreateRain uses it to stretch single pixels into streaks.
        /// </summary>
        void particleEmit(float xOrigin, float yOrigin, Texture2D texture, Color color, int distFromOrigin, int maxLife, int partSpeed, float moveAngle, int angleWidth, float startingAlpha, Vector2 scale, float gravity, bool additive)
        {
            while (pI < maxParticles)
            {
                if (particles[pI].lifeLeft == 0)
                {
                    // This reset call passes no additive, rotation or behind-collision values,
                    // unlike the first overload.
                    particles[pI].reset(texture, xOrigin, yOrigin, color, distFromOrigin, maxLife, partSpeed, moveAngle, angleWidth, startingAlpha * 2.0f, scale, gravity);
                    break;
                }
                pI++;
            }
        }
        /// <summary>
        /// This overload has no move angle or angle width and adds a rotation rate; it uses the
        /// same claim-first-idle-slot scan and the same alpha doubling.
        /// </summary>
        void particleEmit(float xOrigin, float yOrigin, Texture2D texture, Color color, int distFromOrigin, int maxLife, int partSpeed, float startingAlpha, float scale, float gravity, float rotationRate, bool additive)
        {
            while (pI < maxParticles)
            {
                if (particles[pI].lifeLeft == 0)
                {
                    particles[pI].reset(texture, xOrigin, yOrigin, color, distFromOrigin, maxLife, partSpeed, startingAlpha * 2.0f, scale, gravity, rotationRate, additive);
                    break;
                }
                pI++;
            }
        }
        /// <summary>
        /// This is the simplest overload, with no direction or rotation, for particles that only
        /// need speed, life, scale and optional gravity.
        /// </summary>
        void particleEmit(float xOrigin, float yOrigin, Texture2D texture, Color color, int distFromOrigin, int maxLife, int partSpeed, float startingAlpha, float scale, float gravity = 0, bool additive = true)
        {
            while (pI < maxParticles)
            {
                if (particles[pI].lifeLeft == 0)
                {
                    particles[pI].reset(texture, xOrigin, yOrigin, color, distFromOrigin, maxLife, partSpeed, startingAlpha * 2.0f, scale, gravity, additive);
                    break;
                }
                pI++;
            }
        }
        void particleEmitSpark(float startX, float startY, float length)
        {
            // Two passes each claim one NavajoWhite and one Goldenrod spark, four in all. Both
            // inner loops share pI, so if the pool runs out partway, the remaining sparks are
            // skipped.
            for (int i = 0; i < 2; i++)
            {
                while (pI < maxParticles)
                {
                    if (particles[pI].lifeLeft == 0)
                    {
                        particles[pI].resetSpark(startX, startY, length, Color.NavajoWhite);
                        break;
                    }
                    pI++;
                }
                while (pI < maxParticles)
                {
                    if (particles[pI].lifeLeft == 0)
                    {
                        particles[pI].resetSpark(startX, startY, length, Color.Goldenrod);
                        break;
                    }
                    pI++;
                }
            }
        }
        void CreateRain()
        {
            for (int i = 0; i < 6; i++)
            {
                // random.Next(23, 25) excludes its upper bound, so speed is 23 or 24. Scale (30,
                // 1) stretches the pixel into a 30-wide streak, and additive is false so rain is
                // drawn with normal blending.
                particleEmit(random.Next(screenRect.Width), 0, Engine.sprPixel, rainColor, 0, 37, random.Next(23, 25), 60, 10, 15f, Vector2.UnitY + Vector2.UnitX * 30f, 0, false);
            }
            for (int i = 0; i < 3; i++)
            {
                particleEmit(0, random.Next(screenRect.Height), Engine.sprPixel, rainColor, 0, 37, random.Next(23, 25), 60, 10, 15f, Vector2.UnitY + Vector2.UnitX * 30f, 0, false);
            }
        }
        #endregion
        #region Weapons
        void BasicGun(Player player)
        {
            // While overheating the gun does not fire and burst is cleared, which ends any burst
            // in progress.
            if (!player.weaponOverheating)
            {
                // Zeroing refire[1] restarts this weapon's refire counter; each weapon uses the
                // refire index matching its damage index.
                player.refire[1] = 0;
                // The spread is NextDouble() * 3 - 1.5, which lies in [-1.5, 1.5) around the aim
                // angle. Speed is 31 or 32.
                bullet newBullet = new bullet(sprRedBullet, player, (float)player.angle + (float)random.NextDouble() * 3.0f - 1.5f, 31 + random.Next(2), damage[1]);
                ordnanceList.Add(newBullet);
                // Heat builds only in PvP or at difficulty 2; otherwise weaponOverheating is never
                // pushed by this method and the basic gun fires freely. It also spends no ammo.
                if (Engine.PvP || Engine.difficulty == 2)
                {
                    player.weaponHeat += 9;
                }
                PlaySound(sndBasicGun, player.bulletStart.X, 0.25f * weaponSoundCoeff, -0.066f + (float)random.NextDouble() / 4f);
                player.statTracker.shotsFired++;
                player.burst--;
                for (int i = 0; i < 2; i++)
                {
                    particleEmit(player.bulletStart.X, player.bulletStart.Y, sprSmokeGradient, Color.WhiteSmoke, 0, 8, random.Next(5, 17), (float)player.angle, 25, 0.45f, 0.65f, 0, true, 0, false, false);
                }
            }
            else
                player.burst = 0;
        }
        void Shotgun(Player player)
        {
            player.refire[2] = 0;
            // Ammo is not spent when weaponEquip is 17 or godMode is on. Every weapon below except
            // BasicGun uses the same test.
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            // One shell spends one ammo but fires ten pellets. Each has its own spread in [-8, 8)
            // and speed 29 to 34, and each pellet adds to shotsFired, so one blast counts as ten
            // shots.
            for (int i = 0; i < 10; i++)
            {
                bullet newBullet = new bullet(sprRedBullet, player, (float)player.angle + (float)(random.NextDouble() * 16.0) - 8.0f, 29 + random.Next(6), damage[2]);
                ordnanceList.Add(newBullet);
                player.statTracker.shotsFired++;
            }
            PlaySound(sndShotgun, player.bulletStart.X, 0.25f * weaponSoundCoeff, (float)random.NextDouble() / 20f - 0.025f);
            for (int i = 0; i < 10; i++)
            {
                particleEmit(player.bulletStart.X, player.bulletStart.Y, sprSmokeGradient, Color.WhiteSmoke, 0, 8, random.Next(7, 25), (float)player.angle, 45, 0.15f, 0.85f, 0, true, 0, false, false);
            }
        }
        void AssaultRifle(Player player)
        {
            player.refire[3] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            // Spread is [-2, 2) and speed is 31 or 32; smoke is three particles in a 30-wide cone.
            bullet newBullet = new bullet(sprRedBullet, player, (float)player.angle + (float)(random.NextDouble() * 4.0) - 2.0f, 31 + random.Next(2), damage[3]);
            ordnanceList.Add(newBullet);
            PlaySound(sndAssaultRifle, player.bulletStart.X, 0.25f * weaponSoundCoeff, (float)random.NextDouble() / 50f - 0.005f);
            for (int i = 0; i < 3; i++)
            {
                particleEmit(player.bulletStart.X, player.bulletStart.Y, sprSmokeGradient, Color.WhiteSmoke, 0, 8, random.Next(5, 17), (float)player.angle, 30, 0.4f, 0.65f, 0, true, 0, false, false);
            }
            player.statTracker.shotsFired++;
        }
        void Minigun(Player player)
        {
            // Clamping accuracy to at least 0 matters because random.Next throws
            // ArgumentOutOfRangeException on a negative maximum.
            if (player.accuracy < 0)
            {
                player.accuracy = 0;
            }
            // accuracy climbs by one per shot up to 60, so sustained fire widens the spread.
            if (player.accuracy < 60)
            {
                player.accuracy++;
            }
            player.refire[4] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            // The integer terms give the extra spread. At accuracy 60, random.Next(60) / 4 ranges
            // 0 to 14 and 60 / 8 is 7, giving -7 to 7 before the ±2 jitter. At accuracy 0,
            // random.Next(0) returns 0 and 0 / 8 is 0, leaving only the jitter.
            bullet newBullet = new bullet(sprRedBullet, player, (float)player.angle + random.Next(player.accuracy) / 4 - player.accuracy / 8 + (float)(random.NextDouble() * 4.0) - 2.0f, 31 + random.Next(2), damage[4]);
            ordnanceList.Add(newBullet);
            // The pitch offset is never positive; it ranges from 0 down to about -0.067.
            PlaySound(sndMinigun, player.bulletStart.X, 0.3f * weaponSoundCoeff, -(float)random.NextDouble() / 15f);
            for (int i = 0; i < 4; i++)
            {
                particleEmit(player.bulletStart.X, player.bulletStart.Y, sprSmokeGradient, Color.WhiteSmoke, 0, 8, random.Next(5, 17), (float)player.angle, 40, 0.3f, 0.6f, 0, true, 0, false, false);
            }
            player.statTracker.shotsFired++;
        }
        void Flamethrower(Player player)
        {
            player.refire[5] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            // A dead Flame already in ordnanceList is reset and reused, and a new one is allocated
            // only when none is free. The LINQ query scans the list twice: once for Any and again
            // for First.
            if (ordnanceList.OfType<Flame>().Any(item => !item.alive))
            {
                // Arguments are spread [-4, 4), speed 31 or 32, 17 to 22 from 17 + random.Next(6),
                // a float between about -0.469 and 0.1975, and true. IceThrower passes false in
                // that last place.
                ordnanceList.OfType<Flame>().First(item => !item.alive).Reset(player, (float)player.angle + (float)(random.NextDouble() * 8.0 - 4.0), 31 + random.Next(2), damage[5], 17 + random.Next(6), (float)(-random.NextDouble() / 1.5 + 0.1975), true);
            }
            else
            {
                Flame newFlame = new Flame(player, (float)player.angle + (float)(random.NextDouble() * 8.0 - 4.0), 31 + random.Next(2), damage[5], 17 + random.Next(6), (float)(-random.NextDouble() / 1.5 + 0.1975), true);
                ordnanceList.Add(newFlame);
            }
            // random.Next(2) picks one of the first two flamethrower sounds at random.
            PlaySound(sndFlamethrower[random.Next(2)], player.bulletStart.X, 0.5f * weaponSoundCoeff, (float)random.NextDouble() / 2f);
            player.statTracker.shotsFired++;
        }
        void IceThrower(Player player)
        {
            player.refire[6] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            // IceThrower draws from the same Flame pool as Flamethrower, so a dead flame from
            // either weapon can be reset as the other kind; the final argument decides which.
            if (ordnanceList.OfType<Flame>().Any(item => !item.alive))
            {
                // Ice flames are slower than fire flames (23 or 24 rather than 31 or 32), use a
                // fixed 45 and 0 in place of the random values, and pass false.
                ordnanceList.OfType<Flame>().First(item => !item.alive).Reset(player, (float)player.angle + (float)(random.NextDouble() * 8.0f) - 4.0f, 23 + random.Next(2), damage[6], 45, 0, false);
            }
            else
            {
                Flame newFlame = new Flame(player, (float)player.angle + (float)(random.NextDouble() * 8.0f) - 4.0f, 23 + random.Next(2), damage[6], 45, 0, false);
                ordnanceList.Add(newFlame);
            }
            PlaySound(sndIceGun, player.bulletStart.X, 1f * weaponSoundCoeff, 0);
            player.statTracker.shotsFired++;
        }
        Laser ReflectLaser(Player player)
        {
            player.refire[7] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            Laser newLaser = new Laser(sprLaser, alphaGradient, player, damage[7]);
            ordnanceList.Add(newLaser);
            PlaySound(sndLaser, player.bulletStart.X, 0.4f * weaponSoundCoeff, 0.75f + (float)random.NextDouble() / 10f);
            player.statTracker.shotsFired++;
            // The new laser is returned as well as added to ordnanceList, so the caller can keep
            // working with the same Laser object.
            return newLaser;
        }
        void HomingRocket(Player player)
        {
            player.refire[8] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            Enemy enemy = null;
            Player playerT = null;
            // The starting distance of 999999 acts as the search limit. If no candidate is found,
            // enemy or playerT stays null and the rocket is built with a null target.
            float dist = 999999;
            if (!Engine.PvP)
            {
                for (int i = 0; i < EnemiesOnScreen.Count; i++)
                {
                    // Lemming, Thwomp and RTypeFormation enemies are never picked as targets. This
                    // includes lemmings launched by players, which LemmingLauncher adds to
                    // enemyList.
                    if (!(EnemiesOnScreen[i] is Lemming) && !(EnemiesOnScreen[i] is Thwomp) && !(EnemiesOnScreen[i] is RTypeFormation))
                    {
                        // The strict < keeps the first of two equally distant enemies in
                        // EnemiesOnScreen order.
                        if (Vector2.Distance(player.Center, EnemiesOnScreen[i].Center) < dist)
                        {
                            enemy = EnemiesOnScreen[i];
                            dist = Vector2.Distance(player.Center, EnemiesOnScreen[i].Center);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < players.Count; i++)
                {
                    // In PvP the rocket targets the nearest player other than the shooter. With
                    // only one player, playerT stays null.
                    if (player != players[i] && Vector2.Distance(player.Center, players[i].Center) < dist)
                    {
                        playerT = players[i];
                        dist = Vector2.Distance(player.Center, players[i].Center);
                    }
                }
            }
            rocket newRocket;
            // Only the PvP constructor receives the player's angle explicitly; the enemy-targeting
            // one gets the target enemy instead.
            if (!Engine.PvP)
                newRocket = new rocket(sprRocket, player, 15.0f, 0.5f, damage[8], 180, enemy);
            else
                newRocket = new rocket(sprRocket, player, 15.0f, 0.5f, (float)player.angle, damage[8], 180, playerT);
            ordnanceList.Add(newRocket);
            PlaySound(sndRocket, player.bulletStart.X, 0.9f * weaponSoundCoeff, (float)random.NextDouble() / 10f - 0.05f);
            player.statTracker.shotsFired++;
        }
        void Boomerang(Player player)
        {
            bool use = true;
            // Each player may have only one live boomerang. While it is out, the call does
            // nothing: the refire slot is not reset, no ammo is spent and no shot is counted.
            if (ordnanceList.OfType<boomerang>().Any(item => item.player == player && item.alive))
            {
                use = false;
            }
            if (use)
            {
                player.refire[9] = 0;
                if (player.weaponEquip != 17 && !godMode)
                    player.ammo--;
                // Unlike the other weapons, a boomerang throw plays no sound here.
                boomerang newBoomerang = new boomerang(sprBoomerang, player, damage[9]);
                ordnanceList.Add(newBoomerang);
                player.statTracker.shotsFired++;
            }
        }
        void LaserShield(Player player)
        {
            player.refire[10] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            // Dead shields are reset for the same player and reused; a new shield is created only
            // when none is free.
            if (ordnanceList.OfType<shield>().Any(item => !item.alive))
            {
                ordnanceList.OfType<shield>().First(item => !item.alive).Reset(player);
            }
            else
            {
                shield newShield = new shield(sprShield, player, damage[10]);
                ordnanceList.Add(newShield);
            }
            PlaySound(sndShield, player.bulletStart.X, 0.4f * weaponSoundCoeff, (float)random.NextDouble() / 10f);
            player.statTracker.shotsFired++;
        }
        void LemmingLauncher(Player player)
        {
            player.refire[11] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            // The lemming's starting motion comes from PolarToRect with the aim angle and 21. The
            // 1 and sprRedBullet arguments are passed through to the Lemming constructor.
            Lemming lem = new Lemming(sprLemming, player, PolarToRect((float)player.angle, 21.0f), 1, damage[11], sprRedBullet);
            lem.rightFacing = player.rightFacing;
            lem.launched = true;
            // The lemming goes into enemyList rather than ordnanceList, so it is updated with the
            // enemies; HomingRocket excludes Lemming so rockets do not chase it.
            enemyList.Add(lem);
            PlaySound(sndLemming, player.bulletStart.X, 0.6f * weaponSoundCoeff, (float)random.NextDouble() / 5f - 0.1f);
            player.statTracker.shotsFired++;
        }
        void StarLauncher(Player player)
        {
            player.refire[12] = 0;
            if (player.weaponEquip != 17 && !godMode)
                player.ammo--;
            // Stars use the same pool pattern as flames and shields: the first dead star in
            // ordnanceList is reset with a new spread in [-2, 2) and speed 31 or 32, otherwise a
            // new star is added.
            if (ordnanceList.OfType<star>().Any(item => !item.alive))
            {
                ordnanceList.OfType<star>().First(item => !item.alive).Reset(sprStar, player, (float)player.angle + (float)(random.NextDouble() * 4.0) - 2.0f, 31 + random.Next(2), damage[12]);
            }
            else
            {
                star newStar = new star(sprStar, player, (float)player.angle + (float)(random.NextDouble() * 4.0) - 2.0f, 31 + random.Next(2), damage[12]);
                ordnanceList.Add(newStar);
            }
            PlaySound(sndStarGun, player.bulletStart.X, 0.6f * weaponSoundCoeff, (float)random.NextDouble() / 10f);
            player.statTracker.shotsFired++;
        }
        #endregion
    }
}
