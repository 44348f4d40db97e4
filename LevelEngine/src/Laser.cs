/*
 * Instant-hit beam ordnance. InstantCollide casts a ray from startPosition along rotation and
 * finds how far the beam travels before a solid wall or a boss box stops it. On the way it
 * collects the walls, enemies, players and boss weak point the ray crosses; enemies and players
 * are collected but never shorten the beam, so it passes through them. The AddToList overloads
 * then drop anything hit beyond that distance, and Draw renders the beam plus a flare at
 * endPosition. The ray, bounding box and shortestDist are fields shared by every helper.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LevelEngine
{
    public class Laser : Ordnance
    {
        Texture2D endTexture;
        public Vector2 startPosition;
        /// <summary>
        /// Set by InstantCollide one unit past the stopping distance; Draw centres the end flare
        /// here.
        /// </summary>
        public Vector2 endPosition;
        public Vector2 scale;

        /// <summary>
        /// Set only when a weak point is nearer than every boss box tested before it;
        /// AddToList(Boss) clears it if that weak point lies past shortestDist.
        /// </summary>
        public Boss boss;

        /// <summary>
        /// Kept in the z = 0 plane so that, with the box depth of -1 to 1, the 3D Ray/BoundingBox
        /// test works as a 2D test.
        /// </summary>
        public Ray ray = new Ray();
        /// <summary>
        /// Three shades; Draw picks one at random for each sprite on every call.
        /// </summary>
        Color[] colors = new Color[3];

        /// <summary>
        /// Hit lists filled by InstantCollide; a slanted wall is added once for each of its
        /// sub-boxes the ray meets.
        /// </summary>
        public List<Wall> walls = new List<Wall>();
        public List<Enemy> enemies = new List<Enemy>();
        public List<Player> players = new List<Player>();


        /// <summary>
        /// One box reused for every test; its X and Y are rewritten before each Intersects call.
        /// </summary>
        BoundingBox boundingBox = new BoundingBox();

        /// <summary>
        /// Beam length when nothing stops it and the miss value returned by the CheckCollision
        /// overloads; read from Engine.ScreenRect when the laser is created and only ever lowered.
        /// </summary>
        float shortestDist = Engine.ScreenRect.Width;




        public Laser(Texture2D sprite, Texture2D endTexture, Player player, float damage)
        {
            this.player = player;
            this.sprite = sprite;
            this.endTexture = endTexture;
            // rotation is in degrees with a quarter-degree spread: for player.angle 90 it falls
            // between 89.875 and 90.125.
            rotation = player.angle - 0.125f + (float)(random.NextDouble() / 4);
            startPosition = player.bulletStart;
            this.damage = damage;
            scale = Vector2.One;

            colors[0] = new Color(17, 242, 239);
            colors[1] = new Color(13, 213, 206);
            colors[2] = new Color(10, 194, 184);

            // Gives the box depth around the ray's z = 0 so Ray.Intersects can report a hit.
            boundingBox.Min.Z = -1;
            boundingBox.Max.Z = 1;

            

        }

        /// <summary>
        /// For lasers without a Player: no player is stored, origin is set to enemy, and the shades
        /// are green instead of cyan.
        /// </summary>
        public Laser(Texture2D sprite, Texture2D endTexture, float startX, float startY, float angle, float damage)
        {
            this.sprite = sprite;
            this.endTexture = endTexture;
            rotation = angle - 0.125f + (float)(random.NextDouble() / 4);
            startPosition.X = startX;
            startPosition.Y = startY;
            this.damage = damage;
            scale = Vector2.One;

            colors[0] = new Color(127, 255, 0);
            colors[1] = new Color(120, 230, 0);
            colors[2] = new Color(112, 215, 0);

            origin = Origin.enemy;
            boundingBox.Min.Z = -1;
            boundingBox.Max.Z = 1;




        }



        /// <summary>
        /// Returns the beam length and fills the hit lists. shortestDist and the lists are fields,
        /// so a second call starts from the earlier minimum and appends to the same lists.
        /// levelBoss is tested only for player and neutral origins, and only while alive and
        /// active.
        /// </summary>
        public float InstantCollide(List<Wall> wallList, List<Enemy> enemyList, List<Player> playerList, Boss levelBoss)
        {

            ray.Position.X = startPosition.X;
            ray.Position.Y = startPosition.Y;
            ray.Position.Z = 0;

            // Rotation is converted from degrees; the direction is a unit vector, so Intersects
            // returns distances in position units.
            ray.Direction.X = (float)Math.Cos(MathHelper.ToRadians(rotation));
            ray.Direction.Y = (float)Math.Sin(MathHelper.ToRadians(rotation));


            ray.Direction.Z = 0;



            for (int i = 0; i < wallList.Count; i++)
            {
                // Walls marked shootThrough neither stop the beam nor enter the walls list.
                if (wallList[i].shootThrough)
                    continue;

                // Exact type check, so every type other than WallSlant itself is tested as a full
                // rectangle.
                if (wallList[i].GetType() != typeof(WallSlant))
                    shortestDist = Math.Min(shortestDist, CheckCollision(wallList[i]));

                else
                {
                    WallSlant wall = (WallSlant)wallList[i];

                    // A slanted wall is approximated by eight 8 by 8 boxes along a diagonal. For
                    // slopeDown with rect at (100, 200), box 0 covers (100, 200) to (108, 208) and
                    // box 7 covers (156, 256) to (164, 264).
                    if (wall.slopeDown)
                    {
                        for (int s = 0; s < 8; s++)
                        {

                            boundingBox.Min.X = wall.rect.X + s * 8;
                            boundingBox.Min.Y = wall.rect.Y + s * 8;
                            boundingBox.Max.X = boundingBox.Min.X + 8;
                            boundingBox.Max.Y = boundingBox.Min.Y + 8;

                            if (ray.Intersects(boundingBox) != null) { walls.Add(wall); shortestDist = Math.Min(shortestDist, (float)ray.Intersects(boundingBox)); }
                            else shortestDist = Math.Min(shortestDist, Engine.ScreenRect.Width);

                        }
                    }
                    else
                    {
                        // Rising slope: boxes start 56 below rect.Y and climb. For the same rect,
                        // box 0 covers (100, 256) to (108, 264) and box 7 covers (156, 200) to
                        // (164, 208).
                        for (int s = 0; s < 8; s++)
                        {
                            boundingBox.Min.X = wall.rect.X + s * 8;
                            boundingBox.Min.Y = wall.rect.Y + 56 - s * 8;
                            boundingBox.Max.X = boundingBox.Min.X + 8;
                            boundingBox.Max.Y = boundingBox.Min.Y + 8;
                            if (ray.Intersects(boundingBox) != null) { walls.Add(wall); shortestDist = Math.Min(shortestDist, (float)ray.Intersects(boundingBox)); }
                            else shortestDist = Math.Min(shortestDist, Engine.ScreenRect.Width);
                        }
                        
                    }
                }
            }

            // Targets depend on origin. Player and neutral beams test enemies and the boss, while
            // enemy and neutral beams test players. Player beams also test players when Engine.PvP
            // is set.
            if (origin == Origin.player || origin == Origin.neutral)
            {
                for (int i = 0; i < enemyList.Count; i++)
                {
                    shortestDist = Math.Min(shortestDist, CheckCollision(enemyList[i]));
                }

                if (levelBoss != null && levelBoss.alive && levelBoss.active)
                    shortestDist = Math.Min(shortestDist, CheckCollision(levelBoss));
            }
            if (origin == Origin.enemy || origin == Origin.neutral)
            {
                for (int i = 0; i < playerList.Count; i++)
                {
                    // Players with a nonzero respawnTimer are skipped.
                    if (playerList[i].respawnTimer == 0)
                        shortestDist = Math.Min(shortestDist, CheckCollision(playerList[i]));
                }

            }

            if (Engine.PvP && origin == Origin.player)
            {
                for (int i = 0; i < playerList.Count; i++)
                {
                    if (playerList[i].respawnTimer == 0)
                        shortestDist = Math.Min(shortestDist, CheckCollision(playerList[i]));
                }
            }



            

            // Uses the same direction as the ray, one unit past the stopping distance.
            endPosition.X = startPosition.X + (float)Math.Cos(MathHelper.ToRadians(rotation)) * (shortestDist + 1);
            endPosition.Y = startPosition.Y + (float)Math.Sin(MathHelper.ToRadians(rotation)) * (shortestDist + 1);

            // Each AddToList removes an entry hit past shortestDist and returns true, and i steps
            // back so the element that shifts into slot i is not skipped.
            for (int i = 0; i < walls.Count; i++)
            {
                if (AddToList(walls[i])) i--;
            }

            for (int i = 0; i < enemies.Count; i++)
            {
                if (AddToList(enemies[i])) i--;
            }

            for (int i = 0; i < players.Count; i++)
            {
                if (AddToList(players[i])) i--;
            }

            // AddToList(Boss) reads the boss field, not its argument, so it runs only when a weak
            // point was recorded.
            if (boss != null)
                AddToList(boss);
            return shortestDist;



        }

        /// <summary>
        /// Returns the distance to the wall's rectangle, or ScreenRect.Width on a miss, and records
        /// the wall when hit.
        /// </summary>
        private float CheckCollision(Wall wall)
        {
            boundingBox.Min.X = wall.rect.Left;
            boundingBox.Min.Y = wall.rect.Top;
            boundingBox.Max.X = wall.rect.Right;
            boundingBox.Max.Y = wall.rect.Bottom;


            if (ray.Intersects(boundingBox) != null) { walls.Add(wall); return (float)ray.Intersects(boundingBox); }
            else return Engine.ScreenRect.Width;
        }

        /// <summary>
        /// Tests the full rectangle, also for slanted walls, so a slanted wall stays listed when
        /// its bounding rectangle is met within shortestDist.
        /// </summary>
        private bool AddToList(Wall wall)
        {
            boundingBox.Min.X = wall.rect.Left;
            boundingBox.Min.Y = wall.rect.Top;
            boundingBox.Max.X = wall.rect.Right;
            boundingBox.Max.Y = wall.rect.Bottom;

            if (ray.Intersects(boundingBox) > shortestDist && ray.Intersects(boundingBox) != null) { walls.Remove(wall); return true; }
            return false;
        }


        /// <summary>
        /// Every path returns ScreenRect.Width, so enemies never shorten the beam; the enemy is
        /// recorded when the ray meets its rect or any rectArray box.
        /// </summary>
        private float CheckCollision(Enemy enemy)
        {
            if (enemy.rectArray == null)
            {
                boundingBox.Min.X = enemy.rect.Left;
                boundingBox.Min.Y = enemy.rect.Top;
                boundingBox.Max.X = enemy.rect.Right;
                boundingBox.Max.Y = enemy.rect.Bottom;

                if (ray.Intersects(boundingBox) != null) enemies.Add(enemy);
                return Engine.ScreenRect.Width;

            }
            else
            {
                float hitDist = Engine.ScreenRect.Width;

                for (int i = 0; i < enemy.rectArray.Length; i++)
                {
                    boundingBox.Min.X = enemy.rectArray[i].Left;
                    boundingBox.Min.Y = enemy.rectArray[i].Top;
                    boundingBox.Max.X = enemy.rectArray[i].Right;
                    boundingBox.Max.Y = enemy.rectArray[i].Bottom;

                    if (ray.Intersects(boundingBox) < hitDist && ray.Intersects(boundingBox) != null)
                    {
                        hitDist = ray.Intersects(boundingBox) ?? Engine.ScreenRect.Width;



                        // Keeps an enemy with several boxes from being added once per box.
                        if (!enemies.Contains(enemy))
                            enemies.Add(enemy);


                    }

                }
                return Engine.ScreenRect.Width;
            }

        }

        /// <summary>
        /// A single-rect enemy is dropped when its hit lies past shortestDist. A multi-box enemy is
        /// kept if any box is hit within shortestDist; a missed box gives null, which compares
        /// false.
        /// </summary>
        private bool AddToList(Enemy enemy)
        {
            if (enemy.rectArray == null)
            {
                boundingBox.Min.X = enemy.rect.Left;
                boundingBox.Min.Y = enemy.rect.Top;
                boundingBox.Max.X = enemy.rect.Right;
                boundingBox.Max.Y = enemy.rect.Bottom;

                float? distance = ray.Intersects(boundingBox);
                if (distance > shortestDist && distance != null) { enemies.Remove(enemy); return true; }
                return false;
            }
            else
            {
                for (int i = 0; i < enemy.rectArray.Length; i++)
                {
                    boundingBox.Min.X = enemy.rectArray[i].Left;
                    boundingBox.Min.Y = enemy.rectArray[i].Top;
                    boundingBox.Max.X = enemy.rectArray[i].Right;
                    boundingBox.Max.Y = enemy.rectArray[i].Bottom;

                    if (ray.Intersects(boundingBox) <= shortestDist) return false;
                }
                enemies.Remove(enemy);
                return true;
            }
        }

        /// <summary>
        /// Players are recorded on any hit but never shorten the beam.
        /// </summary>
        private float CheckCollision(Player player)
        {
            boundingBox.Min.X = player.rect.Left;
            boundingBox.Min.Y = player.rect.Top;
            boundingBox.Max.X = player.rect.Right;
            boundingBox.Max.Y = player.rect.Bottom;


            if (ray.Intersects(boundingBox) != null) players.Add(player);
            return Engine.ScreenRect.Width;
        }

        private bool AddToList(Player player)
        {
            boundingBox.Min.X = player.rect.Left;
            boundingBox.Min.Y = player.rect.Top;
            boundingBox.Max.X = player.rect.Right;
            boundingBox.Max.Y = player.rect.Bottom;

            if (ray.Intersects(boundingBox) > shortestDist && ray.Intersects(boundingBox) != null) { players.Remove(player); return true; }
            return false;
        }

        /// <summary>
        /// Returns the nearest distance over hit boxes and weak points, so the boss does stop the
        /// beam. A weak point behind a nearer hit box is not recorded.
        /// </summary>
        private float CheckCollision(Boss levelBoss)
        {
            float hitDist = Engine.ScreenRect.Width;

            for (int i = 0; i < levelBoss.hitBoxes.Length; i++)
            {
                boundingBox.Min.X = levelBoss.hitBoxes[i].Left;
                boundingBox.Min.Y = levelBoss.hitBoxes[i].Top;
                boundingBox.Max.X = levelBoss.hitBoxes[i].Right;
                boundingBox.Max.Y = levelBoss.hitBoxes[i].Bottom;

                if (ray.Intersects(boundingBox) < hitDist && ray.Intersects(boundingBox) != null)
                {
                    hitDist = ray.Intersects(boundingBox) ?? Engine.ScreenRect.Width;
                }

            }

            for (int i = 0; i < levelBoss.weakPoints.Length; i++)
            {
                boundingBox.Min.X = levelBoss.weakPoints[i].Left;
                boundingBox.Min.Y = levelBoss.weakPoints[i].Top;
                boundingBox.Max.X = levelBoss.weakPoints[i].Right;
                boundingBox.Max.Y = levelBoss.weakPoints[i].Bottom;

                if (ray.Intersects(boundingBox) < hitDist && ray.Intersects(boundingBox) != null)
                {
                    boss = levelBoss;
                    hitDist = (float)ray.Intersects(boundingBox);
                }

            }
            return hitDist;
        }

        /// <summary>
        /// The weak points come from the boss field; boss is cleared when none lies within
        /// shortestDist.
        /// </summary>
        private bool AddToList(Boss levelBoss)
        {
            for (int i = 0; i < boss.weakPoints.Length; i++)
            {
                boundingBox.Min.X = boss.weakPoints[i].Left;
                boundingBox.Min.Y = boss.weakPoints[i].Top;
                boundingBox.Max.X = boss.weakPoints[i].Right;
                boundingBox.Max.Y = boss.weakPoints[i].Bottom;

                if (ray.Intersects(boundingBox) <= shortestDist) return false;
            }
            boss = null;
            return true;
        }



        /// <summary>
        /// The origin at the middle of the left edge makes the beam extend from startPosition along
        /// the ray's angle. Its drawn length comes from the texture width and scale, not from
        /// endPosition.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite, startPosition, null, colors[random.Next(3)], MathHelper.ToRadians(rotation),
                Vector2.UnitY * sprite.Height / 2, scale, SpriteEffects.None, 0);


            // The (32, 32) origin centres the flare on endPosition; it is drawn at 0.8 scale for
            // enemy beams and 0.4 otherwise.
            spriteBatch.Draw(endTexture, endPosition, null, colors[random.Next(3)], 0,
                Vector2.One * 32, origin == Origin.enemy ? 0.8f : 0.4f, SpriteEffects.None, 0);
        }
    }
}
