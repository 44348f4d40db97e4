/*
 * A pad that counts down while neither its weapon nor its health pickup is alive, then spawns one
 * at random: health for ID 16, otherwise a weapon pickup with that ID's texture and
 * Engine.maxAmmo. The new object goes into the caller's pickup or wall list, and the pad keeps a
 * reference to it so it can tell when it is gone. Update also advances a bob angle whose sine
 * gives weaponBobVel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class WeaponSpawn
    {
        public Vector2 position;
        public WeaponPickup weapon;
        public HealthPickup health;
        public float weaponBobVel;

        private Texture2D padTexture, healthTexture;
        private Texture2D[] weaponTextures;
        private int timer;
        private float bobAngle;

        private static Random random = new Random();
        // weighted as the scrolling level's drops; 16 is health
        private static int[] spawnIDs = { 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 5, 5, 5, 7, 7, 8, 8, 8, 10, 10, 11, 11, 11, 12, 12, 12, 13, 13, 14, 14, 15, 15, 15, 16, 16, 16 };

        public WeaponSpawn(Texture2D padTexture, Texture2D[] weaponTextures, Texture2D healthTexture, float cellX, float cellY)
        {
            this.padTexture = padTexture;
            this.weaponTextures = weaponTextures;
            this.healthTexture = healthTexture;
            // Cell coordinates become the pixel centre of a 64-pixel cell, so cell (3, 5) gives
            // (224, 352).
            position = new Vector2(cellX * 64 + 32, cellY * 64 + 32);
        }

        public void Update(List<WeaponPickup> pickups, List<Wall> walls)
        {
            if ((weapon == null || !weapon.alive) && (health == null || !health.alive))
            {
                timer--;
                // timer starts at 0, so the first Update with nothing alive spawns at once. Later
                // spawns wait 900 updates after the item is gone.
                if (timer <= 0)
                {
                    timer = 900;
                    // Every entry is equally likely, so repeats act as weights; health, ID 16,
                    // comes up 3 times in 37.
                    int ID = spawnIDs[random.Next(spawnIDs.Length)];
                    if (ID == 16)
                    {
                        health = new HealthPickup(healthTexture, new Vector2(position.X - healthTexture.Width / 2, position.Y - 64), false);
                        walls.Add(health);
                    }
                    else
                    {
                        weapon = new WeaponPickup(weaponTextures[ID], (int)position.X - 32, (int)position.Y - 96, ID, Engine.maxAmmo[ID]);
                        weapon.found = false;
                        pickups.Add(weapon);
                    }
                }
            }
            bobAngle += 0.05f;
            // weaponBobVel swings between -0.5 and 0.5, with a period of about 126 updates.
            weaponBobVel = (float)Math.Sin(bobAngle) * 0.5f;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(padTexture, position, null, Color.White, 0, new Vector2(padTexture.Width / 2f, padTexture.Height - 32), 1, SpriteEffects.None, 0);
        }
    }
}
