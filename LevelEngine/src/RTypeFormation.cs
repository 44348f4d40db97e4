/*
 * An invisible controller that spawns a group of enemies of one given type, holds them in a
 * rotating square or a straight line, and moves them as one. The constructor builds every segment
 * through reflection and adds each to the shared enemy list, so the segments also exist as
 * ordinary enemies. Update then steers the controller toward a preferred height above ground and
 * recomputes each segment's position from position, rotation and separation. It also has a random
 * live segment shoot now and then. The controller ignores damage and dies when every segment is
 * dead, or, for the line, when its timer has run out and no live segment is on screen; its death
 * kills all segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Reflection;

namespace LevelEngine
{
    public class RTypeFormation : Enemy
    {
        public enum Formations { Square, X }
        /// <summary>
        /// Type of enemy this is.
        /// </summary>
        Type type;
        /// <summary>
        /// How it's assembled.
        /// </summary>
        Formations formation;
        /// <summary>
        /// List of enemies.
        /// </summary>
        Enemy[,] segments;
        /// <summary>
        /// Current rotation of the square.
        /// </summary>
        public float rotation = 90;
        /// <summary>
        /// How far apart each segment is.
        /// </summary>
        float separation;
        /// <summary>
        /// What it checks to find how high it is.
        /// </summary>
        Vector2 altCheckPos;
        /// <summary>
        /// Most extreme distance from the center.
        /// </summary>
        float maxDistFromCenter;
        /// <summary>
        /// Top of the highest segment - center.
        /// </summary>
        float preferredAltitude = 96;
        /// <summary>
        /// Detects how high up the ground is.
        /// </summary>
        float altitude;
        /// <summary>
        /// enemyType needs a public constructor taking (Texture2D, Texture2D, float, float). Every
        /// segment is built with the same sprite, bullet texture and spawn point, and is kept both
        /// in segments and in enemyList.
        /// </summary>
        public RTypeFormation(Texture2D enemySprite, Type enemyType, Texture2D bulletTexture, List<Enemy> enemyList, float X, float Y, Formations form)
        {
            position.X = X;
            position.Y = Y;
            type = enemyType;
            initMaxSpeed = maxSpeed = 4;
            acceleration = .25f;
            material = mat.mechanical;
            formation = form;
            // Square uses four rows of six, 24 segments; X uses one row of eleven.
            segments = formation == Formations.Square ? new Enemy[4, 6] : new Enemy[1, 11];
            object[] parameters = new object[] { enemySprite, bulletTexture, X, Y };
            Type[] paramTypes = new Type[] { typeof(Texture2D), typeof(Texture2D), typeof(float), typeof(float) };
            for (int i = 0; i <= segments.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= segments.GetUpperBound(1); j++)
                {
                    segments[i, j] = (Enemy)enemyType.GetConstructor(paramTypes).Invoke(parameters);
                    enemyList.Add(segments[i, j]);
                }
            }
            // Spacing is the first segment's width plus half its height; a 32 by 16 segment gives
            // 32 + 8 = 40.
            separation = (float)segments[0, 0].rect.Width + (segments[0, 0].rect.Height * 0.5f);
            // Each square side spans 5 separations, and its corners lie 2.5·√2·separation from the
            // center, so the end segments of adjacent sides land on the same spot. At rotation 0,
            // for example, [1,5] and [2,5] both sit 3.54 separations off the center on the Y axis.
            // Killing one segment per corner leaves 20.
            if (formation == Formations.Square)
            {
                segments[0, 0].alive = false;
                segments[1, 5].alive = false;
                segments[2, 0].alive = false;
                segments[3, 5].alive = false;
            }
            vaccuumable = false;
            points = 0;
            rect = new Rectangle((int)X, (int)Y, 0, 0);
            rectUpdate();
            maxHP = HP = HP * float.MaxValue;
            // timer[0] starts at 90 frames; only the X formation counts it down, and its turning
            // and off-screen checks wait for it to reach 0.
            timer.Add(90);
        }
        /// <summary>
        /// All three Damage overloads ignore hits. The controller ends only when its segments all
        /// die, or when the X line leaves the screen.
        /// </summary>
        public override void Damage(Ordnance ord)
        {
        }
        public override void Damage(float damage, Player player)
        {
        }
        public override void Damage(float damage)
        {
        }
        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            //update closest player and face them
            closestPlayer = ClosestPlayer(playerList);
            rightFacing = PlayerIsRight(closestPlayer);
            //get height of ground
            maxDistFromCenter = 0;
            //is everything dead?
            bool allDead = true;
            for (int i = 0; i <= segments.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= segments.GetUpperBound(1); j++)
                {
                    if (segments[i, j].alive)
                    {
                        allDead = false;
                        segments[i, j].rectUpdate();
                        //sets preferred altitude according to the distance to the furthest rectangle point in the square formation
                        if (formation == Formations.Square && Vector2.Distance(Center, segments[i, j].Center) > maxDistFromCenter)
                        {
                            maxDistFromCenter = Vector2.Distance(Center, segments[i, j].Center);
                            preferredAltitude = maxDistFromCenter + segments[i, j].rect.Height - 96;//96 is height of selection
                        }
                    }
                }
            }
            // With no live segment left, the controller dies and returns before it moves.
            if (allDead)
            {
                alive = false;
                return;
            }
            // altitude counts pixels straight down from position to the first point inside any
            // wall, probing one pixel at a time and giving up past preferredAltitude + 5. With
            // preferredAltitude 96 and no ground below, the loop stops at altitude 102.
            altCheckPos = position;
            altitude = -1;
            bool groundFound = false; //break the loop.
            do
            {
                altCheckPos.Y += 1;
                altitude++;
                for (int i = 0; i < wallList.Count; i++)
                {
                    if (wallList[i].rect.Contains((int)altCheckPos.X, (int)altCheckPos.Y))
                    {
                        groundFound = true;
                        break;
                    }
                }
            } while (!groundFound && altitude <= preferredAltitude + 5);
            // Vertical speed pushes toward the preferred height and is clamped to 2 pixels per
            // frame either way. Altitude 102 against 96 gives min(2, 6) = 2, moving down; 95
            // against 96 gives max(-2, -1) = -1, moving up.
            if (altitude < preferredAltitude)
            {
                velocity.Y = Math.Max(-2, altitude - preferredAltitude);
            }
            else if (altitude > preferredAltitude)
            {
                velocity.Y = Math.Min(2, altitude - preferredAltitude);
            }
            else
            {
                velocity.Y = 0;
            }
            if (!PlayerWithinRangeHoriz(480, closestPlayer))//if too far away:
            {
                MovementGround();
            }
            else//if everything is hunky dory:
            {
                SlowToStop();//slow to a stop
            }
            //update rectangle
            rect.X = Engine.ScreenRect.Left;
            rect.Y = Engine.ScreenRect.Top;
            // The square turns one degree per frame without end. The line keeps its start angle
            // until timer[0] runs out, then turns down to 0 and stops, going from vertical at 90
            // to horizontal.
            if ((timer[0] <= 0 && rotation > 0) || formation == Formations.Square)
            {
                rotation--;//starts a lil bit down
            }
            //update all the rotations and attack cycles
            position += velocity;
            Center.X = position.X;
            Center.Y = position.Y;
            //random chance that a turret shoots
            if (Enemy.random.Next(20) == 0)
            {
                int x, y; bool foundAlive = false;
                do
                {
                    x = Enemy.random.Next(segments.GetUpperBound(0) + 1);
                    y = Enemy.random.Next(segments.GetUpperBound(1) + 1);
                    if (segments[x, y].alive)
                    {
                        foundAlive = true;
                    }
                } while (!foundAlive);
                // The shoot flag is set by casting to the class named by type.Name; any other type
                // name leaves the chosen segment alone.
                switch (type.Name)
                {
                    case "RTypeLight":
                        ((RTypeLight)segments[x, y]).shoot = true;
                        break;
                    case "RTypeMed":
                        ((RTypeMed)segments[x, y]).shoot = true;
                        break;
                    case "RTypeHeavy":
                        ((RTypeHeavy)segments[x, y]).shoot = true;
                        break;
                }
            }
            Vector2[] XVector = new Vector2[2];
            switch (formation)
            {
                case Formations.Square:
                    // XVector holds two opposite corners, 2.5·√2·separation on either side of
                    // position along rotation. Rows 0 and 1 run from the first corner and rows 2
                    // and 3 from the second, each 45 degrees off the line back to the center and j
                    // separations out.
                    XVector[0].X = position.X + ((float)Math.Cos(MathHelper.ToRadians(rotation))) * separation * 2.5f * ((float)Math.Sqrt(2));
                    XVector[0].Y = position.Y + ((float)Math.Sin(MathHelper.ToRadians(rotation))) * separation * 2.5f * ((float)Math.Sqrt(2));
                    XVector[1].X = position.X - ((float)Math.Cos(MathHelper.ToRadians(rotation))) * separation * 2.5f * ((float)Math.Sqrt(2));
                    XVector[1].Y = position.Y - ((float)Math.Sin(MathHelper.ToRadians(rotation))) * separation * 2.5f * ((float)Math.Sqrt(2));
                    for (int j = 0; j <= segments.GetUpperBound(1); j++)
                    {
                        segments[0, j].position.X = XVector[0].X + ((float)Math.Cos(MathHelper.ToRadians(rotation + 225))) * j * separation;
                        segments[0, j].position.Y = XVector[0].Y + ((float)Math.Sin(MathHelper.ToRadians(rotation + 225))) * j * separation;
                        segments[1, j].position.X = XVector[0].X + ((float)Math.Cos(MathHelper.ToRadians(rotation + 135))) * j * separation;
                        segments[1, j].position.Y = XVector[0].Y + ((float)Math.Sin(MathHelper.ToRadians(rotation + 135))) * j * separation;
                        segments[2, j].position.X = XVector[1].X + ((float)Math.Cos(MathHelper.ToRadians(rotation + 45))) * j * separation;
                        segments[2, j].position.Y = XVector[1].Y + ((float)Math.Sin(MathHelper.ToRadians(rotation + 45))) * j * separation;
                        segments[3, j].position.X = XVector[1].X + ((float)Math.Cos(MathHelper.ToRadians(rotation + 315))) * j * separation;
                        segments[3, j].position.Y = XVector[1].Y + ((float)Math.Sin(MathHelper.ToRadians(rotation + 315))) * j * separation;
                    }
                    break;
                case Formations.X:
                    //find the center of the X-segments.
                    XVector[0].X = position.X + ((float)Math.Cos(MathHelper.ToRadians(rotation))) * separation * 2.5f * ((float)Math.Sqrt(2));
                    XVector[0].Y = position.Y + ((float)Math.Sin(MathHelper.ToRadians(rotation))) * separation * 2.5f * ((float)Math.Sqrt(2));
                    XVector[1].X = position.X - ((float)Math.Cos(MathHelper.ToRadians(rotation))) * separation * 2.5f * ((float)Math.Sqrt(2));
                    XVector[1].Y = position.Y - ((float)Math.Sin(MathHelper.ToRadians(rotation))) * separation * 2.5f * ((float)Math.Sqrt(2));
                    // In the line formation, velocity.X is reset to -maxSpeed after the move each
                    // frame, so the line keeps travelling left.
                    timer[0]--;
                    velocity.X = -maxSpeed;
                    // Segment j sits (j - 5) separations from position along rotation, so the
                    // eleven span -5 to +5 with segment 5 on the pivot; at rotation 90 they stack
                    // vertically.
                    for (int j = 0; j <= segments.GetUpperBound(1); j++)
                    {
                        //reset its position to match the position of the parent based on rotation
                        segments[0, j].position.X = position.X + ((float)Math.Cos(MathHelper.ToRadians(rotation))) * separation * (j - 5);
                        segments[0, j].position.Y = position.Y + ((float)Math.Sin(MathHelper.ToRadians(rotation))) * separation * (j - 5);
                    }
                    // Once the timer is out, the line dies when no live segment's rect overlaps
                    // the screen. Those rects were refreshed at the top of this frame, before
                    // these new positions were set.
                    if (timer[0] <= 0)
                    {
                        bool anyOnScreen = false;
                        for (int j = 0; j <= segments.GetUpperBound(1); j++)
                        {
                            if (segments[0, j].alive && segments[0, j].rect.Intersects(Engine.ScreenRect))
                            {
                                anyOnScreen = true;
                                break;
                            }
                        }
                        if(!anyOnScreen)
                        {
                            alive = false;
                        }
                    }
                    break;
            }
            // A dead controller kills every segment, including any still on screen.
            if (!alive)
            {
                for (int i = 0; i <= segments.GetUpperBound(0); i++)
                {
                    for (int j = 0; j <= segments.GetUpperBound(1); j++)
                    {
                        segments[i, j].alive = false;
                    }
                }
            }
        }
        /// <summary>
        /// The controller draws nothing of its own.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
        }
    }
}
