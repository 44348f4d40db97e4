/*
 * Large ground enemy with two collision rectangles, drawn as four separately animated parts from
 * one sprite sheet. Each Update runs the shared wall collisions and gravity, then only slows down
 * until PlayerWithinRange(1024) reports a player. After that it turns toward the nearest player,
 * hurts and knocks back anyone touching it, drives when out of range and stops within it. It also
 * fires a slow main gun and three-shot small-gun bursts on timers. gunFired is cleared at the
 * start of each Update and set when the small gun fires.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LevelEngine
{
    public class Tank : Enemy
    {

        FrameAnimation animBase = new FrameAnimation(2, 576, 256, 0, 0);
        FrameAnimation animTreads = new FrameAnimation(3, 409, 68, 0, 256);
        FrameAnimation animWheel = new FrameAnimation(1, 59, 64, 1152, 0);
        FrameAnimation animGun = new FrameAnimation(2, 109, 19, 1152, 128);
        Vector2 baseOffset = new Vector2(320, 256);
        Vector2 treadsOffset = new Vector2(200, 64);
        Vector2 wheelOffset = new Vector2(32, 34);
        Vector2 gunOffset = new Vector2(86, 98);

        float wheelRotation;
        /// <summary>
        /// Horizontal centre distance within which the tank counts as attacking: it stops driving
        /// and lets the main gun timer run below 120.
        /// </summary>
        public float range = 875;
        bool attacking;
        public bool gunFired;

        /// <summary>
        /// Small gun timing in timer[1] frames: gunRefire between shots of a burst, gunReload after
        /// a burst, and gunBurst as the shots left.
        /// </summary>
        float gunRefire = 5;
        float gunReload = 55;
        float gunBurst = 3;

        public Tank(Texture2D texture, Texture2D bulletTexture, int X, int Y)
        {
            sprite = texture;
            ordnanceTextures.Add(bulletTexture);

            position.X = X;
            position.Y = Y;

            

            //Stats
            gravity = 0.5f;
            acceleration = .25f;
            initMaxSpeed = maxSpeed = 3f;
            spriteOffset.Y = 110;
            rightFacing = false;
            damage = 50;
            material = mat.mechanical;
            vaccuumable = false;

            // Body rectangle plus a raised second rectangle. Their X and Y are copied into
            // rectArrayOffset, and Update switches rectangle 1's X offset with facing.
            rectArray = new Rectangle[]
            {
                new Rectangle(0, 0, 384, 110),
                new Rectangle(105, -76, 146, 74)
            };

            rectArrayOffset = new Vector2[rectArray.Length];

            for (int i = 0; i < rectArrayOffset.Length; i++)
                rectArrayOffset[i] = new Vector2(rectArray[i].X, rectArray[i].Y);

            spriteOffset.X = 192;
            spriteOffset.Y = 112;
            

            // timer[0] drives the main gun and starts at 120. timer[1] drives the small gun and
            // starts at 0, so the small gun fires on the first sighted frame.
            timer.Add(120);
            timer.Add(0);


            Constructor();



            

        }

        private void ShootMainGun(List<Ordnance> ordnanceList)
        {
            // The shell starts 48 above the centre and is advanced seven steps of its own
            // velocity; resetting timer[0] to 180 starts the cooldown counted in Update.
            bullet newbullet = new bullet(ordnanceTextures[0], Center.X, Center.Y - 48, (float)(rightFacing ? 0 : -180), 38, damage, 0, 0, 10);
            newbullet.center += newbullet.velocity * 7;
            newbullet.centerOffset.Y = 2;
            newbullet.centerOffset.X = 60;
            newbullet.origin = Ordnance.Origin.enemy;
            newbullet.explodeParticles = true;
            newbullet.createSparks = false;
            ordnanceList.Add(newbullet);
            timer[0] = 180;
            fired = true;
        }

        private void ShootSmallGun(List<Ordnance> ordnanceList)
        {
            // Fires from 224 units toward the facing side, with an angle jitter of -2 to +1 and a
            // speed of 30 or 31.
            bullet newbullet = new bullet(ordnanceTextures[0], Center.X + (rightFacing ? 224 : -224), Center.Y + 18, (float)((rightFacing ? 0 : -180) + random.Next(4) - 2), random.Next(30, 32), 3, 0, 0, 10);
            newbullet.origin = Ordnance.Origin.enemy;
            ordnanceList.Add(newbullet);
            
            // From gunBurst 3 the shots set timer[1] to 5, 5, then 55, and gunBurst returns to 3,
            // so it is never left at 0 here.
            gunBurst--;
            if (gunBurst > 0)
                timer[1] = gunRefire;
            else
            {
                gunBurst = 3;
                timer[1] = gunReload;

            }
            gunFired = true;
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            gunFired = false;

            // Faces the closest player once, on the first Update.
            if (!playerPositionChecked)
            {
                if (PlayerIsRight(ClosestPlayer(playerList)))
                {
                    rightFacing = true;
                }
                else
                {
                    rightFacing = false;
                }

                playerPositionChecked = true;
            }




            UpdateCollisionPoints(wallList);

            WallSlantCollisions(wallList);
            WallCollideVert(wallList);
            WallCollideHoriz(wallList);
            if (!vaccuumed)
                velocity.Y += gravity;

            

            position += velocity;
            // Wheel spin follows horizontal speed; velocity.X 3 turns them 0.06 per frame.
            wheelRotation += velocity.X / 50;
            rectUpdate();


            if (playerSighted)
            {

                // Each player overlapping either rectangle takes 3 damage per rectangle per frame.
                // They are pushed at speed 16 away from the tank's rear edge at the raised
                // rectangle's centre height.
                for (int i = 0; i < rectArray.Length; i++)
                {

                    for (int j = 0; j < playerList.Count; j++)
                    {
                        if (rectArray[i].Intersects(playerList[j].rect))
                        {
                            playerList[j].Damage(3);
                            double angle = Math.Atan2(playerList[j].rect.Center.Y - rectArray[1].Center.Y, 
                                playerList[j].rect.Center.X - (rightFacing ? rectArray[0].Left : rectArray[0].Right));

                            playerList[j].velocity.X = (float)Math.Cos(angle) * 16;
                            playerList[j].velocity.Y = (float)Math.Sin(angle) * 16;

                        }
                    }
                }


                



                closestPlayer = ClosestPlayer(playerList);
                attacking = Math.Abs(closestPlayer.Center.X - Center.X) <= range;
                rightFacing = PlayerIsRight(closestPlayer);

                // Sprite and raised-rectangle offsets are mirrored for the two facings.
                if (rightFacing)
                {
                    spriteOffset.X = 257;
                    spriteOffset.Y = 112;
                    rectArrayOffset[1].X = 133;
                }
                else
                {
                    spriteOffset.X = 192;
                    spriteOffset.Y = 112;
                    rectArrayOffset[1].X = 105;
                }


                if (!attacking)
                {
                    // && binds tighter than ||: it drives when collision point 1 is set, or when
                    // point 0 is set, point 2 is clear and it is on the ground.
                    if (!collisionAtPoint[2] && collisionAtPoint[0] && onGround || collisionAtPoint[1]) MovementGround();
                    else SlowToStop();
                }
                else
                {
                    SlowToStop();
                }

                // Tread animation follows speed: velocity.X 3 gives 18 frames per second, and 0
                // stops it.
                animTreads.FramesPerSecond = (int)(Math.Abs(velocity.X) * 6);

                // After a shot timer[0] counts from 180 down to 120 even out of range, then only
                // while attacking, and the gun fires at 0. With freezeCoeff 1 that is 60 frames of
                // cooldown, then 120 attacking frames.
                if (timer[0] > 120 || attacking) timer[0] -= freezeCoeff;
                if (timer[0] <= 0)
                    ShootMainGun(ordnanceList);

                // The small gun cycles whenever a player is sighted, attacking or not.
                if (timer[1] > 0 || gunBurst == 0) timer[1] -= freezeCoeff;
                else ShootSmallGun(ordnanceList);


                // Base frame 1 shows just after a main gun shot, while timer[0] is above 172. Gun
                // frame 1 shows while timer[1] is at most 2.
                animBase.CurrentFrame = timer[0] > 172 ? 1 : 0;
                animGun.CurrentFrame = timer[1] > 2 ? 0 : 1;




                    
                animTreads.Update(gameTime);
            }
            else
            {
                SlowToStop();
                if (PlayerWithinRange(1024, playerList))
                {
                    playerSighted = true;
                }
            }
        }


        /// <summary>
        /// Five wheels are drawn unflipped, 64 apart, starting 192 or 128 left of the anchor by
        /// facing; the other parts flip horizontally when facing left.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {

            spriteBatch.Draw(sprite, position + spriteOffset, animBase.CurrentRect,
                color, 0, baseOffset, 1, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);

            for (int i = 0; i < 5; i++)
            {
                spriteBatch.Draw(sprite, position + spriteOffset + Vector2.UnitX * (i * 64 + (rightFacing ? -192 : -128)) -
                    Vector2.UnitY * 30, animWheel.CurrentRect,
                  color, wheelRotation, wheelOffset, 1, SpriteEffects.None, 0);

            }
            spriteBatch.Draw(sprite, position + spriteOffset + Vector2.UnitX * (rightFacing ? -71 : 0), animTreads.CurrentRect,
                color, 0, treadsOffset, 1, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);


            spriteBatch.Draw(sprite, position + spriteOffset + Vector2.UnitX * (rightFacing ? 163 : -163), animGun.CurrentRect,
                color, 0, gunOffset, 1, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
        }
    }
}
