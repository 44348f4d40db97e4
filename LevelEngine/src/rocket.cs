/*
 * Homing missile with three constructors: fired by a player at an enemy, fired by a player at a
 * player, and fired by the boss at a player. Each Update steers toward a living target by at most
 * rotationRate radians, speeds up to maxMoveSpeed, moves, sets a smoke point behind the nose and
 * re-centres the hit rect. It dies once its range runs out or it leaves the screen margin. It can
 * also be shot down through Damage, and Explosion grows its rect to splashRadius to hit every
 * overlapping enemy.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace LevelEngine
{
    public class rocket : Ordnance
    {
        /// <summary>
        /// Update checks target before targetPlayer, and each constructor sets only one of them.
        /// </summary>
        public Enemy target;
        public Player targetPlayer;
        public Vector2 smokePos;

        /// <summary>
        /// Counts down once per Update; at zero the rocket is marked dead.
        /// </summary>
        private int range;

        private float moveSpeed;
        private float acceleration;
        /// <summary>
        /// Measured in radians per update, while rotation itself is in degrees.
        /// </summary>
        public float rotationRate;

        public float maxMoveSpeed = 48;

        public float HP = 9;

        public rocket(Texture2D texture, Player player, float vel, float acceleration, float damage, int maxRange, Enemy target)
        {
            this.player = player;
            sprite = texture;
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            // The rocket starts at the player's bullet start point, heading along the player's aim
            // angle.
            center = player.bulletStart;
            moveSpeed = vel;
            this.acceleration = acceleration;
            rotation = player.angle;
            range = maxRange;

            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X, (int)center.Y, 12, 12);
            origin = Origin.player;
            this.damage = damage;
            this.target = target;
            rotationRate = 0.1f;
        }
        public rocket(Texture2D texture, Player player, float vel, float acceleration, float angle, float damage, int maxRange, Player target)
        {
            sprite = texture;
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            this.player = player;
            center.X = player.bulletStart.X;
            center.Y = player.bulletStart.Y;
            moveSpeed = vel;
            this.acceleration = acceleration;
            rotation = angle;
            range = maxRange;

            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X, (int)center.Y, 12, 12);
            origin = Origin.player;
            this.damage = damage;
            targetPlayer = target;
            rotationRate = 0.025f;
        }
        public rocket(Texture2D texture, Boss boss, float vel, float acceleration, float angle, float damage, int maxRange, Player target)
        {
            sprite = texture;
            targetPlayer = target;
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            // The rocket spawns 32 px ahead of the weak-point centre on the facing side, with a
            // larger 20 px rect, and counts as enemy ordnance.
            center.X = boss.rightFacing ? boss.weakPoints[0].Center.X + 32 : boss.weakPoints[0].Center.X - 32;
            center.Y = boss.weakPoints[0].Center.Y;
            moveSpeed = vel;
            this.acceleration = acceleration;
            rotation = angle;
            range = maxRange;

            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X, (int)center.Y, 20, 20);
            origin = Origin.enemy;
            this.damage = damage;
            rotationRate = 0.03f;
        }
        public void Damage(float damage)
        {
            HP -= damage;
            // The starting 9 HP is reduced by each hit, and the rocket is marked dead once HP
            // reaches 0 or below.
            if (HP <= 0)
            {
                alive = false;
            }
        }
        /// <summary>
        /// Static, so it is shared by every rocket.
        /// </summary>
        public static int splashRadius = 96;
        public void Explosion(List<Enemy> enemyList)
        {
            // The rect is grown to a 96 px square and re-centred before testing; the rocket then
            // dies whether or not it hit anything.
            rectArray[0].Width = splashRadius;
            rectArray[0].Height = splashRadius;
            UpdateRects();
            for (int i = 0; i < enemyList.Count; i++)
            {
                if(rectArray[0].Intersects(enemyList[i].rect))
                {
                    enemyList[i].Damage(this);
                }
            }
            alive = false;
        }
        public override void Update(Rectangle screenDimensions)
        {
            // A dead target is dropped and the rocket flies straight on its current heading.
            if (target != null)
            {
                if (target.alive)
                    rotation = TurnToFace(center, target.Center, rotation, rotationRate);
                else
                    target = null;
            }
            else if (targetPlayer != null)
            {
                if (targetPlayer.HP > 0)
                    rotation = TurnToFace(center, targetPlayer.Center, rotation, rotationRate);
                else
                    targetPlayer = null;
            }
            // For boss rockets (start 3, accel 0.15), the speed is about 34.6 by the time the
            // 210-update range runs out, so the 48 cap is not reached.
            moveSpeed = Math.Min(moveSpeed + acceleration, maxMoveSpeed);
            velocity.X = Cos(rotation, moveSpeed);
            velocity.Y = Sin(rotation, moveSpeed);
            center += velocity;
            // The smoke point trails 33 px behind the centre along the heading.
            smokePos.X = center.X - Cos(rotation, 33);
            smokePos.Y = center.Y - Sin(rotation, 33);
            UpdateRects();
            // Range is checked before the decrement, so the rocket still moves on the update that
            // kills it.
            if (range <= 0 || !InRange(screenDimensions))
                alive = false;
            if (range > 0)
                range--;
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite, center, null, color, MathHelper.ToRadians(rotation), spriteSize / 2, 0.6f, SpriteEffects.None, 0f);
        }
        // Turn to face a given location, but with a capped turn speed
        private static float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {

            // Convert the angle to a heading
            currentAngle = (currentAngle / 180) * (float)Math.PI;

            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // Work out the angle between our heading and that object
            float absoluteAngleToTarget = (float)Math.Atan2(y, x);

            // Find the difference between our current angle and the target angle
            float relativeAngleToTarget = WrapAngle(absoluteAngleToTarget - currentAngle);

            float relativeAngleToTargetCapped =
                MathHelper.Clamp(relativeAngleToTarget, -turnSpeed, turnSpeed);

            // The result is converted back to degrees and lies in [-180, 180].
            return WrapAngle(currentAngle + relativeAngleToTargetCapped) * 180 / (float)Math.PI;

        }

        // Wrap angle to [-pi, +pi] - XNA version has problems on large and -ve angles
        private static float WrapAngle(float radians)
        {
            // The loops handle angles of any size, not just one turn out of range.
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }
    }
}
