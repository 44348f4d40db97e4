/*
 * A crawling enemy that clings to solid walls, floors and ceilings and carries its hitbox and
 * sprite rotation around corners. wallNum records the current surface, and Update runs in a fixed
 * order. It first checks sight and runs the base update. Horizontal, then vertical collisions with
 * WallStandard walls move it onto a new surface. A pull toward that surface follows, and so does a
 * corner wrap when it has left the surface. Finally velocity is applied and the climber chases or
 * slows. Every surface change swaps the hitbox through changeWalls and sets rotation, so the box,
 * the pull direction and the sprite stay in step.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;

namespace LevelEngine
{
    public class WallClimber : Enemy
    {
        /// <summary>
        /// The only animation, played at 10 frames per second and advanced only while a player is
        /// sighted.
        /// </summary>
        FrameAnimation move;
        /// <summary>
        /// Radians matching wallNum: 0 on the floor, π/2 on the left wall, π on the ceiling, and
        /// -π/2 or the equivalent 3π/2 on the right wall.
        /// </summary>
        float rotation;
        /// <summary>
        /// Rotation pivot within the frame; Draw places this point at the hitbox centre.
        /// </summary>
        Vector2 spriteOrigin;
        /// <summary>
        /// Surface the climber clings to: 0 right wall, 1 floor, 2 left wall, 3 ceiling. It starts
        /// on the floor.
        /// </summary>
        private int wallNum = 1;

        public WallClimber(Texture2D sprite, Vector2 position, int hp, int damage)
        {
            this.sprite = sprite;
            this.position = position;
            this.HP = hp;
            this.damage = damage;

            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 5;

            this.rect.Width = 96;
            this.rect.Height = 64;

            spriteOffset.X = -32;

            move = new FrameAnimation(7, 192, 64, 0, 0);
            move.FramesPerSecond = 10;

            currentAnim = move;

            spriteOrigin.X = 96;
            spriteOrigin.Y = 32;

            Constructor();
        }

        /// <summary>
        /// Swaps the hitbox between 96x64 for the floor or ceiling and 64x96 for a wall; each
        /// surface change calls it once.
        /// </summary>
        void changeWalls()
        {
            int temp = rect.Width;
            rect.Width = rect.Height;
            rect.Height = temp;
        }


        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            // Sighting latches: once any player comes within 700 pixels of the centre, nothing
            // here clears it.
            if (!playerSighted && playerList.Any(item => Vector2.Distance(Center, item.Center) <= 700))
            {
                playerSighted = true;
            }
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            // Horizontal pass: only solid WallStandard walls count, only while moving sideways.
            // Only the first intersecting wall is handled, because of the break.
            for (int i = 0; i < wallList.Count; i++)
            {
                if (wallList[i] is WallStandard)
                {
                    if (wallList[i].jumpThrough == false)
                    {
                        if (velocity.X != 0 && horizRect.Intersects(wallList[i].rect))
                        {
                            // The wall is to the climber's left, so it snaps to the wall's right
                            // face. Coming off the floor or ceiling, it moves onto the left wall
                            // after a fixed nudge of 37 up or 1 down.
                            if (rect.Center.X > wallList[i].rect.Center.X)
                            {
                                position.X = wallList[i].position.X + wallList[i].rect.Width;
                                velocity.X = 0;
                                onGround = true;

                                if (wallNum == 1 || wallNum == 3)
                                {
                                    if (wallNum == 1)
                                        position.Y -= 37;
                                    else
                                        position.Y += 1;
                                    changeWalls();
                                    wallNum = 2;
                                    rotation = (float)(Math.PI / 2);
                                }
                            }
                            else
                            {
                                // The wall is to the right. The snap uses the pre-swap width of
                                // 96, and the +32 nudge makes it flush once the width becomes 64:
                                // X = wall.X - 96 + 32 = wall.X - 64.
                                position.X = wallList[i].position.X - rect.Width;
                                velocity.X = 0;
                                onGround = true;
                                if (wallNum == 1 || wallNum == 3)
                                {
                                    if (wallNum == 1)
                                    {
                                        position.X += 32;
                                        position.Y -= 37;
                                    }

                                    else
                                        position.X += 32;
                                    changeWalls();
                                    wallNum = 0;
                                    rotation = (float)(-Math.PI / 2);
                                }
                            }
                            // Runs before the vertical pass reads rect and vertRect.
                            rectUpdate();
                            break;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }


            // Vertical pass: unlike the horizontal one, it does not skip jump-through walls, and
            // it handles only the first wall hit while moving vertically.
            for (int i = 0; i < wallList.Count; i++)
            {
                if (wallList[i] is WallStandard)
                {
                    if (velocity.Y != 0 && vertRect.Intersects(wallList[i].rect))
                    {
                        // The climber is below the wall, so it moves onto the ceiling and sits 1
                        // pixel under the wall's bottom. The X nudges of -33 from the right wall
                        // and +24 from the left wall precede the swap.
                        if (rect.Center.Y > wallList[i].rect.Center.Y)
                        {
                            if (wallNum == 0 || wallNum == 2)
                            {
                                if (wallNum == 0)
                                    position.X -= 33;
                                else
                                    position.X += 24;
                                changeWalls();
                                wallNum = 3;
                                rotation = (float)(Math.PI);
                                rectUpdate();
                            }
                            position.Y = wallList[i].position.Y + wallList[i].rect.Height + 1;
                            velocity.Y = 0;
                            onGround = true;
                        }
                        else
                        {

                            // The climber is above the wall, so it moves onto the floor. Its top
                            // is set using the already swapped height of 64.
                            if (wallNum == 0 || wallNum == 2)
                            {
                                if (wallNum == 0)
                                    position.X -= 33;
                                else
                                    position.X -= 0;
                                changeWalls();
                                wallNum = 1;
                                rotation = 0;
                                rectUpdate();
                            }
                            position.Y = wallList[i].position.Y - rect.Height;
                            velocity.Y = 0;
                            onGround = true;
                        }

                        rectUpdate();
                        break;
                    }
                }
            }


            if (!vaccuumed)
            {
                //Climber inverse gravity
                switch (wallNum)
                {
                    case 0://right wall
                        // The pull adds 0.5 toward the surface each frame, and a collision zeroes
                        // it while the surface is there. If the surface is gone and nothing else
                        // changes velocity.X, it reads 0, 0.5, 1, 1.5, 2 at the check, then wraps
                        // on the sixth frame. Moving up the right wall it wraps onto the floor on
                        // top; moving down, onto the ceiling underneath.
                        if (velocity.X > 2)//default wall attach
                        {
                            changeWalls();
                            if (rightFacing)
                            {
                                position.X += 4;
                                position.Y += 42;
                                wallNum = 1;
                                rotation = 0;
                                velocity.Y = 1;
                            }
                            else
                            {
                                position.X += 16;
                                position.Y -= 13;
                                wallNum = 3;
                                rotation = (float)Math.PI;
                                velocity.Y = -1;
                            }
                        }
                        // Pull toward the right wall.
                        velocity.X += gravity;
                        break;
                    case 1://floor
                        // Past a floor edge, the climber wraps down onto the wall face below, left
                        // or right depending on facing, with a 1 pixel-per-frame push against it.
                        if (velocity.Y > 2)
                        {
                            changeWalls();
                            if (rightFacing)
                            {
                                position.Y -= 2;
                                position.X -= 16;
                                wallNum = 2;
                                rotation = (float)(Math.PI / 2);
                                velocity.X = -1;
                            }
                            else
                            {
                                position.X += 46;
                                position.Y -= 20;
                                wallNum = 0;
                                rotation = (float)(3 * Math.PI / 2);
                                velocity.X = 1;
                            }
                        }
                        // Pull downward onto the floor.
                        velocity.Y += gravity;
                        break;
                    case 2://left wall
                        // Past the left wall's end, a right-facing climber moves onto the ceiling
                        // and a left-facing one onto the floor.
                        if (velocity.X < -2)
                        {
                            changeWalls();
                            if (rightFacing)
                            {
                                position.X -= 32;
                                position.Y -= 17;
                                wallNum = 3;
                                rotation = (float)Math.PI;
                                velocity.Y = -1;
                            }
                            else
                            {
                                position.X -= 30;
                                position.Y += 50;
                                wallNum = 1;
                                rotation = 0;
                                velocity.Y = 1;
                            }
                        }
                        // Pull toward the left wall.
                        velocity.X -= gravity;
                        break;
                    case 3://ceiling
                        // Past a ceiling edge, the climber wraps up onto the wall face above: the
                        // right wall when facing right, else the left wall.
                        if (velocity.Y < -2)
                        {
                            changeWalls();
                            if (rightFacing)
                            {
                                position.X += 50;
                                position.Y -= 40;
                                wallNum = 0;
                                rotation = (float)(3 * Math.PI / 2);
                                velocity.X = 1;
                            }
                            else
                            {
                                position.Y -= 58;
                                position.X -= 18;
                                wallNum = 2;
                                rotation = (float)(Math.PI / 2);
                                velocity.X = -1;
                            }
                        }
                        // Pull upward onto the ceiling.
                        velocity.Y -= gravity;
                        break;
                }
            }


            //climber movement
            position += velocity;
            // Refreshes the hitbox after the move.
            rectUpdate();

            if (playerSighted)
            {
                // The closest player is chosen once and then kept, even if another player later
                // comes nearer.
                if (closestPlayer == null)
                {
                    float closestDistance = float.MaxValue;
                    for (int i = 0; i < playerList.Count; i++)
                    {
                        if (Vector2.Distance(this.Center, playerList[i].Center) < closestDistance)
                        {
                            closestDistance = Vector2.Distance(this.Center, playerList[i].Center);
                            closestPlayer = playerList[i];
                        }
                    }
                }

                // Facing follows only the horizontal position of the target, even while on a wall.
                if (closestPlayer.Center.X > Center.X)
                {
                    rightFacing = true;
                }
                else
                {
                    rightFacing = false;
                }

                // Onground is only true here if a collision set it this frame or it was already
                // set; without it the climber slows down rather than accelerating.
                if (onGround)
                {
                    Movement();
                }
                else
                {
                    Stop();
                }

                move.Update(gameTime);
            }
            else
            {
                Stop();
            }
 
        }

        /// <summary>
        /// Accelerates along the current surface by 0.75 per frame, capped at maxSpeed of 5. Facing
        /// right, it moves right on the floor, up the right wall, left on the ceiling and down the
        /// left wall; facing left reverses each direction.
        /// </summary>
        private void Movement()
        {
            if (rightFacing)
            {
                switch (wallNum)
                {
                    case 0:
                        velocity.Y -= acceleration;
                        if (velocity.Y <= -maxSpeed)
                            velocity.Y = -maxSpeed;
                        break;
                    case 1:
                        velocity.X += acceleration;
                        if (velocity.X >= maxSpeed)
                            velocity.X = maxSpeed;
                        break;
                    case 2:
                        velocity.Y += acceleration;
                        if (velocity.Y >= maxSpeed)
                            velocity.Y = maxSpeed;
                        break;
                    case 3:
                        velocity.X -= acceleration;
                        if (velocity.X <= -maxSpeed)
                            velocity.X = -maxSpeed;
                        break;
                }
            }
            else
            {
                switch (wallNum)
                {
                    case 0:
                        velocity.Y += acceleration;
                        if (velocity.Y >= maxSpeed)
                            velocity.Y = maxSpeed;
                        break;
                    case 1:
                        velocity.X -= acceleration;
                        if (velocity.X <= -maxSpeed)
                            velocity.X = -maxSpeed;
                        break;
                    case 2:
                        velocity.Y -= acceleration;
                        if (velocity.Y <= -maxSpeed)
                            velocity.Y = -maxSpeed;
                        break;
                    case 3:
                        velocity.X += acceleration;
                        if (velocity.X >= maxSpeed)
                            velocity.X = maxSpeed;
                        break;
                }
            }
        }

        /// <summary>
        /// Slows the movement along the surface by one acceleration step per frame, snapping to 0
        /// when within a step. From 5 on the floor, X goes 4.25, 3.5, 2.75, 2, 1.25, 0.5, then 0.
        /// The X component is used on the floor or ceiling, the Y component on walls.
        /// </summary>
        public void Stop()
        {
            if (wallNum == 1 || wallNum == 3)
            {
                if (velocity.X >= acceleration)
                {
                    velocity.X -= acceleration;
                }
                else if (velocity.X >= 0)
                {
                    velocity.X = 0;
                }
                else if (velocity.X <= -acceleration)
                {
                    velocity.X += acceleration;
                }
                else if (velocity.X <= 0)
                {
                    velocity.X = 0;
                }
            }
            else
            {
                if (velocity.Y >= acceleration)
                {
                    velocity.Y -= acceleration;
                }
                else if (velocity.Y >= 0)
                {
                    velocity.Y = 0;
                }
                else if (velocity.Y <= -acceleration)
                {
                    velocity.Y += acceleration;
                }
                else if (velocity.Y <= 0)
                {
                    velocity.Y = 0;
                }
            }
        }



        /// <summary>
        /// Draws the current frame at the hitbox centre, rotated about spriteOrigin. The unflipped
        /// frame is used when facing left.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite,
                 position + new Vector2(rect.Width / 2, rect.Height / 2),
                new Rectangle?(move.CurrentRect), color, rotation, spriteOrigin, 1f, !rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0f);
        }




    }
}
