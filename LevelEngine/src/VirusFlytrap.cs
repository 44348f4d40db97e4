/*
 * A stationary boss that alternates between idling, a multi-stage lick attack and a spit attack,
 * and can also lay down a grid of damaging slime tiles. Update first re-places the weak points,
 * then runs the AIState machine. Idle counts down and picks the next attack, using lastActions to
 * force a change after two identical choices. Lick steps through the lick stages every sixth tick,
 * moves damageRect to match the tongue and knocks back any player it touches. Spit changes frames
 * by spitTimer and fires one projectile at a chosen player. CreateSlime adds one tile per call
 * until its grid is full.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class VirusFlytrap : Boss
    {
        /// <summary>
        /// idle waits on idleTimer, while lick and spit each run a fixed timed sequence and then
        /// return to idle.
        /// </summary>
        private enum AIState { idle, lick, spit }

        /// <summary>
        /// Bounds of the slime grid: CreateSlime fills 16 rows per column and stops after column
        /// index 11, which makes 192 tiles in all.
        /// </summary>
        const int maxSlimeVert = 16;
        const int maxSlimeHoriz = 11;

        FrameAnimation frameAnimation;
        FrameAnimation animIdle = new FrameAnimation(1, 320, 256, -23, 0);
        /// <summary>
        /// Lick stages are stored in playing order; Update advances lickArrayInd through indices 0
        /// to 3.
        /// </summary>
        FrameAnimation[] animLick = new FrameAnimation[]
            {
                new FrameAnimation(4, 1024, 768, -119, 257),
                new FrameAnimation(4, 1024, 768, -119, 833),
                new FrameAnimation(4, 1024, 768, -119, 1601),
                new FrameAnimation(4, 1024, 768, -119, 2369),
                new FrameAnimation(4, 1024, 768, -119, 3137)
            };
        FrameAnimation animSpit = new FrameAnimation(4, 320, 256, 0, 0);

        Texture2D vineSheet;

        AIState AI;

        /// <summary>
        /// The two most recent attacks, oldest first; when both entries match, the next choice is
        /// forced to the other attack.
        /// </summary>
        AIState[] lastActions = new AIState[2];

        Texture2D seedTexture;

        Vector2 drawOffset;

        /// <summary>
        /// lickArrayInd is the current lick stage, and the three timers count Update calls within
        /// lick, idle and spit.
        /// </summary>
        int lickArrayInd, lickTimer, idleTimer, spitTimer;

        /// <summary>
        /// Area that hurts players during a lick; it moves only on certain lick frames and
        /// otherwise keeps its last value.
        /// </summary>
        public Rectangle damageRect = new Rectangle();
        /// <summary>
        /// True only on the Update in which a spit projectile is created, because Update clears it
        /// at the start of every call.
        /// </summary>
        public bool firedSpit;

        /// <summary>
        /// Cursor for the next slime tile: a row within the current column, then the column.
        /// </summary>
        int currentSlimeVert, currentSlimeHoriz;

        public VirusFlytrap(Texture2D spriteSheet, Texture2D seedTexture, Texture2D vineSheet, Vector2 position, Camera camera, int hp)
        {
            this.spriteSheet = spriteSheet;
            this.vineSheet = vineSheet;
            this.seedTexture = seedTexture;
            this.position = position;
            this.camera = camera;
            this.maxHP = this.HP = hp;

            //start idle
            AI = AIState.idle;

            //idle for 90 frames
            idleTimer = 90;

            //sprite draw offset
            drawOffset = new Vector2(320, 128);

            //set up death explosión variables
            this.deathExplosionDist = 192;
            this.deathOrigin = new Vector2(-155, 0);

            //no hit boxes
            hitBoxes = new Rectangle[0];

            //set up array of weak points
            weakPoints = new Rectangle[2];
            // The weak points sit left of position, and Update re-places them every tick so they
            // follow position.
            weakPoints[0] = new Rectangle((int)position.X - 306, (int)position.Y - 100, 280, 200);
            weakPoints[1] = new Rectangle((int)position.X - 267, (int)position.Y - 140, 200, 280);

            //set up spritsheet
            frameAnimation = animIdle;

            //temporarily set all animations to play at 0fps
            animIdle.FramesPerSecond = 0;

            for (int i = 0; i < 4; i++)
                animLick[i].FramesPerSecond = 0;

            animSpit.FramesPerSecond = 0;

            // Both entries start equal and neither is spit, so the first choice out of idle takes
            // the forced branch and is always a spit.
            lastActions[0] = AIState.idle;
            lastActions[1] = AIState.idle;

            Constructor();
        }

        /// <summary>
        /// Adds one DamageOverTime tile to wallList per call, moving down the current column and on
        /// to the next column after row 15; returns false, adding nothing, once column 11 is done.
        /// Positions are 64-pixel grid cells counted from fixed cells rather than from the boss:
        /// the first call places its tile at (326 * 64, 19 * 64) = (20864, 1216).
        /// </summary>
        public bool CreateSlime(List<Wall> wallList)
        {
            if (currentSlimeHoriz <= maxSlimeHoriz)
            {
                DamageOverTime newSlime = new DamageOverTime(new Vector2((currentSlimeHoriz + 6 + 320) * 64, (currentSlimeVert + 4 + 15) * 64), 0.5f, vineSheet, new FrameAnimation(6, 64, 64, 0, 0));

                // Tiles whose row and column parity match start on frame 3, so neighbouring tiles
                // start on different frames in a checkerboard.
                if (currentSlimeVert % 2 == currentSlimeHoriz % 2)
                    newSlime.anim.CurrentFrame = 3;

                wallList.Add(newSlime);

                if (currentSlimeVert < maxSlimeVert - 1)
                    currentSlimeVert++;
                else
                {
                    currentSlimeHoriz++;
                    currentSlimeVert = 0;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs once per tick; the AI switch must come before base.Update and the animation update,
        /// since it sets the frame and offsets they use.
        /// </summary>
        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime)
        {
            //normal update on hit rect and delay
            hit = false;
            firedSpit = false;

            //update weak points
            weakPoints[0].X = (int)position.X - 306;
            weakPoints[0].Y = (int)position.Y - 100;
            weakPoints[1].X = (int)position.X - 266;
            weakPoints[1].Y = (int)position.Y - 140;

            //AI processing based on current AI state
            switch (AI)
            {
                // The countdown drops once per Update, and the next attack is chosen only on the
                // tick it reaches exactly zero.
                case AIState.idle:
                    {
                        //subtract from idle timer (there may be more frames in the animation)
                        idleTimer--;

                        //when idle timer hits zero do something
                        if (idleTimer == 0)
                        {
                            //check for repeated actions
                            if (lastActions[0] == lastActions[1])
                            {
                                //if last two actions were spits, force lick
                                if (lastActions[0] == AIState.spit)
                                {
                                    //set AI to lick
                                    AI = AIState.lick;
                                    // lastActions shifts left: the older entry drops out and the
                                    // new action is appended.
                                    lastActions[0] = lastActions[1];
                                    lastActions[1] = AI;

                                    //start by processing lick 0
                                    lickArrayInd = 0;

                                    //start at frame 0 of lick 0
                                    lickTimer = 0;
                                    frameAnimation = animLick[lickArrayInd];
                                    frameAnimation.CurrentFrame = 0;
                                    // drawOffset is the origin used by Draw; the frame's right
                                    // edge plus one pixel and its vertical middle are placed at
                                    // position, so the lick extends to the left of the boss.
                                    drawOffset.X = frameAnimation.CurrentRect.Width + 1;
                                    drawOffset.Y = frameAnimation.CurrentRect.Height / 2;
                                }
                                //if last actions were anything but spit, force spit
                                else
                                {
                                    //set AI to spit
                                    AI = AIState.spit;
                                    lastActions[0] = lastActions[1];
                                    lastActions[1] = AI;
                                    
                                    //start at frame 0
                                    spitTimer = 0;
                                    // Spit starts on frame 0 at spitTimer 0; its origin puts the
                                    // frame 23 pixels short of its right edge at position.
                                    frameAnimation = animSpit;
                                    frameAnimation.CurrentFrame = 0;
                                    drawOffset.X = frameAnimation.CurrentRect.Width - 23;
                                    drawOffset.Y = frameAnimation.CurrentRect.Height / 2;

                                    //choose random player to target
                                    target = chooseRandomPlayer(playerList);
                                }
                            }
                            //if no recent repeats, chose attack randomly
                            else
                            {
                                //choose lick
                                if (random.Next(2) == 0)
                                {
                                    //set AI to lick
                                    AI = AIState.lick;
                                    // With no repeat, lick and spit each have an even chance from
                                    // random.Next(2); the setup matches the forced branches above.
                                    lastActions[0] = lastActions[1];
                                    lastActions[1] = AI;

                                    //start by processing lick 0
                                    lickArrayInd = 0;

                                    //start at frame 0 of lick 0
                                    lickTimer = 0;
                                    frameAnimation = animLick[lickArrayInd];
                                    frameAnimation.CurrentFrame = 0;
                                    drawOffset.X = frameAnimation.CurrentRect.Width + 1;
                                    drawOffset.Y = frameAnimation.CurrentRect.Height / 2;
                                }
                                //choose spit
                                else
                                {
                                    //set AI to spit
                                    AI = AIState.spit;
                                    lastActions[0] = lastActions[1];
                                    lastActions[1] = AI;

                                    //start at frame 0
                                    spitTimer = 0;
                                    frameAnimation = animSpit;
                                    frameAnimation.CurrentFrame = 0;
                                    drawOffset.X = frameAnimation.CurrentRect.Width - 23;
                                    drawOffset.Y = frameAnimation.CurrentRect.Height / 2;

                                    //choose random player to target
                                    target = chooseRandomPlayer(playerList);
                                }
                            }
                        }
                        break;
                    }

                case AIState.lick:
                    {
                        //every sixth frame, animate
                        lickTimer ++;

                        // Frames advance every sixth Update, so each lick frame is held for 6
                        // ticks; the stages used here play at 0 fps, so only this code moves them.
                        if(lickTimer % 6 == 0)
                        {
                            //present frame < list size
                            if (frameAnimation.CurrentFrame < frameAnimation.frames.Length - 1)
                            {
                                //go to next frame
                                frameAnimation.CurrentFrame += 1;
                            }
                            //present frame = list size, present lick < max
                            else if (lickArrayInd < 3)
                            {
                                //go to next lick
                                lickArrayInd += 1;
                                // A new stage restarts at its frame 0; stage 3 is the last one
                                // before the boss returns to idle.
                                frameAnimation = animLick[lickArrayInd];
                                frameAnimation.CurrentFrame = 0;
                            }
                            //present frame = list size, present lick = max
                            else
                            {
                                //set AI to idle
                                AI = AIState.idle;

                                //idle for 75 frames
                                idleTimer = 75;

                                //idle animation
                                frameAnimation = animIdle;
                                // The break leaves the lick case at once, so this tick skips both
                                // the damage-rect update and the player damage check.
                                frameAnimation.CurrentFrame = 0;
                                drawOffset.X = frameAnimation.CurrentRect.Width;
                                drawOffset.Y = frameAnimation.CurrentRect.Height / 2;
                                break;
                            }

                            //update size of damage rect and location
                            drawOffset.X = frameAnimation.CurrentRect.Width + 1;
                            drawOffset.Y = frameAnimation.CurrentRect.Height / 2;

                            // Only the listed frames move damageRect, and on other frames it stays
                            // where the last listed frame put it. A 1 by 1 rect at position marks
                            // the start and end of the sequence.
                            switch (lickArrayInd)
                            {
                                //frame sequence for first lick
                                case 0:
                                    switch (frameAnimation.CurrentFrame)
                                    {
                                        case 0:
                                            damageRect.X = (int)position.X;
                                            damageRect.Y = (int)position.Y;
                                            damageRect.Width = 1;
                                            damageRect.Height = 1;
                                            break;
                                        case 4:
                                            damageRect.X = (int)position.X - 928;
                                            damageRect.Y = (int)position.Y - 32;
                                            damageRect.Width = 768;
                                            damageRect.Height = 384;
                                            break;
                                    }
                                    break;

                                //frame sequence for second lick
                                case 1:
                                    switch (frameAnimation.CurrentFrame)
                                    {
                                        case 0:
                                            damageRect.X = (int)position.X - 1248 - 32;
                                            damageRect.Y = (int)position.Y + 128;
                                            damageRect.Width = 672;
                                            damageRect.Height = 320;
                                            break;
                                        case 2:
                                            damageRect.X = (int)position.X - 1024;
                                            damageRect.Y = (int)position.Y - 128;
                                            damageRect.Width = 768;
                                            damageRect.Height = 384;
                                            break;
                                        case 4:
                                            damageRect.X = (int)position.X - 1024;
                                            damageRect.Y = (int)position.Y - 384;
                                            damageRect.Width = 768;
                                            damageRect.Height = 384;
                                            break;
                                    }
                                    break;

                                //frame sequence for third lick
                                case 2:
                                    switch (frameAnimation.CurrentFrame)
                                    {
                                        case 0:
                                            damageRect.X = (int)position.X - 1216;
                                            damageRect.Y = (int)position.Y - 544;
                                            damageRect.Width = 896;
                                            damageRect.Height = 448;
                                            break;
                                        case 2:
                                            damageRect.X = (int)position.X - 1184;
                                            damageRect.Y = (int)position.Y - 336;
                                            damageRect.Width = 896;
                                            damageRect.Height = 448;
                                            break;
                                        case 4:
                                            damageRect.X = (int)position.X - 1024;
                                            damageRect.Y = (int)position.Y + 64;
                                            damageRect.Width = 768;
                                            damageRect.Height = 384;
                                            break;
                                    }
                                    break;

                                //frame sequence for fourth lick
                                case 3:
                                    // The fourth stage is drawn 64 pixels higher than its frame's
                                    // middle, while its damage rects are set from position as
                                    // usual.
                                    drawOffset.Y -= 64;
                                    switch (frameAnimation.CurrentFrame)
                                    {
                                        case 0:
                                            damageRect.X = (int)position.X - 896;
                                            damageRect.Y = (int)position.Y - 64;
                                            damageRect.Width = 768;
                                            damageRect.Height = 384;
                                            break;
                                        case 1:
                                            // Works out to position.X - 640, giving a narrower 384
                                            // by 256 area closer to the boss.
                                            damageRect.X = (int)position.X - 896 + 128 + 128;
                                            damageRect.Y = (int)position.Y - 128;
                                            damageRect.Width = 384;
                                            damageRect.Height = 256;
                                            break;
                                        case 2:
                                            damageRect.X = (int)position.X;
                                            damageRect.Y = (int)position.Y;
                                            damageRect.Width = 1;
                                            damageRect.Height = 1;
                                            break;
                                    }
                                    break;
                            }
                        }

                        //check for damage
                        for(int i = 0; i < playerList.Count; i++)
                        {
                            // Every player touching damageRect takes 1 damage each Update, so a
                            // player who stays inside is hit on every tick.
                            if (damageRect.Intersects(playerList[i].rect))
                            {
                                playerList[i].Damage(1);

                                // Knockback points away from a spot 512 pixels below position, at
                                // speed 12. A player level with position and 900 pixels left of it
                                // gets an angle of about -150 degrees, so its velocity becomes
                                // about (-10.4, -5.9), pushing it left and up.
                                double collisionAngle = Math.Atan2(playerList[i].rect.Center.Y - (position.Y + 512), playerList[i].rect.Center.X - position.X);
                                playerList[i].velocity.X = (float)Math.Cos(collisionAngle) * 12;
                                playerList[i].velocity.Y = (float)Math.Sin(collisionAngle) * 12;
                            }
                        }

                        break;
                    }

                case AIState.spit:
                    {
                        //add to spit timer
                        spitTimer ++;

                        // Frame schedule by spitTimer: ticks 1–14 show frame 0, 15–34 frame 1,
                        // 35–39 frame 2 and 40–54 frame 3; at tick 55 the boss returns to idle for
                        // 45 ticks.
                        if (spitTimer < 15)
                            frameAnimation.CurrentFrame = 0;
                        else if (spitTimer < 35)
                            frameAnimation.CurrentFrame = 1;
                        else if (spitTimer < 40)
                        {
                            //choose frame
                            frameAnimation.CurrentFrame = 2;

                            //create bullet on proper frame
                            if (spitTimer == 36)
                            {
                                // Fired once, at tick 36, from 256 pixels left of position and
                                // aimed at the target's center; Atan2 gives radians, which are
                                // converted to degrees for the bullet.
                                bullet holyNeedle = new bullet(seedTexture, position.X - 256, position.Y, (float)((Math.Atan2(target.Center.Y - (position.Y), target.Center.X - (position.X - 256)) * 180.0) / Math.PI), 32, 25, 0, 0, 32);

                                // The center offset is half the seed texture's size, so the bullet
                                // is placed by the middle of its image.
                                holyNeedle.centerOffset.X = seedTexture.Width / 2;
                                holyNeedle.centerOffset.Y = seedTexture.Height / 2;

                                ordnanceList.Add(holyNeedle);

                                firedSpit = true;
                            }
                        }
                        else if (spitTimer < 55)
                            frameAnimation.CurrentFrame = 3;
                        else if (spitTimer < 65)
                        {
                            AI = AIState.idle;
                            idleTimer = 45;
                            frameAnimation = animIdle;
                            frameAnimation.CurrentFrame = 0;
                            drawOffset.X = frameAnimation.CurrentRect.Width;
                            drawOffset.Y = frameAnimation.CurrentRect.Height / 2;
                        }
                        break;
                    }
            }

            // The base update runs after the AI, so it sees the weak points and state set above on
            // this same tick.
            base.Update(wallList, ordnanceList, playerList, gameTime);

            //update animation
            frameAnimation.Update(gameTime);
        }

        /// <summary>
        /// The sprite is scaled by 1.33 around drawOffset, so the offsets set in Update are in
        /// unscaled frame pixels.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //draw flytrap
            spriteBatch.Draw(spriteSheet, position, frameAnimation.CurrentRect, Color.White, 0, drawOffset, 1.33f, SpriteEffects.None, 0);
        }
    }
}
