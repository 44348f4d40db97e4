/*
 * A 64 by 64 wall block, marked shootThrough, that alternates between an idle phase and a firing
 * phase, each measured in calls to Update. While firing, it adds bullets of enemy origin to the
 * shared ordnance list on every second tick, sprayed from the face chosen by its direction.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class TimedTrap : Wall
    {
        public enum Direction { Up, Down, Left, Right };
        /// <summary>
        /// Ticks since the current phase began; it is reset to 0 at every switch.
        /// </summary>
        int timer;
        int timeOn;
        int timeOff;
        Direction dir;
        bool on;
        Texture2D damageTexture;

        /// <summary>
        /// The timer starts at a random value in [0, timeOff) with the trap off, so traps built
        /// together do not fire in step; a timeOff of zero starts it at 0.
        /// </summary>
        public TimedTrap(int X, int Y, int timeOn, int timeOff, Direction dir, Texture2D sprite)
        {
            position.X = X;
            position.Y = Y;
            this.timeOn = timeOn;
            this.timeOff = timeOff;
            this.dir = dir;
            timer = Ordnance.random.Next(timeOff);
            shootThrough = true;
            rect = new Rectangle(X, Y, 64, 64);

            damageTexture = sprite;
        }
        public void Update(List<Ordnance> ordnanceList)
        {
            timer++;
            if (on)
            {
                // Firing ticks alternate after the switch: with timeOn 10, bullets spawn at timer
                // 2, 4, 6, 8 and 10, five in all, since the last one is made before the phase
                // ends.
                if (timer % 2 == 0)
                {
                    bullet ord;
                    switch (dir)
                    {
                        case Direction.Up:
                            // Spawns at a random offset of 2 to 63 pixels along the top face and 6
                            // pixels below the top edge, with a speed between 12 and 14 and an
                            // alpha between 32 and 223. The other cases change only the face, the
                            // angle and the pull settings.
                            ord = new bullet(damageTexture, position.X + Ordnance.random.Next(62) + 2, position.Y + 6, -90, (float)(12.0 + Ordnance.random.NextDouble() * 2.0), 2, 0, .5f, 0);
                            ord.origin = Ordnance.Origin.enemy;
                            ord.centerOffset.X = 16;
                            ord.centerOffset.Y = 16;
                            ord.color = Color.Chartreuse;
                            ord.color.A = (byte)(32 + Ordnance.random.Next(192));
                            ord.createSparks = false;
                            ordnanceList.Add(ord);
                            break;
                        case Direction.Down:
                            ord = new bullet(damageTexture, position.X + Ordnance.random.Next(62) + 2, position.Y + 64 - 6, 90, (float)(12.0 + Ordnance.random.NextDouble() * 2.0), 2, 0, -.5f, 0);
                            ord.origin = Ordnance.Origin.enemy;
                            ord.centerOffset.X = 16;
                            ord.centerOffset.Y = 16;
                            ord.color = Color.Chartreuse;
                            ord.color.A = (byte)(32 + Ordnance.random.Next(192));
                            ord.createSparks = false;
                            ordnanceList.Add(ord);
                            break;
                        case Direction.Left:
                            // Left and Right pass 0 for the eighth constructor value that Up and
                            // Down set, and instead set gravity.X, with opposite signs for the two
                            // sides.
                            ord = new bullet(damageTexture, position.X - 6, position.Y + Ordnance.random.Next(62) + 2, -180, (float)(12.0 + Ordnance.random.NextDouble() * 2.0), 2, 0, 0, 0);
                            ord.gravity.X = .5f;
                            ord.origin = Ordnance.Origin.enemy;
                            ord.centerOffset.X = 16;
                            ord.centerOffset.Y = 16;
                            ord.color = Color.Chartreuse;
                            ord.color.A = (byte)(32 + Ordnance.random.Next(192));
                            ord.createSparks = false;
                            ordnanceList.Add(ord);
                            break;
                        case Direction.Right:
                            ord = new bullet(damageTexture, position.X + 64 - 6, position.Y + Ordnance.random.Next(62) + 2, 0, (float)(12.0 + Ordnance.random.NextDouble() * 2.0), 2, 0, 0, 0);
                            ord.gravity.X = -.5f;
                            ord.origin = Ordnance.Origin.enemy;
                            ord.centerOffset.X = 16;
                            ord.centerOffset.Y = 16;
                            ord.color = Color.Chartreuse;
                            ord.color.A = (byte)(32 + Ordnance.random.Next(192));
                            ord.createSparks = false;
                            ordnanceList.Add(ord);
                            break;
                        default:
                            break;
                    }
                }
                // Checked after spawning, so the phase ends on the tick where timer reaches
                // timeOn.
                if (timer >= timeOn)
                {
                    on = false;
                    timer = 0;
                }
            }
            else
            {
                // Off phase: with timeOff 60, the trap stays quiet for 60 ticks before firing
                // again.
                if (timer >= timeOff)
                {
                    on = true;
                    timer = 0;
                }
            }
        }
    }
}
