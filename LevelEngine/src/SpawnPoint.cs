/*
 * A spawner that, once Activated, releases queued enemies at set frame counts and pauses while too
 * many of its own enemies are alive on screen. It also scales its portal sprite in and out. Add
 * gives each enemy a frame key in enemiesToSpawn. Update advances timer and spawns the enemy whose
 * key equals it, counting live spawned enemies inside the screen widened by 64. When timer has
 * passed every key and none of its enemies are alive on screen, allEnemiesDefeated is set, and the
 * sprite shrinks over 30 frames before Activated clears.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LevelEngine
{
    public class SpawnPoint
    {
        public Vector2 position;
        public bool allEnemiesDefeated;
        public bool Activated;

        private static Random random = new Random();
        /// <summary>
        /// Keys are the values of timer at which the mapped enemy is spawned.
        /// </summary>
        public Dictionary<int, Enemy> enemiesToSpawn = new Dictionary<int, Enemy>();
        private List<Enemy> enemiesCreated = new List<Enemy>();
        private int timer;
        private bool timerPaused;
        public int maxEnemies = 4;
        private int enemiesAlive;
        private Texture2D sprite;
        private Vector2 center;
        private Vector2 spriteSize;
        private float scaleCoeff;
        private int activeTimer;
        public bool soundPlayed;
        private FrameAnimation anim = new FrameAnimation(5, 128, 192, 0, 0);
        public bool spawned;
        public bool visible = true;

        public SpawnPoint(Vector2 position, Texture2D texture)
        {
            this.position = position;
            anim.FramesPerSecond = 60;
            spriteSize.X = 128;
            spriteSize.Y = 192;
            center.X = position.X;
            center.Y = position.Y;
            sprite = texture;
        }

        public void Add(Enemy enemy)
        {
            // The first enemy gets a random key in [0, HP). Each later key is the previous key
            // plus 100 plus twice the previous enemy's HP. For example, a previous key of 40 with
            // HP 50 gives 240.
            enemiesToSpawn.Add(enemiesToSpawn.Count == 0 ? (int)(enemy.HP * random.NextDouble()) :
                    (enemiesToSpawn.Keys.Last() + 100 + (int)enemiesToSpawn.Values.Last().HP * 2), enemy);
        }

        public void Update(List<Player> playerList, List<Enemy> enemyList, GameTime gameTime)
        {
            if (Activated)
            {
                activeTimer++;
                anim.Update(gameTime);
                enemiesAlive = 0;
                // Spawns at most one enemy per frame, placed at the spawn point or 64 to either
                // side, with playerSighted set.
                if (enemiesToSpawn.ContainsKey(timer) && !timerPaused)
                {
                    enemiesToSpawn[timer].position.X = (int)position.X + (random.Next(3) - 1) * 64;
                    enemiesToSpawn[timer].position.Y = (int)position.Y;
                    enemiesToSpawn[timer].rectUpdate();
                    enemiesToSpawn[timer].playerSighted = true;
                    enemyList.Add(enemiesToSpawn[timer]);
                    enemiesCreated.Add(enemiesToSpawn[timer]);
                    spawned = true;
                }

                // Engine.ScreenRect is shared, so it is widened by 64 on each side only for this
                // count and shrunk back right after. Enemies just off screen therefore still
                // count.
                Engine.ScreenRect.Inflate(64, 64);
                for (int i = 0; i < enemiesCreated.Count; i++)
                {
                    if (enemiesCreated[i].alive && enemiesCreated[i].rect.Intersects(Engine.ScreenRect))
                    {
                        enemiesAlive++;
                    }
                }
                // At maxEnemies (4 by default) live on-screen enemies, timer stops, which delays
                // every later spawn.
                timerPaused = enemiesAlive >= maxEnemies;
                Engine.ScreenRect.Inflate(-64, -64);

                if (!timerPaused)
                {
                    timer++;
                    // With none of its enemies alive and no spawn due, timer advances two per
                    // frame. The next frame still checks the skipped value first, so no key is
                    // passed over.
                    if (enemiesAlive == 0 && !enemiesToSpawn.ContainsKey(timer))
                    {
                        timer++;
                    }
                }

                if (!allEnemiesDefeated)
                {
                    scaleCoeff = MathHelper.SmoothStep(0, 1, activeTimer / 30f);
                    // enemiesToSpawn needs at least one entry here, since Max on an empty key set
                    // throws.
                    if (enemiesAlive == 0 && timer > enemiesToSpawn.Keys.Max())
                    {
                        allEnemiesDefeated = true;
                        // activeTimer restarts so that the shrink below runs over 30 frames from 1
                        // down to 0.
                        activeTimer = 0;
                    }
                }
                else
                {
                    // Activated clears on the frame after scaleCoeff reaches 0, since this check
                    // comes before the recompute.
                    if (scaleCoeff <= 0)
                    {
                        Activated = false;
                    }
                    scaleCoeff = MathHelper.SmoothStep(1, 0, activeTimer / 30f);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (visible)
            {
                // Draws around center shifted by 32 on each axis, at 1.5 times scaleCoeff. The
                // sprite is flipped when the point is at or left of the screen center.
                spriteBatch.Draw(sprite, center + Vector2.One * 32, new Rectangle?(anim.CurrentRect), Color.White, 0,
                        spriteSize / 2, 1.5f * scaleCoeff, center.X <= Engine.ScreenRect.Center.X ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0);
            }
        }

    }
}
