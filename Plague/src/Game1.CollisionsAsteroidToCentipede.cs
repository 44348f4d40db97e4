/*
 * Resolves collisions for each kind of in-flight projectile against on-screen walls, enemies, the
 * level boss and players, with one overload per ordnance type picked by the argument's static
 * type. Each overload checks in the same order: walls first, then enemies and boss weak points and
 * hit boxes (only for player or neutral origin), then opposing players in PvP. In most branches
 * the first contact ends the call with an early return, so the projectile resolves one hit per
 * call. The overloads share wallsOnScreen, EnemiesOnScreen, levelBoss, players, ordnanceList and
 * random, and they remove ordnance by clearing its alive flag.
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
using Microsoft.Xna.Framework.Storage;
using LevelEngine;

namespace Plague
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /*All ordnace is checked seperately*/
        public void OrdnanceCollisions(asteriodShot a)
        {
            // Walls come first, and the first solid wall (not shootThrough) that is touched ends
            // the whole check. An asteroid touching a wall and an enemy in the same frame
            // therefore resolves only the wall.
            for (int q = 0; q < wallsOnScreen.Count; q++)       // check block collisions
            {
                if (!wallsOnScreen[q].shootThrough && wallsOnScreen[q].Intersects(a.rectArray))
                {
                    // On walls any asteroid with size above 0 splits. The enemy, boss and player
                    // branches below split only when size is above 1, so a size-1 asteroid splits
                    // on a wall but is removed on an enemy.
                    if (a.size > 0)    // shouldn't happen, but just in case
                        a.Split(ordnanceList, camera);
                    else
                        a.alive = false;

                    // Pitch is 0.75 - size * 0.25 using size as read at this point; for example
                    // size 2 gives 0.25 and size 0 gives 0.75.
                    PlaySound(sndAsteroidCrumble, a.rectArray[0].Center.X, 0.6f, 0.75f - a.size * 0.25f);

                    // Only breakable walls take damage, and they take the asteroid's own damage
                    // value.
                    if (wallsOnScreen[q].breakable)
                        wallsOnScreen[q].Damage(a.damage);

                    // Four rounds of two puffs give eight smoke particles. The 16 * size and
                    // spread arguments scale with asteroid size, so a size-0 asteroid passes 0 for
                    // both.
                    for (int i = 0; i < 4; i++)
                    {
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.LightGray, 16 * a.size, 15, 2 + random.Next(2), 0.4f, 0.5f * a.size, 0, true);
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Gray, 16 * a.size, 15, 2 + random.Next(2), 0.5f, 0.35f * a.size, 0, true);
                    }

                    return;
                }
            }

            // Enemy-origin asteroids skip the enemy and boss checks entirely and can only reach
            // the PvP block.
            if (a.origin == Ordnance.Origin.player || a.origin == Ordnance.Origin.neutral)
            {
                // Only the first enemy whose CheckOrdCollision passes takes the hit; later enemies
                // in the list are not tested this frame.
                for (int q = 0; q < EnemiesOnScreen.Count; q++)       // check enemy collisions
                    if (EnemiesOnScreen[q].CheckOrdCollision(a))
                    {
                        // Damage runs before the asteroid is split or marked dead, so the enemy
                        // receives it as it was on contact.
                        EnemiesOnScreen[q].Damage(a);

                        // Asteroids with no owning player are not counted in any hit stats.
                        if (a.player != null)
                            a.player.statTracker.shotsHit++;

                        if (a.size > 1)
                            a.Split(ordnanceList, camera);
                        else
                            a.alive = false;

                        PlaySound(sndAsteroidCrumble, a.rectArray[0].Center.X, 0.6f, 0.75f - a.size * 0.25f);
                        // Gore amount depends on the outcome: 4 particles if the enemy survived
                        // the damage, 10 if it died.
                        GutSpew(EnemiesOnScreen[q], (EnemiesOnScreen[q].alive ? 4 : 10));

                        return;
                    }

                /*      BOSS & WEAKPOINT COLLISION      */
                if (levelBoss != null && levelBoss.active && levelBoss.alive)
                {
                    // Weak points are tested before hit boxes. A shot overlapping both counts as a
                    // weak-point hit and damages the boss.
                    for (int q = 0; q < levelBoss.weakPoints.Length; q++)       // check enemy collisions
                        if (a.RectsColliding(levelBoss.weakPoints[q]))
                        {
                            levelBoss.Damage(a);

                            if (a.size > 1)
                                a.Split(ordnanceList, camera);
                            else
                                a.alive = false;

                            PlaySound(sndAsteroidCrumble, a.rectArray[0].Center.X, 0.6f, 0.75f - a.size * 0.25f);

                            return;
                        }

                    // Plain hit boxes absorb or split the asteroid but never damage the boss.
                    for (int q = 0; q < levelBoss.hitBoxes.Length; q++)       // check self collisions
                        if (a.RectsColliding(levelBoss.hitBoxes[q]))
                        {
                            if (a.size > 1)
                                a.Split(ordnanceList, camera);
                            else
                                a.alive = false;

                            PlaySound(sndAsteroidCrumble, a.rectArray[0].Center.X, 0.6f, 0.75f - a.size * 0.25f);

                            return;
                        }
                }
            }

            /*      PLAYER COLLISION      (PvP)   */
            if (Engine.PvP)
                for (int q = 0; q < players.Count; q++)
                    if (a.player != players[q] && players[q].respawnTimer == 0 && a.RectsColliding(players[q].rect))
                    {
                        // A hit here requires PvP mode, a target other than the owner, and a
                        // respawn timer of exactly 0. Asteroids of any origin reach this check.
                        players[q].Damage(a);

                        if (a.size > 1)
                            a.Split(ordnanceList, camera);
                        else
                            a.alive = false;

                        PlaySound(sndAsteroidCrumble, a.rectArray[0].Center.X, 0.6f, 0.75f - a.size * 0.25f);
                        // The gore count is 10 once the target's HP has dropped to 0 or below,
                        // otherwise 4.
                        GutSpew(players[q], (players[q].HP > 0 ? 4 : 10));

                        return;
                    }
        }

        /// <summary>
        /// A black hole stops dead on its first wall contact while moving, then pulls in enemies
        /// and swallows every overlapping one, crediting its owner. It also wipes out overlapping
        /// ordnance other than black holes, lasers and shields. It never returns early, so all
        /// three stages run on every call.
        /// </summary>
        public void OrdnanceCollisions(BlackHole a)
        {
            /*      STILL BLOCK COLLISIONS      */
            if (a.velocity != Vector2.Zero)
                for (int q = 0; q < wallsOnScreen.Count; q++)       // check block collisions
                    if (!wallsOnScreen[q].shootThrough && wallsOnScreen[q].Intersects(a.rectArray))
                        a.velocity = Vector2.Zero;


            /*      VACCUM ENEMIES      */
            a.Vaccum( EnemiesOnScreen, ordnanceList );
            // After Vaccum, every overlapping enemy is swallowed. Unlike the other weapons, this
            // loop does not stop at the first hit.
            for (int q = 0; q < EnemiesOnScreen.Count; q++)
                if (EnemiesOnScreen[q].CheckOrdCollision(a))    // well, shit
                {
                    // Each swallowed enemy adds one entry to enemyMat, enemyAngle and angleDiff,
                    // and the three lists stay aligned by index. A coin flip picks the side: an
                    // enemy moving right with velocity (1,0) has heading 0°, so it stores either
                    // 50 with diff -100 or -50 with diff 100.
                    if (random.Next(2) == 0)
                    {
                        a.enemyMat.Add(EnemiesOnScreen[q].material);
                        a.enemyAngle.Add( MathHelper.ToDegrees((float)Math.Atan2(EnemiesOnScreen[q].velocity.Y, EnemiesOnScreen[q].velocity.X)) + 50 );
                        a.angleDiff.Add(-100);
                    }
                    else
                    {
                        a.enemyMat.Add(EnemiesOnScreen[q].material);
                        a.enemyAngle.Add(MathHelper.ToDegrees((float)Math.Atan2(EnemiesOnScreen[q].velocity.Y, EnemiesOnScreen[q].velocity.X)) - 50);
                        a.angleDiff.Add(100);
                    }

                    // The enemy is killed outright rather than through Damage, so its own damage
                    // handling is bypassed.
                    EnemiesOnScreen[q].alive = false;

                    // The owner's stats are written directly, so an owning player must be set
                    // whenever an enemy is swallowed.
                    a.player.statTracker.points += EnemiesOnScreen[q].points;
                    // The enemy's remaining HP is credited as damage. This must be read before HP
                    // is set to 0 two lines below.
                    a.player.statTracker.damageDealt += EnemiesOnScreen[q].HP;
                    a.player.statTracker.shotsHit++;
                    a.player.statTracker.enemiesKilled++;

                    EnemiesOnScreen[q].HP = 0;

                    // A Thwomp keeps a platform wall in wallList. Removing that wall and clearing
                    // the reference means no platform is left behind after it is swallowed.
                    if (EnemiesOnScreen[q] is Thwomp)
                    {
                        Thwomp platformCheck = EnemiesOnScreen[q] as Thwomp;

                        wallList.Remove(platformCheck.platform);  // weird but 'ighright
                        platformCheck.platform = null;
                    }
                }

            /*      KILL OTHER ORDINANCE      (except bombs, lasers, shields          */
            for ( int q = 0; q < ordnanceList.Count; q++ )
                if (ordnanceList[q] is BlackHole || ordnanceList[q] is Laser || ordnanceList[q] is shield) { }
                else 
                    if (ordnanceList[q].RectsColliding(a.rectArray[0]))
                    {
                        // Centipedes are ended through Kill rather than by clearing alive. Every
                        // other overlapping ordnance is simply flagged dead. Only the hole's first
                        // rectangle is tested.
                        if (ordnanceList[q] is centipede)
                        {
                            centipede killCheck = ordnanceList[q] as centipede;
                            killCheck.Kill();
                        }
                        else
                            ordnanceList[q].alive = false;
                    }
        }

        /// <summary>
        /// A boomerang does not stop on walls or enemies. It keeps flying, hits everything it
        /// overlaps, and can be caught again by its owner. Its hit flag limits the owner's shotsHit
        /// credit to one per boomerang.
        /// </summary>
        public void OrdnanceCollisions(boomerang a)
        {
            // This wall loop never returns, so every overlapping breakable wall is damaged on
            // every call in which the boomerang touches it.
            for (int q = 0; q < wallsOnScreen.Count; q++)       // check block collisions
            {
                if (!wallsOnScreen[q].shootThrough && wallsOnScreen[q].Intersects(a.rectArray))
                {
                    if (wallsOnScreen[q].breakable)
                        wallsOnScreen[q].Damage(a.damage);

                    // The visual effect depends on the wall: frozen walls shed ice, dirt walls
                    // give brown smoke, and metal walls give sparks, a flash and a ricochet sound.
                    if (wallsOnScreen[q].frozen)
                        GutSpewIce(wallsOnScreen[q]);
                    else if (wallsOnScreen[q].material == Wall.mat.dirt)
                    {
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.BurlyWood, 8, 15, 2 + random.Next(2), 0.4f, 0.6f, 0, true);
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Chocolate, 8, 15, 2 + random.Next(2), 0.5f, 0.45f, 0, true);
                    }
                    else if (wallsOnScreen[q].material == Wall.mat.metal)
                    {
                        for (int w = 0; w < 3; w++)
                            particleEmitSpark(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, 64 + random.Next(16));

                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, alphaGradient, Color.White, 0, 3, 0, 0.1f, 3f, 0, true);

                        // The ricochet sound plays only when updateTimer is even, so a boomerang
                        // scraping metal over several frames sounds at most every other frame.
                        if (updateTimer % 2 == 0)
                            PlaySound
                            (
                                sndMetalRicochet[0],
                                a.rectArray[0].Center.X, 
                                0.25f, 
                                0.85f + (float) (random.NextDouble() * 0.15f)
                            );
                    }
                }
            }

            if (a.origin == Ordnance.Origin.player || a.origin == Ordnance.Origin.neutral)
            {
                // Every overlapping enemy is damaged on this call, not just the first one.
                for (int q = 0; q < EnemiesOnScreen.Count; q++)       // check enemy collisions
                    if (EnemiesOnScreen[q].CheckOrdCollision(a))
                    {
                        // The hit flag is checked before it is set, so shotsHit rises at most once
                        // per boomerang, however many enemies or frames it strikes.
                        if (a.player != null && !a.hit)
                            a.player.statTracker.shotsHit++;

                        EnemiesOnScreen[q].Damage(a);
                        a.hit = true;
                        GutSpew(EnemiesOnScreen[q], (EnemiesOnScreen[q].alive ? 4 : 10));
                    }

                // Catching requires a timer above 10, the owner still holding the boomerang
                // weapon, and godMode off. A boomerang overlapping its owner in its first frames
                // is not caught. A catch refunds one ammo and ends the check, which skips the boss
                // and PvP tests.
                if (a.timer > 10 && a.player.weaponEquip == Engine.Weapon.Boomerang && !godMode && a.RectsColliding(a.player.rect))
                {
                    a.alive = false;
                    a.player.ammo++;
                    return;
                }

                /*      BOSS & WEAKPOINT COLLISION      */
                if (levelBoss != null && levelBoss.active && levelBoss.alive)
                {
                    // No hit-flag gate guards boss damage, so levelBoss.Damage is called on every
                    // call in which the boomerang overlaps a weak point.
                    for (int q = 0; q < levelBoss.weakPoints.Length; q++)       // check enemy collisions
                        if (a.RectsColliding(levelBoss.weakPoints[q]))
                        {
                            levelBoss.Damage(a);
                            a.hit = true;

                            return;
                        }

                    // Boss hit boxes only produce sparks. The boomerang is neither damaged nor
                    // stopped, and hit is not set.
                    for (int q = 0; q < levelBoss.hitBoxes.Length; q++)       // check self collisions
                        if (a.RectsColliding(levelBoss.hitBoxes[q]))
                        {
                            for (int w = 0; w < 3; w++)
                                particleEmitSpark(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, 64 + random.Next(16));

                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, alphaGradient, Color.White, 0, 3, 0, 0.1f, 3f, 0, true);

                            return;
                        }
                }
            }

            /*      PLAYER COLLISION      (PvP)   */
            if (Engine.PvP)
                for (int q = 0; q < players.Count; q++)
                    if (a.player != players[q] && players[q].respawnTimer == 0 && a.RectsColliding(players[q].rect))
                    {
                        // The PvP loop does not return, so each overlapping opponent is damaged on
                        // each call.
                        players[q].Damage(a);
                        a.hit = true;

                        GutSpew(players[q], (players[q].HP > 0 ? 4 : 10));
                    }
        }

        /// <summary>
        /// A bullet behaves in one of three ways, chosen by timer and explodeImpact. A plain bullet
        /// (timer equal to Int32.MinValue and no explodeImpact) dies on walls. Any other timer
        /// value without explodeImpact makes it bounce. With explodeImpact it bursts into shrapnel.
        /// Setting timer back to Int32.MinValue on death returns it to the plain-bullet state.
        /// </summary>
        public void OrdnanceCollisions(bullet a)
        {
            for (int q = 0; q < wallsOnScreen.Count; q++)       // check block collisions
            {
                if (!wallsOnScreen[q].shootThrough)
                {
                    // Int32.MinValue in timer is the marker for a plain, non-bouncing bullet.
                    if (a.timer == Int32.MinValue && !a.explodeImpact)     // bullet
                    {
                        if (wallsOnScreen[q].Intersects(a.rectArray))
                        {
                            a.alive = false;

                            if (wallsOnScreen[q].breakable)
                                wallsOnScreen[q].Damage(a.damage);

                            // Effects match the boomerang's, except that metal sparks and the
                            // ricochet sound also require createSparks.
                            if (wallsOnScreen[q].frozen)
                                GutSpewIce(wallsOnScreen[q]);
                            else if (wallsOnScreen[q].material == Wall.mat.dirt)
                            {
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.BurlyWood, 8, 15, 2 + random.Next(2), 0.4f, 0.6f, 0, true);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Chocolate, 8, 15, 2 + random.Next(2), 0.5f, 0.45f, 0, true);
                            }
                            else if (wallsOnScreen[q].material == Wall.mat.metal && a.createSparks)
                            {
                                for (int w = 0; w < 3; w++)
                                    particleEmitSpark(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, 64 + random.Next(16));

                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, alphaGradient, Color.White, 0, 3, 0, 0.1f, 3f, 0, true);

                                PlaySound
                                (
                                    sndMetalRicochet[random.Next(sndMetalRicochet.Length)],
                                    a.center.X, 
                                    0.35f * weaponSoundCoeff, 
                                    (float) random.NextDouble() / 20 + 0.95f
                                );
                            }

                            // explodeParticles adds a smoke and fire burst plus a bomb sound on
                            // top of the wall effect.
                            if (a.explodeParticles)
                            {
                                for (int w = 0; w < 10; w++)
                                {
                                    // The burst direction is the bullet's heading in degrees; for
                                    // example, velocity (0, 5) gives atan2 of π/2, which is 90°.
                                    particleEmit( a.center.X, a.center.Y, sprSmokeGradient, Color.White, 4, 12 + random.Next(12), 3 + random.Next(2), MathHelper.ToDegrees( (float) Math.Atan2( a.velocity.Y, a.velocity.X )) , w * 8, 0.15f, 0.9f, 0, true );
                                    particleEmit( a.center.X, a.center.Y, sprSmokeGradient, Color.Gray,  4, 12 + random.Next(12), 3 + random.Next(2), MathHelper.ToDegrees( (float) Math.Atan2( a.velocity.Y, a.velocity.X )), w * 8, 0.25f, 0.8f,  0, true );
                                    particleEmit( a.center.X, a.center.Y, sprSmokeGradient, Color.Orange,6, 18 + random.Next(18), 2 + random.Next(1), MathHelper.ToDegrees( (float) Math.Atan2( a.velocity.Y, a.velocity.X )), w * 8, 0.15f, 2f,   0, true );
                                }

                                particleEmit( a.center.X, a.center.Y, sprSmokeGradient, Color.Orange,0, 20, 0, 0.5f, 6f, 0, true );

                                PlaySound(sndBombExplode, a.center.X, 0.8f, 0.1f);
                            }

                            return;
                        }
                    }
                    else if (!a.explodeImpact)
                    {
                        // For a bouncing bullet, a copy of its rectangle is shifted by the
                        // vertical velocity to test where it will be after the next step.
                        Rectangle rectCheck = a.rectArray[0];

                        rectCheck.Y += (int)a.velocity.Y;

                        if (rectCheck.Intersects( wallsOnScreen[q].rect ) )   // just positional stuff
                        {
                            // The bullet is placed above the wall if its center is above the
                            // wall's center, otherwise below it. Only the vertical axis is tested
                            // and reflected.
                            if (a.center.Y < wallsOnScreen[q].rect.Center.Y)
                                a.center.Y = wallsOnScreen[q].position.Y - rectCheck.Height * 1;     // remember that the Engine method steps this object later
                            else
                                a.center.Y = wallsOnScreen[q].position.Y + wallsOnScreen[q].rect.Height + rectCheck.Height * 1;

                            // Horizontal speed keeps 90% and vertical speed reverses at 65%; for
                            // example, (10, 8) becomes (9, -5.2).
                            a.velocity.X *= 0.9f;
                            a.velocity.Y *= -0.65f;

                            // One step with the reflected velocity is applied here, on top of the
                            // later engine step.
                            a.center += a.velocity;

                            return;
                        }
                    }
                    else if (wallsOnScreen[q].Intersects(a.rectArray))           // explode on impact
                    {
                        // calculate random rotation of shrapnel
                        float angleSpread = (float)(random.NextDouble() * 22.5);

                        // Sixteen shrapnel bullets are spaced 22.5° apart to cover a full circle,
                        // rotated by a random offset of 0–22.5°. An offset of 10 gives 10, 32.5,
                        // and so on up to 347.5. Each one spawns one velocity step back from the
                        // bullet's center.
                        for (int w = 0; w < 16; w++)
                        {
                            bullet b = new bullet(sprRedBullet, 
                                a.center.X - a.velocity.X,
                                a.center.Y - a.velocity.Y,
                                w * 22.5f + angleSpread, 
                                24f,
                                3,
                                8,
                                0,
                                8
                            );

                            // Shrapnel is always enemy-origin, whatever fired the bullet, so it
                            // skips the enemy checks and can hit players.
                            b.origin = Ordnance.Origin.enemy;

                            ordnanceList.Add(b);
                        }

                        a.alive = false;
                        // Resetting timer and explodeImpact leaves the dead bullet in the
                        // plain-bullet state, so this burst cannot fire again.
                        a.timer = Int32.MinValue;
                        a.explodeImpact = false;
                        PlaySound(sndRocketExplode, a.rectArray[0].Center.X, 0.6f, 0);
                        return;
                    }
                }
            }

            if (a.origin == Ordnance.Origin.player || a.origin == Ordnance.Origin.neutral)
            {
                // Only the first overlapping enemy is hit, and the bullet ends there.
                for (int q = 0; q < EnemiesOnScreen.Count; q++)       // check enemy collisions
                    if (EnemiesOnScreen[q].CheckOrdCollision(a))
                    {
                        EnemiesOnScreen[q].Damage(a);

                        if (a.player != null)
                            a.player.statTracker.shotsHit++;

                        a.alive = false;
                        // Every death path sets timer to Int32.MinValue alongside alive = false.
                        a.timer = Int32.MinValue;
                        GutSpew(EnemiesOnScreen[q], (EnemiesOnScreen[q].alive ? 4 : 10));

                        return;
                    }

                /*      BOSS & WEAKPOINT COLLISION      */
                if (levelBoss != null && levelBoss.active && levelBoss.alive)
                {
                    for (int q = 0; q < levelBoss.weakPoints.Length; q++)       // check enemy collisions
                        if (a.RectsColliding(levelBoss.weakPoints[q]))
                        {
                            levelBoss.Damage(a);
                            a.alive = false;
                            a.timer = Int32.MinValue;

                            return;
                        }

                    // Boss hit boxes deflect the bullet with sparks and a ricochet sound but do no
                    // damage.
                    for (int q = 0; q < levelBoss.hitBoxes.Length; q++)       // check self collisions
                        if (a.RectsColliding(levelBoss.hitBoxes[q]))
                        {
                            for (int w = 0; w < 3; w++)
                                particleEmitSpark(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, 64 + random.Next(16));

                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, alphaGradient, Color.White, 0, 3, 0, 0.1f, 3f, 0, true);

                            a.alive = false;
                            a.timer = Int32.MinValue;

                            PlaySound
                            (
                                sndMetalRicochet[random.Next(sndMetalRicochet.Length)],
                                a.center.X, 
                                0.35f * weaponSoundCoeff, 
                                (float) random.NextDouble() / 20 + 0.95f
                            );

                            return;
                        }
                }
            }

            /*      PLAYER COLLISION      */
            if (a.origin == Ordnance.Origin.enemy || a.origin == Ordnance.Origin.neutral)
            {
                // Enemy and neutral bullets hit a player only if the player is alive and has a
                // respawn timer of 0. The first such player ends the check.
                for (int q = 0; q < players.Count; q++)       // check player collisions
                    if (players[q].alive && players[q].respawnTimer == 0 && a.RectsColliding(players[q].rect))
                    {
                        // explode upon impact -- with that little black hole part of the player
                        if (a.explodeImpact)
                        {
                            // This is the same 16-bullet shrapnel burst as on a wall impact.
                            // Afterwards the bullet still damages the player it struck.
                            float angleSpread = (float)(random.NextDouble() * 22.5);

                            for (int w = 0; w < 16; w++)
                            {
                                bullet b = new bullet(sprRedBullet, 
                                    a.center.X - a.velocity.X,
                                    a.center.Y - a.velocity.Y,
                                    w * 22.5f + angleSpread, 
                                    24f,
                                    3,
                                    8,
                                    0,
                                    8
                                );

                                b.origin = Ordnance.Origin.enemy;

                                ordnanceList.Add(b);
                            }

                            PlaySound(sndRocketExplode, a.rectArray[0].Center.X, 0.6f, 0);
                        }

                        // explodeImpact is not reset on this path, unlike after a wall burst.
                        players[q].Damage(a);
                        a.alive = false;
                        a.timer = Int32.MinValue;

                        if (a.explodeParticles)
                        {
                            for (int w = 0; w < 10; w++)
                            {
                                particleEmit( a.center.X, a.center.Y, sprSmokeGradient, Color.White, 4, 12 + random.Next(12), 3 + random.Next(2), MathHelper.ToDegrees( (float) Math.Atan2( a.velocity.Y, a.velocity.X )) , w * 8, 0.15f, 0.9f, 0, true );
                                particleEmit( a.center.X, a.center.Y, sprSmokeGradient, Color.Gray,  4, 12 + random.Next(12), 3 + random.Next(2), MathHelper.ToDegrees( (float) Math.Atan2( a.velocity.Y, a.velocity.X )), w * 8, 0.25f, 0.8f,  0, true );
                                particleEmit( a.center.X, a.center.Y, sprSmokeGradient, Color.Orange,6, 18 + random.Next(18), 2 + random.Next(1), MathHelper.ToDegrees( (float) Math.Atan2( a.velocity.Y, a.velocity.X )), w * 8, 0.15f, 2f,   0, true );
                            }

                            particleEmit( a.center.X, a.center.Y, sprSmokeGradient, Color.Orange,0, 20, 0, 0.5f, 6f, 0, true );
                        }

                        return;
                    }
            }

            /*      PLAYER COLLISION      (PvP)   */
            if (Engine.PvP)
                for (int q = 0; q < players.Count; q++)
                    if (players[q].alive && a.player != players[q] && players[q].respawnTimer == 0 && a.RectsColliding(players[q].rect))
                    {
                        // The PvP check skips the bullet's owner. A neutral bullet that already
                        // hit in the block above has returned before reaching here.
                        players[q].Damage(a);
                        a.alive = false;
                        a.timer = Int32.MinValue;

                        GutSpew(players[q], (players[q].HP > 0 ? 4 : 10));

                        return;
                    }
        }

        /// <summary>
        /// A centipede is never removed directly here. Every contact that ends the check calls Kill
        /// on the owning player's controlled centipede instead. Walls stop it and take its damage,
        /// enemies and boss weak points take damage, and boss hit boxes only end it.
        /// </summary>
        public void OrdnanceCollisions(centipede a)
        {
            for (int q = 0; q < wallsOnScreen.Count; q++)       // check block collisions
            {
                if (!wallsOnScreen[q].shootThrough && wallsOnScreen[q].Intersects(a.rectArray))
                {
                    // The owner is read without a guard here, so a wall contact requires a.player
                    // to be set.
                    if ( a.player.centipedeControlled != null )
                        a.player.centipedeControlled.Kill();

                    // Only breakable walls take the centipede's damage value.
                    if (wallsOnScreen[q].breakable)
                        wallsOnScreen[q].Damage( a.damage );

                    return;
                }
            }

            if (a.origin == Ordnance.Origin.player || a.origin == Ordnance.Origin.neutral)
            {
                // Only the first overlapping enemy is damaged before the check returns.
                for (int q = 0; q < EnemiesOnScreen.Count; q++)       // check enemy collisions
                    if (EnemiesOnScreen[q].CheckOrdCollision(a))
                    {
                        EnemiesOnScreen[q].Damage( a );

                        // Hit stats and the Kill call both depend on an owner being present on
                        // this path.
                        if (a.player != null)
                        {
                            a.player.statTracker.shotsHit++;

                            if (a.player.centipedeControlled != null)
                                a.player.centipedeControlled.Kill();
                        }

                        GutSpew(EnemiesOnScreen[q], (EnemiesOnScreen[q].alive ? 4 : 10));

                        return;
                    }

                /*      BOSS & WEAKPOINT COLLISION      */
                if (levelBoss != null && levelBoss.active && levelBoss.alive)
                {
                    for (int q = 0; q < levelBoss.weakPoints.Length; q++)       // check enemy collisions
                        if (a.RectsColliding(levelBoss.weakPoints[q]))
                        {
                            // The weak-point hit damages the boss before the owner's centipede is
                            // killed.
                            levelBoss.Damage( a );

                            if (a.player.centipedeControlled != null)
                                a.player.centipedeControlled.Kill();

                            return;
                        }

                    // Boss hit boxes end the centipede without damaging the boss.
                    for (int q = 0; q < levelBoss.hitBoxes.Length; q++)       // check boss collisions
                        if (a.RectsColliding(levelBoss.hitBoxes[q]))
                        {
                            if (a.player.centipedeControlled != null)
                                a.player.centipedeControlled.Kill();

                            return;
                        }
                }
            }

            /*      PLAYER COLLISION      (PvP)   */
            if (Engine.PvP)
                for (int q = 0; q < players.Count; q++)
                    if (a.player != players[q] && players[q].respawnTimer == 0 && a.RectsColliding(players[q].rect))
                    {
                        // A PvP hit damages the opponent first, then kills the owner's controlled
                        // centipede, then adds gore.
                        players[q].Damage(a);

                        if (a.player.centipedeControlled != null)
                            a.player.centipedeControlled.Kill();

                        GutSpew(players[q], (players[q].HP > 0 ? 4 : 10));

                        return;
                    }
        }
    }
}
