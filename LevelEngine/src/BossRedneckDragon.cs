/*
 * Runs two boss enemies as per-frame state machines that count Update calls to time their attacks.
 * The dragon cycles from Idle into Spit, Shoot or Fly and back, using one stateTimer that counts
 * down in Idle and up in every other state. It moves by velocity before its state logic runs.
 * Dirby walks toward a target player and branches into melee, hat throw, block, jump and fall,
 * each with its own countdown, and applies velocity only after its state logic. In both classes
 * the public event flags are cleared at the top of Update and set for just the frame an event
 * happens; Update must run before Draw so animations and origins match the state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class BossRedneckDragon : Boss
    {
        /// <summary>
        /// States of the dragon's AI. Idle is the first member, so a new dragon starts in Idle
        /// because State defaults to it.
        /// </summary>
        private enum AIState
        {
            Idle,
            Spit,
            Shoot,
            Fly
        }

        /// <summary>
        /// Chooses which branch of the switch in Update runs each frame; it changes only inside
        /// Update.
        /// </summary>
        private AIState State;

        /// <summary>
        /// Current body and head animations. They always reference one of the animation fields
        /// below, and the Fly state tells which flying animation is active by comparing references,
        /// not values.
        /// </summary>
        private FrameAnimation bodyAnim;
        private FrameAnimation headAnim;

        // headAnims
        private FrameAnimation animHeadIdle = new FrameAnimation(6, 192, 128, 0, 768);
        /// <summary>
        /// The spit head, like the shoot and jump bodies, has playback turned off in the
        /// constructor, so Update picks its frames directly through CurrentFrame.
        /// </summary>
        private FrameAnimation animHeadSpit = new FrameAnimation(1, 192, 192, 0, 896);
        // bodyAnims
        private FrameAnimation animBodyIdle = new FrameAnimation(9, 448, 256, 0, 1152);
        private FrameAnimation animBodyShoot = new FrameAnimation(2, 320, 320, 0, 1408);
        private FrameAnimation animBodyJump = new FrameAnimation(3, 512, 320, 0, 1728);
        /// <summary>
        /// Two flying animations played in turn: index 0 runs until it reaches frame 4, then index
        /// 1 runs until frame 3, then back again, with flap raised on each switch to index 1.
        /// </summary>
        private FrameAnimation[] animBodyFlying = new FrameAnimation[]
        {
            new FrameAnimation(5, 640, 320, 0, 0),
            new FrameAnimation(4, 640, 320, 0, 320)
        };

        /// <summary>
        /// Draw origin for each animation, keyed by instance. Every animation that bodyAnim or
        /// headAnim can reference needs an entry, or the lookup in Draw throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<FrameAnimation, Vector2> animOffset = new Dictionary<FrameAnimation,Vector2>();
        /// <summary>
        /// Added to position to place the head sprite; the head is not drawn at all during Fly.
        /// </summary>
        private Vector2 headPosOffset = new Vector2(-74, -248);

        /// <summary>
        /// Counts down in Idle until the next action and counts up inside Spit, Shoot and Fly to
        /// time each step. Its starting value of 120 delays the first action by 120 Update calls.
        /// </summary>
        int stateTimer = 120;
        /// <summary>
        /// The two angle offsets for the two flame bursts in Spit, each 0, 15 or 30.
        /// </summary>
        int[] spitAngle = new int[2];
        /// <summary>
        /// Single-frame event flags, reset to false at the start of every Update and set true only
        /// on the frame the event happens.
        /// </summary>
        public bool shotgunFired, spit, flap;
        private Texture2D shotgunBullet;

        /// <summary>
        /// The weak point is fixed at 192 by 280 here and is moved to the dragon's position each
        /// frame. The shoot, jump and spit animations have playback turned off so their frames
        /// follow the state timers. Constructor() runs last, after every field it might read has
        /// been set.
        /// </summary>
        public BossRedneckDragon( Texture2D spriteSheet, Texture2D shotgunBullet, int X, int Y, int hp )
        {
            this.spriteSheet = spriteSheet;
            this.shotgunBullet = shotgunBullet;
            this.position.X = X;
            this.position.Y = Y;
            maxHP = HP = hp;

            rightFacing = false;
            deathExplosionDist = 256;
            deathOrigin = new Vector2(0, -300);

            // The dragon has no hit boxes, only one weak point.
            hitBoxes = new Rectangle[0];
            weakPoints = new Rectangle[1];
            weakPoints[0] = new Rectangle( 0, 0, 192, 280 );

            bodyAnim = animBodyIdle;
            headAnim = animHeadIdle;

            animOffset.Add(animBodyIdle, new Vector2(160, 256));
            animBodyIdle.FramesPerSecond = 13;
            animOffset.Add(animBodyShoot, new Vector2(159, 320));
            animBodyShoot.playAnimation = false;
            animOffset.Add(animBodyJump, new Vector2(255, 320));
            animBodyJump.playAnimation = false;
            animOffset.Add(animBodyFlying[0], new Vector2(352, 320));
            animBodyFlying[0].FramesPerSecond = 13;
            animOffset.Add(animBodyFlying[1], new Vector2(352, 320));
            animBodyFlying[1].FramesPerSecond = 13;
            animOffset.Add(animHeadIdle, new Vector2(57, 57));
            animHeadIdle.FramesPerSecond = 13;
            animOffset.Add(animHeadSpit, new Vector2(57, 62));
            animHeadSpit.playAnimation = false;

            // Called only after all animations and offsets are set up.
            Constructor();
        }

        /// <summary>
        /// Sub-phase of the Fly state; it is read only while State is Fly.
        /// </summary>
        private FlyingPhase flight;
        private enum FlyingPhase
        {
            JumpOffscreen,
            FlyLeft,
            FlyRight,
            JumpOnscreen
        }

        /// <summary>
        /// Each call is one frame. Flags are reset first, then position moves, then the state runs,
        /// then base.Update runs, and the animations advance last.
        /// </summary>
        public override void Update( List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime )
        {
            // Clear last frame's event pulses so each event is seen for one frame only.
            spit = false;
            flap = false;
            shotgunFired = false;
            // Velocity is applied before the state logic, so a velocity set this frame moves the
            // dragon starting next frame.
            position = position + velocity;
            switch (State)
            {
                case AIState.Idle:
                    // Position is treated as the bottom centre of the body. For example, at (6000,
                    // 1152) the 192 by 280 weak point spans X 5904 to 6096 with its top at Y 872.
                    weakPoints[0].X = (int)position.X - weakPoints[0].Width/2;
                    weakPoints[0].Y = (int)position.Y - weakPoints[0].Height;

                    // Entry into Spit, Shoot or Fly happens when this reaches 0, so those states
                    // start counting up from 0.
                    stateTimer--;
                    if (stateTimer <= 0)
                    {
                        // About a 90% chance to attack from the ground and a 10% chance to start
                        // the Fly sequence.
                        if (random.NextDouble() > 0.1f)
                        {
                            int targetIndex = 0;
                            bool isPlayerSeen = false;
                            // The last player in the list that passes the test becomes the target.
                            // The test is a signed difference, so any player to the dragon's right
                            // counts as seen, and a player to the left counts only within 384.
                            // With the dragon at X 6000, a player at 5700 gives 300 and is seen,
                            // but one at 5500 gives 500 and is not.
                            for (int i = 0; i < playerList.Count; i++)
                            {
                                if (position.X - playerList[i].Center.X < 384)
                                {
                                    targetIndex = i;
                                    isPlayerSeen = true;
                                }
                            }
                            // A nearby player always triggers the shotgun. Otherwise there is a
                            // two-in-three chance of a random double spit. If that fails, the
                            // fixed 15 and 30 spit is chosen when the player is high up; otherwise
                            // the dragon shoots.
                            if (isPlayerSeen)
                            {
                                State = AIState.Shoot;
                                bodyAnim = animBodyShoot;
                            }
                            else if ( random.NextDouble() < 0.667f )
                            {
                                // random.Next(3) times 15 gives 0, 15 or 30. The loop rerolls the
                                // second angle until it differs from the first, so the two bursts
                                // never share an angle.
                                State = AIState.Spit;
                                spitAngle[0] = random.Next(3)*15;
                                do
                                {
                                    spitAngle[1] = random.Next(3) * 15;
                                } while ( spitAngle[0] == spitAngle[1]);
                            }
                            else if ( playerList[targetIndex].Center.Y < position.Y-128 )
                            {
                                // Reached with targetIndex still 0, since no player was seen, so
                                // this compares the first player's height with a point 128 above
                                // the dragon.
                                State = AIState.Spit;
                                spitAngle[0] = 15;
                                spitAngle[1] = 30;
                            }
                            else
                            {
                                State = AIState.Shoot;
                                bodyAnim = animBodyShoot;
                            }
                        }
                        else
                        {
                            // Fly begins facing right with the timer at 0. The jump animation's
                            // frames are then driven by the JumpOffscreen timings.
                            State = AIState.Fly;
                            flight = FlyingPhase.JumpOffscreen;
                            bodyAnim = animBodyJump;
                            this.rightFacing = true;
                            stateTimer = 0;
                        }
                    }
                    break;
                case AIState.Spit:
                    weakPoints[0].X = (int)position.X - weakPoints[0].Width / 2;
                    weakPoints[0].Y = (int)position.Y - weakPoints[0].Height;

                    // Timeline from 1: frames 1 to 10 are the first burst, 15 resets the head, 40
                    // to 50 is the second burst, and 55 returns to Idle.
                    stateTimer++;
                    if ( stateTimer <= 10 )
                    {
                        this.headAnim = animHeadSpit;
                        // spit pulses once per burst: at the last frame of the first burst (10)
                        // and the first frame of the second (40).
                        if (stateTimer == 10)
                        {
                            spit = true;
                        }
                        // Two flames per frame, so 20 flames in the first burst and 22 in the
                        // 11-frame second burst.
                        for (int i = 0; i < 2; i++)
                        {
                            // The random range narrows as the offset grows. With spitAngle 30, the
                            // third argument falls in 205 to 216 because random.Next(175, 187) is
                            // added to 30, and the fourth is random.Next(18, 24) plus 3, giving 21
                            // to 26. With offset 0 they are 175 to 189 and 18 to 23.
                            ordnanceList.Add(new Flame(position.X - 100, position.Y - 195, spitAngle[0] + random.Next(175, 190 - spitAngle[0] / 10), random.Next(18, 24) + spitAngle[0] / 10f, 3, 180, 0.35f) { dragonFlame = true });
                        }
                    }
                    else if ( stateTimer ==15 )
                    {
                        this.headAnim = animHeadIdle;
                    }
                    else if (stateTimer >= 40 && stateTimer <= 50)
                    {
                        this.headAnim = animHeadSpit;
                        if (stateTimer == 40)
                        {
                            spit = true;
                        }
                        for (int i = 0; i < 2; i++)
                        {
                            ordnanceList.Add(new Flame(position.X - 100, position.Y - 195, spitAngle[1] + random.Next(175, 190 - spitAngle[1] / 10), random.Next(18, 24) + spitAngle[1] / 10f, 3, 180, 0.35f) { dragonFlame = true });
                        }
                    }
                    else if (stateTimer == 55)
                    {
                        // Rewinding the head animation makes the next idle loop start cleanly. The
                        // 90-frame countdown sets the pause before the next action.
                        this.headAnim = animHeadIdle;
                        headAnim.CurrentFrame = 0;
                        State = AIState.Idle;
                        stateTimer = 90;
                    }
                    break;
                case AIState.Shoot:
                    weakPoints[0].X = (int)position.X - weakPoints[0].Width/2;
                    weakPoints[0].Y = (int)position.Y - weakPoints[0].Height;

                    // Timeline from 1: fire at 30, lower the gun frame at 40, and return to Idle
                    // at 60 with a 50-frame pause.
                    stateTimer++;
                    if ( stateTimer == 30)
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            // The twenty pellets spread wider as i grows. For i = 0,
                            // random.Next(0) returns 0, giving exactly 180. For i = 19, the value
                            // is 218 minus 0 to 75, so 143 to 218.
                            ordnanceList.Add(new bullet(shotgunBullet, position.X - 145, position.Y - 128, 180 + i * 2 - random.Next(i*4), random.Next(25, 32), 5, 0, 0.0f, 8));
                        }
                        // The shoot animation does not play on its own, so the recoil frame is set
                        // directly here and reset at 40.
                        bodyAnim.CurrentFrame = 1;
                        shotgunFired = true;
                    }
                    else if (stateTimer == 40)
                    {
                        bodyAnim.CurrentFrame = 0;
                    }
                    else if (stateTimer == 60)
                    {
                        bodyAnim = animBodyIdle;
                        bodyAnim.CurrentFrame = 0;
                        State = AIState.Idle;
                        stateTimer = 50;
                    }
                    break;
                case AIState.Fly:
                    // Default weak point placement, which the flying animations override just
                    // below.
                    weakPoints[0].X = (int)position.X - weakPoints[0].Width / 2;
                    weakPoints[0].Y = (int)position.Y - weakPoints[0].Height;

                    // While flying, the weak point is moved 64 toward the facing side and raised
                    // 32 or 96, depending on which wing animation is showing.
                    if (bodyAnim == animBodyFlying[0])
                    {
                        weakPoints[0].X = (int)position.X - weakPoints[0].Width / 2 + ((rightFacing) ? 64 : -64);
                        weakPoints[0].Y = (int)position.Y - weakPoints[0].Height - 32;
                        // Frame 4 is the last frame of the five-frame animation. Switching here
                        // and rewinding the other animation makes the two alternate without
                        // wrapping.
                        if (bodyAnim.CurrentFrame == 4)
                        {
                            bodyAnim = animBodyFlying[1];
                            animBodyFlying[1].CurrentFrame = 0;
                            flap = true;
                        }
                    }
                    else if (bodyAnim == animBodyFlying[1])
                    {
                        weakPoints[0].X = (int)position.X - weakPoints[0].Width / 2 + ((rightFacing) ? 64 : -64);
                        weakPoints[0].Y = (int)position.Y - weakPoints[0].Height - 96;
                        if (bodyAnim.CurrentFrame == 3)
                        {
                            bodyAnim = animBodyFlying[0];
                            animBodyFlying[0].CurrentFrame = 0;
                        }
                    }
                    // JumpOnscreen reuses stateTimer as a landing counter that must stay at 0
                    // until touchdown, so the shared increment is skipped in that phase.
                    if (flight != FlyingPhase.JumpOnscreen)
                    {
                        stateTimer++;
                    }
                    switch (flight)
                    {
                        // Crouch frames at 1 and 15, then at 30 the dragon launches up and to the
                        // right, with gravity of 0.25 per frame adding to velocity after that.
                        case FlyingPhase.JumpOffscreen:
                            if (stateTimer == 1)
                            {
                                bodyAnim.CurrentFrame = 0;
                            }
                            else if (stateTimer == 15)
                            {
                                bodyAnim.CurrentFrame = 1;
                            }
                            else if (stateTimer == 30)
                            {
                                velocity.Y = -13;
                                velocity.X = 10;
                                bodyAnim.CurrentFrame = 2;
                            }
                            else if (stateTimer > 30)
                            {
                                velocity.Y += 0.25f;
                                // Once the dragon is past X 6650, it is placed at a fixed height
                                // of 640 and turns left at a steady 12 per frame. The weak point
                                // is widened to 384 by 128 for the flying body.
                                if (position.X > 6650)
                                {
                                    velocity.X = -12;
                                    velocity.Y = 0;
                                    position.Y = 640;
                                    this.rightFacing = false;
                                    flight = FlyingPhase.FlyLeft;
                                    bodyAnim = animBodyFlying[0];
                                    weakPoints[0].Width = 384;
                                    weakPoints[0].Height = 128;
                                }
                            }
                            break;
                        case FlyingPhase.FlyLeft:
                            // A flame spawns only when the wing animation is on frame 0 and the
                            // timer is a multiple of 5, so flames come in short clusters per wing
                            // beat.
                            if (bodyAnim.CurrentFrame == 0 && stateTimer % 5 == 0)
                            {
                                // The spawn point depends on which wing animation is showing, to
                                // follow the head. The third argument here is 150, mirrored to 30
                                // in FlyRight.
                                Flame flame = new Flame(position.X + ((bodyAnim == animBodyFlying[0]) ? -320 : -310), position.Y - ((bodyAnim == animBodyFlying[0]) ? 85 : 200), 150, 6, 25, 100, 0.5f) { dragonFlame = true, dragonExplode = true };
                                ordnanceList.Add(flame);
                            }
                            // At X 3700 the dragon turns around. velocity.Y is still 0 from the
                            // FlyLeft setup, so the pass stays level.
                            if (position.X < 3700)
                            {
                                velocity.X = 12;
                                rightFacing = true;
                                flight = FlyingPhase.FlyRight;
                            }
                            break;
                        case FlyingPhase.FlyRight:
                            // Mirror of FlyLeft, spawning on the right side of the body.
                            if (bodyAnim.CurrentFrame == 0 && stateTimer % 5 == 0)
                            {
                                Flame flame = new Flame(position.X + ((bodyAnim == animBodyFlying[0]) ? 260 : 250), position.Y - ((bodyAnim == animBodyFlying[0]) ? 85 : 200), 30, 6, 25, 100, 0.5f) { dragonFlame = true, dragonExplode = true };
                                ordnanceList.Add(flame);
                            }
                            // Past X 6650 again, the dragon is placed at Y 909 with an upward and
                            // leftward velocity, and the timer is zeroed so JumpOnscreen can wait
                            // for touchdown.
                            if (position.X > 6650)
                            {
                                velocity.X = -10;
                                velocity.Y = -7.25f;
                                position.Y = 909;
                                rightFacing = false;
                                stateTimer = 0;
                                flight = FlyingPhase.JumpOnscreen;
                                bodyAnim = animBodyJump;
                            }
                            break;
                        case FlyingPhase.JumpOnscreen:
                            // After touchdown the timer is 1 or more and counts up here, timing
                            // the landing frames at 10, 20 and 30.
                            if (stateTimer > 0)
                            {
                                stateTimer++;
                            }
                            // Airborne part of the jump back in: gravity adds 0.25 per frame, and
                            // frame 2 of the jump animation is held.
                            if (stateTimer == 0)
                            {
                                velocity.Y += 0.25f;
                                // On passing Y 1152, the dragon snaps to a fixed spot at X 5900,
                                // stops, starts the landing count at 1 and gets its standing
                                // weak-point size back.
                                if ( position.Y > 1152 )
                                {
                                    position.X = 5900;
                                    position.Y = 1152;
                                    velocity.X = 0;
                                    velocity.Y = 0;
                                    stateTimer = 1;
                                    weakPoints[0].Width = 192;
                                    weakPoints[0].Height = 280;
                                }
                                bodyAnim.CurrentFrame = 2;
                            }
                            else if ( stateTimer == 10)
                            {
                                bodyAnim.CurrentFrame = 1;
                            }
                            else if (stateTimer == 20)
                            {
                                bodyAnim.CurrentFrame = 0;
                            }
                            else if (stateTimer == 30)
                            {
                                // The jump-in ends 29 frames after landing; Idle then waits 90
                                // frames before the next action.
                                State = AIState.Idle;
                                bodyAnim = animBodyIdle;                                
                                stateTimer = 90;
                            }
                            break;
                    }
                    break;
            }

            // Runs after the state logic has set this frame's velocity, weak point and animation.
            base.Update(wallList, ordnanceList, playerList, gameTime);
            // Animations advance last, so a CurrentFrame set above can be moved on by this call
            // when playback is on.
            bodyAnim.Update(gameTime);
            headAnim.Update(gameTime);
        }

        public override void Draw( SpriteBatch spriteBatch )
        {
            // The body is drawn with its per-animation origin and flipped horizontally when facing
            // left.
            spriteBatch.Draw(spriteSheet, position, bodyAnim.CurrentRect, Color.White, 0.0f, animOffset[bodyAnim], 1.0f, ((rightFacing) ? SpriteEffects.None : SpriteEffects.FlipHorizontally), 0);

            // During Fly the head is not drawn, so only the flying body frames show.
            if ( State != AIState.Fly)
            {
                spriteBatch.Draw(spriteSheet, position + headPosOffset, headAnim.CurrentRect, Color.White, 0.0f, animOffset[headAnim], 1.0f, ((rightFacing) ? SpriteEffects.None : SpriteEffects.FlipHorizontally), 0);
            }

            
        }
    }

    /// <summary>
    /// Dirby is driven by AI. Each attack state counts its own timer down and returns to
    /// moveTowardsTarget with a new random target; meleeHit decides whether a melee is followed by
    /// a hat throw.
    /// </summary>
    public class BossDirby : Boss
    {
        /// <summary>
        /// The animation currently drawn. Every animation except walking has a frame rate of 0, so
        /// Update sets its frames by hand.
        /// </summary>
        private FrameAnimation frameAnimation;
        // Animations
        private FrameAnimation animWalk = new FrameAnimation(10, 320, 320, -12, 0);
        private FrameAnimation animJump = new FrameAnimation(3, 384, 576, 0, 384);
        private FrameAnimation animFall = new FrameAnimation(2, 384, 728, 1152, 384);
        private FrameAnimation animThrowHat = new FrameAnimation(4, 384, 384, 0, 1151);
        private FrameAnimation animBlock = new FrameAnimation(1, 484, 384, 0, 1792);
        /// <summary>
        /// Index 0 holds the wind-up and swing frames; index 1 holds the follow-through used after
        /// the swing.
        /// </summary>
        private FrameAnimation[] animMelee = new FrameAnimation[]{new FrameAnimation(3, 1024, 640, -26, 2176), new FrameAnimation(3, 1024, 320, -26, 2816)};

        private Texture2D hatTexture;

        /// <summary>
        /// Dirby's AI states.
        /// </summary>
        private enum AIState
        {
            moveTowardsTarget,
            melee,
            throwHat,
            block,
            jump,
            fall
        }

        private AIState AI;
        /// <summary>
        /// Each timer is loaded when its state starts and counted down one per frame. blockTimer
        /// also builds up from hits while walking.
        /// </summary>
        private int jumpTimer, fallTimer, meleeTimer, blockTimer, throwTimer;
        private int damage;
        /// <summary>
        /// Body-area damage box, used in melee and while jumping or falling.
        /// </summary>
        public Rectangle damageRect;
        /// <summary>
        /// Weapon-area damage box, used only during the melee swing.
        /// </summary>
        public Rectangle damageRectMelee;
        /// <summary>
        /// Turns on the melee damage loop; jump and fall apply damage directly without checking it.
        /// </summary>
        private bool damageRectActive;
        /// <summary>
        /// Sprite origin, usually the bottom centre of the current frame. It must be recomputed
        /// whenever the frame changes size, and some states shift it to lower the sprite.
        /// </summary>
        private Vector2 drawOffset;
        public bool firedHat;
        public bool land, jump, swing;
        /// <summary>
        /// Set when the melee hits any player. It decides whether the melee is followed by a hat
        /// throw.
        /// </summary>
        private bool meleeHit;

        /// <summary>
        /// The hit boxes start at 1 by 1 and only get a real size while blocking. The two weak
        /// points are a wide 220 by 150 box and a tall 150 by 220 box, both recentred each frame.
        /// </summary>
        public BossDirby( Texture2D spriteSheet, Texture2D hatSprite, Vector2 position, int hp )
        {
            this.spriteSheet = spriteSheet;
            hatTexture = hatSprite;
            this.position = position;
            maxHP = this.HP = hp;

            AI = AIState.moveTowardsTarget;
            acceleration = 0.5f;
            maxSpeed = 3.5f;

            damageRect = new Rectangle();
            damageRectMelee = new Rectangle();
            damageRectActive = false;

            deathExplosionDist = 256;
            deathOrigin = new Vector2(0, -110);

            hitBoxes = new Rectangle[2];
            hitBoxes[0] = new Rectangle( (int)position.X, (int)position.Y - 110, 1, 1 );
            hitBoxes[1] = new Rectangle((int)position.X, (int)position.Y - 110, 1, 1);

            weakPoints = new Rectangle[2];
            weakPoints[0] = new Rectangle( (int)position.X, (int)position.Y, 220, 150 );
            weakPoints[1] = new Rectangle( (int)position.X, (int)position.Y, 150, 220 );

            frameAnimation = animWalk;
            animWalk.FramesPerSecond = 10;
            animJump.FramesPerSecond = 0;
            animFall.FramesPerSecond = 0;
            animBlock.FramesPerSecond = 0;
            animMelee[0].FramesPerSecond = animMelee[1].FramesPerSecond = 0;
            animThrowHat.FramesPerSecond = 0;

            drawOffset.X = frameAnimation.CurrentRect.Width/2;
            drawOffset.Y = frameAnimation.CurrentRect.Height;

            // Called only after every field it might read has been set.
            Constructor();
        }

        /// <summary>
        /// Each call is one frame. Boxes are placed from the position before movement, the state
        /// runs, and then velocity is applied.
        /// </summary>
        public override void Update( List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime )
        {
            // Each frame the base hit flag is set while walking adds 10. Ten such frames give 100,
            // which passes the 90 threshold and starts a block lasting 100 frames.
            if ( hit && AI == AIState.moveTowardsTarget )
            {
                blockTimer += 10;
            }

            // Clear last frame's event pulses.
            firedHat = false;
            land = false;
            jump = false;
            swing = false;

            // While walking, the hit boxes are 1 by 1 points at 110 above the feet; the block
            // state resizes and moves them forward.
            hitBoxes[0].X = hitBoxes[1].X = (int)position.X;
            hitBoxes[0].Y = hitBoxes[1].Y = (int)position.Y - 110;
            // The bottom of the wide weak point sits 35 above position and the tall one 5 above,
            // both centred on position.X.
            weakPoints[0].X = (int)position.X - weakPoints[0].Width / 2;
            weakPoints[0].Y = (int)position.Y - weakPoints[0].Height - 35;
            weakPoints[1].X = (int)position.X - weakPoints[1].Width / 2;
            weakPoints[1].Y = (int)position.Y - weakPoints[1].Height - 5;
            switch (AI)
            {
                case AIState.moveTowardsTarget:
                        // With no target yet, one is picked and faced, and nothing else is done
                        // this frame apart from the facing update below.
                        if (target == null)
                        {
                            target = chooseRandomPlayer(playerList);
                            rightFacing = (target.rect.Center.X > position.X);
                        }
                        else if (blockTimer > 90)
                        {
                            AI = AIState.block;
                            frameAnimation = animBlock;
                            frameAnimation.CurrentFrame = 0;
                            drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                            drawOffset.Y = frameAnimation.CurrentRect.Height;

                            // The block hit boxes are placed in front of him each frame by the
                            // block state.
                            hitBoxes[0].Width = 96;
                            hitBoxes[0].Height = 290;
                            hitBoxes[1].Width = 64;
                            hitBoxes[1].Height = 190;
                        }
                        else if (target.rect.Center.Y >= 704 && Math.Abs( target.rect.Center.X - position.X ) < 380 )
                        {
                            // Melee is chosen when the target is at or below Y 704 and within 380
                            // horizontally. The 90-frame timer paces the whole swing.
                            AI = AIState.melee;
                            meleeTimer = 90;
                            frameAnimation = animMelee[0];
                            frameAnimation.CurrentFrame = 0;
                            drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                            drawOffset.Y = frameAnimation.CurrentRect.Height;
                            meleeHit = false;
                        }
                        else if (target.rect.Center.Y < 704 && Math.Abs( target.rect.Center.X - position.X ) < 128)
                        {
                            // When the target is above Y 704 and within 128 horizontally, Dirby
                            // jumps after a 45-frame wind-up.
                            AI = AIState.jump;
                            jumpTimer = 45;
                            frameAnimation = animJump;
                            frameAnimation.CurrentFrame = 0;
                            drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                            drawOffset.Y = frameAnimation.CurrentRect.Height;
                        }
                        else
                        {
                            // Only moves horizontally when no other action starts this frame.
                            MovementHoriz();
                        }
                        // Facing is updated every walking frame, including the frame a new state
                        // is chosen.
                        rightFacing = (target.rect.Center.X > position.X);
                    break;
                case AIState.melee:
                    SlowToStop();
                    meleeTimer--;
                    damage = 5;
                    // Timer phases: 89 to 61 wind-up, 60 to 55 swing with damage on, 54 to 49 full
                    // swing, 48 to 43 follow-through with damage off, 42 to 37 second
                    // follow-through frame, 36 to 1 hold, and 0 choose the next state.
                    if ( meleeTimer > 60 )
                    {
                        frameAnimation.CurrentFrame = 0;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        drawOffset.Y = frameAnimation.CurrentRect.Height;
                    }
                    else if ( meleeTimer > 54 )
                    {
                        // swing pulses once, on the first frame of the swing.
                        if ( meleeTimer == 60 )
                        {
                            swing = true;
                        }
                        frameAnimation.CurrentFrame = 1;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        drawOffset.Y = frameAnimation.CurrentRect.Height;

                        // The damage stays active from timer 60 down to 49, 12 frames in all.
                        // During these frames the body box is 220 by 220 around the feet and the
                        // weapon box starts above and behind him.
                        damageRectActive = true;
                        damageRect.X = (int)position.X - 110;
                        damageRect.Y = (int)position.Y - 220;
                        damageRect.Width = 220;
                        damageRect.Height = 220;
                        damageRectMelee.X = (int)position.X + ((rightFacing) ? -256 : 0);
                        damageRectMelee.Y = (int)position.Y - 576;
                        damageRectMelee.Width = 256;
                        damageRectMelee.Height = 256;
                    }
                    else if ( meleeTimer > 48 )
                    {
                        frameAnimation.CurrentFrame = 2;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        drawOffset.Y = frameAnimation.CurrentRect.Height;

                        // In the full swing, the weapon box grows to 340 by 340 and moves in
                        // front: starting 90 ahead when facing right, or 410 back so it ends 70
                        // ahead when facing left.
                        damageRectMelee.X = (int)position.X + ((rightFacing) ? 90 : -410);
                        damageRectMelee.Y = (int)position.Y - 416;
                        damageRectMelee.Width = 340;
                        damageRectMelee.Height = 340;
                    }
                    else if ( meleeTimer > 42 )
                    {
                        // Switches to the follow-through animation, so the origin must be
                        // recomputed for its frame size.
                        frameAnimation = animMelee[1];
                        frameAnimation.CurrentFrame = 0;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        drawOffset.Y = frameAnimation.CurrentRect.Height;

                        damageRectActive = false;
                    }
                    else if ( meleeTimer > 36 )
                    {
                        frameAnimation.CurrentFrame = 1;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        drawOffset.Y = frameAnimation.CurrentRect.Height;
                    }
                    else if ( meleeTimer <= 0 )
                    {
                        // A missed melee leads to a hat throw; a melee that landed goes back to
                        // walking. Either way a new random target is picked.
                        if (!meleeHit)
                        {
                            AI = AIState.throwHat;
                            frameAnimation = animThrowHat;
                            frameAnimation.CurrentFrame = 0;
                            drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                            // The origin is 64 above the frame bottom, so the throw sprite is
                            // drawn 64 pixels lower than the walk sprite.
                            drawOffset.Y = frameAnimation.CurrentRect.Height - 64;

                            target = chooseRandomPlayer(playerList);
                            throwTimer = 90;
                        }
                        else
                        {
                            AI = AIState.moveTowardsTarget;
                            frameAnimation = animWalk;
                            frameAnimation.CurrentFrame = 0;
                            drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                            drawOffset.Y = frameAnimation.CurrentRect.Height;

                            target = chooseRandomPlayer(playerList);
                        }
                    }
                    
                    // Runs every frame the boxes are active, so a player still overlapping takes
                    // damage again on each of those frames.
                    if ( damageRectActive )
                    {
                        for ( int i = 0; i < playerList.Count; i++ )
                        {
                            // Players with a running respawn timer are skipped.
                            if ( playerList[i].respawnTimer == 0 )
                            {
                                if ( damageRect.Intersects(playerList[i].rect) )
                                {
                                    playerList[i].Damage(damage);
                                    // Knockback pushes the player away from Dirby's position at
                                    // speed 18; a player directly to the right gets velocity (18,
                                    // 0).
                                    double angle = Math.Atan2(playerList[i].rect.Center.Y - position.Y, playerList[i].rect.Center.X - position.X);
                                    playerList[i].velocity.X = (float)Math.Cos(angle) * 18;
                                    playerList[i].velocity.Y = (float)Math.Sin(angle) * 18;
                                    meleeHit = true;
                                    // Skips the weapon-box check so one player is not damaged
                                    // twice in the same frame.
                                    continue;
                                }
                                if (damageRectMelee.Intersects(playerList[i].rect))
                                {
                                    playerList[i].Damage(damage);
                                    double angle = Math.Atan2(playerList[i].rect.Center.Y - position.Y, playerList[i].rect.Center.X - position.X);
                                    playerList[i].velocity.X = (float)Math.Cos(angle) * 18;
                                    playerList[i].velocity.Y = (float)Math.Sin(angle) * 18;
                                    meleeHit = true;
                                }
                            }
                        }
                    }

                    break;
                case AIState.throwHat:
                    SlowToStop();
                    throwTimer--;
                    // Timer phases: 89 to 66 frame 0, 65 to 51 frame 1, 50 to 31 frame 2 with the
                    // throw at 49, 30 to 16 frame 3, 15 to 1 hold, and 0 back to walking.
                    if ( throwTimer > 65 )
                    {
                        frameAnimation.CurrentFrame = 0;
                    }
                    else if ( throwTimer > 50 )
                    {
                        frameAnimation.CurrentFrame = 1;
                    }
                    else if ( throwTimer > 30 )
                    {
                        // Dirby keeps turning to face the target through the throw frames, so the
                        // hat leaves from the side facing the target.
                        rightFacing = (target.rect.Center.X > position.X);
                        if (throwTimer == 49)
                        {
                            // Atan2 from the launch point, 110 above the feet, to the target's
                            // centre is converted to degrees. A target level with that point and
                            // to the right gives 0, and one to the left gives 180.
                            bullet o = new bullet(hatTexture, (rightFacing) ? position.X + 64 : position.X - 64, position.Y-110, (float)(Math.Atan2(target.Center.Y - (position.Y - 110), target.Center.X - position.X) * 180 / Math.PI), 24, 15, 0, 0.0f, 48);
                            ordnanceList.Add(o);
                            // Set after the hat is added; the list holds the same object, so the
                            // change still applies.
                            o.centerOffset = new Vector2(78, 32);
                            firedHat = true;
                        }
                        frameAnimation.CurrentFrame = 2;    
                    }
                    else if ( throwTimer > 15 )
                    {
                        frameAnimation.CurrentFrame = 3;
                    }
                    else if ( throwTimer == 0 )
                    {
                        AI = AIState.moveTowardsTarget;
                        frameAnimation = animWalk;
                        frameAnimation.CurrentFrame = 0;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        drawOffset.Y = frameAnimation.CurrentRect.Height;

                        target = chooseRandomPlayer(playerList);
                    }
                    break;
                case AIState.block:
                    SlowToStop();
                    // Counts down from the amount built up by hits, at least 100, and ends at
                    // exactly 0.
                    blockTimer--;
                    // The block boxes sit in front of him, starting 50 and 146 ahead, and move to
                    // the other side when he faces left.
                    hitBoxes[0].X = (rightFacing) ? (int)position.X + 50 : (int)position.X - hitBoxes[0].Width -50;
                    hitBoxes[0].Y = (int)position.Y - 290;
                    hitBoxes[1].X = (rightFacing) ? (int)position.X + 146 : (int)position.X - hitBoxes[1].Width - 146;
                    hitBoxes[1].Y = (int)position.Y - 230;
                    // Leaving block shrinks the hit boxes back to 1 by 1 points.
                    if ( blockTimer == 0 )
                    {
                        AI = AIState.moveTowardsTarget;
                        frameAnimation = animWalk;
                        frameAnimation.CurrentFrame = 0;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        drawOffset.Y = frameAnimation.CurrentRect.Height;

                        target = chooseRandomPlayer(playerList);

                        // Shrinks both boxes back to 1 by 1 points.
                        hitBoxes[0].Width = hitBoxes[0].Height = hitBoxes[1].Width = hitBoxes[1].Height = 1;
                    }
                    break;
                case AIState.jump:
                    SlowToStop();
                    jumpTimer--;
                    // From 45, frames 10 to 1 show the crouch and 0 launches upward at 22 per
                    // frame.
                    if ( jumpTimer == 0 )
                    {
                        frameAnimation.CurrentFrame = 2;
                        velocity.Y = -22;
                        jump = true;
                    }
                    // From launch on, a 220 by 342 box above him damages players every frame they
                    // overlap. Knockback is measured from the box centre, not from his feet.
                    if ( jumpTimer <= 0 )
                    {
                        damageRect.Height = 342;
                        damageRect.Width = 220;
                        damageRect.X = (int)position.X - damageRect.Width / 2;
                        damageRect.Y = (int)position.Y - 384;
                        damageRectActive = true;
                        damage = 2;

                        for ( int i = 0; i < playerList.Count; i++ )
                        {
                            if ( playerList[i].respawnTimer == 0 && damageRect.Intersects( playerList[i].rect ) )
                            {
                                playerList[i].Damage(damage);
                                // Knockback pushes the player away from the damage box's centre at
                                // speed 18.
                                double angle = Math.Atan2(playerList[i].rect.Center.Y - damageRect.Center.Y, playerList[i].rect.Center.X - damageRect.Center.X);
                                playerList[i].velocity.X = (float)Math.Cos(angle) * 18;
                                playerList[i].velocity.Y = (float)Math.Sin(angle) * 18;
                            }
                        }
                    }
                    else if ( jumpTimer <= 10 )
                    {
                        frameAnimation.CurrentFrame = 1;
                    }
                    // Once Dirby is 256 above the top of the screen, he stops and waits there
                    // before dropping.
                    if ( position.Y <= -256 )
                    {
                        AI = AIState.fall;
                        // He hovers for 55 frames; a new target is picked now, and the landing
                        // spot is taken from it when the timer reaches 0.
                        fallTimer = 55;
                        velocity.Y = 0;
                        frameAnimation = animFall;
                        frameAnimation.CurrentFrame = 0;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        // The origin is 152 above the frame bottom, lowering the fall sprite by
                        // that much.
                        drawOffset.Y = frameAnimation.CurrentRect.Height - 152;

                        target = chooseRandomPlayer(playerList);
                    }
                    break;
                case AIState.fall:
                    fallTimer--;
                    // At 0, Dirby jumps horizontally onto the target's current X and drops at 20
                    // per frame.
                    if ( fallTimer == 0 )
                    {
                        position.X = target.rect.Center.X;
                        velocity.Y = 20;
                    }
                    else if ( fallTimer < 0 && velocity.Y == 20 )
                    {
                        // Active only after the drop has started and until landing sets velocity.Y
                        // to 0. The box spans 180 above to 162 below his feet.
                        damageRect.Height = 342;
                        damageRect.Width = 220;
                        damageRect.X = (int)position.X - damageRect.Width / 2;
                        damageRect.Y = (int)position.Y - 180;
                        damageRectActive = true;
                        damage = 2;

                        for ( int i = 0; i < playerList.Count; i++ )
                        {
                            if ( playerList[i].respawnTimer == 0 && damageRect.Intersects( playerList[i].rect ) )
                            {
                                playerList[i].Damage(damage);
                                double angle = Math.Atan2(playerList[i].rect.Center.Y - damageRect.Center.Y, playerList[i].rect.Center.X - damageRect.Center.X);
                                playerList[i].velocity.X = (float)Math.Cos(angle) * 18;
                                playerList[i].velocity.Y = (float)Math.Sin(angle) * 18;
                            }
                        }
                    }
                    // Frame 0 of the fall uses a larger shift of 437 to line the sprite up while
                    // it drops.
                    if ( frameAnimation.CurrentFrame == 0 )
                        drawOffset.Y = frameAnimation.CurrentRect.Height - 437;

                    // Returns to walking 146 frames after the drop starts, counting from fallTimer
                    // 0 to -146.
                    if ( fallTimer < -145 )
                    {
                        AI = AIState.moveTowardsTarget;
                        frameAnimation = animWalk;
                        frameAnimation.CurrentFrame = 0;
                        drawOffset.X = frameAnimation.CurrentRect.Width / 2;
                        drawOffset.Y = frameAnimation.CurrentRect.Height;

                        target = chooseRandomPlayer(playerList);
                    }

                    // Lands on the floor at Y 1088. Clamping and zeroing velocity there ends the
                    // falling damage branch.
                    if ( position.Y > 1088 )
                    {
                        position.Y = 1088;
                        velocity.Y = 0;
                        frameAnimation.CurrentFrame = 1;

                        drawOffset.Y = frameAnimation.CurrentRect.Height - 152;
                        damageRectActive = false;
                        land = true;
                    }

                    break;

            }

            // Applied after the state logic, so a velocity set this frame, such as the jump or
            // drop speed, moves him in the same frame.
            position = position + velocity;

            // The animation advances after base.Update. It changes frames only for walking, since
            // every other animation has a frame rate of 0.
            base.Update( wallList, ordnanceList, playerList, gameTime );
            frameAnimation.Update(gameTime);
        }

        public override void Draw( SpriteBatch spriteBatch )
        {
            // One sprite, drawn with the origin set by the state logic and flipped when facing
            // left.
            spriteBatch.Draw(spriteSheet, position, frameAnimation.CurrentRect, Color.White, 0.0f, drawOffset, 1.0f, ((rightFacing) ? SpriteEffects.None : SpriteEffects.FlipHorizontally), 0);
        }
    }
}
