/*
 * Builds a flame projectile with a 24-pixel square hitbox centred on its position, arcing under
 * its own gravity. Player flames are set up through Reset, which rewrites every field so an
 * existing instance can be started again. The coordinate constructor instead spawns an enemy flame
 * at a fixed point. Update then moves it one step per call until its range count runs out or it
 * leaves the screen.
 */
using System;
using Microsoft.Xna.Framework;

namespace LevelEngine
{
    public class Flame : Ordnance
    {
        public bool flame;
        public bool dragonFlame;
        public bool dragonExplode;
        public int range;

        public Flame(Player player, float angle, float speed, float damage, int range, float gravity, bool flame)
        {
            Reset(player, angle, speed, damage, range, gravity, flame);
        }
        /// <summary>
        /// Sets no player and marks the flame as enemy ordnance; unlike Reset, it leaves
        /// dragonFlame and dragonExplode at their defaults.
        /// </summary>
        public Flame(float X, float Y, float angle, float speed, float damage, int range, float gravity)
        {
            center.X = X;
            center.Y = Y;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            this.gravity.Y = gravity;
            this.damage = damage;
            this.range = range;
            flame = true;
            rotation = (float)Math.Atan2(velocity.Y, velocity.X);
            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X - 12, (int)center.Y - 12, 24, 24);
            origin = Origin.enemy;
        }
        public void Reset(Player player, float angle, float speed, float damage, int range, float gravity, bool flame)
        {
            this.player = player;
            center = player.bulletStart;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            this.gravity.Y = gravity;
            this.damage = damage;
            this.range = range;
            this.flame = flame;
            dragonFlame = dragonExplode = false;
            rotation = (float)Math.Atan2(velocity.Y, velocity.X);
            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X - 12, (int)center.Y - 12, 24, 24);
            origin = Origin.player;
            alive = true;
        }

        public override void Update(Rectangle screenDimensions)
        {
            // Gravity is added before moving, so a flame launched level with gravity 0.5 has
            // already dropped 0.5 pixels after its first update; rotation is then recomputed so
            // the sprite points along the bent path.
            velocity += gravity;
            center += velocity;
            rotation = (float)Math.Atan2(velocity.Y, velocity.X);
            UpdateRects();
            // range counts updates, not distance: range 30 ends the flame on its thirtieth update
            // even while it is still on screen.
            range--;
            if (range <= 0 || !InRange(screenDimensions))
                alive = false;
        }
    }
}
