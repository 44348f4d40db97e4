/*
 * Resolves hits for three ordnance kinds (flame, laser and magic bullet) against the on-screen
 * walls, enemies, the level boss and players, and plays the matching particle, gore and sound
 * effects. Flame and magic bullet test their rectangles on each call, stop at the first thing
 * struck, clear alive and return. Laser instead works from hit lists that InstantCollide fills,
 * and applies damage to every listed target without stopping. The ordnance origin picks which side
 * can be hurt, and the PvP flag lets player ordnance hurt other players. New objects spawned by a
 * hit go into ordnanceList or enemyList.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plague
{
    public partial class Game1 : Game
    {
        #region Flame

        /// <summary>
        /// Handles all Flame collision
        /// </summary>
        /// <param name="f">Flame</param>
        public void OrdnanceCollisions(LevelEngine.Flame f)
        {
            // Walls are tested before any creature, and a wall hit returns at once, so a flame
            // stopped by a wall cannot also hit an enemy behind it on the same call.
            for (int j = 0; j < wallsOnScreen.Count; j++)//wall collision
            {
                // Frozen walls only block ordnance whose flame flag is set; ordnance with flame
                // false passes through frozen walls.
                if (f.flame || !wallsOnScreen[j].frozen)
                {
                    // Walls marked shootThrough never stop or take damage from the flame.
                    if (!wallsOnScreen[j].shootThrough && wallsOnScreen[j].Intersects(f.rectArray))
                    {
                        f.alive = false;
                        if (wallsOnScreen[j].breakable)
                        {
                            wallsOnScreen[j].Damage(f.damage);
                        }
                        // Dragon flames hitting a wall get no smoke burst, so the fire spawned by
                        // a dragon explosion does not flood the screen with smoke.
                        if (f.flame && !f.dragonFlame)
                        {
                            particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor1, 2, 30, 2, .4f, 1f, -.15f);
                            particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 30, 2, .3f, 1.1f, -.15f);
                            particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 30, 2, .125f, 5f, -.15f);
                        }
                        else if (f.dragonExplode)
                        {
                            // Moves the center back by one frame's velocity, to where it was
                            // before overlapping the wall, so the burst is spawned from that
                            // earlier point.
                            f.center -= f.velocity;
                            for (int k = 0; k < 20; k++)
                            {
                                // Each of the 20 flames gets a random angle from 0 to 359 and
                                // random.Next(3, 12), which yields 3 to 11. Marking them
                                // dragonFlame skips the smoke branch above when they hit a wall.
                                LevelEngine.Flame FirePath = new LevelEngine.Flame(f.center.X, f.center.Y, random.Next(360), random.Next(3, 12), 3, 180, 0.35f);
                                FirePath.dragonFlame = true;
                                ordnanceList.Add(FirePath);
                            }
                            // Three rounds of two layered bursts, then one large slow burst, make
                            // up the explosion effect.
                            for (int k = 0; k < 3; k++)
                            {
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor1, 6, 40, 3, .65f, .8f, .35f);
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 6, 35, 3, .5f, .85f, .35f);
                            }
                            particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 0, 65, 0, .5f, 5f, 0f);
                        }
                        return;
                    }
                }
            }
            // Player and neutral ordnance hurt enemies and the boss; enemy ordnance is handled in
            // the branch below.
            if (f.origin == LevelEngine.Ordnance.Origin.player || f.origin == LevelEngine.Ordnance.Origin.neutral)
            {
                for (int j = 0; j < EnemiesOnScreen.Count; j++)//enemy collision
                {
                    if (EnemiesOnScreen[j].CheckOrdCollision(f))
                    {
                        // Flame ordnance burns. Ordnance with flame false freezes instead, through
                        // HitByFreeze in the else branch.
                        if (f.flame)
                        {
                            EnemiesOnScreen[j].Damage(f);
                            // Ordnance with no owning player still deals damage but records no hit
                            // statistic.
                            if (f.player != null) { f.player.statTracker.shotsHit++; }
                            f.alive = false;
                            // Two gibs are spawned if the enemy survived the hit and eight if it
                            // died.
                            GutSpew(EnemiesOnScreen[j], EnemiesOnScreen[j].alive ? 2 : 8);
                            if (f.flame)
                            {
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor1, 2, 60, 2, .4f, 1f, -.15f);
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 60, 2, .3f, 1.1f, -.15f);
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 60, 2, .125f, 5f, -.15f);
                            }
                        }
                        else
                        {
                            EnemiesOnScreen[j].HitByFreeze();
                            f.alive = false;
                            f.player.statTracker.shotsHit++;
                            // The enemy only freezes once its freezeCoeff has dropped to zero or
                            // below. At that point the shooter is credited with the enemy's
                            // points.
                            if (EnemiesOnScreen[j].freezeCoeff <= 0)
                            {
                                EnemiesOnScreen[j].Freeze(wallList, spriteBatch); f.player.statTracker.points += EnemiesOnScreen[j].points;
                            }
                        }
                        return;
                    }
                }
                // The boss is only tested while it exists and is both active and alive.
                if (levelBoss != null && levelBoss.active && levelBoss.alive)
                {
                    // Weak points are tested before hit boxes, so a flame touching a weak point
                    // that overlaps a hit box still deals damage.
                    for (int j = 0; j < levelBoss.weakPoints.Length; j++)
                    {
                        if (f.RectsColliding(levelBoss.weakPoints[j]))
                        {
                            levelBoss.Damage(f);
                            f.alive = false;
                            if (f.flame)
                            {
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor1, 2, 60, 2, .4f, 1f, -.15f);
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 60, 2, .3f, 1.1f, -.15f);
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 60, 2, .125f, 5f, -.15f);
                            }
                            return;
                        }
                    }
                    // Hit boxes absorb the flame without damaging the boss; only weak points take
                    // damage.
                    for (int j = 0; j < levelBoss.hitBoxes.Length; j++)
                    {
                        if (f.RectsColliding(levelBoss.hitBoxes[j]))
                        {
                            f.alive = false;
                            if (f.flame)
                            {
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor1, 2, 60, 2, .4f, 1f, -.15f);
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 60, 2, .3f, 1.1f, -.15f);
                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 60, 2, .125f, 5f, -.15f);
                            }
                            return;
                        }
                    }
                }
            }
            else if (f.origin == LevelEngine.Ordnance.Origin.enemy)
            {
                // Players with a nonzero respawnTimer cannot be hit. Enemy flames damage players
                // by the raw damage value instead of by passing the ordnance object.
                for (int j = 0; j < players.Count; j++)//player collision
                {
                    if (players[j].respawnTimer == 0 && f.RectsColliding(players[j].rect))
                    {
                        players[j].Damage(f.damage);
                        f.alive = false;
                        // A dragonExplode flame that hits a player bursts into 20 dragon flames
                        // like a wall hit, but without the particle effects.
                        if (f.dragonExplode)
                        {
                            f.center -= f.velocity;
                            for (int k = 0; k < 20; k++)
                            {
                                LevelEngine.Flame FirePath = new LevelEngine.Flame(f.center.X, f.center.Y, random.Next(360), random.Next(3, 12), 3, 180, 0.35f);
                                FirePath.dragonFlame = true;
                                ordnanceList.Add(FirePath);
                            }
                        }
                        return;
                    }
                }
            }
            // This is reached only if no earlier branch returned. It runs for any origin, but only
            // flame ordnance (flame true) hurts players other than its owner.
            if (LevelEngine.Engine.PvP)
            {
                for (int j = 0; j < players.Count; j++)//PvP
                {
                    if (f.player != players[j])
                    {
                        if (f.flame)
                        {
                            if (players[j].respawnTimer == 0 && f.RectsColliding(players[j].rect))
                            {
                                players[j].Damage(f);
                                f.alive = false;
                                // Two gibs are spawned if the player still has HP and eight if the
                                // player has none.
                                GutSpew(players[j], players[j].HP > 0 ? 2 : 8);
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Laser

        /// <summary>
        /// Handles all Laser collision
        /// </summary>
        /// <param name="l">Laser</param>
        public void OrdnanceCollisions(LevelEngine.Laser l)
        {
            // The hit scan only runs while endPosition is still Vector2.Zero. Its return value
            // becomes the beam's horizontal scale, and the lists it fills (walls, enemies,
            // players, boss) drive everything below.
            if (l.endPosition == Vector2.Zero)
            {
                l.scale.X = l.InstantCollide(wallsOnScreen, EnemiesOnScreen, players, levelBoss);
            }
            // Unlike flame, the laser does not stop at the first wall. Every on-screen wall in its
            // hit list is damaged, and the effect is chosen from its state: frozen walls spill
            // ice, metal gives reddish smoke, and dirt gives sparks, a flash and a sound. Walls of
            // any other material only take damage.
            for (int j = 0; j < wallsOnScreen.Count; j++)//wall collision
            {
                if (!wallsOnScreen[j].shootThrough && l.walls.Contains(wallsOnScreen[j]))
                {
                    if (wallsOnScreen[j].breakable)
                    {
                        wallsOnScreen[j].Damage(l.damage);
                    }
                    if (wallsOnScreen[j].frozen)
                    {
                        GutSpewIce(wallsOnScreen[j]);
                    }
                    else if (wallsOnScreen[j].material == LevelEngine.Wall.mat.metal)
                    {
                        particleEmit(l.endPosition.X, l.endPosition.Y, sprSmokeGradient, Color.DarkSalmon, 6, 10, 2 + random.Next(2), .4f, .4f, 0f);
                        particleEmit(l.endPosition.X, l.endPosition.Y, sprSmokeGradient, Color.Firebrick, 6, 10, 2 + random.Next(2), .5f, .225f, 0f);
                    }
                    else if (wallsOnScreen[j].material == LevelEngine.Wall.mat.dirt)
                    {
                        for (int k = 0; k < 2; k++)
                        {
                            particleEmitSpark(l.endPosition.X, l.endPosition.Y, 6 + random.Next(12));
                        }
                        particleEmit(l.endPosition.X, l.endPosition.Y, alphaGradient, Color.White, 6, 3, 0, .1f, 2.5f, 0f);
                        // The pitch is -0.5 minus up to 0.25, so it ranges from -0.75 up to -0.5.
                        // The volume is 5% of weaponSoundCoeff.
                        PlaySound(sndLaserHit, l.endPosition.X, .05f * weaponSoundCoeff, -.5f - (float)random.NextDouble() / 4);
                    }
                }
            }
            // Every listed enemy on screen takes damage. Three gibs are spawned if it survives and
            // eight if it dies.
            if (l.origin == LevelEngine.Ordnance.Origin.player || l.origin == LevelEngine.Ordnance.Origin.neutral)
            {
                for (int j = 0; j < EnemiesOnScreen.Count; j++)//enemy collision
                {
                    if (l.enemies.Contains(EnemiesOnScreen[j]))
                    {
                        EnemiesOnScreen[j].Damage(l);
                        if (l.player != null) { l.player.statTracker.shotsHit++; }
                        GutSpew(EnemiesOnScreen[j], EnemiesOnScreen[j].alive ? 3 : 8);
                    }
                }
                if (levelBoss != null)//boss collision
                {
                    // When the scan recorded this boss, it takes damage. Sparks and sound only
                    // play where the beam's end point lies inside one of its hit boxes.
                    if (l.boss == levelBoss)
                    {
                        levelBoss.Damage(l);
                        for (int j = 0; j < levelBoss.hitBoxes.Length; j++)
                        {
                            // The end point is truncated to integers before the rectangle
                            // containment test.
                            if (levelBoss.hitBoxes[j].Contains((int)l.endPosition.X, (int)l.endPosition.Y))
                            {
                                for (int k = 0; k < 2; k++)
                                {
                                    particleEmitSpark(l.endPosition.X, l.endPosition.Y, 6 + random.Next(12));
                                }
                                particleEmit(l.endPosition.X, l.endPosition.Y, alphaGradient, Color.White, 6, 3, 0, .1f, 2.5f, 0f);
                                PlaySound(sndLaserHit, l.endPosition.X, .05f * weaponSoundCoeff, -.5f - (float)random.NextDouble() / 4);
                            }
                        }
                    }
                    else if (levelBoss.alive && levelBoss.active)
                    {
                        for (int j = 0; j < levelBoss.hitBoxes.Length; j++)
                        {
                            if (levelBoss.hitBoxes[j].Contains((int)l.endPosition.X, (int)l.endPosition.Y))
                            {
                                for (int k = 0; k < 2; k++)
                                {
                                    particleEmitSpark(l.endPosition.X, l.endPosition.Y, 6 + random.Next(12));
                                }
                                particleEmit(l.endPosition.X, l.endPosition.Y, alphaGradient, Color.White, 6, 3, 0, .1f, 2.5f, 0f);
                                PlaySound(sndLaserHit, l.endPosition.X, .05f * weaponSoundCoeff, -.5f - (float)random.NextDouble() / 4);
                            }
                        }
                    }
                }
            }
            // Neutral lasers fall into both this branch and the enemy branch above, so they hurt
            // enemies and players alike.
            if (l.origin == LevelEngine.Ordnance.Origin.enemy || l.origin == LevelEngine.Ordnance.Origin.neutral)
            {
                for (int j = 0; j < players.Count; j++)//player collision
                {
                    if (players[j].respawnTimer == 0 && l.players.Contains(players[j]))
                    {
                        players[j].Damage(l.damage);
                    }
                }
            }
            // In PvP only player-origin lasers hurt other players. The shooter is excluded, as are
            // players whose respawnTimer is nonzero.
            if (LevelEngine.Engine.PvP && l.origin == LevelEngine.Ordnance.Origin.player)
            {
                for (int j = 0; j < players.Count; j++)//PvP
                {
                    if (l.player != players[j] && players[j].respawnTimer == 0 && l.players.Contains(players[j]))
                    {
                        players[j].Damage(l);
                        GutSpew(players[j], players[j].HP > 0 ? 3 : 8);
                    }
                }
            }
        }
        #endregion

        #region Magic Bullet

        /// <summary>
        /// Handles all MagicBullet collision
        /// </summary>
        /// <param name="m">MagicBullet</param>
        public void OrdnanceCollisions(LevelEngine.MagicBullet m)
        {
            // Magic bullets have no frozen-wall exception: any wall that is not shootThrough stops
            // them.
            for (int j = 0; j < wallsOnScreen.Count; j++)//wall collision
            {
                if (!wallsOnScreen[j].shootThrough && wallsOnScreen[j].Intersects(m.rectArray))
                {
                    m.alive = false;
                    if (wallsOnScreen[j].breakable)
                    {
                        wallsOnScreen[j].Damage(m.damage);
                    }
                    return;
                }
            }
            // Player and neutral bullets hit the first colliding enemy, then return.
            if (m.origin == LevelEngine.Ordnance.Origin.player || m.origin == LevelEngine.Ordnance.Origin.neutral)
            {
                for (int j = 0; j < EnemiesOnScreen.Count; j++)//enemy collision
                {
                    if (EnemiesOnScreen[j].CheckOrdCollision(m))
                    {
                        EnemiesOnScreen[j].Damage(m);
                        if (m.player != null) { m.player.statTracker.shotsHit++; }
                        m.alive = false;
                        // An enemy killed by this bullet leaves a launched Lemming. It is owned by
                        // the shooter, inherits the dead enemy's velocity and uses damage[11].
                        if (!EnemiesOnScreen[j].alive)
                        {
                            LevelEngine.Lemming lem = new LevelEngine.Lemming(sprLemming, m.player, EnemiesOnScreen[j].velocity, 1, damage[11], sprRedBullet);
                            lem.position.X = EnemiesOnScreen[j].rect.Center.X;
                            // The Lemming's position is set 24 pixels up and left of the dead
                            // enemy's rectangle center.
                            lem.position.Y = EnemiesOnScreen[j].rect.Center.Y; lem.position -= Vector2.One * 24;
                            lem.launched = true;
                            lem.rectUpdate();
                            // Searches the other on-screen enemies for the one whose center is
                            // nearest the dead enemy's center. Enemies 99999 or more away are
                            // ignored.
                            float dist = 99999;
                            LevelEngine.Enemy close = null;
                            for (int k = 0; k < EnemiesOnScreen.Count; k++)
                            {
                                // This is a reference comparison, so only the dead enemy itself is
                                // skipped.
                                if (EnemiesOnScreen[k] != EnemiesOnScreen[j])
                                {
                                    if (dist > Vector2.Distance(EnemiesOnScreen[k].Center, EnemiesOnScreen[j].Center))
                                    {
                                        dist = Vector2.Distance(EnemiesOnScreen[k].Center, EnemiesOnScreen[j].Center);
                                        close = EnemiesOnScreen[k];
                                    }
                                }
                            }
                            // The Lemming faces right when the nearest enemy's center is at or
                            // right of its own. For example, a Lemming center X of 100 and a
                            // nearest enemy at 150 gives rightFacing true. With no other enemy, it
                            // copies the dead enemy's facing.
                            if (close != null) { lem.rightFacing = lem.Center.X > close.Center.X ? false : true; }
                            else { lem.rightFacing = EnemiesOnScreen[j].rightFacing; }
                            // The Lemming is added to enemyList, not to EnemiesOnScreen.
                            enemyList.Add(lem);
                        }
                        // A magic bullet spawns far more gibs than the other weapons: 14 if the
                        // enemy survives and 50 on a kill.
                        GutSpew(EnemiesOnScreen[j], EnemiesOnScreen[j].alive ? 14 : 50);
                        return;
                    }
                }
                // Weak points take damage and hit boxes only absorb the bullet, checked in that
                // order, the same as for flames.
                if (levelBoss != null && levelBoss.active && levelBoss.alive)//boss collision
                {
                    for (int j = 0; j < levelBoss.weakPoints.Length; j++)
                    {
                        if (m.RectsColliding(levelBoss.weakPoints[j]))
                        {
                            levelBoss.Damage(m);
                            m.alive = false;
                            return;
                        }
                    }
                    for (int j = 0; j < levelBoss.hitBoxes.Length; j++)
                    {
                        if (m.RectsColliding(levelBoss.hitBoxes[j]))
                        {
                            m.alive = false;
                            return;
                        }
                    }
                }
            }
            // A PvP bullet hits the first player other than its owner who is not respawning.
            if (LevelEngine.Engine.PvP)
            {
                for (int j = 0; j < players.Count; j++)//PvP
                {
                    if (m.player != players[j] && players[j].respawnTimer == 0 && m.RectsColliding(players[j].rect))
                    {
                        players[j].Damage(m);
                        m.alive = false;
                        // A killed player also leaves a launched Lemming owned by the shooter. It
                        // faces the way the player faced rather than searching for a target.
                        if (!players[j].alive)
                        {
                            LevelEngine.Lemming lem = new LevelEngine.Lemming(sprLemming, m.player, players[j].velocity, 1, damage[11], sprRedBullet);
                            lem.position.X = players[j].rect.Center.X;
                            lem.position.Y = players[j].rect.Center.Y; lem.position -= Vector2.One * 24;
                            lem.launched = true;
                            lem.rightFacing = players[j].rightFacing;
                            lem.rectUpdate();
                            enemyList.Add(lem);
                        }
                        // The gib count is 14 if the player still has HP and 50 otherwise.
                        GutSpew(players[j], players[j].HP > 0 ? 14 : 50);
                        return;
                    }
                }
            }
        }
        #endregion
    }
}
