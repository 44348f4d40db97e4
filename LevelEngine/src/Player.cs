/*
 * Drives one playable character per frame: Update reads keyboard and gamepad state into facing,
 * aim angle, crouch and horizontal speed, then resolves collisions against slanted, solid,
 * jump-through and pickup walls, and finally picks leg, torso and melee frames and a bullet spawn
 * point. Position, velocity and the three collision rectangles are shared state: rectUpdate must
 * re-sync the rectangles after every position change, which the collision loop does after each
 * push-out. The caller must set gamePadState and all FrameAnimation fields before Update or Draw,
 * because both dereference them. Jump and Damage change state between updates, and Draw renders
 * whatever Update left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    /// <summary>
    /// Player state is held in public fields, so other code reads and writes it directly; the
    /// per-character tables and draw offsets are chosen once in the constructor from the character
    /// value.
    /// </summary>
    public class Player
    {
        #region Variables
        /// <summary>
        /// Undecided has no branch in the constructor or in the airborne frame switch, so it gets
        /// no aim offsets and keeps its previous leg frame in the air.
        /// </summary>
        public enum character { Beta, Glitch, Ram, Reboot, Undecided };
        /// <summary>
        /// Horizontal speed changes by this amount per update, both when running and in SlowToStop,
        /// so reaching the top run speed of 7 from rest takes seven updates.
        /// </summary>
        private const float acceleration = 1f;
        public FrameAnimation torsoAnim, blockHeld, legsAnim;
        public FrameAnimation legsRun, legsJump;
        public FrameAnimation legsIdle;
        /// <summary>
        /// Indexed by combo - 1, so combo is expected to stay between 0 and 3; 0 means no melee and
        /// the normal legs and torso are used.
        /// </summary>
        public FrameAnimation[] meleeAnim = new FrameAnimation[3];

        /// <summary>
        /// Update reads gamePadState but never polls the pad itself, so the caller must store the
        /// current state here before each Update; Update copies it into prevGamePadState as its
        /// last step.
        /// </summary>
        public GamePadState gamePadState, prevGamePadState;
        public StatTracker statTracker;

        /// <summary>
        /// Top-left of the character cell; rect sits 16 px to the right of it, and the sprite is
        /// drawn from here plus characterDrawOffset.
        /// </summary>
        public Vector2 position = Vector2.Zero;
        public Vector2 bulletStart = Vector2.Zero;
        public Vector2 characterDrawOffset = Vector2.Zero;
        public Texture2D sprite;
        /// <summary>
        /// rect is the body box, horizRect and vertRect are copies shifted by this frame's velocity
        /// to test the next move on one axis at a time, and rRect is a point near the feet used
        /// against slanted walls.
        /// </summary>
        public Rectangle rect, rRect, vertRect, horizRect;
        public Vector2 velocity;
        public WallPickup pickedUpWall;
        public melee melee;
        public Vector2 meleeOrigin;

        private float LJoystickAngle, LJoystickMagnitude;
        /// <summary>
        /// angle holds the aim direction in degrees as one of 0, -45, -90, -135, -180, -225, -270
        /// or -315; weaponEquip is 1-based and selects a weaponAngle row and a torso sprite row.
        /// </summary>
        public int angle, accuracy, burst, weaponHeat, controllerIndex, torsoFrameY, torsoFrameX, respawnTimer;
        public float gravity;
        public int[] refire = new int[18];
        public int timeUnderScreen, combo, comboLimiter, weaponEquip = 1;
        public int ammo, maxAmmo;
        private int fallThroughTimer;
        public float HP = 100f;
        public bool onGround, centipede, crouching, rightFacing = true;
        public bool legsAnimating, hit, alive = true, jumpThroughBelow;
        public bool weaponOverheating;
        public bool Talking;
        public character name;
        public centipede centipedeControlled;
        /// <summary>
        /// Set in the constructor to (64, 64), which is the centre of the 96x128 body box measured
        /// from position, since rect starts 16 px to the right.
        /// </summary>
        Vector2 halfRectSize;
        public Vector2 OriginOffset = Vector2.Zero;
        /// <summary>
        /// Bullet spawn offsets from the body centre: the first index is weaponEquip - 1 (so
        /// weaponEquip must be 1 to 17), the second is the aim bucket from Update, 0 straight up, 1
        /// diagonal up, 2 level, 3 diagonal down, 4 straight down.
        /// </summary>
        Vector2[,] weaponAngle = new Vector2[17, 5];
        Vector2 torsoDrawPos = Vector2.Zero;
        float radius = 16;
        #endregion

        #region Init
        //Initialize
        public Player(Texture2D texture, float X, float Y, character name)
        {
            // Builds the body boxes and then fills the aim-offset table for the chosen character;
            // Glitch and Reboot share one table, and Ram also shifts its drawing 32 px left.
            sprite = texture;
            position = new Vector2(X, Y);
            // The body box is 96x128 and starts 16 px right of position; every collision push-out
            // below relies on this 16 px offset and these sizes.
            rect = new Rectangle((int)position.X + 16, (int)position.Y, 96, 128);
            // horizRect is one pixel shorter at the top and bottom, so a sideways test does not
            // also catch the floor or ceiling the player is touching.
            horizRect = new Rectangle((int)position.X + 16, (int)position.Y + 1, 96, 126);
            // vertRect is one pixel narrower on each side, so a vertical test does not catch a
            // wall the player is pressed against.
            vertRect = new Rectangle((int)position.X + 17, (int)position.Y, 94, 128);
            // 96 / 2 + 16 = 64 and 128 / 2 = 64, so Center equals rect's centre while the player
            // stands; crouching moves rect but not this value.
            halfRectSize.X = rect.Width / 2 + 16;
            halfRectSize.Y = rect.Height / 2;
            this.name = name;
            gravity = 0.5f;
            statTracker = new StatTracker();
            // legsRun is only as set as the caller has made it at this point; Update replaces
            // legsAnim with legsIdle at the start of every frame anyway.
            legsAnim = legsRun;
            // The table is written entry by entry for each character; a row that is never written
            // keeps the default Vector2 for every aim bucket.
            switch (name)
            {
                // Offsets here are applied as they stand when facing right and with X negated when
                // facing left, so each row only covers the right-facing pose.
                case character.Beta:
                    //Aiming angles
                    weaponAngle[0, 0] = new Vector2(-9, -99);
                    weaponAngle[0, 1] = new Vector2(31, -79);
                    weaponAngle[0, 2] = new Vector2(48, -13);
                    weaponAngle[0, 3] = new Vector2(39, 23);
                    weaponAngle[0, 4] = new Vector2(7, 60);
                    weaponAngle[1, 0] = new Vector2(-13, -109);
                    weaponAngle[1, 1] = new Vector2(42, -90);
                    weaponAngle[1, 2] = new Vector2(57, -15);
                    weaponAngle[1, 3] = new Vector2(49, 33);
                    weaponAngle[1, 4] = new Vector2(11, 67);
                    weaponAngle[2, 0] = new Vector2(-15, -113);
                    weaponAngle[2, 1] = new Vector2(42, -91);
                    weaponAngle[2, 2] = new Vector2(61, -17);
                    weaponAngle[2, 3] = new Vector2(52, 33);
                    weaponAngle[2, 4] = new Vector2(12, 71);
                    weaponAngle[3, 0] = new Vector2(-10, -108);
                    weaponAngle[3, 1] = new Vector2(44, -84);
                    weaponAngle[3, 2] = new Vector2(57, -12);
                    weaponAngle[3, 3] = new Vector2(44, 35);
                    weaponAngle[3, 4] = new Vector2(7, 66);
                    weaponAngle[4, 0] = new Vector2(-10, -116);
                    weaponAngle[4, 1] = new Vector2(46, -89);
                    weaponAngle[4, 2] = new Vector2(65, -13);
                    weaponAngle[4, 3] = new Vector2(49, 37);
                    weaponAngle[4, 4] = new Vector2(8, 74);
                    weaponAngle[5, 0] = new Vector2(-5, -108);
                    weaponAngle[5, 1] = new Vector2(48, -84);
                    weaponAngle[5, 2] = new Vector2(57, -6);
                    weaponAngle[5, 3] = new Vector2(42, 38);
                    weaponAngle[5, 4] = new Vector2(2, 66);
                    weaponAngle[6, 0] = new Vector2(-12, -110);
                    weaponAngle[6, 1] = new Vector2(45, -90);
                    weaponAngle[6, 2] = new Vector2(60, -14);
                    weaponAngle[6, 3] = new Vector2(49, 36);
                    weaponAngle[6, 4] = new Vector2(9, 68);
                    weaponAngle[7, 0] = new Vector2(-9, -99);
                    weaponAngle[7, 1] = new Vector2(39, -79);
                    weaponAngle[7, 2] = new Vector2(48, -11);
                    weaponAngle[7, 3] = new Vector2(38, 30);
                    weaponAngle[7, 4] = new Vector2(6, 57);
                    weaponAngle[8, 0] = new Vector2(-8, -109);
                    weaponAngle[8, 1] = new Vector2(42, -85);
                    weaponAngle[8, 2] = new Vector2(57, -10);
                    weaponAngle[8, 3] = new Vector2(44, 34);
                    weaponAngle[8, 4] = new Vector2(5, 67);
                    weaponAngle[9, 0] = new Vector2(-12, -110);
                    weaponAngle[9, 1] = new Vector2(45, -90);
                    weaponAngle[9, 2] = new Vector2(60, -14);
                    weaponAngle[9, 3] = new Vector2(49, 36);
                    weaponAngle[9, 4] = new Vector2(9, 68);
                    weaponAngle[10, 0] = new Vector2(-12, -89);
                    weaponAngle[10, 1] = new Vector2(29, -74);
                    weaponAngle[10, 2] = new Vector2(38, -13);
                    weaponAngle[10, 3] = new Vector2(33, 20);
                    weaponAngle[10, 4] = new Vector2(9, 47);
                    weaponAngle[11, 0] = new Vector2(-10, -108);
                    weaponAngle[11, 1] = new Vector2(41, -87);
                    weaponAngle[11, 2] = new Vector2(56, -11);
                    weaponAngle[11, 3] = new Vector2(45, 32);
                    weaponAngle[11, 4] = new Vector2(7, 66);
                    weaponAngle[12, 0] = new Vector2(-9, -107);
                    weaponAngle[12, 1] = new Vector2(44, -85);
                    weaponAngle[12, 2] = new Vector2(46, -11);
                    weaponAngle[12, 3] = new Vector2(44, 36);
                    weaponAngle[12, 4] = new Vector2(6, 65);
                    weaponAngle[13, 0] = new Vector2(-7, -99);
                    weaponAngle[13, 1] = new Vector2(38, -80);
                    weaponAngle[13, 2] = new Vector2(48, -9);
                    weaponAngle[13, 3] = new Vector2(40, 30);
                    weaponAngle[13, 4] = new Vector2(4, 57);
                    weaponAngle[14, 0] = new Vector2(-10, -91);
                    weaponAngle[14, 1] = new Vector2(33, -78);
                    weaponAngle[14, 2] = new Vector2(40, -12);
                    weaponAngle[14, 3] = new Vector2(37, 24);
                    weaponAngle[14, 4] = new Vector2(7, 49);
                    weaponAngle[15, 0] = new Vector2(-9, -111);
                    weaponAngle[15, 1] = new Vector2(47, -88);
                    weaponAngle[15, 2] = new Vector2(61, -12);
                    weaponAngle[15, 3] = new Vector2(47, 37);
                    weaponAngle[15, 4] = new Vector2(6, 69);
                    weaponAngle[16, 0] = new Vector2(-2, -100);
                    weaponAngle[16, 1] = new Vector2(42, -74);
                    weaponAngle[16, 2] = new Vector2(49, -3);
                    weaponAngle[16, 3] = new Vector2(34, 34);
                    weaponAngle[16, 4] = new Vector2(-3, 58);
                    break;

                // Glitch and Reboot fall through to the same offsets, and both also get the same
                // jump frames and the same torso draw nudge later on.
                case character.Glitch:
                case character.Reboot:
                    weaponAngle[0, 0] = new Vector2(-3, -80);
                    weaponAngle[0, 1] = new Vector2(35, -58);
                    weaponAngle[0, 2] = new Vector2(46, -3);
                    weaponAngle[0, 3] = new Vector2(42, 35);
                    weaponAngle[0, 4] = new Vector2(5, 56);
                    weaponAngle[1, 0] = new Vector2(-10, -94);
                    weaponAngle[1, 1] = new Vector2(43, -70);
                    weaponAngle[1, 2] = new Vector2(57, -9);
                    weaponAngle[1, 3] = new Vector2(52, 41);
                    weaponAngle[1, 4] = new Vector2(10, 65);
                    weaponAngle[2, 0] = new Vector2(-7, -95);
                    weaponAngle[2, 1] = new Vector2(48, -74);
                    weaponAngle[2, 2] = new Vector2(59, -8);
                    weaponAngle[2, 3] = new Vector2(56, 44);
                    weaponAngle[2, 4] = new Vector2(11, 66);
                    weaponAngle[3, 0] = new Vector2(-3, -89);
                    weaponAngle[3, 1] = new Vector2(44, -65);
                    weaponAngle[3, 2] = new Vector2(53, -3);
                    weaponAngle[3, 3] = new Vector2(49, 46);
                    weaponAngle[3, 4] = new Vector2(6, 66);
                    weaponAngle[4, 0] = new Vector2(-2, -93);
                    weaponAngle[4, 1] = new Vector2(45, -67);
                    weaponAngle[4, 2] = new Vector2(64, -2);
                    weaponAngle[4, 3] = new Vector2(54, 45);
                    weaponAngle[4, 4] = new Vector2(7, 62);
                    weaponAngle[5, 0] = new Vector2(1, -96);
                    weaponAngle[5, 1] = new Vector2(47, -66);
                    weaponAngle[5, 2] = new Vector2(61, 4);
                    weaponAngle[5, 3] = new Vector2(48, 45);
                    weaponAngle[5, 4] = new Vector2(1, 66);
                    weaponAngle[6, 0] = new Vector2(-5, -93);
                    weaponAngle[6, 1] = new Vector2(44, -69);
                    weaponAngle[6, 2] = new Vector2(59, -6);
                    weaponAngle[6, 3] = new Vector2(49, 39);
                    weaponAngle[6, 4] = new Vector2(9, 61);
                    weaponAngle[7, 0] = new Vector2(-3, -84);
                    weaponAngle[7, 1] = new Vector2(37, -62);
                    weaponAngle[7, 2] = new Vector2(47, -3);
                    weaponAngle[7, 3] = new Vector2(46, 39);
                    weaponAngle[7, 4] = new Vector2(8, 54);
                    weaponAngle[8, 0] = new Vector2(-4, -87);
                    weaponAngle[8, 1] = new Vector2(38, -64);
                    weaponAngle[8, 2] = new Vector2(46, -4);
                    weaponAngle[8, 3] = new Vector2(40, 33);
                    weaponAngle[8, 4] = new Vector2(7, 61);
                    weaponAngle[9, 0] = new Vector2(-5, -93);
                    weaponAngle[9, 1] = new Vector2(44, -69);
                    weaponAngle[9, 2] = new Vector2(59, -6);
                    weaponAngle[9, 3] = new Vector2(49, 39);
                    weaponAngle[9, 4] = new Vector2(9, 61);
                    weaponAngle[10, 0] = new Vector2(-4, -74);
                    weaponAngle[10, 1] = new Vector2(30, -55);
                    weaponAngle[10, 2] = new Vector2(41, -6);
                    weaponAngle[10, 3] = new Vector2(39, 27);
                    weaponAngle[10, 4] = new Vector2(10, 46);
                    weaponAngle[11, 0] = new Vector2(-4, -88);
                    weaponAngle[11, 1] = new Vector2(39, -64);
                    weaponAngle[11, 2] = new Vector2(53, -6);
                    weaponAngle[11, 3] = new Vector2(47, 42);
                    weaponAngle[11, 4] = new Vector2(5, 62);
                    weaponAngle[12, 0] = new Vector2(-8, -89);
                    weaponAngle[12, 1] = new Vector2(39, -71);
                    weaponAngle[12, 2] = new Vector2(56, -7);
                    weaponAngle[12, 3] = new Vector2(57, 46);
                    weaponAngle[12, 4] = new Vector2(13, 72);
                    weaponAngle[13, 0] = new Vector2(-2, -91);
                    weaponAngle[13, 1] = new Vector2(45, -66);
                    weaponAngle[13, 2] = new Vector2(53, -2);
                    weaponAngle[13, 3] = new Vector2(48, 43);
                    weaponAngle[13, 4] = new Vector2(5, 60);
                    weaponAngle[14, 0] = new Vector2(-6, -72);
                    weaponAngle[14, 1] = new Vector2(32, -55);
                    weaponAngle[14, 2] = new Vector2(35, -6);
                    weaponAngle[14, 3] = new Vector2(40, 28);
                    weaponAngle[14, 4] = new Vector2(4, 42);
                    weaponAngle[15, 0] = new Vector2(-1, -97);
                    weaponAngle[15, 1] = new Vector2(50, -69);
                    weaponAngle[15, 2] = new Vector2(63, -2);
                    weaponAngle[15, 3] = new Vector2(52, 47);
                    weaponAngle[15, 4] = new Vector2(5, 64);
                    weaponAngle[16, 0] = new Vector2(8, -79);
                    weaponAngle[16, 1] = new Vector2(43, -48);
                    weaponAngle[16, 2] = new Vector2(44, 10);
                    weaponAngle[16, 3] = new Vector2(31, 39);
                    weaponAngle[16, 4] = new Vector2(-4, 46);
                    break;

                // Ram is the only character whose draw offset is set here, to -32 on X; Update
                // resets this offset to 0 only for Beta, so Ram keeps it.
                case character.Ram:
                    weaponAngle[0, 0] = new Vector2(23, -120);
                    weaponAngle[0, 1] = new Vector2(67, -86);
                    weaponAngle[0, 2] = new Vector2(80, -18);
                    weaponAngle[0, 3] = new Vector2(54, 37);
                    weaponAngle[0, 4] = new Vector2(-1, 56);
                    weaponAngle[1, 0] = new Vector2(20, -121);
                    weaponAngle[1, 1] = new Vector2(65, -89);
                    weaponAngle[1, 2] = new Vector2(82, -18);
                    weaponAngle[1, 3] = new Vector2(58, 41);
                    weaponAngle[1, 4] = new Vector2(2, 55);
                    weaponAngle[2, 0] = new Vector2(24, -125);
                    weaponAngle[2, 1] = new Vector2(72, -93);
                    weaponAngle[2, 2] = new Vector2(86, -16);
                    weaponAngle[2, 3] = new Vector2(60, 42);
                    weaponAngle[2, 4] = new Vector2(-1, 59);
                    weaponAngle[3, 0] = new Vector2(27, -126);
                    weaponAngle[3, 1] = new Vector2(72, -91);
                    weaponAngle[3, 2] = new Vector2(84, -15);
                    weaponAngle[3, 3] = new Vector2(63, 44);
                    weaponAngle[3, 4] = new Vector2(-3, 58);
                    weaponAngle[4, 0] = new Vector2(25, -124);
                    weaponAngle[4, 1] = new Vector2(72, -90);
                    weaponAngle[4, 2] = new Vector2(88, -16);
                    weaponAngle[4, 3] = new Vector2(59, 44);
                    weaponAngle[4, 4] = new Vector2(-3, 58);
                    weaponAngle[5, 0] = new Vector2(23, -113);
                    weaponAngle[5, 1] = new Vector2(61, -82);
                    weaponAngle[5, 2] = new Vector2(70, -16);
                    weaponAngle[5, 3] = new Vector2(49, 32);
                    weaponAngle[5, 4] = new Vector2(-2, 46);
                    weaponAngle[6, 0] = new Vector2(23, -127);
                    weaponAngle[6, 1] = new Vector2(73, -92);
                    weaponAngle[6, 2] = new Vector2(89, -16);
                    weaponAngle[6, 3] = new Vector2(61, 42);
                    weaponAngle[6, 4] = new Vector2(-1, 59);
                    weaponAngle[7, 0] = new Vector2(19, -117);
                    weaponAngle[7, 1] = new Vector2(62, -89);
                    weaponAngle[7, 2] = new Vector2(78, -16);
                    weaponAngle[7, 3] = new Vector2(58, 36);
                    weaponAngle[7, 4] = new Vector2(-1, 49);
                    weaponAngle[8, 0] = new Vector2(23, -122);
                    weaponAngle[8, 1] = new Vector2(67, -91);
                    weaponAngle[8, 2] = new Vector2(81, -17);
                    weaponAngle[8, 3] = new Vector2(57, 39);
                    weaponAngle[8, 4] = new Vector2(0, 55);
                    weaponAngle[9, 0] = new Vector2(19, -117);
                    weaponAngle[9, 1] = new Vector2(66, -89);
                    weaponAngle[9, 2] = new Vector2(89, -16);
                    weaponAngle[9, 3] = new Vector2(61, 42);
                    weaponAngle[9, 4] = new Vector2(-1, 59);
                    weaponAngle[10, 0] = new Vector2(21, -120);
                    weaponAngle[10, 1] = new Vector2(70, -91);
                    weaponAngle[10, 2] = new Vector2(88, -16);
                    weaponAngle[10, 3] = new Vector2(57, 38);
                    weaponAngle[10, 4] = new Vector2(0, 55);
                    weaponAngle[11, 0] = new Vector2(22, -115);
                    weaponAngle[11, 1] = new Vector2(63, -84);
                    weaponAngle[11, 2] = new Vector2(74, -15);
                    weaponAngle[11, 3] = new Vector2(52, 34);
                    weaponAngle[11, 4] = new Vector2(-3, 49);
                    weaponAngle[12, 0] = new Vector2(24, -120);
                    weaponAngle[12, 1] = new Vector2(70, -88);
                    weaponAngle[12, 2] = new Vector2(82, -16);
                    weaponAngle[12, 3] = new Vector2(56, 41);
                    weaponAngle[12, 4] = new Vector2(-5, 54);
                    weaponAngle[13, 0] = new Vector2(24, -122);
                    weaponAngle[13, 1] = new Vector2(69, -88);
                    weaponAngle[13, 2] = new Vector2(81, -16);
                    weaponAngle[13, 3] = new Vector2(56, 39);
                    weaponAngle[13, 4] = new Vector2(-3, 56);
                    weaponAngle[14, 0] = new Vector2(23, -119);
                    weaponAngle[14, 1] = new Vector2(66, -86);
                    weaponAngle[14, 2] = new Vector2(81, -17);
                    weaponAngle[14, 3] = new Vector2(53, 35);
                    weaponAngle[14, 4] = new Vector2(-1, 54);
                    weaponAngle[15, 0] = new Vector2(24, -127);
                    weaponAngle[15, 1] = new Vector2(75, -94);
                    weaponAngle[15, 2] = new Vector2(86, -15);
                    weaponAngle[15, 3] = new Vector2(61, 46);
                    weaponAngle[15, 4] = new Vector2(-1, 57);
                    weaponAngle[16, 0] = new Vector2(24, -121);
                    weaponAngle[16, 1] = new Vector2(67, -86);
                    weaponAngle[16, 2] = new Vector2(85, -14);
                    weaponAngle[16, 3] = new Vector2(55, 40);
                    weaponAngle[16, 4] = new Vector2(-4, 55);
                    // Applied to both the leg and torso draw positions, so the whole sprite is
                    // drawn 32 px left of position while the collision boxes stay put.
                    characterDrawOffset.X = -32;
                    break;
            }
        }
        #endregion

        #region Access functions
        /// <summary>
        /// OriginOffset defaults to zero, so Origin equals position until some caller sets an
        /// offset.
        /// </summary>
        public Vector2 Origin
        {
            get { return position + OriginOffset; }
        }
        /// <summary>
        /// Fixed offset from position, so while crouching it sits 17 px above the lowered rect's
        /// centre; the top-or-bottom test in wall collision uses this value.
        /// </summary>
        public Vector2 Center
        {
            get { return position + halfRectSize; }
        }
        /// <summary>
        /// The setter raises any value below 1 to 1, so the radius can never be zero or negative.
        /// </summary>
        public float CollisionRadius
        {
            get { return radius; }
            set { radius = Math.Max(value, 1); }
        }
        #endregion

        #region Damage
        /// <summary>
        /// Ignored while respawnTimer is running or the player is already dead; HP may go below
        /// zero here and is only clamped back to 0..100 at the next Update.
        /// </summary>
        public void Damage(float damage)
        {
            if (respawnTimer == 0 && alive)
            {
                // Difficulty adds a quarter of the damage per level: 20 damage at
                // Engine.difficulty 2 costs 20 + 20 * 2 / 4 = 30 HP, while statTracker records the
                // unscaled 20.
                HP -= damage + (damage * Engine.difficulty / 4f);
                statTracker.damageTaken += damage;
                hit = true;
                if (HP <= 0)
                {
                    alive = false;
                }
            }
        }
        /// <summary>
        /// Same scaling and guards as the float overload, plus kill credit when the shot comes from
        /// a player in PvP.
        /// </summary>
        public void Damage(Ordnance ord)
        {
            if (respawnTimer == 0 && alive)
            {
                HP -= ord.damage + (ord.damage * Engine.difficulty / 4f);
                statTracker.damageTaken += ord.damage;
                hit = true;
                if (HP <= 0)
                {
                    alive = false;
                    // Credit goes to the shooter's character, and only when it differs from this
                    // player's character, so a shot from a player of the same character never adds
                    // a kill.
                    if (Engine.PvP && ord.player != null && ord.player.name != name)
                        Engine.PvPCharsKills[ord.player.name]++;
                }
            }
        }
        #endregion

        #region Movement
        /// <summary>
        /// Moves velocity.X toward zero by acceleration, snapping to zero once less than one step
        /// remains: 2.5 becomes 1.5, then 0.5, then 0.
        /// </summary>
        private void SlowToStop() //Slow down to a complete stop 1px at a time
        {
            if (velocity.X > 0)
                velocity.X = (velocity.X >= acceleration) ? velocity.X - acceleration : 0;
            else if (velocity.X < 0)
                velocity.X = (velocity.X <= -acceleration) ? velocity.X + acceleration : 0;
        }
        /// <summary>
        /// Tests a 45-degree sector centred on angleToCheck, lower edge inclusive: for 90 it
        /// accepts 67.5 up to but not including 112.5.
        /// </summary>
        private bool JoystickPointingAngle(float joystickAngle, float angleToCheck) //Check if left joystick is pointed in the given angle (45 degrees considered inclusive)
        {
            // Headings in the wrap-around sector, from 337.5 through 360 and from 0 to 22.5, are
            // handled in the else branch so a check for 0 can span the wrap.
            if (joystickAngle > 22.5f && joystickAngle < 337.5f)
            {
                if (joystickAngle >= (angleToCheck - 22.5f) && joystickAngle < (angleToCheck + 22.5f))
                    return true;
            }
            else
            {
                // Only a check for 0 matches in the wrap sector; a resting stick gives Atan2(0, 0)
                // = 0, so it also counts as pointing at 0.
                if (angleToCheck == 0)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Recomputes only the positions of the boxes from position and velocity; heights are set
        /// by Update when crouching toggles, and widths never change after the constructor.
        /// </summary>
        public void rectUpdate()
        {
            rect.X = (int)position.X + 16;
            // A crouching rect is 111 high instead of 128 and sits 17 px lower, so its bottom
            // stays on the same floor line.
            rect.Y = crouching ? (int)position.Y + 17 : (int)position.Y;
            rRect.X = rect.Center.X;
            rRect.Y = rect.Bottom - 8;
            // Shifted by the current velocity so the collision tests see where the body will be
            // after this frame's movement, one axis per box.
            horizRect.X = rect.X + (int)velocity.X;
            horizRect.Y = rect.Y;
            vertRect.X = rect.X + 1;
            // The extra pixel makes vertRect overlap a floor the player is resting on, so landing
            // is detected even when velocity.Y is small.
            vertRect.Y = rect.Y + (int)velocity.Y + 1;
        }
        #endregion

        #region Update
        //Update
        public void Update(GameTime gameTime, KeyboardState KeyboardState, List<Wall> wallList)
        {
            // The per-frame counters and timers below tick once per Update, so their durations are
            // measured in updates, not seconds.
            statTracker.timeTaken++;
            gravity = 0.5f;
            hit = false;
            if (respawnTimer > 0)
                respawnTimer--;

            // Heat above 100 is clipped and flags overheating; heat then falls by 1 per update,
            // and the flag clears only on the update after heat reaches 0, so from 100 it stays
            // set for 101 updates.
            if (weaponHeat > 100)
            {
                weaponHeat = 100;
                weaponOverheating = true;
            }
            else if (weaponHeat > 0)
                weaponHeat -= 1;
            else
                weaponOverheating = false;

            // Centipede mode needs a live controlled centipede and any weapon but number 17; while
            // it is on, the player cannot run or crouch but still aims.
            this.centipede = (centipedeControlled != null && centipedeControlled.alive == true && weaponEquip != 17);

            // While fallThroughTimer is above zero, jump-through platforms are ignored;
            // jumpThroughBelow is cleared here and set again only if the player lands on a
            // shoot-through platform this frame.
            if (fallThroughTimer > 0)
                fallThroughTimer--;
            jumpThroughBelow = false;

            //Angle of left joystick in degrees, from 0 to 360
            LJoystickAngle = MathHelper.ToDegrees((float)Math.Atan2(gamePadState.ThumbSticks.Left.Y, gamePadState.ThumbSticks.Left.X));
            // Atan2 returns -180..180 degrees, so negatives are moved into 0..360 for
            // JoystickPointingAngle; for example -90 becomes 270, pointing down.
            if (LJoystickAngle < 0)
                LJoystickAngle += 360;

            // Stick deflection from 0 to about 1; above 0.8 runs, above 0.1 only turns and aims.
            LJoystickMagnitude = Vector2.Distance(gamePadState.ThumbSticks.Left, Vector2.Zero);

            //Don't let player's HP go out of range
            HP = MathHelper.Clamp(HP, 0, 100);

            //Default to idle anim
            legsAnim = legsIdle;

            //Can't do anything while text is displaying
            if (Talking == true || combo > 0)
                SlowToStop();
            else
            {
                // Crouch and box heights are reset every frame and set again below only while down
                // is still held, so releasing down stands the player up next update.
                crouching = false;
                //Reset vertical rect dimensions
                rect.Height = 128;
                horizRect.Height = 126;
                vertRect.Height = 128;
                legsAnim.CurrentFrame = 0;

                //Moving left
                if ((KeyboardState.IsKeyDown(Keys.A) && !KeyboardState.IsKeyDown(Keys.D)) || (gamePadState.ThumbSticks.Left.X < 0 && !JoystickPointingAngle(LJoystickAngle, 90) && !JoystickPointingAngle(LJoystickAngle, 270)) || gamePadState.IsButtonDown(Buttons.DPadLeft))
                {
                    // Running needs a strong stick push, the D-pad or the key; holding the right
                    // shoulder or controlling a centipede keeps the player in place while turning
                    // and aiming.
                    if (this.centipede == false && gamePadState.IsButtonDown(Buttons.RightShoulder) == false)
                        if (LJoystickMagnitude > 0.8f || gamePadState.IsButtonDown(Buttons.DPadLeft) || KeyboardState.IsKeyDown(Keys.A))
                        {
                            legsAnimating = true;
                            legsAnim = legsRun;
                            // Speed grows by 1 only if the result stays within -7, and speed
                            // beyond -7 decays by 0.1 per update; from -6.5 neither applies, so
                            // the speed stays at -6.5.
                            if (velocity.X - acceleration >= -7)
                                velocity.X -= acceleration;
                            else if (velocity.X < -7)
                                velocity.X += 0.1f;
                        }
                        else
                            SlowToStop();
                    else
                        SlowToStop();

                    // Facing is set even without running, so a light stick push or a held shoulder
                    // button turns the player on the spot.
                    rightFacing = false;
                    //Aiming angle with left joystick
                    if (LJoystickMagnitude > 0.1f || KeyboardState.IsKeyDown(Keys.A) || gamePadState.IsButtonDown(Buttons.DPadLeft))
                    {
                        //Up
                        if ((KeyboardState.IsKeyDown(Keys.W) ||
                            JoystickPointingAngle(LJoystickAngle, 135) ||
                            gamePadState.IsButtonDown(Buttons.DPadUp)))
                        {
                            // Left-facing aim angles mirror the right-facing ones about the
                            // vertical; torso frames go 0 up, 1 diagonal up, 2 level, 3 diagonal
                            // down, 4 down.
                            angle = -135;
                            torsoAnim.CurrentFrame = 1;

                        }
                        //Down
                        else if (KeyboardState.IsKeyDown(Keys.S) ||
                            JoystickPointingAngle(LJoystickAngle, 225) ||
                            gamePadState.IsButtonDown(Buttons.DPadDown))
                        {
                            angle = -225;
                            torsoAnim.CurrentFrame = 3;
                        }
                        else
                        {
                            angle = -180;
                            torsoAnim.CurrentFrame = 2;
                        }

                    }
                }
                //Moving right
                else if ((KeyboardState.IsKeyDown(Keys.D) && !KeyboardState.IsKeyDown(Keys.A)) || (gamePadState.ThumbSticks.Left.X > 0 && !JoystickPointingAngle(LJoystickAngle, 90) && !JoystickPointingAngle(LJoystickAngle, 270)) || gamePadState.IsButtonDown(Buttons.DPadRight))
                {
                    // Mirror of the left branch, with a +7 cap and a 0.1 decay above +7.
                    if (this.centipede == false && gamePadState.IsButtonDown(Buttons.RightShoulder) == false)
                        if (LJoystickMagnitude > 0.8f || gamePadState.IsButtonDown(Buttons.DPadRight) || KeyboardState.IsKeyDown(Keys.D))
                        {
                            legsAnimating = true;
                            legsAnim = legsRun;
                            if (velocity.X + acceleration <= 7)
                                velocity.X += acceleration;
                            else if (velocity.X > 7)
                                velocity.X -= 0.1f;
                        }
                        else
                            SlowToStop();
                    else
                        SlowToStop();

                    // Aim is only changed when there is clear input; with a stick push of 0.1 or
                    // less, angle keeps its last value and the facing check after this block
                    // repairs it.
                    rightFacing = true;
                    //Aiming angle with left joystick
                    if (LJoystickMagnitude > 0.1f || KeyboardState.IsKeyDown(Keys.D) || gamePadState.IsButtonDown(Buttons.DPadRight))
                    {
                        if (KeyboardState.IsKeyDown(Keys.W) ||
                            JoystickPointingAngle(LJoystickAngle, 45) ||
                            gamePadState.IsButtonDown(Buttons.DPadUp))
                        {
                            angle = -45;
                            torsoAnim.CurrentFrame = 1;
                        }
                        else if (KeyboardState.IsKeyDown(Keys.S) ||
                            JoystickPointingAngle(LJoystickAngle, 315) ||
                            gamePadState.IsButtonDown(Buttons.DPadDown))
                        {
                            angle = -315;
                            torsoAnim.CurrentFrame = 3;
                        }
                        else
                        {
                            angle = 0;
                            torsoAnim.CurrentFrame = 2;
                        }
                    }
                }
                //Not moving horizontally
                else
                {
                    //Aiming upwards
                    if (KeyboardState.IsKeyDown(Keys.W) || gamePadState.ThumbSticks.Left.Y > 0 || gamePadState.IsButtonDown(Buttons.DPadUp))
                    {
                        // Aiming up while not moving horizontally stops the legs and bleeds off
                        // speed, so the player cannot drift while aiming straight up.
                        angle = -90;
                        torsoAnim.CurrentFrame = 0;
                        legsAnimating = false;
                        SlowToStop();
                    }
                    //Downwards
                    else if (KeyboardState.IsKeyDown(Keys.S) || ((JoystickPointingAngle(LJoystickAngle, 270) && LJoystickMagnitude > 0.1f) || (gamePadState.IsButtonDown(Buttons.DPadDown))))
                    {
                        //Crouch every frame down is held (player can still rotate aim)
                        if (onGround == true && this.centipede == false && gamePadState.IsButtonDown(Buttons.RightShoulder) == false)
                        {
                            // Crouching forces level aim on the facing side, and legsIdle frame 1
                            // is the crouch pose; in the air or while anchored, down aims straight
                            // down instead.
                            angle = rightFacing ? 0 : -180;
                            crouching = true;
                            legsAnim.CurrentFrame = 1;
                            torsoAnim.CurrentFrame = 2;
                            // 128 - 111 = 17, matching the 17 px that rectUpdate and every landing
                            // branch add or subtract when crouching.
                            rect.Height = 111;
                            horizRect.Height = 109;
                            vertRect.Height = 111;
                        }
                        else
                        {
                            angle = -270;
                            torsoAnim.CurrentFrame = 4;
                        }
                        legsAnimating = false;
                        SlowToStop();
                    }
                    else
                    {
                        // No horizontal input: the legs stop and speed decays toward zero by 1 per
                        // update.
                        legsAnimating = false;
                        SlowToStop();
                    }
                }
            }
            //Ensures player isn't aiming at their back
            if (rightFacing && angle == -180)
                angle = 0;
            else if (!rightFacing && angle == 0)
                angle = -180;
            // Example: facing left at -180, then a light push right turns the player without
            // re-aiming, so angle is still -180 and becomes 0 here, keeping aim in front.
            rectUpdate(); //Update rect x and y

            // onGround is recomputed from scratch by the wall loop, so any wall that does not
            // support the player this frame leaves it false and the legs switch to the jump
            // frames.
            onGround = false;
            #region Wall collision detection
            //Wall collision detection
            for (int i = 0; i < wallList.Count; i++)
            {
                // Wall subclasses are tested in this order, so a slant is never also treated as a
                // standard wall here.
                if (wallList[i] is WallSlant)
                {
                    WallSlant slant = (WallSlant)wallList[i];
                    //If player's center X is within wall bounds
                    if (rect.Center.X >= slant.rect.Left && rect.Center.X <= slant.rect.Right)
                    {
                        if (slant.rRect.Intersects(rRect))
                        {
                            onGround = true;
                            velocity.Y = 0;
                            position.Y = slant.position.Y;
                            // Slopes are 1:1: for slopeDown, a slant at (0, 500) with body centre
                            // X 40 and height 128 gives Y = 500 + 40 - 128 = 412; rising slopes
                            // mirror this with a 64 px shift.
                            position.Y += slant.slopeDown ? rect.Center.X - slant.position.X - rect.Height : slant.position.X - rect.Center.X - rect.Height + 64;
                            // Subtracting 17 while crouching puts the lowered rect's bottom
                            // exactly on the surface, since rect.Y is position.Y + 17 and its
                            // height is 111.
                            if (crouching)
                                position.Y -= 17;
                            gravity = 2f;
                        }
                    }
                }
                else if (wallList[i] is WallStandard)
                {
                    // Solid walls test the vertical move first and re-sync the boxes, so the
                    // sideways test runs against the corrected height.
                    if (wallList[i].jumpThrough == false)
                    {
                        //Top collision
                        if (velocity.Y != 0 && vertRect.Intersects(wallList[i].rect))
                        {
                            // The body centre above the wall centre means landing on top;
                            // otherwise the player hit the underside and is placed just below it.
                            if (Center.Y < wallList[i].rect.Center.Y)
                            {
                                onGround = true;
                                gravity = 0.5f;
                                position.Y = wallList[i].position.Y - rect.Height;
                                if (crouching)
                                    position.Y -= 17;
                            }
                            else
                                position.Y = wallList[i].position.Y + wallList[i].rect.Height;
                            velocity.Y = 0;
                            rectUpdate();
                        }
                        //Side collision
                        if (velocity.X != 0 && wallList[i].jumpThrough == false && horizRect.Intersects(wallList[i].rect))
                        {
                            // The 16 px offset puts rect's edge exactly on the wall: moving right,
                            // rect.X becomes wall.X - 96, so rect.Right equals the wall's left
                            // edge.
                            if (position.X + horizRect.Width / 2 > wallList[i].position.X + wallList[i].rect.Width / 2)
                                position.X = wallList[i].position.X + wallList[i].rect.Width - 16;
                            else
                                position.X = wallList[i].position.X - rect.Width - 16;
                            velocity.X = 0;
                            rectUpdate();
                        }
                    }
                    //Jump through walls
                    else if (velocity.Y > 0 && (((!wallList[i].shootThrough) && rect.Center.X > wallList[i].rect.Left && rect.Center.X < wallList[i].rect.Right) || (wallList[i].shootThrough && rect.Bottom < wallList[i].rect.Bottom)) && vertRect.Intersects(wallList[i].rect) && fallThroughTimer == 0)
                    {
                        // Falling onto a one-way platform: non-shoot-through platforms need the
                        // body centre within their width; shoot-through ones need the body bottom
                        // above the platform bottom; both are skipped during fallThroughTimer.
                        onGround = true;
                        gravity = 0.5f;
                        position.Y = wallList[i].position.Y - rect.Height;
                        if (crouching)
                            position.Y -= 17;
                        velocity.Y = 0;
                        rectUpdate();
                        // Records that the player is standing on a shoot-through platform, which
                        // Jump needs in order to drop through it instead of jumping.
                        if (wallList[i].shootThrough == true)
                            jumpThroughBelow = true;
                    }
                }
                else if (wallList[i] is WallPickup)
                {
                    // A pickup wall is solid only while it rests on the ground, is not carried by
                    // this player, and does not list this player as stuck in it.
                    WallPickup pickup = (WallPickup)wallList[i];
                    bool heldByThisPlayer = false;
                    if (pickup.player == this)
                        heldByThisPlayer = true;
                    if (pickup.OnGround && !pickup.stuckPlayers.Contains(this) && !heldByThisPlayer)
                    {

                        //Side collision
                        if (velocity.X != 0 && horizRect.Intersects(pickup.rect))
                        {
                            // Same push-out rule as solid walls, but here the side test runs
                            // before the top test.
                            if (position.X + rect.Width / 2 > pickup.position.X + pickup.rect.Width / 2)
                                position.X = pickup.position.X + pickup.rect.Width - 16;
                            else
                                position.X = pickup.position.X - rect.Width - 16;
                            velocity.X = 0;
                            rectUpdate();
                        }

                        //Top collision
                        if (velocity.Y != 0 && vertRect.Intersects(pickup.rect))
                        {
                            if (Center.Y < pickup.rect.Center.Y)
                            {
                                onGround = true;
                                gravity = 0.5f;
                                position.Y = pickup.position.Y - rect.Height;
                                if (crouching)
                                    position.Y -= 17;
                            }
                            else
                                position.Y = pickup.position.Y + pickup.rect.Height;
                            velocity.Y = 0;
                            rectUpdate();
                        }
                    }
                }
            }
            #endregion

            //Override leg frame if player is jumping
            if (!onGround)
            {
                // Airborne leg frames are picked from vertical speed, not timed, so the pose
                // matches rise and fall; each character has its own cut-off speeds.
                legsAnim = legsJump;
                //Use individual frame velocities to avoid speed inconsistency across chars
                switch (name)
                {
                    // Beta has four jump frames: fast rise below -8 gives frame 0, rising gives 1,
                    // falling up to 6.5 gives 2, and faster falls give 3.
                    case character.Beta:
                        if (velocity.Y > 6.5f)
                            legsAnim.CurrentFrame = 3;
                        else if (velocity.Y > 0)
                            legsAnim.CurrentFrame = 2;
                        else if (velocity.Y > -8)
                            legsAnim.CurrentFrame = 1;
                        else
                            legsAnim.CurrentFrame = 0;
                        break;

                    case character.Glitch: case character.Reboot:
                        // Seven frames: for example, velocity.Y of -9 is not below -13 or -11 but
                        // is below -7, so frame 2.
                        if (velocity.Y < -13)
                            legsAnim.CurrentFrame = 0;
                        else if (velocity.Y < -11)
                            legsAnim.CurrentFrame = 1;
                        else if (velocity.Y < -7)
                            legsAnim.CurrentFrame = 2;
                        else if (velocity.Y < -1)
                            legsAnim.CurrentFrame = 3;
                        else if (velocity.Y < 1)
                            legsAnim.CurrentFrame = 4;
                        else if (velocity.Y < 4)
                            legsAnim.CurrentFrame = 5;
                        else
                            legsAnim.CurrentFrame = 6;
                        break;

                    // Ram uses five frames; any velocity.Y of 5 or more shows the last one.
                    case character.Ram:
                        if (velocity.Y < -13)
                            legsAnim.CurrentFrame = 0;
                        else if (velocity.Y < -7)
                            legsAnim.CurrentFrame = 1;
                        else if (velocity.Y < -1)
                            legsAnim.CurrentFrame = 2;
                        else if (velocity.Y < 5)
                            legsAnim.CurrentFrame = 3;
                        else
                            legsAnim.CurrentFrame = 4;
                        break;

                }
            }

            #region Bullet start positions
            //Round to correct angle
            int tempAngle = (int)Math.Round(Math.Sin(MathHelper.ToRadians(angle)) * 100);
            // sin(angle) * 100 rounded sorts the eight aim angles into five buckets: -90 gives
            // -100 (row 0), -45 and -135 give -71 (1), 0 and -180 give 0 (2), -225 and -315 give
            // 71 (3), -270 gives 100 (4).
            switch (tempAngle)
            {
                case -100:
                    tempAngle = 0;
                    break;
                case -71:
                    tempAngle = 1;
                    break;
                case 0:
                    tempAngle = 2;
                    break;
                case 71:
                    tempAngle = 3;
                    break;
                case 100:
                    tempAngle = 4;
                    break;
            }

            // Spawn point is the body centre plus one frame of velocity plus the table offset, 8
            // px lower when crouching; X mirrors when facing left, so Beta with weapon 1 at -45
            // facing left gets centre X - 31 and centre Y - 79.
            bulletStart.Y = rect.Center.Y + velocity.Y + weaponAngle[weaponEquip - 1, tempAngle].Y;
            if (crouching)
                bulletStart.Y += 8;
            //Rotated 180 degrees if facing left
            bulletStart.X = rect.Center.X + velocity.X + (rightFacing ? weaponAngle[weaponEquip - 1, tempAngle].X : -weaponAngle[weaponEquip - 1, tempAngle].X);
            #endregion

            #region Melee mechanics
            // Outside melee, the torso frame is rebuilt each update for the current aim and
            // weapon; during a combo, the melee animation advances until its last frame and then
            // holds there.
            if (combo == 0)
            {
                // Moves the current torso frame down one frame height per weapon number, so each
                // weapon uses its own row of the sheet.
                torsoAnim.frames[torsoAnim.CurrentFrame].Y = torsoFrameY + (torsoAnim.CurrentRect.Height * weaponEquip);
                if (name == character.Beta)
                {
                    characterDrawOffset.X = 0;
                    // Beta's diagonal-down and down frames are placed at torsoFrameX + 192 and +
                    // 320, since frame 3 gives -192 + 384 and frame 4 gives -192 + 512.
                    if (torsoAnim.CurrentFrame >= 3)
                        torsoAnim.frames[torsoAnim.CurrentFrame].X = torsoFrameX - 192 + (torsoAnim.CurrentFrame * 128);
                    // Beta's level-aim frame is 160 px wide instead of 128; Draw shifts it 32 px
                    // left when flipped so the body stays aligned.
                    if (torsoAnim.CurrentFrame == 2)
                        torsoAnim.frames[torsoAnim.CurrentFrame].Width = 160;
                    else
                        torsoAnim.frames[torsoAnim.CurrentFrame].Width = 128;
                }
            }
            else if (meleeAnim[combo - 1].CurrentFrame < meleeAnim[combo - 1].frames.Length - 1)
                meleeAnim[combo - 1].Update(gameTime);
            #endregion

            // Legs only animate while running; crouch and idle poses are held by setting
            // CurrentFrame directly.
            if (legsAnimating)
                legsAnim.Update(gameTime);

            // Saved as the last step, so code running after Update can compare the pad with the
            // previous frame's state.
            prevGamePadState = gamePadState;
        }

        /// <summary>
        /// Gives an upward velocity of 15 unless the player is crouching on a shoot-through
        /// platform; in that case it starts a 10-update window in which one-way platforms are
        /// ignored, so the player drops through.
        /// </summary>
        public void Jump(KeyboardState keyboardState)
        {
            // Jumps unless both conditions hold; onGround is not checked here.
            if (!jumpThroughBelow || !crouching)
            {
                velocity.Y -= 15;
                onGround = false;
                gravity = 0.5f;
                legsAnim = legsJump;
                legsAnim.CurrentFrame = 0;
            }
            else
                fallThroughTimer = 10;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws either a single melee frame or legs with a torso on top; both use the same sprite
        /// sheet and flip horizontally when facing left.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if(combo == 0)
            {
                #region Torso draw pos
                // The torso is drawn 64 px above position and lowered 17 px when crouching,
                // matching the lowered body box.
                torsoDrawPos = position + characterDrawOffset - Vector2.UnitY * 64;
                //Torso draw position adjustments
                if (crouching)
                    torsoDrawPos.Y += 17;
                // While a wall is carried, the torso comes from blockHeld, so the lower draw
                // position depends on the character's carry pose.
                if(pickedUpWall != null)
                {
                    if (name == character.Ram)
                        torsoDrawPos.Y += 32;
                    else if (name == character.Beta)
                        torsoDrawPos.Y += 69;
                    else
                        torsoDrawPos.Y += 64;
                }
                else
                {
                    // Small per-character nudges line up the torso with the legs when nothing is
                    // carried.
                    if (name == character.Beta)
                    {
                        torsoDrawPos.Y += 10;
                        // The extra 32 px is the width difference between Beta's 160 px level
                        // frame and the usual 128 px, which would otherwise stick out on the wrong
                        // side when flipped.
                        if (torsoAnim.CurrentFrame == 2 && !rightFacing)
                            torsoDrawPos.X -= 32;
                    }
                    else if (name == character.Reboot || name == character.Glitch)
                        torsoDrawPos.Y += 5;
                }
                #endregion
                // Legs are drawn first so the torso overlaps them; both use scale 1 and no
                // rotation, so flipping mirrors each frame inside its own rectangle.
                spriteBatch.Draw(sprite, position + characterDrawOffset, legsAnim.CurrentRect, Color.White, 0, Vector2.Zero, 1, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
                // Carrying a wall swaps the torso frame for blockHeld, so the aim frames chosen in
                // Update are not shown while carrying.
                spriteBatch.Draw(sprite, torsoDrawPos, pickedUpWall == null ? torsoAnim.CurrentRect : blockHeld.CurrentRect, Color.White, 0, Vector2.Zero, 1, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
            }
            else
                spriteBatch.Draw(sprite, position + characterDrawOffset, meleeAnim[combo - 1].CurrentRect, Color.White, 0, Vector2.Zero, 1, rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
        }
        #endregion
    }
}
