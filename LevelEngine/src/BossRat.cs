/*
 * Runs a boss enemy as a per-frame state machine with five states: Idle, Walk, Punch, Flip and
 * Missiles. Each Update first picks the floor height (the lower floor, or a raised platform inside
 * two fixed world X ranges), applies gravity and clamps to that floor, and re-centres the
 * weak-point box on the boss. It then runs the current state, picks an airborne jump frame, calls
 * the base Update and advances the current animation. The fields stateTimer, melee, playerHit and
 * walkToPunch carry over between frames and are handed from one state to the next. Draw shows the
 * jump frame while airborne and anchors each animation through its entry in animOffset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace LevelEngine
{
    public class BossRat : Boss
    {
        //the current animation being displayed
        FrameAnimation currentAnim;
        /// <summary>
        /// AI starts at Idle because the field defaults to 0.
        /// </summary>
        enum AIState { Idle = 0, Walk = 1, Punch = 2, Flip = 3, Missiles = 4, };
        AIState AI;
        //animations
        FrameAnimation animIdle = new FrameAnimation(8, 320, 192, 0, 1216);
        FrameAnimation animWalk = new FrameAnimation(9, 320, 192, 0, 000);
        FrameAnimation animPunch = new FrameAnimation(6, 320, 191, 0, 000 + 193);
        FrameAnimation animFlip = new FrameAnimation(7, 384, 383, 0, 000 + 385);
        FrameAnimation animMissiles = new FrameAnimation(4, 320, 191, 0, 000 + 769);
        FrameAnimation animJump = new FrameAnimation(3, 320, 255, 0, 000 + 961);
        /// <summary>
        /// Draw looks up the current animation, or animJump while airborne, so every animation Draw
        /// can reach needs an entry here or the lookup throws KeyNotFoundException.
        /// </summary>
        Dictionary<FrameAnimation, Vector2> animOffset = new Dictionary<FrameAnimation, Vector2>();
        float gravity = 0.5f;
        //how long he will wait before taking his next action
        int stateTimer = 120;
        /// <summary>
        /// Set by the floor clamp and by the drop-off step; Punch and Flip only advance while this
        /// is true.
        /// </summary>
        bool onGround = true;
        public EnemyMelee melee;
        Texture2D sliceSprite;
        Texture2D rocketSprite;
        /// <summary>
        /// lowerAlt is the spawn Y and platformAlt sits 192 px higher, since screen Y grows
        /// downward; groundAlt is reselected from the two on every Update.
        /// </summary>
        float lowerAlt;
        float platformAlt;
        float groundAlt;
        /// <summary>
        /// Chosen in Idle; it decides whether reaching the target leads to Punch (true) or Flip
        /// (false).
        /// </summary>
        bool walkToPunch;
        /// <summary>
        /// Records whether the last expired melee hit anyone; Punch uses it at frame 5 to choose
        /// Idle or Flip.
        /// </summary>
        bool playerHit;
        public BossRat(Texture2D spriteSheet, Texture2D sliceSprite, Texture2D rocketSprite, int X, int Y, int hp)
        {
            this.spriteSheet = spriteSheet;
            this.sliceSprite = sliceSprite;
            this.rocketSprite = rocketSprite;
            position.X = X;
            position.Y = Y;
            // maxHP and HP both start at the given value.
            this.maxHP = HP = hp;

            rightFacing = false;

            deathExplosionDist = 256;    //how long the explosions will radiate out from the boss
            deathOrigin.X = 0;         //where the explosion come world coords in relation to the boss' position
            deathOrigin.Y = -80;

            maxSpeed = 8;
            acceleration = 1;

            lowerAlt = position.Y;
            platformAlt = lowerAlt - 192;

            //Create the hitboxes
            hitBoxes = new Rectangle[0];

            weakPoints = new Rectangle[1];
            // Only the size matters here; Update places the box bottom-centred on position every
            // frame.
            weakPoints[0] = new Rectangle(0, 0, 140, 160);

            //prep animations
            currentAnim = animIdle;

            //start it's idle animation
            animOffset.Add(animIdle, new Vector2(128, 192));
            animIdle.FramesPerSecond = 11;

            animOffset.Add(animWalk, new Vector2(128, 192));
            animWalk.FramesPerSecond = 17;

            animOffset.Add(animPunch, new Vector2(128, 192));
            animPunch.FramesPerSecond = 10;

            animOffset.Add(animFlip, new Vector2(192, 384));
            animFlip.FramesPerSecond = 13;

            animOffset.Add(animMissiles, new Vector2(128, 192));
            animMissiles.FramesPerSecond = 8;
            // Stays paused until the Missiles state starts it, so the state can hold on its last
            // frame and then play in reverse.
            animMissiles.playAnimation = false;

            animOffset.Add(animJump, new Vector2(128, 192));
            // Never played; Update sets its frame directly from the vertical velocity while the
            // boss is airborne.
            animJump.playAnimation = false;

            Constructor();
        }
        /// <summary>
        /// Works only from the lower floor. With gravity 0.5 applied before each move, the rise is
        /// 14 + 13.5 + … + 0.5 = 203 px over 28 updates, which clears the 192 px step up to the
        /// platform.
        /// </summary>
        void Jump()
        {
            if (groundAlt == lowerAlt)
            {
                velocity.Y -= 14.5f;
                onGround = false;
            }
        }
        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime)
        {
            // The platform applies only when the feet are above it and X falls in one of the two
            // spans. The -1 lets a boss standing exactly at platformAlt count as on it, while a
            // boss moved 1 px lower fails the test and falls to the lower floor.
            if (position.Y - 1 < platformAlt && ((position.X > 27263 && position.X < 27584) || (position.X > 28093 && position.X < 28416)))
            {
                groundAlt = platformAlt;
            }
            else
            {
                groundAlt = lowerAlt;
            }

            // Gravity is applied every frame, and the clamp below cancels it while grounded.
            velocity.Y += gravity;
            position += velocity;

                if (position.Y > groundAlt)
                {
                    position.Y = groundAlt;
                    velocity.Y = 0;
                    onGround = true;
                }
                else if (velocity.Y != 0)
                {
                    onGround = false;
                }

            //Update the hitboxes
            weakPoints[0].X = (int)(position.X - weakPoints[0].Width / 2);
            weakPoints[0].Y = (int)(position.Y - weakPoints[0].Height);

           
            switch (AI)
            {
                    //he's doing absolutely nothing currently
                case AIState.Idle:
                    SlowToStop();
                    //check state timer and do something
                    if (stateTimer > 0)
                    {
                        stateTimer--;
                    }
                    else
                    {
                        //choose a new state
                        int choice = random.Next(7);
                        switch (choice)
                        {
                            //walk to punch
                            case 0: case 1: case 2:
                                walkToPunch = true;
                                AI = AIState.Walk;
                                currentAnim = animWalk;
                                currentAnim.CurrentFrame = 0;
                                target = chooseRandomPlayer(playerList);
                                // If the boss stands on the platform and the target is below it,
                                // it drops 1 px so that next frame's platform test fails and
                                // gravity takes it down to the lower floor.
                                if (groundAlt == platformAlt && target.rect.Center.Y > platformAlt)
                                {
                                    position.Y += 1;
                                    onGround = false;
                                }
                                break;
                                //walk to flip
                            case 3: case 4: case 5:
                                walkToPunch = false;
                                AI = AIState.Walk;
                                currentAnim = animWalk;
                                currentAnim.CurrentFrame = 0;
                                target = chooseRandomPlayer(playerList);
                                if (groundAlt == platformAlt && target.rect.Center.Y > platformAlt)
                                {
                                    position.Y += 1;
                                    onGround = false;
                                }
                                break;
                                //missiles
                            case 6:
                                AI = AIState.Missiles;
                                currentAnim = animMissiles;
                                currentAnim.CurrentFrame = 0;
                                currentAnim.playAnimation = true;
                                // The closest player only sets the facing; each rocket later picks
                                // its own random target.
                                target = ClosestPlayer(playerList);
                                rightFacing = target.rect.Center.X > position.X;
                                // Reset to 0 so the Missiles state can count up from it.
                                stateTimer = 0;
                                break;
                        }
                    }
                    break;
                //he's walking somewhere
                case AIState.Walk:
                    rightFacing = target.rect.Center.X > position.X;
                    if (walkToPunch)
                    {
                        // Inside 160 px it brakes every frame but only enters Punch once it is on
                        // the ground, so a boss in mid-jump keeps sliding until it lands.
                        if(Math.Abs(target.rect.Center.X - position.X) < 160)
                        {
                            if (onGround)
                            {
                                AI = AIState.Punch;
                                currentAnim = animPunch;
                                currentAnim.CurrentFrame = 0;
                            }
                            SlowToStop();
                        }
                        else 
                        {
                            // Jumps only when the target is above the platform and within 256 px
                            // horizontally; otherwise it keeps walking.
                            if (onGround && target.rect.Center.Y < platformAlt && Math.Abs(target.rect.Center.X - position.X) < 256)
                            {
                                Jump();
                            }
                            MovementHoriz();
                        }
                    }
                    else
                    {
                        // Flip starts from farther out (224 px) and jumps from farther out (320
                        // px) than Punch.
                        if (Math.Abs(target.rect.Center.X - position.X) < 224)
                        {
                            if (onGround)
                            {
                                AI = AIState.Flip;
                                currentAnim = animFlip;
                                currentAnim.CurrentFrame = 0;
                            }
                            SlowToStop();
                        }
                        else
                        {
                            if (onGround && target.rect.Center.Y < platformAlt && Math.Abs(target.rect.Center.X - position.X) < 320)
                            {
                                Jump();
                            }
                            MovementHoriz();
                        }
                    }
                    break;
                //he's punching
                case AIState.Punch:
                    SlowToStop();
                    // While airborne the punch animation is paused rather than reset, so it
                    // resumes on landing.
                    if (onGround)
                    {
                        currentAnim.playAnimation = true;
                        if (currentAnim.CurrentFrame == 2)
                        {
                            // The null check keeps a single melee alive while the animation
                            // lingers on frame 2; it has damage 30 and lasts 15 updates.
                            if (melee == null)
                            {
                                melee = new EnemyMelee(this, 30);
                                melee.lifeLeft = 15;
                            }
                        }
                        if (melee != null && melee.lifeLeft > 0)
                        {
                            for (int i = 0; i < playerList.Count; i++)
                            {
                                // The playersHit check means each player takes damage at most once
                                // per melee, and players with a running respawn timer are skipped.
                                if (!melee.playersHit.Contains(playerList[i]) && playerList[i].respawnTimer == 0 && melee.rect.Intersects(playerList[i].rect))
                                {
                                    playerList[i].Damage(melee.damage);
                                    melee.playersHit.Add(playerList[i]);
                                    // The knockback points from the boss's feet, nudged 14 px
                                    // down, toward the player's centre. A player 100 px right and
                                    // 100 px above the feet gives Atan2(-86, 100) ≈ -40.7°, so the
                                    // player's velocity becomes about (26.5, -22.8).
                                    double angle = Math.Atan2(playerList[i].rect.Center.Y - position.Y + 14, playerList[i].rect.Center.X - position.X - deathOrigin.X);
                                    playerList[i].velocity.X = (float)Math.Cos(angle) * 35;
                                    playerList[i].velocity.Y = (float)Math.Sin(angle) * 35;
                                }
                            }
                            melee.lifeLeft--;
                            if (melee.lifeLeft <= 0)
                            {
                                // When the melee expires it is cleared, so a later frame-2 visit
                                // can create a new one.
                                playerHit = melee.playersHit.Count > 0;
                                melee = null;
                            }
                            else
                            {
                                // The hitbox keeps up with the boss by sitting 64 px in from the
                                // front edge of the weak point.
                                melee.rect.X = (rightFacing ? weakPoints[0].Right : weakPoints[0].Left) - 64;
                                melee.rect.Y = weakPoints[0].Y;
                            }
                        }
                        // Frame 5 is the last of six. playerHit reflects the most recently expired
                        // melee, so a miss chains into Flip and a hit rests in Idle for 120
                        // updates.
                        if (currentAnim.CurrentFrame == 5)
                        {
                            if (!playerHit)
                            {
                                AI = AIState.Flip;
                                currentAnim = animFlip;
                                currentAnim.CurrentFrame = 0;
                            }
                            else
                            {
                                AI = AIState.Idle;
                                currentAnim = animIdle;
                                currentAnim.CurrentFrame = 0;
                                stateTimer = 120;
                            }
                        }
                    }
                    else
                    {
                        currentAnim.playAnimation = false;
                    }
                    break;
                //he's flipping a shockwave at you
                case AIState.Flip:
                    SlowToStop();
                    if (onGround)
                    {
                        currentAnim.playAnimation = true;
                        stateTimer++;
                        switch (currentAnim.CurrentFrame)
                        {
                            case 2: case 5:
                                // The weak point is recomputed from position each Update, so these
                                // raises last only for the current frame: 40 px on frames 2 and 5,
                                // and 70 px on frames 3 and 4.
                                weakPoints[0].Y -= 40;
                                break;
                            case 3: case 4:
                                weakPoints[0].Y -= 70;
                                // Created once across frames 3 and 4. It makes a 224×320 melee box
                                // shifted left and up, and a translucent slice bullet whose
                                // direction value is 0 when facing right and -180 when facing
                                // left.
                                if(melee == null)
                                {
                                    melee = new EnemyMelee(this, 15);
                                    melee.lifeLeft = 15;
                                    melee.rect.Width = 32 * 7;
                                    melee.rect.Height = 32 * 10;
                                    melee.rect.X += -64;
                                    melee.rect.Y -= 58;

                                    //insert the slice
                                    bullet _bullet = new bullet(sliceSprite, 
                                                                weakPoints[0].Center.X, weakPoints[0].Center.Y + 50, 
                                                                rightFacing ? 0 : -180, 30, 10, 10, 0, 180);
                                    _bullet.centerOffset = new Vector2(70, 140);
                                    _bullet.color.A = 100;
                                    ordnanceList.Add(_bullet);
                                }
                                break;
                            // Frame 6 is the last of seven; afterward Idle waits 60 updates.
                            case 6:
                                AI = AIState.Idle;
                                currentAnim = animIdle;
                                currentAnim.CurrentFrame = 0;
                                stateTimer = 60;
                                break;
                        }

                       
                        // The same once-per-player hit rule as Punch applies here with a weaker 27
                        // knockback and no vertical nudge. This melee is not repositioned, so it
                        // stays where it was created.
                        if (melee != null && melee.lifeLeft > 0)
                    {
                        for (int i = 0; i < playerList.Count; i++)
                        {
                            if (!melee.playersHit.Contains(playerList[i]) && playerList[i].respawnTimer == 0 && melee.rect.Intersects(playerList[i].rect))
                            {
                                playerList[i].Damage(melee.damage);
                                melee.playersHit.Add(playerList[i]);
                                double angle = Math.Atan2(playerList[i].rect.Center.Y - position.Y, playerList[i].rect.Center.X - position.X - deathOrigin.X);
                                playerList[i].velocity.X = (float)Math.Cos(angle) * 27;
                                playerList[i].velocity.Y = (float)Math.Sin(angle) * 27;
                            }
                        }
                        melee.lifeLeft--;
                        if (melee.lifeLeft <= 0)
                        {
                            playerHit = melee.playersHit.Count > 0;
                            melee = null;
                        }
                    }
                    }
                    else
                    {
                        currentAnim.playAnimation = false;
                    }
                    break;
                //missles
                case AIState.Missiles:
                    SlowToStop();
                    // Frame 3 is the last of four, and the animation holds there while stateTimer
                    // counts. Rockets launch at counts 40, 60 and 80 (≥30 and a multiple of 20),
                    // which is three rockets. Facing right their direction is 15, 0 or -15, and
                    // facing left it is -195, -180 or -165; each has damage 10 and range 210.
                    if (currentAnim.CurrentFrame == 3)
                    {
                        currentAnim.playAnimation = false;
                        stateTimer++;
                        if (stateTimer > 90)
                        {
                            // After 90 updates the animation plays backward from frame 2 to close
                            // the launcher.
                            currentAnim.CurrentFrame = 2;
                            currentAnim.playAnimation = true;
                            currentAnim.playForward = false;
                        }
                        else if (stateTimer >= 30 && stateTimer % 20 == 0)
                        {
                            ordnanceList.Add(new rocket(rocketSprite, this, 3, 0.15f, (rightFacing ? 15 - random.Next(3) * 15 : -195 + random.Next(3) * 15), 10, 210, chooseRandomPlayer(playerList)));
                        }
                    }
                    else if (currentAnim.CurrentFrame == 0 && currentAnim.playForward == false)
                    {
                        // playForward must be restored because the animation object is reused the
                        // next time Missiles is chosen.
                        currentAnim.playForward = true;
                        AI = AIState.Idle;
                        currentAnim = animIdle;
                        currentAnim.CurrentFrame = 0;
                        stateTimer = 180;
                    }
                    break;
            }

            // While airborne, falling shows jump frame 2, a slow rise (above -6) shows frame 1,
            // and a fast rise shows frame 0.
            if (!onGround)
            {
                if (velocity.Y > 0)
                {
                    animJump.CurrentFrame = 2;
                }
                else if (velocity.Y > -6)
                {
                    animJump.CurrentFrame = 1;
                }
                else
                {
                    animJump.CurrentFrame = 0;
                }
            }

            base.Update(wallList, ordnanceList, playerList, gameTime);
            currentAnim.Update(gameTime);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The airborne pose uses animJump's anchor and frame in place of the current
            // animation's.
            Vector2 offset = (onGround ? animOffset[currentAnim] : animOffset[animJump]);
            if (rightFacing)
            {
                //don't auto flip the flip animations
                if (currentAnim != animFlip || !onGround)
                {
                    offset.X += 64;

                }
            }
            // The sprite is mirrored when facing left, so the sheet art faces right; the 64 px
            // origin shift above keeps a right-facing pose aligned.
            spriteBatch.Draw(spriteSheet, position, onGround ? currentAnim.CurrentRect : animJump.CurrentRect,
                                Color.White, 0, offset, 1, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
        }
    }
}
