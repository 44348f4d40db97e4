/*
 * A plane enemy that appears just outside one side of the screen, flies across toward the other
 * side, and fires bullets at a fixed angle. It removes itself once it has fully passed the far
 * edge. Its side and height are chosen in the constructor and again in the first Update that finds
 * playerPositionChecked false. Shoot runs every frame and treats refire as a counter that fills by
 * freezeCoeff until it reaches maxRefireRate.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace LevelEngine
{
    public class P38Lightning : Enemy
    {
        /// <summary>
        /// refire builds up toward maxRefireRate between shots, and pointAngle keeps the angle of
        /// the last bullet.
        /// </summary>
        private float refire, pointAngle;
        Player target;
        FrameAnimation flying;
        public int maxRefireRate = 10;
        public P38Lightning(Texture2D texture, Texture2D bulletTexture)
        {
            acceleration = 10;
            initMaxSpeed = maxSpeed = 10;
            rect.Width=302; rect.Height = 58; spriteOffset.X = -9; spriteOffset.Y = -45;
            damage = 1;
            sprite = texture;
            // The side comes from where position lies relative to the screen center. Left of
            // center puts the plane one full width beyond the left edge, facing right; otherwise
            // it sits at the right edge, facing left. Its height is 128 to 224 pixels below the
            // screen top.
            if (position.X < Engine.ScreenRect.Center.X)
            {
                position.X = Engine.ScreenRect.Left - rect.Width;
                rightFacing = true;
            }
            else
            {
                position.X = Engine.ScreenRect.Right;
                rightFacing = false;
            }
            position.Y = Engine.ScreenRect.Top + random.Next(128, 224);
            HP = HP;
            ordnanceTextures.Add(bulletTexture);
            material = mat.mechanical;
            flying = new FrameAnimation(4, 320, 128, 0, 0);
            flying.FramesPerSecond = 12;
            currentAnim = flying;
            Constructor();
        }
        /// <summary>
        /// Shoots a bullet.
        /// </summary>
        /// <param name="texture">texture of the bullet.</param>
        /// <param name="ordnanceList">.</param>
        void Shoot(Texture2D texture, List<Ordnance> ordnanceList, List<Player> playerList)
        {
            // With no players nothing fires and refire keeps filling. Each shot resets refire to
            // 0, so with maxRefireRate 10 and freezeCoeff 1 the plane fires on every eleventh
            // call.
            if (refire >= maxRefireRate && playerList.Count > 0)
            {
                float d = 99999;
                for (int i = 0; i < playerList.Count; i++)
                {
                    if (Vector2.Distance(Center, playerList[i].Center) < d)
                    {
                        d = Vector2.Distance(Center, playerList[i].Center);
                        target = playerList[i];
                    }
                }
                // The nearest player is stored in target, but the bullet angle depends only on
                // facing: 50 when facing right, 130 when facing left. The speed comes from
                // random.Next(13, 16).
                pointAngle = rightFacing ? 50 : 130;
                bullet x = new bullet(texture, Center.X, Center.Y, pointAngle, random.Next(13, 16), damage, 0, 0, 8);
                x.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(x);
                refire = 0;
                fired = true;
            }
            else
            {
                refire += freezeCoeff;
            }
        }
        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            closestPlayer = ClosestPlayer(playerList);
            // Placement is redone with the position at the first Update, so a position assigned
            // after construction decides the side; playerPositionChecked keeps this to a single
            // time.
            if (!playerPositionChecked)
            {
                if (position.X < Engine.ScreenRect.Center.X)
                {
                    position.X = Engine.ScreenRect.Left - rect.Width;
                    rightFacing = true;
                }
                else
                {
                    position.X = Engine.ScreenRect.Right;
                    rightFacing = false;
                }
                position.Y = Engine.ScreenRect.Top + random.Next(128, 224);
                playerPositionChecked = true;
            }
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            // Position moves by the current velocity before MovementGround runs for this frame.
            position += velocity;
            rectUpdate();
            MovementGround();
            Shoot(ordnanceTextures[0], ordnanceList, playerList);
            // Removal waits until the plane has cleared the side it flies toward: past the right
            // edge when facing right, or a full width past the left edge when facing left.
            if (rightFacing && position.X > Engine.ScreenRect.Right || !rightFacing && position.X < Engine.ScreenRect.Left - rect.Width)
            {
                alive = false;
            }
            currentAnim.Update(gameTime);
        }
    }
}
