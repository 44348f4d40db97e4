/*
 * Pins the camera and its zoom range to a fixed area until that area's encounter is cleared. The
 * first update in which any player overlaps trigger locks it, saves the camera's zoom limits,
 * applies its own and activates its spawn points or boss. While locked, each update checks whether
 * the encounter is done; once cleared, the lock releases for good and restores the saved zoom.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LevelEngine
{
    public class ScreenLock
    {
        public Rectangle trigger;
        public Rectangle rect;
        public bool screenLocked, prevScreenLocked;
        public List<SpawnPoint> linkedSpawnPoints = new List<SpawnPoint>();
        public Boss linkedBoss;
        DialogScene introDialog;
        float minZoom, maxZoom;
        float prevMinZoom, prevMaxZoom;
        bool finished;

        public ScreenLock(Rectangle trigger, Rectangle bounds, List<SpawnPoint> spawnPoints, float minZoom, float maxZoom)
        {
            this.trigger = trigger;
            rect = bounds;
            linkedSpawnPoints.AddRange(spawnPoints);
            this.minZoom = minZoom;
            this.maxZoom = maxZoom;
        }

        public ScreenLock(Rectangle trigger, Rectangle bounds, Boss boss, DialogScene introDialog, float minZoom, float maxZoom)
        {
            this.trigger = trigger;
            rect = bounds;
            linkedBoss = boss;
            this.introDialog = introDialog;
            this.minZoom = minZoom;
            this.maxZoom = maxZoom;
        }

        public void Update(Camera camera, List<Player> players)
        {
            // prevScreenLocked keeps the state from before this update, so the two differ only on
            // the updates where the lock starts or ends.
            prevScreenLocked = screenLocked;

            // finished stops a cleared lock from triggering again when a player walks back in.
            if (!screenLocked && !finished)
            {
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].rect.Intersects(trigger))
                    {
                        screenLocked = true;
                        camera.screenLock = this;
                        prevMinZoom = camera.minZoom;
                        prevMaxZoom = camera.maxZoom;
                        camera.minZoom = minZoom;
                        camera.maxZoom = maxZoom;
                        for (int j = 0; j < linkedSpawnPoints.Count; j++)
                            linkedSpawnPoints[j].Activated = true;
                        if (linkedBoss != null)
                            linkedBoss.active = true;
                        break;
                    }
                }
            }

            if (!screenLocked)
                return;

            bool cleared;
            // A boss lock runs its intro dialog until the scene finishes and clears when the boss
            // dies; its linkedSpawnPoints list stays empty.
            if (linkedBoss != null)
            {
                if (!introDialog.sceneFinished)
                    introDialog.Update(players);
                cleared = !linkedBoss.alive;
            }
            else
            {
                // A spawn-point lock clears only when every linked point reports all enemies
                // defeated; with no linked points it clears on the same update that locked it.
                cleared = true;
                for (int j = 0; j < linkedSpawnPoints.Count; j++)
                    cleared = cleared && linkedSpawnPoints[j].allEnemiesDefeated;
            }

            if (cleared)
            {
                screenLocked = false;
                finished = true;
                // The saved zoom is restored only if the camera still points at this lock, so a
                // camera since claimed by another lock keeps that lock's settings.
                if (camera.screenLock == this)
                {
                    camera.screenLock = null;
                    camera.minZoom = prevMinZoom;
                    camera.maxZoom = prevMaxZoom;
                }
            }
        }
    }
}
