/*
 * Defines a ground enemy that walks back and forth, hurting and knocking back players it touches,
 * and that curls into a rolling ball for a few seconds each time its HP falls to half. Update
 * first runs the wall checks, then moves and applies gravity, then runs a two-state machine:
 * Moving switches to Stasis when HP reaches half, and Stasis counts deadTimer up before restoring
 * the walking shape. Damage runs the base handling, keeps a running damage total, and while in
 * Stasis turns each hit into horizontal push that Update converts into rotation.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace LevelEngine
{
    public class Armadillo : Enemy
    {
        public enum State { Moving, Stasis };
        public State state = State.Moving;
        /// <summary>
        /// Counts Update calls spent in Stasis and is compared with maxDeadTimerInSeconds*60, so
        /// the default of 3 gives 180 calls.
        /// </summary>
        public int deadTimer;
        public double maxDeadTimerInSeconds = 3;
        /// <summary>
        /// Doubled starting HP: half of it is the Stasis threshold, and HP is reset to the full
        /// value both when entering and when leaving Stasis.
        /// </summary>
        public float OriginalHP;
        public float totalDamageDealt;

        float rotation;
        Vector2 spriteOrigin = Vector2.Zero;
        FrameAnimation walking;
        FrameAnimation stasis;

        public Armadillo(Texture2D texture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;

            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 5;

            rect.Width = 64;
            rect.Height = 128;
            spriteOffset.X = -32;

            damage = 1;

            // Doubles the inherited HP and records the result; an inherited 10 makes both HP and
            // OriginalHP 20.
            OriginalHP = HP *= 2;

            walking = new FrameAnimation(4, 128, 128, 0, 1);
            walking.FramesPerSecond = 8;
            stasis = new FrameAnimation(1, 64, 64, 0, 192);
            stasis.FramesPerSecond = 0;

            currentAnim = walking;

            Constructor();
        }

        public override void Damage(Ordnance ord)
        {
            base.Damage(ord);

            totalDamageDealt += ord.damage;

            if (totalDamageDealt > OriginalHP) //if the damage total exceeds orig HP, it won't count.
            {
                // Once the running total passes OriginalHP, subtracts from the shooter's points
                // and damageDealt; with ord.damage/maxHP*points = 10 and difficulty 2 this
                // subtracts 10 + 2*10/2 = 20, truncated to int.
                ord.player.statTracker.points -= (int)(ord.damage/maxHP*points + (Engine.difficulty*ord.damage/maxHP*points/2));
                ord.player.statTracker.damageDealt -= ord.damage;
            }

            if (state == State.Stasis)
            {
                // Only a curled armadillo is pushed, scaled by damage: a bullet with velocity.X 30
                // and damage 2 adds 1 to velocity.X, which Update then turns into rotation.
                velocity.X += ord.velocity.X * ord.damage/60;
            }

        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            if (!playerPositionChecked) //find which player to face once.
            {
                if (PlayerIsRight(ClosestPlayer(playerList)))
                    rightFacing = true;
                else
                    rightFacing = false;
                playerPositionChecked = true;
            }

            // Wall checks run against the current rect before the move, and rectUpdate afterwards
            // realigns the rect with the moved position.
            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideVert(wallList);
            WallCollideHoriz(wallList);

            position += velocity;
            if (!vaccuumed) velocity.Y += gravity;
            rectUpdate();

            switch (state)
            {
                case State.Moving:
                    //Switch direction when edge detected OR collision.
                    if ((!collisionAtPoint[2] && !collisionAtPoint[0] && onGround) || collisionAtPoint[1]) rightFacing = !rightFacing;
                    //Damage players
                    for (int i = 0; i < playerList.Count; i++)
                    {
                        // Contact damage applies only in Moving and only to players that are not
                        // respawning, so touching the curled ball is harmless.
                        if (playerList[i].respawnTimer == 0 && rect.Intersects(playerList[i].rect))
                        {
                            playerList[i].Damage(damage);

                            //knockback
                            double kbAngle = Math.Atan2(playerList[i].rect.Center.Y - rect.Center.Y, playerList[i].rect.Center.X - rect.Center.X);
                            // Pushes the player away from the armadillo's center at speed 18 along
                            // that angle; a player directly to the right gets velocity (18, 0).
                            playerList[i].velocity.X = (float)Math.Cos(kbAngle) * 18;
                            playerList[i].velocity.Y = (float)Math.Sin(kbAngle) * 18;
                        }
                    }

                    //Movement
                    if (!vaccuumed && onGround && HP > OriginalHP/2) MovementGround();
                    else if (HP <= OriginalHP/2) //halfway
                    {
                        // Entering Stasis stops all motion and swaps to the single 64x64 frame,
                        // centring the origin on that frame so rotation spins it in place; the
                        // offset of 32 moves the drawn position to match the moved origin.
                        velocity = Vector2.Zero;
                        state = State.Stasis;
                        currentAnim = stasis;
                        spriteOffset = Vector2.One * 32;
                        spriteOrigin = Vector2.One * 32;
                        HP = OriginalHP; //reset HP.

                        // The hitboxes shrink by 64 to fit the ball, and the exit branch adds the
                        // 64 back, so these two changes must stay in step.
                        rect.Height -= 64;
                        vertRect.Height -= 64;
                        horizRect.Height -= 64;
                        rectUpdate();
                    }
                    else SlowToStop();
                    break;

                case State.Stasis:
                    // Rotation follows horizontal speed, so a velocity.X of 35 turns the ball one
                    // radian per Update.
                    rotation += velocity.X / 35;
                    if (deadTimer < maxDeadTimerInSeconds*60)
                    {
                        deadTimer++;
                    }
                    else //resurrection.
                    {
                        deadTimer = 0;
                        state = State.Moving;
                        // rect.Height is set straight back to 128, while vertRect and horizRect
                        // grow by 64 to undo the shrink made on entry.
                        rect.Height = 128;
                        rotation = 0;
                        spriteOffset.X = -32;
                        spriteOffset.Y = 0;
                        spriteOrigin = Vector2.Zero;
                        HP = OriginalHP;

                        vertRect.Height += 64;
                        horizRect.Height += 64;

                        currentAnim = walking;
                        rectUpdate();
                    }
                    
                    break;
            }

            currentAnim.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the current frame flipped when facing left, rotated around spriteOrigin, which
            // is zero while walking and the frame center in Stasis.
            spriteBatch.Draw(
                sprite,
                position + spriteOffset, //position
                currentAnim.CurrentRect, //width x height are currentAnim's Width x Height.
                color, //color
                rotation, //rotation
                spriteOrigin, //origin
                spriteScale, //scale
                rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, //spriteeffects
                0f //zDepth
                );
        }
    }
}
