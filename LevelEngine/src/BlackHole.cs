/*
 * A projectile fired along the player's aim that slows to a stop while growing, then for the rest
 * of its life pulls nearby enemies and loose ordnance toward its center. Update only handles
 * flight, growth and expiry. The pulling happens in Vaccum, which Update does not call. Objects
 * caught by Vaccum are remembered so that Update can release them all when lifeLeft runs out.
 * Reset restores the constructor's state and also revives the hole and empties its capture lists,
 * so one instance can be fired again.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class BlackHole : Ordnance
    {
        // Animation
        private FrameAnimation anim = new FrameAnimation(5, 128, 192, 0, 0);

        // Close enemy list
        private List<Enemy> enemiesWithinRange = new List<Enemy>();
        /// <summary>
        /// These lists hold everything this hole has ever caught. A listed object keeps being
        /// pulled even after it moves beyond vaccuumRange, and every listed object gets vaccuumed
        /// cleared when the hole expires.
        /// </summary>
        private List<Ordnance> ordnanceWithinRange = new List<Ordnance>();

        // Enemy mat history
        public List<Enemy.mat> enemyMat = new List<Enemy.mat>();
        public List<float> enemyAngle = new List<float>();
        public List<float> angleDiff = new List<float>();

        // Other
        private float scale = 1;
        private int radius;
        private float initSpeed;
        private float speed;
        /// <summary>
        /// lifeLeft drops by one each Update, so a hole lives 300 updates. vaccuumRange is measured
        /// in the same units as center.
        /// </summary>
        public int lifeLeft = 300;
        public int vaccuumRange = 800;

        // Constructors
        public BlackHole(Texture2D sprite, Player player)
        {
            this.player = player;
            this.sprite = sprite;
            // Velocity starts with a magnitude of speed (16) along the player's angle. Update
            // relies on that magnitude when it rescales the velocity.
            initSpeed = speed = 16;
            velocity.X = Cos(player.angle, initSpeed);
            velocity.Y = Sin(player.angle, initSpeed);
            spriteSize.X = 128;
            spriteSize.Y = 192;
            damage = 5;
            center = player.bulletStart;
            radius = 16;

            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)(center.X), (int)(center.Y), radius, radius);

            anim.FramesPerSecond = 60;
        }
        /// <summary>
        /// Turns a spent hole back into a fresh shot. Clearing the capture lists stops targets from
        /// the previous life from being pulled. damage keeps whatever value it already has.
        /// </summary>
        public void Reset(Texture2D sprite, Player player)
        {
            this.player = player;
            this.sprite = sprite;
            initSpeed = speed = 16;
            velocity.X = Cos(player.angle, initSpeed);
            velocity.Y = Sin(player.angle, initSpeed);
            spriteSize.X = 128;
            spriteSize.Y = 192;
            center = player.bulletStart;
            radius = 16;

            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)(center.X), (int)(center.Y), radius, radius);

            alive = true;
            lifeLeft = 300;
            scale = 1;
            enemiesWithinRange.Clear();
            ordnanceWithinRange.Clear();
        }

        // Update
        public override void Update(List<Ordnance> ordnanceList, GameTime gameTime)
        {
            lifeLeft--;
            // On expiry the hole is marked dead and frees everything it captured. Captured
            // ordnance also gets gravity.Y set to .5.
            if(lifeLeft <= 0)
            {
                alive = false;
                for (int i = 0; i < enemiesWithinRange.Count; i++)
                    enemiesWithinRange[i].vaccuumed = false;
                for (int i = 0; i < ordnanceWithinRange.Count; i++)
                {
                    ordnanceWithinRange[i].vaccuumed = false;
                    ordnanceWithinRange[i].gravity.Y = .5f;
                }
            }
            // Dividing by speed turns velocity into a unit direction, and multiplying by the
            // lowered speed then slows it by 0.25 per update. From 16 it takes 64 updates to reach
            // exactly 0, after which this block stops running, so there is never a division by
            // zero. Over those updates scale grows by 0.05 each, from 1 to 4.2.
            if (speed > 0)
            {
                velocity /= speed;
                speed -= 0.25f;
                velocity *= speed;
                scale += 0.05f;
            }
            center += velocity;

            // The hit box grows with scale: 16 * 4.2 gives about 67 at full size.
            rectArray[0].Height = (int)(radius * scale);
            rectArray[0].Width = (int)(radius * scale);

            UpdateRects();

            anim.Update(gameTime);
        }

        // Draw
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawn about the sprite's center at a third of scale, so from about 0.33 up to 1.4.
            spriteBatch.Draw(sprite, center, anim.CurrentRect, color, 0, spriteSize / 2, scale / 3, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Each call adds a pull of 1.5 to the velocity of every object it affects, aimed from the
        /// object toward the hole. Atan2 of (hole minus object) gives radians, which are converted
        /// to degrees before Cos and Sin. Enemies must be vaccuumable, and other black holes,
        /// lasers and shields are never pulled.
        /// </summary>
        public void Vaccum(List<Enemy> enemyList, List<Ordnance> ordnanceList)
        {
            float angle;
            for(int i = 0; i < enemyList.Count; i++)
                if (enemyList[i].vaccuumable)
                {
                    // The Contains test comes first so a captured enemy stays pulled after leaving
                    // range. An enemy that has never been caught keeps its vaccuumed flag
                    // unchanged.
                    if (enemiesWithinRange.Contains(enemyList[i]) || Vector2.Distance(center, enemyList[i].Center) < vaccuumRange)
                    {
                        if (!enemiesWithinRange.Contains(enemyList[i]))
                            enemiesWithinRange.Add(enemyList[i]);
                        angle = (float)Math.Atan2(center.Y - enemyList[i].Center.Y, center.X - enemyList[i].Center.X) * 180 / (float)Math.PI;
                        enemyList[i].velocity.X += Cos(angle, 1.5f);
                        enemyList[i].velocity.Y += Sin(angle, 1.5f);
                        enemyList[i].vaccuumed = true;
                    }
                }

            for(int i = 0; i < ordnanceList.Count; i++)
                if(!(ordnanceList[i] is BlackHole || ordnanceList[i] is Laser || ordnanceList[i] is shield))
                {
                    // Ordnance that is out of range and not yet captured, and the excluded types,
                    // have vaccuumed cleared on every call.
                    if (ordnanceWithinRange.Contains(ordnanceList[i]) || Vector2.Distance(center, ordnanceList[i].center) < vaccuumRange)
                    {
                        if (!ordnanceWithinRange.Contains(ordnanceList[i]))
                            ordnanceWithinRange.Add(ordnanceList[i]);
                        angle = (float)Math.Atan2(center.Y - ordnanceList[i].center.Y, center.X - ordnanceList[i].center.X) * 180 / (float)Math.PI;
                        ordnanceList[i].velocity.X += Cos(angle, 1.5f);
                        ordnanceList[i].velocity.Y += Sin(angle, 1.5f);
                        ordnanceList[i].vaccuumed = true;
                    }
                    else ordnanceList[i].vaccuumed = false;
                }else ordnanceList[i].vaccuumed = false;
        }
    }
}
