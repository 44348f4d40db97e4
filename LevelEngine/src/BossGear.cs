/*
 * Runs a rotating gear boss ringed by six GearSatellite enemies. The satellites sit in the boss's
 * own array and are also added to the shared enemyList, while the boss repositions them every
 * update on a circle. Each one sits at rotation + i·60° and distance satelliteDist. The AI goes
 * from Idle to either Roll or Fling and then back to Idle. The idle wait shortens as HP falls, and
 * the hub is always clamped within 640 px of homeX. Dead satellites are replaced after 300 frames.
 * GearSatellite hurts and knocks back any player it touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class BossGear : Boss
    {
        /// <summary>
        /// radius sizes the gear body, hubRadius the weak point, orbitDist the resting satellite
        /// orbit, and flingDist the extra reach at the peak of a fling.
        /// </summary>
        const float radius = 320, hubRadius = 96, orbitDist = 448, flingDist = 400;

        enum AI
        {
            Idle,
            Roll,
            Fling,
        }
        AI AIstate;
        int timer;

        public List<Enemy> enemyList;
        public Enemy[] satellites = new Enemy[6];
        /// <summary>
        /// Per-slot frame counters that advance only while that slot's satellite is dead.
        /// </summary>
        int[] satelliteRespawn = new int[6];
        Texture2D miniSprite;

        public float gearRotRate;
        float rotation, satelliteDist = orbitDist, homeX;
        public bool spawnWep;

        public BossGear(Texture2D spriteSheet, Texture2D miniSprite, List<Enemy> enemyList, float X, float Y, float HP)
        {
            this.spriteSheet = spriteSheet;
            this.miniSprite = miniSprite;
            this.enemyList = enemyList;
            position = new Vector2(X, Y);
            homeX = X;
            maxHP = this.HP = HP;
            acceleration = 0.15f;
            maxSpeed = 7f;

            hitBoxes = new Rectangle[2];
            hitBoxes[0] = new Rectangle(0, 0, (int)radius * 2, (int)radius);
            hitBoxes[1] = new Rectangle(0, 0, (int)radius, (int)radius * 2);
            weakPoints = new Rectangle[1];
            weakPoints[0] = new Rectangle(0, 0, (int)hubRadius * 2, (int)hubRadius * 2);

            deathOrigin = Vector2.Zero;
            deathExplosionDist = radius;

            for (int i = 0; i < satellites.Length; i++)
            {
                // All six start at the hub; UpdateSatellites then spreads them onto the orbit
                // before the first frame.
                satellites[i] = new GearSatellite(miniSprite, X, Y);
                enemyList.Add(satellites[i]);
            }
            UpdateSatellites();

            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime)
        {
            hit = false;
            spawnWep = false;

            // spawnWep is a one-update pulse every 900 alive frames, because it is cleared at the
            // top of each Update; the aliveTimer > 0 check skips frame 0.
            if (aliveTimer > 0 && aliveTimer % 900 == 0)
                spawnWep = true;

            switch (AIstate)
            {
                case AI.Idle:
                    timer++;
                    SlowToStop();
                    // Spin follows horizontal speed, plus a slow base drift of 0.02 rad per frame.
                    gearRotRate = velocity.X / 64 + 0.02f;
                    // Eases satelliteDist 5% of the remaining gap per frame back toward orbitDist
                    // after a fling.
                    satelliteDist += (orbitDist - satelliteDist) * 0.05f;

                    // Idle wait: 90 frames at full HP, 45 at zero. At half HP the threshold is
                    // 67.5, so the int timer leaves at 68.
                    if (timer >= 90 - 45 * (1 - HP / maxHP))
                    {
                        target = chooseRandomPlayer(playerList);
                        rightFacing = target.Center.X > position.X;
                        // Roll and Fling are equally likely.
                        AIstate = random.Next(2) == 0 ? AI.Roll : AI.Fling;
                        timer = 0;
                    }
                    break;

                case AI.Roll:
                    timer++;
                    MovementHoriz();
                    gearRotRate = velocity.X / 64;

                    // Rolling ends after 240 frames, once it has passed the target by one radius
                    // in its direction of travel, or at the ±640 px limit.
                    if (timer > 240 || (rightFacing ? position.X > target.Center.X + radius : position.X < target.Center.X - radius)
                        || (rightFacing ? position.X >= homeX + 640 : position.X <= homeX - 640))
                    {
                        AIstate = AI.Idle;
                        timer = 0;
                    }
                    break;

                case AI.Fling:
                    timer++;
                    SlowToStop();
                    // sin(πt/180) rises from 0 to 1 at t=90 and falls back to 0 at t=180, so
                    // satellites swing out to 848 px and back while spin peaks at 0.10 rad per
                    // frame.
                    gearRotRate = 0.02f + 0.08f * (float)Math.Sin(Math.PI * timer / 180);
                    satelliteDist = orbitDist + flingDist * (float)Math.Sin(Math.PI * timer / 180);

                    if (timer >= 180)
                    {
                        AIstate = AI.Idle;
                        timer = 0;
                    }
                    break;
            }

            position += velocity;
            // A hard clamp that also zeroes horizontal velocity, so a roll cannot push past the
            // arena limit.
            if (Math.Abs(position.X - homeX) > 640)
            {
                position.X = MathHelper.Clamp(position.X, homeX - 640, homeX + 640);
                velocity.X = 0;
            }
            rotation += gearRotRate;

            // Two rectangles, 640×320 and 320×640, both centered on position, form a cross that
            // approximates the disc; the hub weak point is centered the same way.
            hitBoxes[0].X = (int)(position.X - radius);
            hitBoxes[0].Y = (int)(position.Y - radius / 2);
            hitBoxes[1].X = (int)(position.X - radius / 2);
            hitBoxes[1].Y = (int)(position.Y - radius);
            weakPoints[0].X = (int)(position.X - hubRadius);
            weakPoints[0].Y = (int)(position.Y - hubRadius);

            for (int i = 0; i < satellites.Length; i++)
            {
                // Thanks to the short-circuit, a slot's respawn counter only advances while its
                // satellite is dead; the replacement appears at the hub.
                if (!satellites[i].alive && ++satelliteRespawn[i] >= 300)
                {
                    satellites[i] = new GearSatellite(miniSprite, position.X, position.Y);
                    enemyList.Add(satellites[i]);
                    satelliteRespawn[i] = 0;
                }
            }
            UpdateSatellites();

            base.Update(wallList, ordnanceList, playerList, gameTime);
        }

        void UpdateSatellites()
        {
            for (int i = 0; i < satellites.Length; i++)
            {
                float angle = rotation + i * MathHelper.TwoPi / satellites.Length;
                // Position is the satellite's top-left corner, so half its rect is subtracted to
                // center it on the orbit point.
                satellites[i].position.X = position.X + (float)Math.Cos(angle) * satelliteDist - satellites[i].rect.Width / 2;
                satellites[i].position.Y = position.Y + (float)Math.Sin(angle) * satelliteDist - satellites[i].rect.Height / 2;
                satellites[i].rectUpdate();
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The origin at the texture center makes position the rotation pivot.
            spriteBatch.Draw(spriteSheet, position, null, Color.White, rotation,
                new Vector2(spriteSheet.Width / 2f, spriteSheet.Height / 2f), 1f, SpriteEffects.None, 0f);
        }
    }

    public class GearSatellite : Enemy
    {
        float rotation;

        public GearSatellite(Texture2D sprite, float X, float Y)
        {
            this.sprite = sprite;
            position.X = X;
            position.Y = Y;
            rect.Width = rect.Height = 96;
            currentAnim = new FrameAnimation(1, 96, 96, 0, 0);
            maxHP = HP = 40;
            damage = 10;
            points = 25;
            material = mat.mechanical;
            // Satellites cannot be vacuumed; the boss alone decides where they are.
            vaccuumable = false;

            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            // Spins opposite to the boss's usual positive rotation.
            rotation -= 0.1f;
            rectUpdate();

            for (int i = 0; i < playerList.Count; i++)
            {
                // Only players with respawnTimer at 0 are affected; each overlapping frame deals
                // damage and sets the player's velocity to 16 px per frame directly away from the
                // satellite's center.
                if (playerList[i].respawnTimer == 0 && rect.Intersects(playerList[i].rect))
                {
                    playerList[i].Damage(damage);
                    double angle = Math.Atan2(playerList[i].Center.Y - Center.Y, playerList[i].Center.X - Center.X);
                    playerList[i].velocity.X = (float)Math.Cos(angle) * 16;
                    playerList[i].velocity.Y = (float)Math.Sin(angle) * 16;
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawn at Center with the texture center as origin, so it spins in place.
            spriteBatch.Draw(sprite, Center, null, color, rotation,
                new Vector2(sprite.Width / 2f, sprite.Height / 2f), spriteScale, SpriteEffects.None, 0f);
        }
    }
}
