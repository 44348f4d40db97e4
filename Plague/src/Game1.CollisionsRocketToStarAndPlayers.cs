/*
 * Decides what happens when a rocket, shield or star overlaps walls, enemies, the level boss or
 * players, and produces the matching sound, particle and camera-shake effects; it also builds the
 * player characters. Each OrdnanceCollisions overload tests targets in a fixed order: solid walls
 * first, then enemies and the boss for player or neutral ordnance, then non-rocket bullets and
 * players for enemy or neutral rockets, then other players when PvP is on. The rocket and star
 * overloads return at the first hit they handle, while the shield overload keeps going and can hit
 * many targets in one call. LoadPlayers walks the four controller slots and calls CreatePlayer,
 * which picks a spawn point, sets up per-character animations and counters, and appends the player
 * to the shared players list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
        /// <summary>
        /// Function that handles all collisions between rockets and walls and enemies.
        /// </summary>
        /// <param name="a">Rocket that will get checked for collisions</param>
        public void OrdnanceCollisions(rocket a)
        {

            //Go through all walls.
            for (int i = 0; i < wallsOnScreen.Count; i++)
            {
                //Check if wall is solid and collides with rocket.
                if (!wallsOnScreen[i].shootThrough && wallsOnScreen[i].Intersects(a.rectArray))
                {
                    //Make rocket explode and sound + damage it.
                    a.Explosion(EnemiesOnScreen);
                    // The sound is placed at the rocket's horizontal centre, and its volume is 0.6
                    // scaled by weaponSoundCoeff; the same call is repeated in every rocket branch
                    // below.
                    this.PlaySound(sndRocketExplode, a.rectArray[0].Center.X, .6f * weaponSoundCoeff, 0);
                    // Only breakable walls take damage, but any solid wall still makes the rocket
                    // explode and ends the call.
                    if (wallsOnScreen[i].breakable)
                        wallsOnScreen[i].Damage(a.damage);

                    //Make an explosion that shakes the camera and sets everything on fire.
                    for (int j = 0; j < 25; j++)
                    {
                        // The loop runs 25 times with three emits each, so with the single emit
                        // after it one explosion makes 76 particles; random.Next(12) returns 0 to
                        // 11, so the sixth argument here ranges from 12 to 23 and the seventh from
                        // 4 to 6.
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3), .15f, .9f);
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3), .25f, .8f);
                        // The orange emit uses wider random ranges than the smoke: 18 +
                        // random.Next(18) gives 18 to 35 and 2 + random.Next(2) gives 2 or 3.
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2), .15f, 2);
                    }
                    // This single emit has no random parts, so it is the same for every explosion.
                    particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 0, 20, 0, .5f, 6);
                    // This explosion block is copied into each rocket hit branch, so changing the
                    // effect means editing every copy.
                    camera.ScreenShake(7);
                    // Returning here means a rocket that hits a wall is never also tested against
                    // enemies, the boss or players in the same call.
                    return;
                }
            }


            //Check collisions with enemies.
            //Separated between enemybullets and allybullets.
            if (a.origin == Ordnance.Origin.player || a.origin == Ordnance.Origin.neutral)
            {
                //Check enemy collisions
                for (int i = 0; i < EnemiesOnScreen.Count; i++)
                {
                    //If collision is detected.
                    if (EnemiesOnScreen[i].CheckOrdCollision(a))
                    {
                        //Make rocket explode and sound + damage it.
                        a.Explosion(EnemiesOnScreen);
                        // The owner can be null, so the hit counter is only bumped when a player
                        // fired the rocket.
                        if (a.player != null)
                            a.player.statTracker.shotsHit++;
                        // The hit enemy gets no direct Damage call on this path, unlike the star
                        // path; the whole enemy list is handed to a.Explosion instead.
                        this.PlaySound(sndRocketExplode, a.rectArray[0].Center.X, .6f * weaponSoundCoeff, 0);

                        // Because Explosion runs first, alive reflects the state after the blast:
                        // 4 gut particles if the enemy survived, 10 if it did not.
                        GutSpew(EnemiesOnScreen[i], ((EnemiesOnScreen[i].alive) ? 4 : 10));

                        //Make an explosion that shakes the camera and sets everything on fire.
                        for (int j = 0; j < 25; j++)
                        {
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3), .15f, .9f);
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3), .25f, .8f);
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2), .15f, 2);
                        }
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 0, 20, 0, .5f, 6);
                        camera.ScreenShake(7);
                        return;
                    }
                }

                // The boss is only tested when it exists, is active and is still alive, so a dead
                // or inactive boss lets rockets pass through.
                if (levelBoss != null && levelBoss.active && levelBoss.alive)
                {
                    // Weak points are tested before the general hit boxes, so a rocket that
                    // overlaps both counts as a weak-point hit and damages the boss.
                    for (int i = 0; i < levelBoss.weakPoints.Length; i++)
                    {
                        if (a.RectsColliding(levelBoss.weakPoints[i]))
                        {
                            // Damage is applied before the explosion, so the boss takes the
                            // rocket's hit even though the blast effects come after.
                            levelBoss.Damage(a);
                            a.Explosion(EnemiesOnScreen);
                            this.PlaySound(sndRocketExplode, a.rectArray[0].Center.X, .6f * weaponSoundCoeff, 0);

                            //Make an explosion that shakes the camera and sets everything on fire.
                            for (int j = 0; j < 25; j++)
                            {
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3), .15f, .9f);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3), .25f, .8f);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2), .15f, 2);
                            }
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 0, 20, 0, .5f, 6);
                            camera.ScreenShake(7);
                            return;
                        }
                    }

                    // A hit on a plain hit box explodes the rocket but makes no levelBoss.Damage
                    // call, so only weak points hurt the boss directly.
                    for (int i = 0; i < levelBoss.hitBoxes.Length; i++)
                    {
                        if (a.RectsColliding(levelBoss.hitBoxes[i]))
                        {
                            //Make rocket explode and sound + damage it.
                            a.Explosion(EnemiesOnScreen);
                            this.PlaySound(sndRocketExplode, a.rectArray[0].Center.X, .6f * weaponSoundCoeff, 0);

                            //Make an explosion that shakes the camera and sets everything on fire.
                            for (int j = 0; j < 25; j++)
                            {
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3), .15f, .9f);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3), .25f, .8f);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2), .15f, 2);
                            }
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 0, 20, 0, .5f, 6);
                            camera.ScreenShake(7);
                            return;
                        }
                    }
                }
            }

            //Check collisions with ally bullets and other rockets.
            //Separated between enemybullets and allybullets.
            if (a.origin == Ordnance.Origin.enemy || a.origin == Ordnance.Origin.neutral)
            {
                // Enemy and neutral rockets can be shot down by other ordnance before they are
                // tested against players.
                for (int i = 0; i < ordnanceList.Count; i++)
                {
                    // Rockets in the list are skipped, so only non-rocket ordnance can strike
                    // here, and the rocket never tests against itself.
                    if (!(ordnanceList[i] is rocket) && ordnanceList[i].RectsColliding(a.rectArray[0]))
                    {
                        // The rocket loses the bullet's damage value and the bullet is always
                        // removed, whether or not the rocket survives.
                        a.Damage(ordnanceList[i].damage);
                        ordnanceList[i].alive = false;

                        // The blast effects play only once the rocket's health is gone; this path
                        // calls neither Explosion nor ScreenShake.
                        if (!a.alive)
                        {
                            // This sound plays only when the rocket has been destroyed, so a
                            // bullet that fails to kill it makes no explosion noise.
                            this.PlaySound(sndRocketExplode, a.rectArray[0].Center.X, .6f * weaponSoundCoeff, 0);

                            //Make an explosion that sets everything on fire.
                            for (int j = 0; j < 25; j++)
                            {
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3), .15f, .9f);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3), .25f, .8f);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2), .15f, 2);
                            }
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 0, 20, 0, .5f, 6);
                        }

                        // Even a surviving rocket returns here, so at most one bullet is handled
                        // per call and the player check is skipped until the next call.
                        return;
                    }
                }

                //Check player collisions.
                for (int i = 0; i < players.Count; i++)
                {
                    //If collision is detected.
                    if (players[i].respawnTimer == 0 && a.RectsColliding(players[i].rect))
                    {
                        // Players whose respawnTimer is not zero are skipped above; this path
                        // passes the rocket's damage number, while the PvP path below passes the
                        // rocket itself.
                        players[i].Damage(a.damage);

                        //Make rocket explode and sound + damage it.
                        a.Explosion(EnemiesOnScreen);
                        // Unlike the enemy branch, no gut particles are made for a player hit by
                        // an enemy or neutral rocket here.
                        this.PlaySound(sndRocketExplode, a.rectArray[0].Center.X, .6f * weaponSoundCoeff, 0);

                        //Make an explosion that shakes the camera and sets everything on fire.
                        for (int j = 0; j < 25; j++)
                        {
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3), .15f, .9f);
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3), .25f, .8f);
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2), .15f, 2);
                        }
                        particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 0, 20, 0, .5f, 6);
                        camera.ScreenShake(7);
                        return;
                    }
                }
            }



            // The PvP check runs for rockets of any origin, and it only runs when none of the
            // earlier branches returned.
            if (LevelEngine.Engine.PvP)
            {
                for (int i = 0; i < this.players.Count; i++)
                {
                    // The firing player is skipped so a rocket cannot hit its own owner; a rocket
                    // with a null owner matches no player and can hit all of them.
                    if (a.player != this.players[i])
                    {
                        if (players[i].respawnTimer == 0 && a.RectsColliding(this.players[i].rect))
                        {
                            // This overload takes the whole rocket rather than a damage number.
                            this.players[i].Damage(a);
                            a.Explosion(EnemiesOnScreen);
                            this.PlaySound(sndRocketExplode, a.rectArray[0].Center.X, .6f * weaponSoundCoeff, 0);
                            // Gut amount follows the player's state after the damage: 4 while
                            // alive, 10 once dead.
                            GutSpew(this.players[i], ((this.players[i].alive) ? 4 : 10));


                            //Make an explosion that shakes the camera and sets everything on fire.
                            for (int j = 0; j < 25; j++)
                            {
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3), .15f, .9f);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3), .25f, .8f);
                                particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2), .15f, 2);
                            }
                            particleEmit(a.rectArray[0].Center.X, a.rectArray[0].Center.Y, sprSmokeGradient, Color.Orange, 0, 20, 0, .5f, 6);
                            camera.ScreenShake(7);
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Shield shouldn't explode on contact with wall.
        /// </summary>
        public void OrdnanceCollisions(shield a)
        {
            // Shields damage breakable walls they overlap but do not stop, so the enemy, boss and
            // PvP checks still run in the same call.
            for (int i = 0; i < this.wallsOnScreen.Count; i++)
            {
                // The shield tests its own rRect against each wall's rect, while rockets and stars
                // use the wall's Intersects on their rect arrays.
                if (!this.wallsOnScreen[i].shootThrough && a.rRect.Intersects(this.wallsOnScreen[i].rect))
                {
                    if (this.wallsOnScreen[i].breakable)
                        this.wallsOnScreen[i].Damage(a.damage);
                }
            }



            //Check collisions with enemies.
            //Separated between enemybullets and allybullets.
            if (a.origin == Ordnance.Origin.player || a.origin == Ordnance.Origin.neutral)
            {
                //Check enemy collisions
                for (int i = 0; i < this.EnemiesOnScreen.Count; i++)
                {
                    //If collision is detected.
                    if (this.EnemiesOnScreen[i].CheckOrdCollision(a))
                    {
                        // Every overlapping enemy is damaged in the same call and the shield is
                        // not used up, so one shield can hurt several enemies each frame.
                        this.EnemiesOnScreen[i].Damage(a);
                        // The hit counter rises once per enemy per call, so a shield held over an
                        // enemy across many frames counts many hits.
                        if (a.player != null)
                            a.player.statTracker.shotsHit++;
                        GutSpew(this.EnemiesOnScreen[i], ((this.EnemiesOnScreen[i].alive) ? 4 : 10));
                    }
                }

                // Only weak points are checked for shields; overlapping a plain boss hit box does
                // nothing.
                if (levelBoss != null && levelBoss.active && levelBoss.alive)
                {
                    for (int i = 0; i < levelBoss.weakPoints.Length; i++)
                    {
                        // Each overlapping weak point calls Damage, so a shield covering two weak
                        // points hits the boss twice in one call.
                        if (a.rRect.Intersects(levelBoss.weakPoints[i]))
                        {
                            // The shield is not removed after hitting the boss, so it keeps
                            // dealing damage on later calls while it overlaps.
                            levelBoss.Damage(a);
                        }
                    }
                }
            }


            if (LevelEngine.Engine.PvP)
            {
                for (int i = 0; i < this.players.Count; i++)
                {
                    if (a.player != this.players[i])
                    {
                        if (players[i].respawnTimer == 0 && a.rRect.Intersects(this.players[i].rect))
                        {
                            this.players[i].Damage(a);
                            // This branch tests HP > 0 rather than alive and gives 15 particles on
                            // a kill instead of 10.
                            GutSpew(this.players[i], ((this.players[i].HP > 0) ? 4 : 15));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Function that handles all collisions between stars and walls and enemies.
        /// </summary>
        /// <param name="a">Star that will get checked for collisions</param>
        public void OrdnanceCollisions(star a)
        {
            //Go through all walls.
            for (int i = 0; i < wallsOnScreen.Count; i++)
            {
                //Check if wall is solid and collides with star.
                if (!wallsOnScreen[i].shootThrough && wallsOnScreen[i].Intersects(a.rectArray))
                {
                    // As with rockets, only breakable walls take damage from a star.
                    if (wallsOnScreen[i].breakable)
                        wallsOnScreen[i].Damage(a.damage);
                    // The star sticks only if the wall is still alive after the hit, so a star
                    // that breaks a wall is not stuck but still stops all other checks for this
                    // call.
                    if (wallsOnScreen[i].alive)
                        a.stuck = true;

                    // A star touching any solid wall is never tested against enemies or players in
                    // the same call.
                    return;
                }
            }


            //Check collisions with enemies.
            //Separated between enemybullets and allybullets.
            if (a.origin == Ordnance.Origin.player || a.origin == Ordnance.Origin.neutral)
            {
                //Check enemy collisions
                for (int i = 0; i < EnemiesOnScreen.Count; i++)
                {
                    //If collision is detected.
                    if (EnemiesOnScreen[i].CheckOrdCollision(a))
                    {
                        // Stars damage the enemy directly and are then marked dead, so each star
                        // hits at most one enemy.
                        EnemiesOnScreen[i].Damage(a);
                        if (a.player != null)
                            a.player.statTracker.shotsHit++;
                        a.alive = false;
                        // Gut amount follows the enemy's state after Damage: 4 if it survived, 10
                        // if it did not.
                        GutSpew(EnemiesOnScreen[i], ((EnemiesOnScreen[i].alive) ? 4 : 10));

                        //Make a burst of star particles.
                        for (int j = 0; j < 10; j++)
                        {
                            // Ten passes of three emits give 30 star particles. The direction is
                            // the star's velocity angle in degrees, so a velocity of (1, 0) gives
                            // 0 and (0, 1) gives 90. The seventh argument shrinks with j: 9 -
                            // (int)(j / 1.5f) is 9 at j = 0, 7 at j = 4 and 3 at j = 9, plus 0 to
                            // 4 at random. The j * 15 argument rises from 0 to 135, and the later
                            // random term lies between -0.3 and 0.3.
                            particleEmit(a.center.X, a.center.Y, sprStar, Color.White, 16, 25 + random.Next(10), 9 - (int)(j / 1.5f) + random.Next(5), MathHelper.ToDegrees((float)Math.Atan2(a.velocity.Y, a.velocity.X)), j * 15, 1, .25f, .15f, true, .3f - (float)random.NextDouble() * .6f, false, false);
                            particleEmit(a.center.X, a.center.Y, sprStar, Color.White, 32, 25 + random.Next(10), 9 - (int)(j / 1.5f) + random.Next(5), MathHelper.ToDegrees((float)Math.Atan2(a.velocity.Y, a.velocity.X)), j * 15, 1, .25f, .15f, true, .3f - (float)random.NextDouble() * .6f, false, false);
                            // The third emit in each pass uses a random range of 0 to 2 instead of
                            // 0 to 4 and a larger .375f value than the other two.
                            particleEmit(a.center.X, a.center.Y, sprStar, Color.White, 32, 20 + random.Next(10), 9 - (int)(j / 1.5f) + random.Next(3), MathHelper.ToDegrees((float)Math.Atan2(a.velocity.Y, a.velocity.X)), j * 15, 1, .375f, .15f, true, .3f - (float)random.NextDouble() * .6f, false, false);
                        }

                        return;
                    }
                }

                if (levelBoss != null && levelBoss.active && levelBoss.alive)
                {
                    for (int i = 0; i < levelBoss.weakPoints.Length; i++)
                    {
                        // A weak-point hit damages the boss and uses up the star.
                        if (a.RectsColliding(levelBoss.weakPoints[i]))
                        {
                            levelBoss.Damage(a);
                            a.alive = false;

                            return;
                        }
                    }

                    for (int i = 0; i < levelBoss.hitBoxes.Length; i++)
                    {
                        // A plain hit box only removes the star without damaging the boss.
                        if (a.RectsColliding(levelBoss.hitBoxes[i]))
                        {
                            a.alive = false;
                            return;
                        }
                    }

                }
            }



            if (LevelEngine.Engine.PvP)
            {
                for (int i = 0; i < this.players.Count; i++)
                {
                    // The owner is skipped so a star cannot hit the player who threw it.
                    if (a.player != this.players[i])
                    {
                        if (players[i].respawnTimer == 0 && a.RectsColliding(this.players[i].rect))
                        {
                            this.players[i].Damage(a);
                            a.alive = false;
                            // A star hit on a player gives 4 particles while HP stays above zero
                            // and 10 once it does not.
                            GutSpew(this.players[i], ((this.players[i].HP > 0) ? 4 : 10));
                            return;
                        }
                    }
                }
            }

        }


        //Spews gut particles out of enemy.
        private void GutSpew(Enemy enemy, int amount)
        {
            // Thwomp enemies never spew particles, whatever their material.
            if (enemy is Thwomp)
                return;

            double angle = random.NextDouble() * 2 * Math.PI;
            // Particle sprites depend on the enemy's material; a material with no case below falls
            // through the switch and emits nothing.
            switch (enemy.material)
            {
                case Enemy.mat.mechanical:
                    for (int i = 0; i < amount; i++)
                    {
                        // A random sprite is picked from the array for each particle,
                        // random.Next(35, 60) gives 35 to 59, and the fifth argument is half the
                        // enemy width plus 10, so a 64-wide enemy gives 42.
                        particleEmit(enemy.Center.X, enemy.Center.Y, sprGutsMetallic[random.Next(sprGutsMetallic.Length)], Color.White, enemy.rect.Width / 2 + 10, random.Next(35, 60), random.Next(8), -90, 230, 3f, 1f, .35f, false, .15f, false, false);
                    }
                    break;

                case Enemy.mat.organic:
                    for (int i = 0; i < amount; i++)
                    {
                        // Identical to the mechanical case except that the sprite comes from the
                        // organic set.
                        particleEmit(enemy.Center.X, enemy.Center.Y, sprGutsOrganic[random.Next(sprGutsOrganic.Length)], Color.White, enemy.rect.Width / 2 + 10, random.Next(35, 60), random.Next(8), -90, 230, 3f, 1f, .35f, false, .15f, false, false);
                    }
                    break;

                case Enemy.mat.virus:
                    for (int i = 0; i < amount; i++)
                    {
                        // Identical to the other cases except that the sprite comes from the virus
                        // set.
                        particleEmit(enemy.Center.X, enemy.Center.Y, sprGutsVirus[random.Next(sprGutsVirus.Length)], Color.White, enemy.rect.Width / 2 + 10, random.Next(35, 60), random.Next(8), -90, 230, 3f, 1f, .35f, false, .15f, false, false);
                    }
                    break;
            }
        }

        //Spews gut particles out of player.
        private void GutSpew(Player player, int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                // Players always use organic sprites, and the fifth argument is half the player
                // width with no +10, so a 64-wide player gives 32.
                particleEmit(player.rect.Center.X, player.rect.Center.Y, sprGutsOrganic[random.Next(sprGutsOrganic.Length)], Color.White, player.rect.Width / 2, random.Next(35, 60), random.Next(8), -90, 230, 3f, 1f, .35f, false, .15f, false, false);
            }
        }


        //Spews gut particles out of destructible wall.
        private void GutSpewIce(Wall wall)
        {
            // An ice wall that survives its hit gives 6 pieces and one that was destroyed gives
            // 12; the wall's state does not change inside the loop.
            for (int i = 0; i < (wall.alive ? 6 : 12); i++)
            {
                particleEmit(wall.rect.Center.X, wall.rect.Center.Y, sprGutsIce[random.Next(sprGutsIce.Length)], Color.White, wall.rect.Width / 2, random.Next(35, 60), random.Next(8), -90, 230, 3f, 1f, .35f, false, .15f, false, false);
            }
        }





        //=============Player Loading Methods

        /// <summary>
        /// Loads the players that activated their controllers in the choosePlayers menu.
        /// </summary>
        private void LoadPlayers()
        {
            // Slots are walked in order 0 to 3, so the lowest active slot becomes players[0],
            // which CreatePlayer uses as the co-op spawn anchor for later players.
            for (int i = 0; i < 4; i++)
            {
                //Load player that has a controller activated.
                if (controllerActivated[i])
                {
                    // charSelected values 0 to 3 pick a character; any other value creates no
                    // player for that slot.
                    switch (charSelected[i])
                    {
                        case 0: CreatePlayer(i, Player.character.Beta); break;
                        case 1: CreatePlayer(i, Player.character.Glitch); break;
                        case 2: CreatePlayer(i, Player.character.Ram); break;
                        case 3: CreatePlayer(i, Player.character.Reboot); break;
                    }
                }
            }
        }

        /// <summary>
        /// Callers must pass a controller that currently has a player, because
        /// FindPlayerUsingController returns null when none matches.
        /// </summary>
        private void RemovePlayer(int gamePadIndex)
        {
            Player player = FindPlayerUsingController(gamePadIndex);
            // A carried wall is released first so it is not left marked as held once its carrier
            // is gone.
            if (player.pickedUpWall != null)
            {
                player.pickedUpWall.held = false;
            }

            this.players.Remove(player);
            // Lives are set to -1 and the slot is deactivated, so the slot stays empty until it is
            // activated again.
            this.playerLives[gamePadIndex] = -1;
            buttonHighlighted[gamePadIndex] = 0;
            controllerActivated[gamePadIndex] = false;
        }


        //Creates a player on a specific controller with a specific character.
        private void CreatePlayer(int controllerIndex, Player.character charName)
        {
            Player tempPlayer;
            float x, y;


            // In co-op the first player spawns at playerStart and each later one 64 pixels right
            // of players[0] at the same height, so the second and third players both spawn at
            // players[0].X + 64.
            if (!LevelEngine.Engine.PvP)
            {
                x = ((players.Count == 0) ? playerStart.X : players[0].position.X + 64);
                y = ((players.Count == 0) ? playerStart.Y : players[0].position.Y);
            }
            else
            {
                // In PvP the spawn comes from a vacant respawn point, chosen using how many
                // players already exist.
                RespawnPoint tempPoint = ChooseVacantRespawnPoint(respawnPoints, players.Count);
                x = tempPoint.position.X;
                y = tempPoint.position.Y;
            }



            // Each character sets its own frame data and frame rates, and these values must match
            // that character's sprite sheet.
            switch (charName)
            {
                
                case Player.character.Beta:         tempPlayer = new Player(sprPlayerBeta, x, y, charName);
                                                    tempPlayer.torsoAnim = new FrameAnimation(5, 128, 192, 1, 522);
                                                    tempPlayer.blockHeld = new FrameAnimation(1, 128, 64, 0, 645);
                                                    tempPlayer.legsRun = new FrameAnimation(12, 128, 127, 0, 1);
                                                    tempPlayer.legsRun.FramesPerSecond = 16;
                                                    tempPlayer.legsJump = new FrameAnimation(4, 128, 126, 0, 257);
                                                    tempPlayer.legsIdle = new FrameAnimation(2, 128, 127, 0, 513);
                                                    tempPlayer.meleeAnim[0] = new FrameAnimation(3, 128, 127, 0, 386);
                                                    tempPlayer.meleeAnim[1] = new FrameAnimation(2, 128, 127, 384, 386);
                                                    tempPlayer.meleeAnim[2] = new FrameAnimation(2, 128, 127, 640, 386);
                                                    // All three melee animations share one frame rate
                                                    // per character: 18 here, 15 for Glitch, 10 for Ram
                                                    // and 13 for Reboot.
                                                    for (int i = 0; i < 3; i++)
                                                        tempPlayer.meleeAnim[i].FramesPerSecond = 18;
                                                    
                                                    break;
                case Player.character.Glitch:       tempPlayer = new Player(sprPlayerGlitch, x, y, charName);
                                                    tempPlayer.torsoAnim = new FrameAnimation(5, 128, 192, 1, 518);
                                                    tempPlayer.blockHeld = new FrameAnimation(1, 128, 64, 0, 645);
                                                    tempPlayer.legsRun = new FrameAnimation(12, 128, 127, 0, 1);
                                                    tempPlayer.legsRun.FramesPerSecond = 24;
                                                    tempPlayer.legsJump = new FrameAnimation(7, 128, 127, 0, 129);
                                                    tempPlayer.legsIdle = new FrameAnimation(2, 128, 127, 0, 385);
                                                    tempPlayer.meleeAnim[0] = new FrameAnimation(4, 128, 127, 0, 257);
                                                    tempPlayer.meleeAnim[1] = new FrameAnimation(4, 128, 127, 0, 257);
                                                    tempPlayer.meleeAnim[2] = new FrameAnimation(6, 128, 127, 512, 257);
                                                    for (int i = 0; i < 3; i++)
                                                        tempPlayer.meleeAnim[i].FramesPerSecond = 15;
                    
                                                    break;
                case Player.character.Ram:          tempPlayer = new Player(sprPlayerRam, x, y, charName);
                                                    tempPlayer.torsoAnim = new FrameAnimation(5, 192, 192, 1, 513);
                                                    tempPlayer.blockHeld = new FrameAnimation(1, 192, 128, 0, 610);
                                                    tempPlayer.legsRun = new FrameAnimation(9, 192, 127, 0, 1);
                                                    tempPlayer.legsRun.FramesPerSecond = 11;
                                                    tempPlayer.legsJump = new FrameAnimation(5, 192, 127, 0, 129);
                                                    tempPlayer.legsIdle = new FrameAnimation(2, 192, 127, 1, 449);
                                                    tempPlayer.meleeAnim[0] = new FrameAnimation(4, 192, 158, 0, 290);
                                                    tempPlayer.meleeAnim[1] = new FrameAnimation(5, 192, 158, 768, 290);
                                                    tempPlayer.meleeAnim[2] = new FrameAnimation(2, 192, 158, 1728, 290);
                                                    for (int i = 0; i < 3; i++)
                                                        tempPlayer.meleeAnim[i].FramesPerSecond = 10;
                                                    break;
                case Player.character.Reboot:       tempPlayer = new Player(sprPlayerReboot, x, y, charName);
                                                    tempPlayer.torsoAnim = new FrameAnimation(5, 128, 192, 1, 518);
                                                    tempPlayer.blockHeld = new FrameAnimation(1, 128, 127, 0, 641);
                                                    tempPlayer.legsRun = new FrameAnimation(12, 128, 127, 0, 1);
                                                    tempPlayer.legsRun.FramesPerSecond = 24;
                                                    tempPlayer.legsJump = new FrameAnimation(7, 128, 127, 0, 129);
                                                    tempPlayer.legsIdle = new FrameAnimation(2, 128, 127, 0, 385);
                                                    tempPlayer.meleeAnim[0] = new FrameAnimation(5, 128, 127, 0, 257);
                                                    tempPlayer.meleeAnim[1] = new FrameAnimation(2, 128, 127, 640, 257);
                                                    tempPlayer.meleeAnim[2] = new FrameAnimation(5, 128, 127, 896, 257);
                                                    for (int i = 0; i < 3; i++)
                                                        tempPlayer.meleeAnim[i].FramesPerSecond = 13;
                                                    break;
                // An unknown character returns before any counters, lives or list entries change,
                // so no player is added.
                default: return;    
            }




            // Every character gets the same origin offset and the controller index that
            // FindPlayerUsingController searches by.
            tempPlayer.OriginOffset = new Vector2(32, 128);
            tempPlayer.controllerIndex = controllerIndex;

            //Start the animations at the right animations.
            tempPlayer.torsoAnim.FramesPerSecond = 0;
            // The torso is frozen at frame 2, since its frame rate was just set to 0.
            tempPlayer.torsoAnim.CurrentFrame = 2;
            // The frame's base position is saved before it is changed, so later code can work out
            // other rows from it.
            tempPlayer.torsoFrameY = tempPlayer.torsoAnim.CurrentRect.Y;
            tempPlayer.torsoFrameX = tempPlayer.torsoAnim.CurrentRect.X;
            // The current frame is shifted down one frame height per weaponEquip step, picking the
            // row for the equipped weapon; with a height of 192 and weaponEquip 2, Y becomes the
            // base plus 384. This uses weaponEquip as it stands here, before the potpourri
            // assignment below.
            tempPlayer.torsoAnim.frames[tempPlayer.torsoAnim.CurrentFrame].Y = (tempPlayer.torsoFrameY) + tempPlayer.torsoAnim.CurrentRect.Height * tempPlayer.weaponEquip;

            // Jump and idle legs are frozen and the legs start on idle.
            tempPlayer.legsJump.FramesPerSecond = 0;
            tempPlayer.legsIdle.FramesPerSecond = 0;
            tempPlayer.legsAnim = tempPlayer.legsIdle;

            // The count rises on every creation, including the first, so a player's first spawn
            // records one continue.
            continuesUsed[controllerIndex]++;
            // Points carry over from the per-controller store so that respawning keeps the score.
            tempPlayer.statTracker.points = playerPoints[controllerIndex];
            tempPlayer.statTracker.continuesUsed = continuesUsed[controllerIndex];

            //Set currently equipped weapon if potpourri is toggled.
            if (potpourri[controllerIndex])
                tempPlayer.weaponEquip = 17;

            players.Add(tempPlayer);
            // Lives reset to 3 on every creation, after the player is added.
            playerLives[controllerIndex] = 3;

            if (LevelEngine.Engine.PvP)
            {
                // In PvP each created character gets a kill count of zero, keyed by character.
                Engine.PvPCharsKills.Add(charName, 0);
            }


            // A player spawning on the right half of the level turns to face left, with angle
            // -180.
            if (tempPlayer.rect.Center.X > GetLevelWidthInPixels() / 2)
            {
                tempPlayer.rightFacing = false;
                tempPlayer.angle = -180;
            }
        }

        /// <summary>
        /// The search is linear and returns the first player on that controller, or null if none
        /// uses it.
        /// </summary>
        private Player FindPlayerUsingController(int controllerIndex)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].controllerIndex == controllerIndex)
                    return players[i];
            }

            return null;
        }
    }
}
