/*
 * Drives a final boss as a frame-timed state machine. Update moves the boss, keeps its weak point
 * and claw hitbox aligned to the current pose, and runs one AIState at a time, with Idle choosing
 * between rockets, launched enemies, a charged laser and a claw swipe. Each attack first changes
 * stance with Stand or Crouch, and stateTimer is frozen meanwhile. The attack then starts when
 * stateTimer reaches -1 and paces its frames by the negative count. Rockets and enemies go into
 * ordnanceList or enemyList, one-update flags such as rocketLaunch report events to the caller,
 * Draw renders the body, and DrawLaser renders the charge and beam.
 */
using System;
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
    public class BossFinal : Boss
    {
        // Animations
        private FrameAnimation currentAnim;
        /// <summary>
        /// Every animation is paused and stepped by hand in Update. Only animStandCrouch plays by
        /// itself, and only during stance changes.
        /// </summary>
        private FrameAnimation animStandCrouch = new FrameAnimation(4, 704, 384, 0, 0);
        private FrameAnimation[] animRocket = new FrameAnimation[]
        {
            new FrameAnimation(5, 704, 384, 0, 384),
            new FrameAnimation(5, 704, 384, 0, 768),
            new FrameAnimation(5, 704, 384, 0, 1152),
            new FrameAnimation(2, 704, 384, 0, 1536),
        };
        private FrameAnimation[] animCrouchRelease = new FrameAnimation[]
        {
            new FrameAnimation(6, 640, 256, 0, 1920),
            new FrameAnimation(6, 640, 256, 0, 2176),
            new FrameAnimation(1, 640, 256, 0, 2432),
        };
        private FrameAnimation[] animClawSwipe = new FrameAnimation[]
        {
            new FrameAnimation(4, 832, 448, 0, 2688),
            new FrameAnimation(4, 832, 448, 0, 3136),
            new FrameAnimation(2, 832, 448, 0, 3584),
        };
        /// <summary>
        /// Holds the draw origin for each animation. Every animation assigned to currentAnim must
        /// be a key here, otherwise the dictionary lookup in Draw throws.
        /// </summary>
        private Dictionary<FrameAnimation, Vector2> animOffset = new Dictionary<FrameAnimation, Vector2>();

        // Timers
        private int animIndex;
        /// <summary>
        /// Counts down to 0 in Idle to trigger the next attack, so the first attack comes after 120
        /// updates. It then keeps counting below zero, so an attack can use -stateTimer as the
        /// number of updates since it began.
        /// </summary>
        private int stateTimer = 120;

        // States
        /// <summary>
        /// Idle: Reset positions and assume standing center.
        /// Rockets: Rotates from standing center to facing up crouched. Fires out 15 homing rockets.
        /// EnemiesLaunch: Casts five random enemies from crouching above.
        /// Swipe: Swipes the ground in front when a player comes close.
        /// Laser: Two types, smaller when above 50%, larger and longer when below 50%
        /// </summary>
        public enum AIState { Idle, Rockets, EnemiesLaunch, Swipe, Laser };
        /// <summary>
        /// Current state. This class sets it only in Idle and when an attack returns to Idle.
        /// </summary>
        public AIState AI;
        /// <summary>
        /// False while an attack winds up and fires. It turns true once the shots are spent, which
        /// switches Rockets and EnemiesLaunch to their reverse wind-down.
        /// </summary>
        private bool stateComplete;
        private bool standChanging; // Finished after animation
        private bool standing = true; // T: Stand, F: Crouch
        /// <summary>
        /// Shared by Rockets, EnemiesLaunch and Laser. It is zero during a wind-up, then counts the
        /// rockets, enemies or beam updates still to come.
        /// </summary>
        public int shotsLeft;

        // Rockets
        private Texture2D rocketSprite;

        // Laser attack
        public Rectangle laserRect;
        private Texture2D laserCharge;
        /// <summary>
        /// Grows while the laser charges. Reaching 3 for the small laser or 6 for the large one
        /// ends the charge.
        /// </summary>
        public float laserChargeScale;
        private Texture2D laserTextureStart;
        private Texture2D laserTextureScale;
        private Vector2 laserStartOrigin;
        private Vector2 laserScaleOrigin;
        private Vector2 laserScaleAmount;
        /// <summary>
        /// Emitter point relative to position. The laser box and the laser textures are placed from
        /// here.
        /// </summary>
        private Vector2 laserStartOffset = new Vector2(-192, -96);

        // Enemy launch
        public List<Enemy> enemyList;
        private Texture2D[] enemySpriteSheets;
        private Texture2D virusLaser;

        // Claw swipe attack
        public Rectangle meleeRect = new Rectangle(0, 0, 896, 192);

        // Boss Control
        private Vector2 rectOffset = new Vector2(128, 60);

        // Return values
        public bool rocketLaunch;
        /// <summary>
        /// The event flags are all cleared at the start of every Update and set only on the update
        /// where the event happens, so the caller sees each as a one-update signal.
        /// </summary>
        public bool laserFired;
        public bool enemyLaunched;
        public bool clawSwipe;
        public bool smallLaser = true;

        public BossFinal(Texture2D spriteSheet, Texture2D rocketSprite, Texture2D laserCharge, Texture2D laserTextureStart, Texture2D laserTextureScale, Texture2D[] enemySpriteSheets, Texture2D virusLaser, float X, float Y, float hp, Camera camera)
        {
            this.spriteSheet = spriteSheet;
            this.rocketSprite = rocketSprite;
            this.laserCharge = laserCharge;
            this.laserTextureStart = laserTextureStart;
            laserStartOrigin = new Vector2(192, 320);
            this.laserTextureScale = laserTextureScale;
            laserScaleOrigin = new Vector2(64, 286);
            laserScaleAmount = new Vector2(18, 1);
            this.enemySpriteSheets = enemySpriteSheets;
            this.virusLaser = virusLaser;

            position.X = X;
            position.Y = Y;
            // The beam box is 1280 wide and ends at the emitter (position plus laserStartOffset).
            // It is centered vertically on the emitter and starts 512 tall.
            laserRect = new Rectangle((int)(position.X + laserStartOffset.X - 1280), (int)(position.Y + laserStartOffset.Y - 256), 1280, 512);
            maxHP = HP = hp;
            // The boss faces left. Its laser box and claw extend leftward, and its knockback
            // pushes players left.
            rightFacing = false;
            deathTimer = 300;
            deathExplosionDist = 224;
            this.camera = camera;

            hitBoxes = new Rectangle[0];

            weakPoints = new Rectangle[1];
            // position minus (352, 384) is the top-left of a frame drawn with the standing origin.
            // rectOffset places the 360 by 128 weak point inside that frame.
            weakPoints[0] = new Rectangle((int)(position.X - 352 + rectOffset.X), (int)(position.Y - 384 + rectOffset.Y), 360, 128);

            // Rest position of the claw: 64 left of the weak point, starting at the weak point's
            // bottom edge, 128 below its top.
            meleeRect.X = weakPoints[0].X - 64;
            meleeRect.Y = weakPoints[0].Y + 128;

            // With the starting offsets this gives (128 - 180, 60 - 524 + 192) = (-52, -272).
            deathOrigin.X = rectOffset.X - weakPoints[0].Width / 2;
            deathOrigin.Y = rectOffset.Y - 524 + weakPoints[0].Height * 3 / 2;

            animOffset.Add(animStandCrouch, new Vector2(352, 384));
            // Stance changes set their own speed later. The other animations stay paused because
            // Update steps their frames by hand.
            animStandCrouch.FramesPerSecond = 8;
            animStandCrouch.playAnimation = false;

            animOffset.Add(animRocket[0], new Vector2(352, 384));
            animOffset.Add(animRocket[1], new Vector2(352, 384));
            animOffset.Add(animRocket[2], new Vector2(352, 384));
            animOffset.Add(animRocket[3], new Vector2(352, 384));
            animRocket[0].playAnimation = false;
            animRocket[1].playAnimation = false;
            animRocket[2].playAnimation = false;
            animRocket[3].playAnimation = false;

            animOffset.Add(animCrouchRelease[0], new Vector2(288, 256));
            animOffset.Add(animCrouchRelease[1], new Vector2(288, 256));
            animOffset.Add(animCrouchRelease[2], new Vector2(288, 256));
            animCrouchRelease[0].playAnimation = false;
            animCrouchRelease[1].playAnimation = false;
            animCrouchRelease[2].playAnimation = false;

            animOffset.Add(animClawSwipe[0], new Vector2(495, 448));
            animOffset.Add(animClawSwipe[1], new Vector2(495, 448));
            animOffset.Add(animClawSwipe[2], new Vector2(495, 448));
            animClawSwipe[0].playAnimation = false;
            animClawSwipe[1].playAnimation = false;
            animClawSwipe[2].playAnimation = false;

            currentAnim = animStandCrouch;
            Constructor();
        }

        #region Methods
        /// <summary>
        /// Plays animStandCrouch backwards from its last frame. Speed is 8 plus 5 times the health
        /// fraction: 13 fps at full health and close to 8 near death. The call does nothing while a
        /// stance change is running or when the boss is already standing, so callers need not check
        /// first.
        /// </summary>
        private void Stand() // Stand up from crouched
        {
            if (!standChanging && !standing)
            {
                currentAnim = animStandCrouch;
                currentAnim.CurrentFrame = currentAnim.frames.Length - 1;
                currentAnim.FramesPerSecond = 8 + HP / maxHP * 5;
                currentAnim.playAnimation = true;
                currentAnim.playForward = false;
                standChanging = true;
            }
        }
        /// <summary>
        /// Mirror of Stand: plays forward from frame 0, and does nothing if the boss is already
        /// crouched or changing stance.
        /// </summary>
        private void Crouch() // Crouch from standing
        {
            if (!standChanging && standing)
            {
                currentAnim = animStandCrouch;
                currentAnim.CurrentFrame = 0;
                currentAnim.FramesPerSecond = 8 + HP / maxHP * 5;
                currentAnim.playAnimation = true;
                currentAnim.playForward = true;
                standChanging = true;
            }
        }
        /// <summary>
        /// standing keeps the old stance until the animation reaches its end frame, which is the
        /// last frame when crouching and frame 0 when standing up; then it flips. Each changing
        /// update also copies that frame's weak point offset and recomputes deathOrigin. The weak
        /// point itself moves on the next Update, which reads rectOffset.
        /// </summary>
        private void UpdateStance() // Update weakpoint rectangle offsets and death sequence offsets when changing stance
        {
            if (standChanging)
            {
                if (standing)
                {
                    if (currentAnim.CurrentFrame == currentAnim.frames.Length - 1)
                    {
                        currentAnim.playAnimation = false;
                        standChanging = false;
                        standing = false;
                    }
                }
                else
                {
                    if(currentAnim.CurrentFrame == 0)
                    {
                        currentAnim.playAnimation = false;
                        standChanging = false;
                        standing = true;
                    }
                }

                // Only frames 0 and 3, the fully standing and fully crouched poses, move the
                // claw's rest X, to 64 or 32 left of the weak point.
                switch(currentAnim.CurrentFrame)
                {
                    case 0:
                        rectOffset.X = 128;
                        rectOffset.Y = 60;
                        meleeRect.X = weakPoints[0].X - 64;
                        break;
                    case 1:
                        rectOffset.X = 171;
                        rectOffset.Y = 89;
                        break;
                    case 2:
                        rectOffset.X = 166;
                        rectOffset.Y = 163;
                        break;
                    case 3:
                        rectOffset.X = 169;
                        rectOffset.Y = 208;
                        meleeRect.X = weakPoints[0].X - 32;
                        break;
                    default: break;
                }

                deathOrigin.X = rectOffset.X - weakPoints[0].Width / 2;
                deathOrigin.Y = rectOffset.Y - 524 + weakPoints[0].Height * 3 / 2;
            }
        }
        #endregion

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime)
        {
            // Update
            rocketLaunch = laserFired = enemyLaunched = clawSwipe = false;
            // The weak point is recomputed from position before the AI runs, so attacks spawn from
            // the current pose.
            position += velocity;
            weakPoints[0].X = (int)(position.X - 352 + rectOffset.X);
            weakPoints[0].Y = (int)(position.Y - 384 + rectOffset.Y);

            if (!standChanging) // Check if currently changing stances. Stances which do not use stand/crouch end with this section
            {
                // stateTimer only decreases here, so a stance change started in Idle holds it at
                // 0. The new state therefore sees -1 on the first update after the stance settles.
                // If no stance change was needed, that happens on the very next update.
                stateTimer--;

                switch (AI)
                {
                    #region Idle
                    case AIState.Idle:
                        if (stateTimer == 0)
                        {
                            // The swipe check runs first and takes priority over the random
                            // choice. Any player to the right of position.X - 512 and below Y 2496
                            // triggers it.
                            for (int a = 0; a < playerList.Count; a++)
                            {
                                if (playerList[a].position.X > position.X - 512 && playerList[a].position.Y > 2496)
                                {
                                    Stand();
                                    AI = AIState.Swipe;
                                    break;
                                }
                            }
                            if (AI != AIState.Swipe)
                            {
                                // Otherwise the boss picks evenly between rockets (standing),
                                // enemies (crouching) and the laser (crouching).
                                int action = random.Next(3);
                                switch (action)
                                {
                                    case 0: Stand(); AI = AIState.Rockets; break;
                                    case 1: Crouch(); AI = AIState.EnemiesLaunch; break;
                                    case 2:
                                        Crouch();
                                        AI = AIState.Laser;
                                        laserChargeScale = 0;
                                        // The large beam is 512 tall with a texture Y scale of 1,
                                        // and the small one is 128 with .25. This keeps the drawn
                                        // height and the hit height in the same ratio.
                                        if (HP / maxHP < 0.5f) // Do larger attack when below 50%
                                        {
                                            smallLaser = false;
                                            laserRect.Height = 512;
                                            laserScaleAmount.Y = 1;
                                        }
                                        else
                                        {
                                            laserRect.Height = 128;
                                            laserScaleAmount.Y = .25f;
                                        }
                                        break;
                                    default: break;
                                }
                            }
                        }
                        break;
                    #endregion
                    #region Rockets
                    case AIState.Rockets:
                        if (stateTimer == -1)
                        {
                            // Entry step: rewinds the rocket animations and starts the wind-up
                            // from animation 0.
                            animRocket[0].CurrentFrame = animRocket[1].CurrentFrame = animRocket[2].CurrentFrame = 0;
                            animIndex = 0;
                            currentAnim = animRocket[animIndex];
                            stateComplete = false;
                        }
                        if (!stateComplete)
                        {
                            if (shotsLeft == 0)
                            {
                                // Wind-up pace is one frame every 6 minus (int)(lost fraction * 4)
                                // updates: 6 at full health, 4 at half, 3 at 10% health. Because
                                // -stateTimer starts at 1, the first step comes at 6. After the
                                // last frame of the last animation, 15 rockets are armed.
                                if (-stateTimer % (6 - (int)((maxHP - HP) / maxHP * 4)) == 0)
                                {
                                    if (currentAnim.CurrentFrame < currentAnim.frames.Length - 1)
                                        currentAnim.CurrentFrame++;
                                    else
                                    {
                                        if (animIndex < animRocket.Length - 1)
                                        {
                                            animIndex++;
                                            currentAnim = animRocket[animIndex];
                                        }
                                        else
                                            shotsLeft = 15;
                                    }
                                }
                            }
                            else
                            {
                                // Fires every 10 minus (int)(lost fraction * 4) updates: 10 at
                                // full health, 8 at half. Each shot spawns a rocket at the top
                                // center of the weak point with a fourth argument in [-175, -160),
                                // then steps back one frame. On the next update the remainder is 1
                                // and the frame is second to last, so the else branch restores the
                                // firing frame.
                                if (-stateTimer % (10 - (int)((maxHP - HP) / maxHP * 4)) == 0)
                                {
                                    rocket r = new rocket(rocketSprite, this, 9, .1f, (float)(-175 + random.NextDouble() * 15), 10, 210, chooseRandomPlayer(playerList));
                                    r.center.X = weakPoints[0].Center.X - 5;
                                    r.center.Y = weakPoints[0].Y - 53;
                                    r.rotationRate = 0.0075f;
                                    ordnanceList.Add(r);
                                    shotsLeft--;
                                    currentAnim.CurrentFrame--;
                                    rocketLaunch = true;
                                    if (shotsLeft == 0)
                                        stateComplete = true;
                                }
                                else if (-stateTimer % (10 - (int)((maxHP - HP) / maxHP * 4)) <= 3 && currentAnim.CurrentFrame == currentAnim.frames.Length - 2)
                                    currentAnim.CurrentFrame++;
                            }
                        }
                        else
                        {
                            // The wind-down replays the wind-up in reverse at the same pace. It
                            // then returns to Idle with stateTimer set to 30 plus the health
                            // fraction times 60: 90 at full health and 30 near death, so a weaker
                            // boss attacks sooner.
                            if (-stateTimer % (6 - (int)((maxHP - HP) / maxHP * 4)) == 0)
                            {
                                if (currentAnim.CurrentFrame > 0)
                                    currentAnim.CurrentFrame--;
                                else
                                {
                                    if (animIndex > 0)
                                    {
                                        animIndex--;
                                        currentAnim = animRocket[animIndex];
                                    }
                                    else
                                    {
                                        AI = AIState.Idle;
                                        currentAnim = animStandCrouch;
                                        stateTimer = 30 + (int)(HP / maxHP * 60);
                                    }
                                }
                            }
                        }
                        break;
                    #endregion
                    #region EnemiesLaunch
                    case AIState.EnemiesLaunch:
                        if (stateTimer == -1)
                        {
                            // Entry mirrors Rockets but uses animCrouchRelease. After the wind-up,
                            // 5 enemies are armed.
                            animCrouchRelease[0].CurrentFrame = animCrouchRelease[1].CurrentFrame = 0;
                            animIndex = 0;
                            currentAnim = animCrouchRelease[animIndex];
                            stateComplete = false;
                        }
                        if (!stateComplete)
                        {
                            if (shotsLeft == 0)
                            {
                                if (-stateTimer % (6 - (int)((maxHP - HP) / maxHP * 4)) == 0)
                                {
                                    if (currentAnim.CurrentFrame < currentAnim.frames.Length - 1)
                                        currentAnim.CurrentFrame++;
                                    else
                                    {
                                        if (animIndex < animCrouchRelease.Length - 1)
                                        {
                                            animIndex++;
                                            currentAnim = animCrouchRelease[animIndex];
                                        }
                                        else
                                            shotsLeft = 5;
                                    }
                                }
                            }
                            else
                            {
                                // Launches one enemy every 20 minus (int)(lost fraction * 9)
                                // updates: 20 at full health, and 16 at half because 4.5 truncates
                                // to 4.
                                if (-stateTimer % (20 - (int)((maxHP - HP) / maxHP * 9)) == 0)
                                {
                                    shotsLeft--;
                                    Enemy e = null;
                                    // The index ranges over all sprite sheets, but only 0 to 2
                                    // build an enemy. Any other index yields null, which still
                                    // uses up a shot and sets enemyLaunched.
                                    switch(random.Next(enemySpriteSheets.Length))
                                    {
                                        case 0:
                                            e = new VirusFlying(enemySpriteSheets[0], virusLaser, weakPoints[0].Center.X + 15, weakPoints[0].Y - 53);
                                            break;
                                        case 1:
                                            e = new VirusA(enemySpriteSheets[1], weakPoints[0].Center.X + 15, weakPoints[0].Y - 53);
                                            e.velocity -= Vector2.One * 3;
                                            break;
                                        case 2:
                                            e = new VirusWasp(enemySpriteSheets[2], weakPoints[0].Center.X + 15, weakPoints[0].Y - 53);
                                            break;
                                        default: break;
                                    }
                                    if (e != null)
                                    {
                                        // Each launched enemy gets (-10, -12) added to its
                                        // velocity, and VirusA gets a further -3 on both axes. It
                                        // starts with three quarters of its HP and with
                                        // playerSighted set.
                                        e.velocity.X -= 10;
                                        e.velocity.Y -= 12;
                                        e.HP *= .75f;
                                        e.playerSighted = true;
                                        enemyList.Add(e);
                                    }
                                    enemyLaunched = true;
                                    if (shotsLeft == 0)
                                        stateComplete = true;
                                }
                            }
                        }
                        else
                        {
                            // Reverse wind-down and return to Idle, as in Rockets.
                            if (-stateTimer % (6 - (int)((maxHP - HP) / maxHP * 4)) == 0)
                            {
                                if (currentAnim.CurrentFrame > 0)
                                    currentAnim.CurrentFrame--;
                                else
                                {
                                    if (animIndex > 0)
                                    {
                                        animIndex--;
                                        currentAnim = animCrouchRelease[animIndex];
                                    }
                                    else
                                    {
                                        AI = AIState.Idle;
                                        currentAnim = animStandCrouch;
                                        stateTimer = 30 + (int)(HP / maxHP * 60);
                                    }
                                }
                            }
                        }
                        break;
                    #endregion
                    #region Swipe
                    case AIState.Swipe:
                        if (stateTimer == -1)
                        {
                            // Entry rewinds all three swipe animations. Swipe has no wind-down.
                            animClawSwipe[0].CurrentFrame = animClawSwipe[1].CurrentFrame = animClawSwipe[2].CurrentFrame = 0;
                            animIndex = 0;
                            currentAnim = animClawSwipe[animIndex];
                        }
                        // stateTimer is negative here. C# remainders keep the sign of the dividend
                        // but are still 0 at multiples of 3, so a frame is stepped every third
                        // update, the first at -3.
                        if (stateTimer % 3 == 0)
                        {
                            if (currentAnim.CurrentFrame < currentAnim.frames.Length - 1)
                                currentAnim.CurrentFrame++;
                            else
                            {
                                if (animIndex < animClawSwipe.Length - 1)
                                {
                                    // clawSwipe is set when moving to animation 1 and again to
                                    // animation 2, but not at the start.
                                    animIndex++;
                                    currentAnim = animClawSwipe[animIndex];
                                    clawSwipe = true;
                                }
                                else
                                {
                                    AI = AIState.Idle;
                                    currentAnim = animStandCrouch;
                                    stateTimer = 30 + (int)(HP / maxHP * 60);
                                    // This break leaves the whole switch, so the last update of
                                    // the swipe skips the damage loop below.
                                    break;
                                }
                            }

                            // During animation 1 the claw box follows that animation's frame, 0 to
                            // 3, each with its own X and Y from the weak point and a height of
                            // 128. Animation 2 uses case 4 to put it back at rest with a height of
                            // 192.
                            if (animIndex >= 1)
                            {
                                switch (animIndex == 1 ? currentAnim.CurrentFrame : 4)
                                {
                                    case 0:
                                        meleeRect.X = weakPoints[0].X - 200;
                                        meleeRect.Y = weakPoints[0].Y - 64;
                                        meleeRect.Height = 128;
                                        break;
                                    case 1:
                                        meleeRect.X = weakPoints[0].X - 248;
                                        meleeRect.Y = weakPoints[0].Y - 16;
                                        break;
                                    case 2:
                                        meleeRect.X = weakPoints[0].X - 264;
                                        meleeRect.Y = weakPoints[0].Y + 64;
                                        break;
                                    case 3:
                                        meleeRect.X = weakPoints[0].X - 232;
                                        meleeRect.Y = weakPoints[0].Y + 192;
                                        break;
                                    case 4:
                                        meleeRect.X = weakPoints[0].X - 64;
                                        meleeRect.Y = weakPoints[0].Y + 128;
                                        meleeRect.Height = 192;
                                        break;
                                    default: break;
                                }
                            }
                        }
                        // Runs on every update of Swipe, including the start while the claw is
                        // still at rest. Each overlapping player takes 15 damage per update and
                        // has its X velocity set to -27.
                        for (int a = 0; a < playerList.Count; a++)
                        {
                            if (meleeRect.Intersects(playerList[a].rect))
                            {
                                playerList[a].Damage(15);
                                playerList[a].velocity.X = -27;
                                playerList[a].velocity.Y -= 1;
                            }
                        }
                        break;
                    #endregion
                    #region Laser
                    case AIState.Laser:
                        // The laser has no entry setup of its own; its charge and size were chosen
                        // in Idle.
                        if (stateTimer == -1)
                            stateComplete = false;
                        if (smallLaser)
                        {
                            // The small charge adds 0.025 plus up to another 0.025 for lost health
                            // per update, so reaching 3 takes 120 updates at full health and 80 at
                            // half. The shake grows as stateTimer falls, using integer division by
                            // 8.
                            if (laserChargeScale < 3)
                            {
                                camera.ScreenShake(Math.Abs(stateTimer / 8));
                                laserChargeScale += 0.025f + (maxHP - HP) / maxHP * 0.025f;
                                // The beam lasts 30 plus the health fraction times 30 updates: 60
                                // at full health and 45 at half. The small laser only runs at half
                                // health or above.
                                if (laserChargeScale >= 3)
                                    shotsLeft = 30 + (int)(HP / maxHP * 30);
                            }
                            else
                            {
                                if (shotsLeft > 0)
                                {
                                    camera.ScreenShake(15);
                                    // The beam box is re-anchored every update so it ends at the
                                    // emitter and stays centered on it, following any movement of
                                    // the boss.
                                    laserRect.X = (int)(position.X + laserStartOffset.X - laserRect.Width);
                                    laserRect.Y = (int)(position.Y + laserStartOffset.Y - laserRect.Height / 2);
                                    for (int a = 0; a < playerList.Count; a++)
                                        if (laserRect.Intersects(playerList[a].rect))
                                        {
                                            // Damage and push apply on every update of overlap, so
                                            // a full 60-update beam can deal up to 30 damage.
                                            playerList[a].Damage(.5f);
                                            playerList[a].velocity.X -= 1.25f;
                                        }
                                    laserFired = true;
                                    shotsLeft--;
                                }
                                else
                                {
                                    currentAnim.playAnimation = false;
                                    AI = AIState.Idle;
                                    currentAnim = animStandCrouch;
                                    stateTimer = 30 + (int)(HP / maxHP * 60);
                                }
                            }
                        }
                        else
                        {
                            // The large charge needs 6 at 0.03333 per update, about 180 updates,
                            // and shakes twice as fast. It only runs below half health, so the
                            // beam lasts 90 plus the fraction times 90, from 90 to 134 updates.
                            if (laserChargeScale < 6)
                            {
                                camera.ScreenShake(Math.Abs(stateTimer / 4));
                                laserChargeScale += 0.03333f;
                                if (laserChargeScale >= 6)
                                    shotsLeft = 90 + (int)(HP / maxHP * 90);
                            }
                            else
                            {
                                if (shotsLeft > 0)
                                {
                                    camera.ScreenShake(30);
                                    laserRect.X = (int)(position.X + laserStartOffset.X - laserRect.Width);
                                    laserRect.Y = (int)(position.Y + laserStartOffset.Y - laserRect.Height / 2);
                                    for (int a = 0; a < playerList.Count; a++)
                                        if (laserRect.Intersects(playerList[a].rect))
                                        {
                                            // 1 damage and a push of -2 per update of overlap.
                                            playerList[a].Damage(1f);
                                            playerList[a].velocity.X -= 2;
                                        }
                                    laserFired = true;
                                    shotsLeft--;
                                }
                                else
                                {
                                    currentAnim.playAnimation = false;
                                    AI = AIState.Idle;
                                    currentAnim = animStandCrouch;
                                    stateTimer = 30 + (int)(HP / maxHP * 60);
                                }
                            }
                        }
                        break;
                    #endregion
                    default: break;
                }
            }

            // Update stance locations for death sequence and weakpoints
            UpdateStance();

            // Update parameters from base
            base.Update(wallList, ordnanceList, playerList, gameTime);

            // Update animations
            currentAnim.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The origin comes from animOffset, so frames of different sizes stay anchored to
            // position. The sprite is flipped when rightFacing is set.
            spriteBatch.Draw(spriteSheet, position, currentAnim.CurrentRect, Color.White, 0, animOffset[currentAnim], 1, rightFacing ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0);
        }

        /// <summary>
        /// While laserChargeScale is below its limit (3 small, 6 large), the charge orb is drawn at
        /// the emitter, scaled by laserChargeScale. After that the beam is drawn only while
        /// shotsLeft is positive. The start piece uses X scale 18 - 17 = 1, the body starts 192
        /// left of the emitter and is stretched 18 times in X, and both share the Y scale of .25 or
        /// 1.
        /// </summary>
        public void DrawLaser(SpriteBatch spriteBatch)
        {
            if (laserChargeScale < (smallLaser ? 3 : 6))
                spriteBatch.Draw(laserCharge, position + laserStartOffset, null, Color.Chartreuse, 0, Vector2.One * 32, laserChargeScale, SpriteEffects.None, 0);
            else
            {
                if (shotsLeft > 0)
                {
                    spriteBatch.Draw(laserTextureStart, position + laserStartOffset, null, Color.White, 0, laserStartOrigin, laserScaleAmount - Vector2.UnitX * 17f, SpriteEffects.None, 0);
                    spriteBatch.Draw(laserTextureScale, position + laserStartOffset - Vector2.UnitX * 192, null, Color.White, 0, laserScaleOrigin, laserScaleAmount, SpriteEffects.None, 0);
                }
            }
        }
    }
}
