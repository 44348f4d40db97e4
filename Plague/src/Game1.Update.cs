/*
 * Runs one frame of the game: it measures frame rate, reads all four gamepads, the mouse and the
 * keyboard, then branches on State to drive the splash screen, the menus, character and level
 * selection, live play, loading, the stat screen and game over. The menu states talk to each other
 * only through shared fields such as transitionTimer, btnSelectedIndex, playerPaused, charSelected
 * and controllerActivated. The Game branch updates players, enemies, bosses, ordnance, walls,
 * pickups, particles and the camera in a fixed order, re-culling world lists against screenRect
 * several times as it goes. Several paths return early and end the frame at once; otherwise the
 * method finishes by recording keyboard state, activating newly pressed controllers and calling
 * base.Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using LevelEngine;

namespace Plague
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// transitionTimer is the clock every state shares. A value of -30 means idle and taking
        /// input. Setting it to 30 starts a transition, which counts down one per frame, and
        /// reaching 0 performs the state change. Some screens hold it at 15 to show a sub-screen,
        /// such as the PvP rules, difficulty choice or stat screen, and confirming there sets it to
        /// 14 so the count moves past the hold. Any change to one of these numbers has to be
        /// matched in every branch that tests it.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {            
            // Adds this frame's real elapsed time in seconds. At 60 updates per second each frame
            // adds about 0.0167, so the sum passes 1 after about 60 frames.
            _Interval += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Once a full second has gathered, _DisplayFPS takes the count of frames seen in that
            // second and both counters restart. Any overshoot past 1 second is dropped rather than
            // carried, because _Interval is set to 0 and not reduced by 1. The Loading branch
            // waits for _DisplayFPS to reach 60.
            if (_Interval >= 1f)
            {
                _DisplayFPS = _Frames;
                _Frames = 0.0f;
                _Interval = 0f;
            }

            // The increment comes after the reset, so the frame that closes a one-second window
            // counts as the first frame of the next window.
            _Frames += 1;

            //Pad Stuff
            pads[0] = GamePad.GetState(PlayerIndex.One);
            // All four slots are read every frame, whether or not a pad is present. A missing pad
            // yields a state whose IsConnected is false, which the pause check below relies on.
            // Each slot index is a controller number, and players find their pad through
            // controllerIndex.
            pads[1] = GamePad.GetState(PlayerIndex.Two);
            pads[2] = GamePad.GetState(PlayerIndex.Three);
            pads[3] = GamePad.GetState(PlayerIndex.Four);

            //Mouse Stuff
            mouseState = Mouse.GetState();            
            
            //Keyboard
            KeyboardState = Keyboard.GetState();

            // The exit gesture only closes the game when devTools is set.
            if (input.PreviousExitGesture(0) && devTools == true)
            {
                this.Exit();
            }

            //Pause Game
            for (int i = 0; i < players.Count; i++)
            {
                //If a player has been selected to use a controller, check to see if that controller is connected, if it's not, pause and reload the interface
                players[i].gamePadState = pads[players[i].controllerIndex];
                // Each player's gamePadState is copied from its controller slot before the test,
                // so players see this frame's pad even when no pause follows. A lost controller
                // pauses only during live play: not while loading, on the game over or stat
                // screens, or while Engine.paused is already set.
                if (pads[players[i].controllerIndex].IsConnected == false && State == GameState.Game && Loading == false && gameOver == false && statScreen == false && Engine.paused == false)
                {
                    // The return ends the frame here, so updateTimer stays at 0 and nothing below
                    // runs, base.Update included. On the next frame the pause menu starts with
                    // updateTimer counting up from 1, which its Back/B guard depends on.
                    State = GameState.PauseMenu;
                    btnSelectedIndex = players[i].controllerIndex;
                    btnSelectedIndex = 0;
                    updateTimer = 0;
                    return;
                }
            }

            // updateTimer counts every frame that reaches the state switch. The loader calls
            // LoadLevel when it equals 1. The pause menu ignores Back and B until it passes 2.
            // Many effects use it modulo a period for their timing. Entering the pause menu resets
            // it to 0.
            updateTimer++;
            switch (State)
            {
                case GameState.Splash:
                    // The zero test runs before this frame's decrement. So when the countdown
                    // started by a button press reaches 0, the switch happens on the following
                    // frame. In that same frame the decrement below moves the timer to -1 while
                    // the window is active, and MainMenu carries on counting down to -30.
                    if (transitionTimer == 0)
                    {
                        // The save is loaded at most once per run of this code, guarded by
                        // saveGameLoaded, and only from a device that is present and connected.
                        if (deviceManager.Device != null && deviceManager.Device.IsConnected && !saveGameLoaded)
                        {
                            LoadSavedGame(deviceManager.Device);
                            saveGameLoaded = true;
                        }
                        else
                        {
                            // With no usable device the flag is forced false, so the intro
                            // cinematic below is built.
                            saveGameFound = false;
                        }

                        // The intro cinematic is built only while saveGameFound is false, and the
                        // flag is set to true at the same time so the intro is not built twice in
                        // a row. The cinematic then plays at the top of the MainMenu branch before
                        // the menu takes input.
                        if (!saveGameFound)
                        {
                            saveGameFound = true;
                            // Captions and backgrounds are matched by position, with seven of
                            // each. When consecutive captions share a background, the same texture
                            // is loaded again for each of them.
                            currentCinematic = new Cinematic(new string[]
                                {
                                    "In a world where technology reigns supreme, a single virus has the power to destroy all we hold dear.", 
                                    "Malware of this potency was thought to be impossible.", 
                                    "Until now...", 
                                    "By chance alone, a single computer survived the inevitable cataclysm, and thus bears the burden of saving the Earth from a new Dark Age.", 
                                    "Armed with the worst anti-malware program ever devised, this computer must rectify its lackluster security against all odds.", 
                                    "The fate of the most important things this world has ever known are in the hands of 4 unlikely heroes.", 
                                    "The stakes are high and the odds are low. This virus, this plague, may have already won."
                                },
                                new Texture2D[]
                                {
                                    Content.Load<Texture2D>(@"Cinematics\earth"),
                                    Content.Load<Texture2D>(@"Cinematics\earth"),
                                    Content.Load<Texture2D>(@"Cinematics\earth"),
                                    Content.Load<Texture2D>(@"Cinematics\nerd-room"),
                                    Content.Load<Texture2D>(@"Cinematics\nerd-room"),
                                    Content.Load<Texture2D>(@"Cinematics\monitor"),
                                    Content.Load<Texture2D>(@"Cinematics\monitor")
                                });
                        }

                        // The state changes even when no cinematic was made. MainMenu skips
                        // straight to its menu when currentCinematic is null.
                        State = GameState.MainMenu;
                    }

                    // The countdown only runs while the game window is active and the timer is
                    // above -30. If the window is inactive and the timer is negative, the
                    // press-to-start check below still runs.
                    if (IsActive == true && transitionTimer > -30)
                    {
                        transitionTimer--;
                    }
                    else if (transitionTimer < 0)
                    {
                        //All 4 players are able to press the start button to join in
                        for (int i = 0; i < 4; i++)
                        {
                            // Any of the four controllers can start with Start, Enter or A. Only
                            // one press is needed, and extra presses in the same frame just set
                            // the timer to 30 again.
                            if (WasPressed(i, Buttons.Start, Keys.Enter) || WasButtonPressed(i, Buttons.A))
                            {
                                //Activate Xbox Gamer Profile
                                deviceManager.PromptForDevice();
                                // Starting at 30, the timer needs 30 active frames to reach 0, and
                                // the next frame then runs the block at the top of this case. If
                                // the window loses focus while the timer is positive, neither
                                // branch runs and the countdown freezes.
                                transitionTimer = 30;
                            }
                        }
                    }

                    break;
                case GameState.MainMenu:
                    // The cinematic receives the shared input helper's keyboard and button state,
                    // not the raw states read at the top of this method.
                    if (currentCinematic != null && currentCinematic.alive)
                    {
                        currentCinematic.Update(input.KeyboardState, input.ButtonHandler);
                    }
                    else
                    {
                        // The reference is cleared as soon as the cinematic reports it is no
                        // longer alive, so the menu code below runs from the next frame on.
                        currentCinematic = null;

                        //Main menu needs to transition into the character select screen, or transition into the options screen.  Can then be move onto the CharacterSelect Screen
                        if (transitionTimer > -30 && !(transitionTimer == 15 && Engine.PvP)) // PvP timer number must match transitionTimer below 
                        {
                            transitionTimer--;
                        }

                        // Reaching 0 opens character select with every slot cleared: charSelected
                        // is -1, meaning no character, and the highlight returns to the first
                        // button.
                        if (transitionTimer == 0)
                        {
                            State = GameState.CharacterSelect;
                            for (int i = 0; i < 4; i++)
                            {
                                charSelected[i] = -1;
                                buttonHighlighted[i] = 0;
                            }
                            // skipDraw is set in the same frame as the state change. The
                            // LevelSelect change and the end of loading do the same.
                            skipDraw = true;
                        }
                        else if (transitionTimer < 0)
                        {
                            //Starting Transition to CharSelect
                            if (!SelectPvPRules)
                            {
                                // The menu only acts on Start when the timer is at -30, so a press
                                // during a transition is ignored. Arrow movement is read even
                                // while the timer is still counting down between 0 and -30.
                                for (int i = 0; i < 4; i++)
                                {
                                    if (transitionTimer == -30)
                                    {
                                        // The menu entries by index are: 0 campaign, 1 versus, 2
                                        // help and options, 3 quit.
                                        switch (btnSelectedIndex)
                                        {
                                            case 0:
                                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                                {
                                                    transitionTimer = 30;
                                                    // Engine.PvP is set before UpdateWeaponStats in both
                                                    // the campaign and versus entries, so that call sees
                                                    // the mode just chosen.
                                                    Engine.PvP = false;
                                                    UpdateWeaponStats();
                                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                                }
                                                break;
                                            case 1:
                                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                                {
                                                    // The versus entry also starts at 30, but because
                                                    // PvP is now true the line above holds the timer at
                                                    // 15. There the rules branch further down takes
                                                    // over.
                                                    transitionTimer = 30;
                                                    SelectPvPRules = true;
                                                    Engine.PvP = true;
                                                    UpdateWeaponStats();
                                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                                }
                                                break;
                                            case 2:
                                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                                {
                                                    // Help opens at once, without a countdown, with its
                                                    // first row selected.
                                                    State = GameState.Help;
                                                    btnSelectedIndex = 0;
                                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                                }
                                                break;
                                            case 3:
                                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                                {
                                                    Exit();
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    // Once one controller has changed the state, the loop stops so
                                    // no other controller acts in the old menu during the same
                                    // frame.
                                    if (State != GameState.MainMenu)
                                    {
                                        break;
                                    }
                                    // The index is wrapped before this frame's move. A step past
                                    // either end therefore leaves it at 4 or -1 until the next
                                    // update. For example, pressing down on quit (3) gives 4,
                                    // which becomes 0 on the next frame.
                                    if (btnSelectedIndex > 3)
                                    {
                                        btnSelectedIndex = 0;
                                    }
                                    else if (btnSelectedIndex < 0)
                                    {
                                        btnSelectedIndex = 3;
                                    }

                                    // Each move breaks out of the controller loop, so at most one
                                    // step happens per frame even if several controllers press at
                                    // once.
                                    if (WasPressed(i, Buttons.DPadDown, Keys.Down) || WasPressed(i, Buttons.LeftThumbstickDown, Keys.Down))
                                    {
                                        btnSelectedIndex++;
                                        PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                        break;
                                    }
                                    else if (WasPressed(i, Buttons.DPadUp, Keys.Up) || WasPressed(i, Buttons.LeftThumbstickUp, Keys.Up))
                                    {
                                        btnSelectedIndex--;
                                        PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                        break;
                                    }
                                }
                            }
                        }
                        //Starting Transition to PvP rules screen (PvP timer number must match transitionTimer above)
                        else if (SelectPvPRules && transitionTimer == 15)
                        {
                            // This is the PvP rules sub-screen. It only runs while the timer is
                            // held at 15 with SelectPvPRules set.
                            for (int i = 0; i < 4; i++)
                            {
                                // B returns to the idle menu at -30. Engine.PvP stays true, but it
                                // is set again whenever a menu entry is chosen.
                                if (WasPressed(i, Buttons.B, Keys.B))
                                {
                                    SelectPvPRules = false;
                                    transitionTimer = -30;
                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                    break;
                                }
                                if (WasPressed(i, Buttons.LeftThumbstickUp, Keys.Up) || WasButtonPressed(i, Buttons.DPadUp))
                                {
                                    // There are only two rule sets, so up and down both simply
                                    // toggle between them.
                                    if (currentPvPRules == PvPRules.FirstTo5)
                                    {
                                        currentPvPRules = PvPRules.LMS;
                                    }
                                    else
                                    {
                                        currentPvPRules = PvPRules.FirstTo5;
                                    }
                                    PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                    break;
                                }
                                if (WasPressed(i, Buttons.LeftThumbstickDown, Keys.Down) || WasButtonPressed(i, Buttons.DPadDown))
                                {
                                    if (currentPvPRules == PvPRules.FirstTo5)
                                    {
                                        currentPvPRules = PvPRules.LMS;
                                    }
                                    else
                                    {
                                        currentPvPRules = PvPRules.FirstTo5;
                                    }
                                    PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                    break;
                                }
                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                {
                                    // Confirming forces difficulty 0 for versus play. Setting the
                                    // timer to 14 steps past the 15 hold, so the countdown resumes
                                    // and reaches 0, and character select, 14 frames later.
                                    Engine.difficulty = 0;
                                    SelectPvPRules = false;
                                    transitionTimer = 14; //This number must match PvP timer number above
                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case GameState.PauseMenu:
                    // A positive timer in the pause menu means the quit option was chosen. It
                    // counts down to 0, and then the interface is rebuilt and the main menu opens.
                    if (transitionTimer > 0)
                    {
                        transitionTimer--;
                    }
                    else if (transitionTimer == 0)
                    {
                        // LoadInterface runs before the state change, so the main menu starts from
                        // a freshly built interface.
                        LoadInterface();
                        State = GameState.MainMenu;
                    }
                    else if (transitionTimer < 0)
                    {
                        // The fourth option, dropping out, exists only when more than one player
                        // is in the game and a specific controller opened the pause. Otherwise the
                        // options stop at index 2. The wrap here also runs before this frame's
                        // move.
                        if (btnSelectedIndex > (players.Count > 1 && playerPaused > -1 ? 3 : 2))
                        {
                            btnSelectedIndex = 0;
                        }
                        else if (btnSelectedIndex < 0)
                        {
                            btnSelectedIndex = (players.Count > 1 && playerPaused > -1 ? 3 : 2);
                        }

                        // When a controller paused the game, only that controller is read. For
                        // example, playerPaused 2 makes the loop run once with i = 2. When the
                        // pause came from losing focus or a disconnect, playerPaused is -1 and all
                        // four controllers are read.
                        for (int i = (playerPaused > -1 ? playerPaused : 0); i < (playerPaused > -1 ? playerPaused + 1 : 4); i++)
                        {
                            // Up and down move the highlight one step and end the loop, so one
                            // move is taken per frame.
                            if (WasPressed(i, Buttons.DPadDown, Keys.Down) || WasButtonPressed(i, Buttons.LeftThumbstickDown))
                            {
                                btnSelectedIndex++;
                                PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                break;
                            }
                            else if (WasPressed(i, Buttons.DPadUp, Keys.Up) || WasButtonPressed(i, Buttons.LeftThumbstickUp))
                            {
                                btnSelectedIndex--;
                                PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                break;
                            }                            

                            // Option 0 resumes play and clears playerPaused.
                            if (btnSelectedIndex == 0 && WasPressed(i, Buttons.Start, Keys.Enter))
                            {
                                playerPaused = -1;
                                State = GameState.Game;
                                PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                break;
                            }
                            if (btnSelectedIndex == 1 && WasPressed(i, Buttons.Start, Keys.Enter))
                            {
                                // The controller that opened the options screen becomes
                                // playerPaused, so HelpPause reads only that controller, even if
                                // the pause itself began with -1.
                                playerPaused = i;
                                State = GameState.HelpPause;
                                btnSelectedIndex = 0;
                                PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                break;
                            }
                            else if (btnSelectedIndex == 2 && WasPressed(i, Buttons.Start, Keys.Enter))
                            {
                                // Quitting only starts the 30-frame countdown handled at the top
                                // of this case. The loop is not broken, so later controllers are
                                // still read in this frame.
                                btnSelectedIndex = 0;
                                transitionTimer = 30;
                                PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                            }
                            else if (btnSelectedIndex == 3 && players.Count > 1 && WasPressed(i, Buttons.Start, Keys.Enter))
                            {
                                btnSelectedIndex = 0;
                                // RemovePlayer is given the controller index of the pausing
                                // player, the same value stored from the loop index when Start
                                // paused the game.
                                RemovePlayer(playerPaused);
                                playerPaused = -1;
                                State = GameState.Game;
                                PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                break;
                            }
                            // The guard waits until updateTimer has passed 2, about three updates
                            // after the pause began, so a Back or B press carried over from play
                            // does not resume at once. Escape is read only for controller 0, whose
                            // keyboard state is the one checked.
                            if (updateTimer > 2)
                            {
                                if (WasButtonPressed(i, Buttons.Back) || WasButtonPressed(i, Buttons.B) || (i == 0 && WasKeyPressed(0, Keys.Escape)))
                                {
                                    playerPaused = -1;
                                    State = GameState.Game;
                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                    break;
                                }
                            }
                        }
                    }
                    break;
                // The help and options screen rows are: 0 music volume, 1 effects volume, 2 delete
                // save, 3 controls, 4 credits, 5 back.
                case GameState.Help:
                    for (int i = 0; i < 4; i++)
                    {
                        // soundPlay marks that this controller did something this frame. When it
                        // is true the loop stops, so only the first controller that acts is
                        // handled.
                        bool soundPlay = false;
                        // The wrap runs before the move, so a highlight pushed to 6 or -1 is
                        // corrected on the next update.
                        if (btnSelectedIndex > 5)
                        {
                            btnSelectedIndex = 0;
                        }
                        else if (btnSelectedIndex < 0)
                        {
                            btnSelectedIndex = 5;
                        }

                        // Up and down are ignored while the controls or credits page is open, so
                        // the highlight cannot move underneath it.
                        if (!controlsShow && !creditsShow)
                        {
                            if (WasPressed(i, Buttons.DPadDown, Keys.Down) || WasPressed(i, Buttons.LeftThumbstickDown, Keys.Down))
                            {
                                btnSelectedIndex++;
                                PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                // Moving off the delete row cancels any delete confirmation in
                                // progress.
                                confirmDelete = false;
                                confirmDelete2 = false;
                                soundPlay = true;
                            }
                            else if (WasPressed(i, Buttons.DPadUp, Keys.Up) || WasPressed(i, Buttons.LeftThumbstickUp, Keys.Up))
                            {
                                btnSelectedIndex--;
                                PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                confirmDelete = false;
                                confirmDelete2 = false;
                                soundPlay = true;
                            }
                        }

                        switch (btnSelectedIndex)
                        {
                            case 0:
                                // Volume changes every frame while the stick is tilted past 0.1 or
                                // the pad is held, not once per press. Holding right for 10 frames
                                // from 0.50 gives 0.60.
                                if (pads[i].ThumbSticks.Left.X > 0.1f || IsPressed(i, Buttons.DPadRight, Keys.Right))
                                {
                                    bgmVolume += 0.01f;
                                    soundPlay = true;
                                }
                                else if (pads[i].ThumbSticks.Left.X < -0.1f || IsPressed(i, Buttons.DPadLeft, Keys.Left))
                                {
                                    bgmVolume -= 0.01f;
                                    soundPlay = true;
                                }

                                // Rounding to hundredths stops floating-point drift from repeated
                                // 0.01 steps, and the clamp keeps the value between 0 and 1. For
                                // example, 0.995 rounds to 1.00, and a step below 0 clamps to 0.
                                bgmVolume = MathHelper.Clamp((float)(Math.Round(bgmVolume * 100) / 100), 0, 1.0f);
                                // Music volume is pushed to the MediaPlayer at once. The effects
                                // volume below is only stored in sndEfcVolume.
                                MediaPlayer.Volume = bgmVolume;
                                break;
                            case 1:
                                if (pads[i].ThumbSticks.Left.X > 0.1f || IsPressed(i, Buttons.DPadRight, Keys.Right))
                                {
                                    sndEfcVolume += 0.01f;
                                    soundPlay = true;
                                }
                                else if (pads[i].ThumbSticks.Left.X < -0.1f || IsPressed(i, Buttons.DPadLeft, Keys.Left))
                                {
                                    sndEfcVolume -= 0.01f;
                                    soundPlay = true;
                                }
                                sndEfcVolume = MathHelper.Clamp((float)(Math.Round(sndEfcVolume * 100) / 100), 0, 1.0f);
                                break;
                            case 2:
                                // Deleting takes three steps. The first Start arms the prompt with
                                // the answer set to no. Moving right selects yes and moving left
                                // selects no. A second Start deletes the save if the answer is
                                // yes, or cancels if it is no. Either way the prompt closes.
                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                {
                                    if (!confirmDelete)
                                    {
                                        confirmDelete = true;
                                        confirmDelete2 = false;
                                    }
                                    else if (!confirmDelete2)
                                    {
                                        confirmDelete = false;
                                    }
                                    else
                                    {
                                        confirmDelete = false;
                                        DeleteSaveData(deviceManager.Device);
                                    }
                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                    soundPlay = true;
                                }
                                else if (confirmDelete)
                                {
                                    // For the stick, only the frame it first crosses 0.1 counts,
                                    // because the previous frame's value must still be inside the
                                    // dead zone. Holding the stick over therefore toggles the
                                    // answer once, and the D-pad uses its own press test.
                                    if ((input.ButtonHandler.GamePads[i].ThumbSticks.Left.X > 0.1f && input.ButtonHandler.prevGamePadsState[i].ThumbSticks.Left.X <= 0.1f) || WasPressed(i, Buttons.DPadRight, Keys.Right))
                                    {
                                        confirmDelete2 = true;
                                        PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                        soundPlay = true;
                                    }
                                    else if ((input.ButtonHandler.GamePads[i].ThumbSticks.Left.X < -0.1f && input.ButtonHandler.prevGamePadsState[i].ThumbSticks.Left.X >= -0.1f) || WasPressed(i, Buttons.DPadLeft, Keys.Left))
                                    {
                                        confirmDelete2 = false;
                                        PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                        soundPlay = true;
                                    }
                                }
                                break;
                            case 3:
                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                {
                                    // This opens the controls page. While it is shown, navigation
                                    // above is frozen and B closes it.
                                    controlsShow = true;
                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                    soundPlay = true;
                                }
                                break;
                            case 4:
                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                {
                                    creditsShow = true;
                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                    soundPlay = true;
                                }
                                break;
                            case 5:
                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                {
                                    // Returning to the main menu highlights index 2, the help
                                    // entry that opened this screen.
                                    State = GameState.MainMenu;
                                    btnSelectedIndex = 2;
                                    PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                    soundPlay = true;
                                }
                                break;
                        }

                        // B first closes an open controls or credits page. Only when neither is
                        // open does it leave for the main menu. Either way any delete confirmation
                        // is cleared.
                        if (WasPressed(i, Buttons.B, Keys.B))
                        {
                            if (controlsShow || creditsShow)
                            {
                                creditsShow = false;
                                controlsShow = false;
                            }
                            else
                            {
                                State = GameState.MainMenu;
                                btnSelectedIndex = 2;
                                
                            }
                            confirmDelete = false;
                            confirmDelete2 = false;
                            PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                            soundPlay = true;
                        }

                        // Stops the controller loop once any controller has acted, so two
                        // controllers cannot both step the highlight in one frame.
                        if (soundPlay)
                        {
                            break;
                        }
                    }
                    break;
                // This is the options page opened from the pause menu. It reads only controller
                // playerPaused, which the pause menu sets to the pressing controller before
                // switching here, so the index is never -1 in this branch.
                case GameState.HelpPause:
                    if (WasPressed(playerPaused, Buttons.B, Keys.B) || WasButtonPressed(playerPaused, Buttons.Back))
                    {
                        State = GameState.PauseMenu;
                        btnSelectedIndex = 0;
                        PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                    }
                    else
                    {
                        // Rows 0 and 1 change volume every frame while the stick is tilted past
                        // 0.1 or the D-pad is held, with the same rounding and clamping as the
                        // main help screen.
                        if (btnSelectedIndex == 0)
                        {
                            if (pads[playerPaused].ThumbSticks.Left.X > 0.1f || IsPressed(playerPaused, Buttons.DPadRight, Keys.Right))
                            {
                                bgmVolume += 0.01f;
                            }
                            else if (pads[playerPaused].ThumbSticks.Left.X < -0.1f || IsPressed(playerPaused, Buttons.DPadLeft, Keys.Left))
                            {
                                bgmVolume -= 0.01f;
                            }

                            bgmVolume = MathHelper.Clamp((float)(Math.Round(bgmVolume * 100) / 100), 0, 1.0f);
                            MediaPlayer.Volume = bgmVolume;
                        }
                        else if (btnSelectedIndex == 1)
                        {
                            if (pads[playerPaused].ThumbSticks.Left.X > 0.1f || IsPressed(playerPaused, Buttons.DPadRight, Keys.Right))
                            {
                                sndEfcVolume += 0.01f;
                            }
                            else if (pads[playerPaused].ThumbSticks.Left.X < -0.1f || IsPressed(playerPaused, Buttons.DPadLeft, Keys.Left))
                            {
                                sndEfcVolume -= 0.01f;
                            }
                            sndEfcVolume = MathHelper.Clamp((float)(Math.Round(sndEfcVolume * 100) / 100), 0, 1.0f);
                        }
                        else if (WasPressed(playerPaused, Buttons.Start, Keys.Enter) && btnSelectedIndex == 2)
                        {
                            State = GameState.PauseMenu;
                            btnSelectedIndex = 0;
                            PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                        }

                        // Unlike the Help screen, the wrap here runs after the move. The highlight
                        // therefore stays inside rows 0 to 2 at the end of every frame.
                        if (WasPressed(playerPaused, Buttons.DPadDown, Keys.Down) || WasButtonPressed(playerPaused, Buttons.LeftThumbstickDown))
                        {
                            btnSelectedIndex++;
                            PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                        }
                        else if (WasPressed(playerPaused, Buttons.DPadUp, Keys.Up) || WasButtonPressed(playerPaused, Buttons.LeftThumbstickUp))
                        {
                            btnSelectedIndex--;
                            PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                        }

                        if (btnSelectedIndex > 2)
                        {
                            btnSelectedIndex = 0;
                        }
                        else if (btnSelectedIndex < 0)
                        {
                            btnSelectedIndex = 2;
                        }
                    }
                    break;
                case GameState.CharacterSelect:
                    // Character select has two phases: counting down toward -30, where reaching 0
                    // decides the next screen, and idle at -30, where players pick characters.
                    if (transitionTimer > -30)
                    {
                        transitionTimer--;
                        if (transitionTimer == 0)
                        {
                            // charsSelected is true when at least one active controller has a
                            // character. allActiveCharsSelected is true when no active controller
                            // lacks one.
                            bool charsSelected = false;
                            bool allActiveCharsSelected = true;
                            for (int i = 0; i < 4; i++)
                            {
                                if (controllerActivated[i])
                                {
                                    if (charSelected[i] > -1)
                                    {
                                        charsSelected = true;
                                    }
                                    else
                                    {
                                        allActiveCharsSelected = false;
                                    }
                                }
                            }

                            // Every particle is ended before leaving or staying, so number
                            // particles from this screen do not carry over.
                            for (int i = 0; i < particles.Length; i++)
                            {
                                particles[i].lifeLeft = 0;
                            }
                            // If every active controller has a character, level select opens. If
                            // none has one, the main menu opens. If only some do, the state does
                            // not change and the timer keeps counting toward -30, returning to the
                            // picking phase.
                            if (charsSelected)
                            {
                                if (allActiveCharsSelected)
                                {
                                    State = GameState.LevelSelect;
                                    btnSelectedIndex = 0;

                                    selectDifficulty = false;
                                    skipDraw = true;
                                }
                            }
                            else
                            {
                                State = GameState.MainMenu;
                            }
                            // CharSelect runs once more on the decision frame, whichever branch
                            // was taken.
                            CharSelect();
                        }
                    }
                    else
                    {
                        // Idle phase: count the active controllers and check whether each has a
                        // character.
                        bool allPlayersSelected = true;
                        int controllerCount = 0;
                        for (int i = 0; i < 4; i++)
                        {
                            if (controllerActivated[i])
                            {
                                controllerCount++;
                                if (charSelected[i] == -1)
                                {
                                    allPlayersSelected = false;
                                }
                                else
                                {
                                    for (int j = 0; j < 2; j++)
                                    {
                                        // Two number particles per frame rise from above each
                                        // chosen slot. Slot i spans x from 110 + 265i to 374 +
                                        // 265i. For example, slot 1 covers 375 to 639. The color
                                        // is superVirusColor when potpourri is set for that slot
                                        // and light green otherwise.
                                        particleEmit(110 + i * 265 + random.Next(265), 86, Engine.sprParticleNumbers[random.Next(2)], potpourri[i] ? superVirusColor : Color.LightGreen, 0, 75, 0, 90f, 0, 0.5f, 1, (float) random.NextDouble() / 2, false, 0f, true);
                                    }
                                }
                            }
                        }

                        // With everyone picked, charSelectConfirmTimer counts down and starts the
                        // transition when it reaches 0. Any change that leaves a picker unready
                        // resets it to 300 in the last branch.
                        if (allPlayersSelected && controllerCount > 0)
                        {
                            if (!Engine.PvP)
                            {
                                // In campaign the count starts from 300, so play begins about 300
                                // frames after the last pick unless players hurry it. While the
                                // timer is above 180, a Start press takes off 60 more. For
                                // example, 299 becomes 239, and then 238 becomes 178, after which
                                // presses are ignored.
                                charSelectConfirmTimer--;
                                if (charSelectConfirmTimer == 0)
                                {
                                    transitionTimer = 30;
                                }
                                else if (charSelectConfirmTimer > 180)
                                {
                                    for (int i = 0; i < 4; i++)
                                    {
                                        if (controllerActivated[i] && WasPressed(i, Buttons.Start, Keys.Enter))
                                        {
                                            // The break lets only one press per frame count in
                                            // campaign.
                                            charSelectConfirmTimer -= 60;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (controllerCount > 1)
                            {
                                // Versus needs at least two active controllers before the
                                // countdown runs. With one, the timer is neither counted nor
                                // reset.
                                charSelectConfirmTimer--;
                                if (charSelectConfirmTimer == 0)
                                {
                                    transitionTimer = 30;
                                }
                                else if (charSelectConfirmTimer > 180)
                                {
                                    for (int i = 0; i < 4; i++)
                                    {
                                        if (controllerActivated[i] && WasPressed(i, Buttons.Start, Keys.Enter))
                                        {
                                            // Unlike campaign, there is no break here, so every
                                            // active controller pressing Start in the same frame
                                            // takes off 60.
                                            charSelectConfirmTimer -= 60;
                                        }
                                    }
                                }
                            }
                        }
                        else if (controllerCount == 0)
                        {
                            // With no active controllers the screen starts its transition. At 0 no
                            // character is chosen, so the main menu opens.
                            transitionTimer = 30;
                        }
                        else
                        {
                            // Any active controller without a character puts the countdown back to
                            // its full 300.
                            charSelectConfirmTimer = 300;
                        }

                        // arrowVar bobs on a 40-frame triangle. The phase is updateTimer modulo
                        // 40. Over phases 0 to 19 the value is phase/4, rising from 0 toward 5.
                        // From phase 20 it is 10 minus phase/4, so it starts at 5 and falls back.
                        // For example, phase 8 gives 2 and phase 28 gives 3.
                        int cycleLength = 40;

                        if (updateTimer % cycleLength >= (cycleLength / 2))
                        {
                            arrowVar = (cycleLength / 4) - ((updateTimer % cycleLength) / 4);
                        }
                        else
                        {
                            arrowVar = (updateTimer % cycleLength) / 4;
                        }
                        // CharSelect runs every idle frame, after the confirm timer and arrow
                        // offset have been updated.
                        CharSelect();
                    }
                    // Particles are updated here in both phases. This is the only particle update
                    // while this screen is shown.
                    for (int i = 0; i < maxParticles; i++)
                    {
                        if (particles[i].lifeLeft > 0)
                        {
                            particles[i].Update(gameTime);
                        }
                    }
                    pI = 0;
                    break;
                case GameState.LevelSelect:
                    // Each gear turns by 0.06 divided by Y times the absolute value of Y. That
                    // keeps the sign of Y, which sets the direction, while dividing by its square,
                    // so larger gears turn slower. Y = 2 gives 0.015 per frame, and Y = -0.5 gives
                    // -0.24.
                    for(int i = 0; i < 5; i++)
                    {
                        gearRotScale[i].X += 0.06f/(gearRotScale[i].Y * Math.Abs(gearRotScale[i].Y));
                    }
                    // allCharsSelected becomes false if any active controller has no character. A
                    // controller that has a character but is not marked active is marked active
                    // here, so the two arrays agree before the tests below.
                    bool allCharsSelected = true;
                    for (int i = 0; i < pads.Length; i++)
                    {
                        if (controllerActivated[i] && charSelected[i] == -1)
                        {
                            allCharsSelected = false;
                        }

                        if (charSelected[i] > -1 && !controllerActivated[i])
                        {
                            controllerActivated[i] = true;
                        }
                    }

                    // In campaign the countdown holds at 15 while every active controller still
                    // has a character, which keeps the difficulty choice on screen. In versus it
                    // never holds.
                    if (transitionTimer > -30)
                    {
                        if (!(allCharsSelected && transitionTimer == 15 && !Engine.PvP)) // PvP timer number must match transitionTimer below 
                        {
                            transitionTimer--;
                        }
                    }


                    // A level change slides the buttons 16 pixels per frame in the direction of
                    // the first step. Past 224 either way, the selection changes and the offset
                    // snaps back to 0. A right press sets -16, and 14 frames later the offset is
                    // -240, so the index goes up by one.
                    if (btnLvlsOffset.X > 0)
                    {
                        btnLvlsOffset.X += 16;
                    }
                    else if (btnLvlsOffset.X < 0)
                    {
                        btnLvlsOffset.X -= 16;
                    }

                    //If the offset is too high or low, increment the btnSelectedIndex and reset the button offset to zero
                    if (btnLvlsOffset.X > 224)
                    {
                        // A positive offset means a leftward slide, so the index drops by one.
                        btnSelectedIndex--;
                        btnLvlsOffset.X = 0;
                    }
                    else if (btnLvlsOffset.X < (-224))
                    {
                        btnSelectedIndex++;
                        btnLvlsOffset.X = 0;
                    }

                    //Go back to char select
                    if (transitionTimer == 0 && !allCharsSelected)
                    {
                        // If someone backed out with B, reaching 0 returns to character select.
                        // The return ends the frame here.
                        State = GameState.CharacterSelect;
                        return;
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        // Only controllers that still hold a character are read. When the
                        // countdown reaches 0 the game starts through ActivateGame.
                        if (charSelected[i] > -1)
                        {
                            if (transitionTimer == 0)
                            {
                                ActivateGame();
                            }
                            else if (transitionTimer < 0 || (selectDifficulty && transitionTimer == 15))
                            {
                                // The level strip takes input only while idle at -30, except that
                                // the difficulty sub-screen takes input while the timer is held at
                                // 15.
                                if (!(selectDifficulty))
                                {
                                    //This instance is what happens during level selection
                                    if (transitionTimer == -30 && WasPressed(i, Buttons.B, Keys.B))
                                    {
                                        // B returns to character select. It clears this
                                        // controller's character, so the check above sends the
                                        // screen back once the 30-frame countdown reaches 0.
                                        transitionTimer = 30;
                                        charSelected[i] = -1;
                                        PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                        break;
                                    }
                                    else if (IsPressed(i, Buttons.DPadRight, Keys.Right) || pads[i].IsButtonDown(Buttons.LeftThumbstickRight))
                                    {
                                        // A right step is allowed only when no slide is in
                                        // progress. In campaign the index cannot pass the smaller
                                        // of levelsUnlocked and 12. For example, with 3 levels
                                        // unlocked the highlight can reach index 3 but not 4.
                                        if (btnLvlsOffset.X == 0 && (Engine.PvP || btnSelectedIndex < Math.Min(Engine.levelsUnlocked, 12)))
                                        {
                                            btnLvlsOffset.X -= 16;
                                            PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                            break;
                                        }
                                    }
                                    else if (IsPressed(i, Buttons.DPadLeft, Keys.Left) || pads[i].IsButtonDown(Buttons.LeftThumbstickLeft))
                                    {
                                        // A left step needs no slide in progress and, in campaign,
                                        // an index above 0. In versus both ends wrap through the
                                        // check below.
                                        if (btnLvlsOffset.X == 0 && (Engine.PvP || btnSelectedIndex > 0))
                                        {
                                            btnLvlsOffset.X += 16;
                                            PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                            break;
                                        }
                                    }

                                    if (!Engine.PvP)
                                    {
                                        if (transitionTimer == -30)
                                        {
                                            // The developer shortcut sets level -1, mutes music
                                            // and sets the timer to 1. The next frame's decrement
                                            // brings it to 0, which runs ActivateGame in the same
                                            // frame.
                                            if (devTools && WasKeyPressed(0, Keys.P))
                                            {
                                                bgmVolume = 0;
                                                MediaPlayer.Volume = bgmVolume;
                                                Engine.CurrentLevel = -1;
                                                transitionTimer = 1;
                                            }

                                            if (WasPressed(i, Buttons.Start, Keys.Enter))
                                            {
                                                // If Start is pressed during a slide, the level
                                                // taken is the one being slid toward: one less for a
                                                // positive offset, one more for a negative one.
                                                Engine.CurrentLevel = btnSelectedIndex;
                                                if (btnLvlsOffset.X > 0)
                                                {
                                                    Engine.CurrentLevel--;
                                                }
                                                else if (btnLvlsOffset.X < 0)
                                                {
                                                    Engine.CurrentLevel++;
                                                }

                                                // Choosing a level opens the difficulty sub-screen.
                                                // The timer runs from 30 to the campaign hold at 15.
                                                selectDifficulty = true;
                                                transitionTimer = 30;

                                                PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // In versus the index wraps over the PvP button list.
                                        if (btnSelectedIndex > btnLvlsPvP.Length - 1)
                                        {
                                            btnSelectedIndex = 0;
                                        }
                                        else if (btnSelectedIndex < 0)
                                        {
                                            btnSelectedIndex = btnLvlsPvP.Length - 1;
                                        }

                                        //Select Level (Versus)
                                        if (WasPressed(i, Buttons.Start, Keys.Enter))
                                        {
                                            // The last PvP button means a random level.
                                            // random.Next over Length - 1 picks any index except
                                            // that last one. For example, with five buttons the
                                            // level is 0 to 3.
                                            if (btnSelectedIndex < btnLvlsPvP.Length - 1)
                                            {
                                                Engine.CurrentLevel = btnSelectedIndex;
                                            }
                                            else
                                            {
                                                Engine.CurrentLevel = random.Next(btnLvlsPvP.Length - 1);
                                            }

                                            // In versus there is no hold, so the countdown runs
                                            // straight to 0 and starts the match.
                                            transitionTimer = 30;

                                            PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                            break;
                                        }
                                    }
                                }
                                //This instance is what happens during difficulty selection
                                else if (selectDifficulty && transitionTimer == 15) // PvP timer number must match transitionTimer below 
                                {
                                    // B leaves the difficulty choice and returns to the level
                                    // strip at the idle -30.
                                    if (WasPressed(i, Buttons.B, Keys.B))
                                    {
                                        selectDifficulty = false;
                                        transitionTimer = -30;
                                        PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                        break;
                                    }
                                    if (WasPressed(i, Buttons.LeftThumbstickUp, Keys.Up) || WasButtonPressed(i, Buttons.DPadUp))
                                    {
                                        // Difficulty runs from -1 to 2, and up lowers it. Stepping
                                        // past either end leaves it at the limit.
                                        Engine.difficulty = (int)MathHelper.Clamp(Engine.difficulty - 1, -1, 2);
                                        PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                        break;
                                    }
                                    if (WasPressed(i, Buttons.LeftThumbstickDown, Keys.Down) || WasButtonPressed(i, Buttons.DPadDown))
                                    {
                                        Engine.difficulty = (int)MathHelper.Clamp(Engine.difficulty + 1, -1, 2);
                                        PlaySound(sndButtonMove, screenCenter.X, 1f, 0f);
                                        break;
                                    }
                                    if (WasPressed(i, Buttons.Start, Keys.Enter))
                                    {
                                        selectDifficulty = false;
                                        // Confirming sets 14 so the campaign hold at 15 is passed.
                                        // The countdown reaches 0 and calls ActivateGame 14 frames
                                        // later.
                                        transitionTimer = 14; //This number must match PvP timer number above
                                        PlaySound(sndButtonSelect, screenCenter.X, 1f, 0f);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case GameState.Game:
                    // A cinematic running during the Game state takes over the frame. When it
                    // ends, the interface is rebuilt and the main menu opens.
                    if (currentCinematic != null && currentCinematic.alive)
                    {
                        currentCinematic.Update(input.KeyboardState, input.ButtonHandler);
                        if (!currentCinematic.alive)
                        {
                            LoadInterface();
                            State = GameState.MainMenu;
                        }
                    }
                    else if (Loading == false)
                    { 
                        // In play the timer holds at 15. The stat screen relies on this: reaching
                        // an exit sets 30, the count stops at 15 until Start sets 14, and reaching
                        // 0 advances to the next level.
                        if (transitionTimer > -30 && transitionTimer != 15)
                        {
                            transitionTimer--;
                        }
                        if (gameOver == false && statScreen == false)
                        {
                            // The versus countdown timer only runs in PvP. It stops at 0.
                            if (Engine.PvP)//ResetTimer (Half Second + a Tad for a little grace)
                            {                                 
                                if (PvPTimer > 0)
                                {
                                    PvPTimer--;

                                }
                            }
                            // Gameplay runs when not paused and PvPTimer is 0, and also on the
                            // single frame PvPTimer reads 239. Loading sets it to 240, so the
                            // first frame after load runs one full update, the next 238 frames
                            // show the frozen field, and play starts at 0, about four seconds at
                            // 60 updates per second.
                            if ((Engine.paused == false && PvPTimer == 0) || PvPTimer == 239)
                            {
                                // Losing window focus opens the pause menu with playerPaused -1,
                                // so any controller can work it. The return skips the rest of the
                                // frame.
                                if (!IsActive)
                                {
                                    playerPaused = -1;
                                    State = GameState.PauseMenu;
                                    btnSelectedIndex = 0;
                                    updateTimer = 0;
                                    return;
                                }

                                //Run Pause
                                for (int i = 0; i < 4; i++)
                                {
                                    // Only an active controller that has a character can pause.
                                    // Unlike the other early returns, this one calls base.Update
                                    // before leaving.
                                    if (controllerActivated[i] && charSelected[i] > -1 && WasPressed(i, Buttons.Start, Keys.Enter))
                                    {
                                        playerPaused = i;
                                        State = GameState.PauseMenu;
                                        btnSelectedIndex = 0;
                                        updateTimer = 0;
                                        base.Update(gameTime);
                                        return;
                                    }
                                    // The four HUD boxes are laid out symmetrically about the
                                    // camera and turned into world units. With base width 200,
                                    // spacing 20 and zoom 1, the left edges are at camera X -430,
                                    // -210, 10 and 230, so the last box ends at +430. At zoom 0.5
                                    // every offset doubles.
                                    HUDRects[i].X = (int)((-((HUDbase.Width * 2) + HUDspacing * 1.5f) + i * (HUDbase.Width + HUDspacing)) / camera.zoomScale + camera.Position.X);
                                    HUDRects[i].Y = (int)(-320 / camera.zoomScale + camera.Position.Y);
                                    HUDRects[i].Width = (int)(HUDbase.Width / camera.zoomScale);
                                    HUDRects[i].Height = (int)(HUDbase.Height / camera.zoomScale);
                                    // Overlap flags are cleared each frame. Players are tested
                                    // against the boxes in the player loop and on-screen enemies
                                    // in the enemy loop, and either sets a box's flag.
                                    playerCollideHUD[i] = false;
                                }
                                // screenRect is last frame's visible area. From here it is grown
                                // and shrunk in steps: +192, +256, back to 0, +1000, +800, +200,
                                // 0, +128, and back to 0. Each pass uses the margin it needs, and
                                // every early return after this point happens with the rectangle
                                // back to its visible size.
                                wallsOnScreen.Clear();
                                screenRect.Inflate(192, 192);
                                EnemiesOnScreen.Clear();
                                // Enemies within 192 pixels of the screen are collected. Only
                                // these are updated, drawn into HUD checks and given death effects
                                // later in the frame.
                                for (int i = 0; i < enemyList.Count; i++)
                                {
                                    if (enemyList[i].rect.Intersects(screenRect))
                                    {
                                        EnemiesOnScreen.Add(enemyList[i]);
                                    }
                                }
                                screenRect.Inflate(64, 64);
                                // In campaign, walls within 256 pixels, or 266 for everything
                                // except WallPickup, form the set players collide with. The extra
                                // 10 is added and removed around each test.
                                if (!Engine.PvP)
                                {
                                    for (int i = 0; i < wallList.Count; i++)
                                    {
                                        if (wallList[i] is WallPickup)
                                        {
                                            if (screenRect.Intersects(wallList[i].rect))
                                            {
                                                wallsOnScreen.Add(wallList[i]);
                                            }
                                        }
                                        else
                                        {
                                            screenRect.Inflate(10, 10);
                                            if (screenRect.Intersects(wallList[i].rect))
                                            {
                                                wallsOnScreen.Add(wallList[i]);
                                            }
                                            screenRect.Inflate(-10, -10);
                                        }
                                    }
                                }
                                else
                                {
                                    // In versus every wall is used, so culling never removes arena
                                    // walls.
                                    wallsOnScreen.AddRange(wallList);
                                }

                                // The rectangle is back to the visible area before it is published
                                // to Engine.ScreenRect, which the torch code reads later.
                                screenRect.Inflate(-256, -256);
                                Engine.ScreenRect = screenRect;
                                // The engine's player count is refreshed before any player or
                                // enemy code runs this frame.
                                Engine.playerCount = players.Count;

                                //Dev Shortcuts
                                if (devTools)
                                {
                                    //Boss Arena
                                    if (WasKeyPressed(0, Keys.OemTilde))
                                    {
                                        // The boss warp moves every player and the camera to
                                        // warpToBoss and stops all player movement.
                                        for (int i = 0; i < players.Count; i++)
                                        {
                                            players[i].position = warpToBoss;
                                            players[i].velocity = Vector2.Zero;
                                        }
                                        camera.Position = warpToBoss;
                                        // On level 9 the warp also adds a wall 20 times its normal
                                        // width, so the players have a floor at the warp point.
                                        if (Engine.CurrentLevel == 9)
                                        {
                                            WallStandard floor = new WallStandard(new Vector2(70, 18));
                                            floor.rect.Width = floor.rect.Width * 20;
                                            wallList.Add(floor);
                                        }
                                    }

                                    //Level Warp
                                    if (WasKeyPressed(0, Keys.OemPlus))
                                    {
                                        // Changing level returns at once, so nothing else in this
                                        // frame touches the old level's objects.
                                        NextLevel();
                                        return;
                                    }
                                    if (WasKeyPressed(0, Keys.OemMinus))
                                    {
                                        PrevLevel();
                                        return;
                                    }

                                    //God Mode
                                    if (WasKeyPressed(0, Keys.OemBackslash))
                                    {
                                        // With god mode on, the player loop resets HP to 100 every
                                        // frame before the death check.
                                        godMode = !godMode;
                                    }

                                    // K and L change the HUD spacing every frame while held, 2
                                    // pixels at a time.
                                    if (KeyboardState.IsKeyDown(Keys.K))
                                    {
                                        HUDspacing -= 2;
                                    }
                                    if (KeyboardState.IsKeyDown(Keys.L))
                                    {
                                        HUDspacing += 2;
                                    }

                                    //Dev Menu
                                    if (WasKeyPressed(0, Keys.P))
                                    {
                                        // The developer menu unloads and reloads all content with
                                        // level -1 and music muted, then ends the frame.
                                        UnloadContent();
                                        Engine.CurrentLevel = -1;
                                        bgmVolume = 0f;
                                        MediaPlayer.Volume = bgmVolume;
                                        LoadContent();
                                        return;
                                    }

                                    //Camera Zoom
                                    if (WasKeyPressed(0, Keys.Z))
                                    {
                                        // Z and X shift both zoom limits by 0.1 together, so the
                                        // range between them stays the same width.
                                        camera.minZoom += 0.1f;
                                        camera.maxZoom += 0.1f;
                                    }
                                    if (WasKeyPressed(0, Keys.X))
                                    {
                                        camera.minZoom -= 0.1f;
                                        camera.maxZoom -= 0.1f;
                                    }
                                    // Debug view toggles on F5, or when one thumbstick is held in
                                    // while the opposite shoulder is freshly pressed.
                                    if (WasKeyPressed(0, Keys.F5) || (pads[0].Buttons.RightStick == ButtonState.Pressed && 
                                        WasButtonPressed(0, Buttons.LeftShoulder)) ||
                                        (pads[0].Buttons.LeftStick == ButtonState.Pressed &&
                                        WasButtonPressed(0, Buttons.RightShoulder)))
                                    {
                                        Engine.showDebug = !Engine.showDebug;
                                    }
                                    if (WasKeyPressed(0, Keys.F6))
                                    {
                                        Engine.showCollisions = !Engine.showCollisions;
                                    }
                                    if (WasKeyPressed(0, Keys.F7))
                                    {
                                        Engine.showStats = !Engine.showStats;
                                    }

                                    //Remove Player
                                    if (players.Count > 1 && WasKeyPressed(0, Keys.Delete))
                                    {
                                        // The player on the highest controller index is the one
                                        // removed.
                                        int currentPlayerRemove = 0;
                                        for (int i = 0; i < players.Count; i++)
                                        {
                                            if (players[i].controllerIndex > currentPlayerRemove)
                                            {
                                                currentPlayerRemove = players[i].controllerIndex;
                                            }
                                        }
                                        RemovePlayer(currentPlayerRemove);
                                    }
                                }

                                if (!Engine.PvP)
                                {
                                    // In campaign, CharSelect keeps running during play so
                                    // controllers can join mid-level.
                                    CharSelect();
                                    for (int i = 0; i < 4; i++)
                                    {
                                        // For a controller that already has a character, Start is
                                        // caught by the pause check above first. On such a
                                        // controller it is Back or the key in keys[2, i] that
                                        // reaches this join code.
                                        if (WasPressed(i, Buttons.Back, keys[2, i]) || WasButtonPressed(i, Buttons.Start))
                                        {
                                            if (controllerActivated[i] == false)
                                            {
                                                // A newly joined controller is marked active with no
                                                // character and a highlight that the search below
                                                // moves to a free character.
                                                controllerActivated[i] = true;
                                                charSelected[i] = -1;
                                                buttonHighlighted[i] = -1;
                                                bool valueSet;
                                                // The search starts from -1, steps to 0 and keeps
                                                // going while an active controller already holds
                                                // that character. If controllers 0 and 1 hold
                                                // characters 0 and 2, a new controller lands on 1.
                                                // At most three other controllers can hold
                                                // characters, so a free one always exists and the
                                                // loop ends.
                                                do
                                                {
                                                    valueSet = true;
                                                    buttonHighlighted[i]++;

                                                    if (buttonHighlighted[i] < 0)
                                                    {
                                                        buttonHighlighted[i] = 3;
                                                    }
                                                    else if (buttonHighlighted[i] > 3)
                                                    {
                                                        buttonHighlighted[i] = 0;
                                                    }

                                                    for (int j = 0; j < 4; j++)
                                                    {
                                                        if (controllerActivated[j] == true && charSelected[j] == buttonHighlighted[i])
                                                        {
                                                            valueSet = false;
                                                        }
                                                    }
                                                }
                                                while (valueSet == false);
                                            }
                                            else if (charSelected[i] > -1 && FindPlayerUsingController(i) == null && players.Count < 4)
                                            {
                                                // A controller that has a character but no player
                                                // yet gets one, up to four. Indices 0 to 3 map to
                                                // the four characters in this order.
                                                switch (charSelected[i])
                                                {
                                                    case 0:
                                                    CreatePlayer(i, Player.character.Beta);
                                                    break;
                                                    case 1:
                                                    CreatePlayer(i, Player.character.Glitch);
                                                    break;
                                                    case 2:
                                                    CreatePlayer(i, Player.character.Ram);
                                                    break;
                                                    case 3:
                                                    CreatePlayer(i, Player.character.Reboot);
                                                    break;
                                                    default:
                                                    // Any other index returns from Update, skipping the
                                                    // rest of the frame.
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Removes shields and lasers from the ordnance list
                                Engine.RemoveAll(ordnanceList, (item) => {
                                    // Shields and lasers are cleared before players fire. Any of
                                    // them in ordnanceList during the ordnance pass below must
                                    // have been added during this frame's player pass.
                                    return (item is shield) || (item is Laser);
                                });
                                for (int p = 0; p < players.Count; p++)
                                {
                                    Player player = players[p];

                                    // Maximum Kills for PvP (FirstTo5)
                                    if (Engine.PvP && currentPvPRules == PvPRules.FirstTo5 && Engine.PvPCharsKills[player.name] == 5)
                                    {
                                        // In First to 5, a player who reaches five kills ends the
                                        // match. The return skips the rest of the frame.
                                        gameOver = true;
                                        return;
                                    }
                                    // The player moves and collides against wallsOnScreen, the
                                    // wall set built above with a 256-pixel margin in campaign or
                                    // all walls in versus.
                                    player.Update(gameTime, KeyboardState, wallsOnScreen);
                                    for (int ii = 0; ii < 4; ii++)
                                    {
                                        // Players overlapping a HUD box set that box's flag, as
                                        // enemies do later.
                                        if (player.rect.Intersects(HUDRects[ii]))
                                        {
                                            playerCollideHUD[ii] = true;
                                        }
                                    }

                                    if (godMode)
                                    {
                                        // God mode refills HP before the death check, so a player
                                        // never reaches 0 HP here while it is on.
                                        player.HP = 100;
                                    }
                                    // A dead player with lives left respawns at full HP. Without
                                    // lives the player is removed and may end the game.
                                    if (player.HP <= 0)
                                    {
                                        if (playerLives[player.controllerIndex] > 0)
                                        {
                                            player.HP = 100;
                                            player.alive = true;
                                            // A life is spent in campaign and in Last Man
                                            // Standing. In First to 5, deaths cost no lives.
                                            if (!Engine.PvP || currentPvPRules == PvPRules.LMS)
                                            {
                                                playerLives[player.controllerIndex]--;
                                            }
                                            // respawnTimer is set to 180 at each respawn.
                                            player.respawnTimer = 180;

                                            // A wall being carried is let go and unlinked from the
                                            // player.
                                            if (player.pickedUpWall != null)
                                            {
                                                player.pickedUpWall.held = false;
                                                player.pickedUpWall = null;
                                            }

                                            if (Engine.PvP)
                                            {
                                                // In versus the player respawns at a free point.
                                                // Spawning on the right half of the level turns the
                                                // player to face left, toward the middle.
                                                player.position = ChooseVacantRespawnPoint(respawnPoints, p).position;
                                                if (player.rect.Center.X > GetLevelWidthInPixels() / 2)
                                                {
                                                    player.rightFacing = false;
                                                    player.angle = -180;
                                                }

                                                // Throws the player's weapon out when they die
                                                if (player.weaponEquip > 1)
                                                {
                                                    // A dropped weapon becomes a pickup at the player's
                                                    // position with its remaining ammo. found is set to
                                                    // false on it, as on every pickup dropped by a
                                                    // player in this method. The player then falls back
                                                    // to the basic gun with full basic ammo.
                                                    WeaponPickup wp = new WeaponPickup(weaponTextures[player.weaponEquip], player.rect.Center.X - player.rect.Width / 2 + 16, player.rect.Center.Y, player.weaponEquip, player.ammo);
                                                    wp.found = false;
                                                    weaponPickupList.Add(wp);
                                                    player.weaponEquip = 1;
                                                    player.ammo = Engine.maxAmmo[1];
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The score is copied out before RemovePlayer, so the
                                            // player's points are kept after the player is gone.
                                            playerPoints[player.controllerIndex] = player.statTracker.points;

                                            // Throws the player's weapon out when they die
                                            if (player.weaponEquip > 1)
                                            {
                                                WeaponPickup wp = new WeaponPickup(weaponTextures[player.weaponEquip], player.rect.Center.X - player.rect.Width / 2 + 16, player.rect.Center.Y, player.weaponEquip, player.ammo);
                                                wp.found = false;
                                                weaponPickupList.Add(wp);
                                                player.weaponEquip = 1;
                                                player.ammo = Engine.maxAmmo[1];
                                            }

                                            // In campaign the game ends when nobody is left. In
                                            // versus it ends when fewer than two players remain.
                                            RemovePlayer(player.controllerIndex);
                                            if ((players.Count == 0 && !Engine.PvP) || (players.Count < 2 && Engine.PvP))
                                            {
                                                gameOver = true;
                                            }
                                            // The frame ends right after a removal, so this loop
                                            // never goes on over a player list that has just
                                            // changed.
                                            return;
                                        }
                                    }
                                    // In campaign, a player whose centre is more than 16 pixels
                                    // below last frame's screen bottom for 3 frames in a row is
                                    // rescued or killed.
                                    if (!Engine.PvP && (player.Center.Y) > screenRect.Bottom + 16)
                                    {
                                        player.timeUnderScreen++;
                                        if (player.timeUnderScreen >= 3)
                                        {
                                            if (players.Count > 1)
                                            {
                                                for (int j = 0; j < players.Count; j++)
                                                {
                                                    if (players[j] != player)
                                                    {
                                                        // The player is moved to the first other player in
                                                        // the list.
                                                        player.position = players[j].position;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // HP is set to 0 after this frame's death check, so
                                                // the death is handled on the next frame.
                                                player.HP = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The count restarts whenever the player is back in view,
                                        // including the frame after a rescue.
                                        player.timeUnderScreen = 0;
                                    }

                                    if (!Engine.PvP)
                                    {
                                        // In campaign, players cannot leave the screen sideways.
                                        // Moving outward within 128 pixels of an edge snaps them
                                        // back, 64 from the left or 192 from the right, and caps
                                        // outward speed at 7.
                                        if (player.rect.Center.X < screenTopLeft.X + 128 && player.velocity.X < 0)
                                        {
                                            player.position.X = screenTopLeft.X + (64);
                                            player.velocity.X = Math.Max(player.velocity.X, -7f);
                                            player.rectUpdate();
                                        }
                                        else if ((player.rect.Center.X) > screenTopLeft.X + screenWidth / camera.zoomScale - 128 && player.velocity.X > 0)
                                        {
                                            player.position.X = screenTopLeft.X + screenWidth / camera.zoomScale - (192);
                                            player.velocity.X = Math.Min(player.velocity.X, 7f);
                                            player.rectUpdate();
                                        }
                                    }

                                    // Jumping needs a fresh press, ground contact, no melee combo
                                    // in progress, no centipede and no dialog.
                                    if (WasPressed(player.controllerIndex, Buttons.A, Keys.Up) && player.onGround && player.combo == 0 && !player.centipede && !player.Talking)
                                    {
                                        player.Jump(KeyboardState);
                                    }
                                    // Distance adds the absolute x and y speeds each frame, so
                                    // moving at (3, -4) adds 7.
                                    player.statTracker.distanceTraveled += Math.Abs(player.velocity.X) + Math.Abs(player.velocity.Y);

                                    // Gravity is added to velocity before velocity moves the
                                    // player, so this frame's fall includes this frame's gravity.
                                    // The rectangle is refreshed right after.
                                    player.velocity.Y += player.gravity;
                                    player.position += (player.velocity);
                                    player.rectUpdate();

                                    // Firing needs the trigger held, no combo, no centipede, no
                                    // dialog and empty hands.
                                    if (player.combo == 0 &&
                                        !player.centipede && !player.Talking &&
                                        player.pickedUpWall == null &&
                                        IsPressed(player.controllerIndex, Buttons.X, Keys.D3))
                                    {
                                        // A fresh press with the basic gun loads a 4-shot burst.
                                        // The burst block below fires it out whether or not the
                                        // trigger stays held.
                                        if (player.weaponEquip == 1 && WasPressed(player.controllerIndex, Buttons.X, Keys.D3))
                                        {
                                            player.burst = 4;
                                        }
                                        // A weapon is ready when its refire counter sits at
                                        // refireRate + 1, the value the counters climb to below.
                                        // Ammo is needed except for weapon 17.
                                        if (player.refire[player.weaponEquip] == refireRate[player.weaponEquip] + 1 && (player.ammo > 0 || player.weaponEquip == 17))
                                        {
                                            // The weapon number picks the firing routine. Weapons
                                            // 1 and 17 fall through this switch's own cases to the
                                            // burst handling below.
                                            switch (player.weaponEquip)
                                            {
                                                case 2: //Shotgun
                                                    Shotgun(player);
                                                    break;
                                                case 3: //"Assault Rifle"
                                                    AssaultRifle(player);
                                                    break;
                                                case 4: //Minigun
                                                    Minigun(player);
                                                    break;
                                                case 5: //Flame Thrower
                                                    Flamethrower(player);
                                                    break;
                                                case 6: //Ice Thrower
                                                    IceThrower(player);
                                                    break;
                                                case 7: //Reflector Laser
                                                    ReflectLaser(player);
                                                    break;
                                                case 8: //Homing Rocket Launcher
                                                    HomingRocket(player);
                                                    break;
                                                case 9: //Boomerang
                                                    Boomerang(player);
                                                    break;
                                                case 10: //Laser Shield
                                                    LaserShield(player);
                                                    break;
                                                case 11: //Grenade Launcher replacement Weapon
                                                    LemmingLauncher(player);
                                                    break;
                                                case 12: //Star Launcher
                                                    StarLauncher(player);
                                                    break;
                                                case 13: //Asteroid Gun
                                                    AsteroidGun(player);
                                                    break;
                                                case 14: //Centipede Gun
                                                    CentipedeGun(player);
                                                    break;
                                                case 15: //Magic Gun
                                                    MagicGun(player);                                    
                                                    break;
                                                case 16: // Portal Gun
                                                    PortalGun(player);
                                                    break;
                                                case 17: // Potpourri
                                                    // Weapon 17 fires every weapon whose own counter is
                                                    // ready in the same frame: the basic gun's burst of
                                                    // 3, then 2 to 10 and 12 to 15. Weapons 11 and 16
                                                    // are not in the list.
                                                    if (player.refire[1] == refireRate[1] + 1)
                                                    {
                                                        player.burst = 3;
                                                    }
                                                    if (player.refire[2] == refireRate[2] + 1)
                                                    {
                                                        Shotgun(player);
                                                    }
                                                    if (player.refire[3] == refireRate[3] + 1)
                                                    {
                                                        AssaultRifle(player);
                                                    }
                                                    if (player.refire[4] == refireRate[4] + 1)
                                                    {
                                                        Minigun(player);
                                                    }
                                                    if (player.refire[5] == refireRate[5] + 1)
                                                    {
                                                        Flamethrower(player);
                                                    }
                                                    if (player.refire[6] == refireRate[6] + 1)
                                                    {
                                                        IceThrower(player);
                                                    }
                                                    if (player.refire[7] == refireRate[7] + 1)
                                                    {
                                                        ReflectLaser(player);
                                                    }
                                                    if (player.refire[8] == refireRate[8] + 1)
                                                    {
                                                        HomingRocket(player);
                                                    }
                                                    if (player.refire[9] == refireRate[9] + 1)
                                                    {
                                                        Boomerang(player);
                                                    }
                                                    if (player.refire[10] == refireRate[10] + 1)
                                                    {
                                                        LaserShield(player);
                                                    }
                                                    if (player.refire[12] == refireRate[12] + 1)
                                                    {
                                                        StarLauncher(player);
                                                    }
                                                    if (player.refire[13] == refireRate[13] + 1)
                                                    {
                                                        AsteroidGun(player);
                                                    }
                                                    if (player.refire[14] == refireRate[14] + 1)
                                                    {
                                                        CentipedeGun(player);
                                                        // The centipede flag blocks jumping, firing and
                                                        // melee in this method, so it is cleared at once
                                                        // after the centipede weapon fires.
                                                        player.centipede = false;
                                                    }
                                                    if (player.refire[15] == refireRate[15] + 1)
                                                    {
                                                        MagicGun(player);
                                                    }
                                                    break;
                                            }
                                            // An empty weapon, other than 17, is swapped for the
                                            // basic gun with full basic ammo.
                                            if (player.ammo <= 0 && player.weaponEquip != 17)
                                            {
                                                player.weaponEquip = 1;
                                                player.ammo = Engine.maxAmmo[1];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // While the trigger is released, accuracy recovers by 2
                                        // per frame. Each frame it is recovering, a non-basic
                                        // weapon's refire counter is held at 0, so the next shot
                                        // waits the full refire time after recovery ends.
                                        if (player.accuracy > 0)
                                        {
                                            player.accuracy -= 2;
                                            if (player.weaponEquip != 1)
                                            {
                                                player.refire[player.weaponEquip] = 0;
                                            }
                                        }

                                        if (player.pickedUpWall == null)
                                        {
                                            // With hands free and no combo, the flamethrower and
                                            // ice thrower show idle particles at the muzzle.
                                            if (player.weaponEquip == 5 && player.combo == 0)
                                            {
                                                particleEmit(player.bulletStart.X, player.bulletStart.Y,
                                                    alphaGradient, flameColor2, 3, 4, 4,
                                                    -90, 15, 0.8f, 0.2f, -0.5f, true);
                                            }
                                            else if (player.weaponEquip == 6 && player.combo == 0)
                                            {
                                                particleEmit(player.bulletStart.X, player.bulletStart.Y,
                                                    sprSmokeGradient, iceColor2, 12, 15, 1, 0.25f, 0.4f, 0.5f, true);
                                            }
                                        }
                                    }

                                    //Basic gun burst
                                    if (player.weaponEquip == 1 || player.weaponEquip == 17)
                                    {
                                        // Burst shots keep firing whenever the basic counter is
                                        // ready, even after the trigger is released, until burst
                                        // runs out.
                                        if (player.refire[1] == refireRate[1] + 1 && player.burst > 0)
                                        {
                                            BasicGun(player);
                                        }
                                    }

                                    //Weapon Overheating
                                    if (player.weaponOverheating && player.weaponEquip == 1 && player.combo == 0)
                                    {
                                        // The overheat smoke shows only on the basic gun and only
                                        // when no combo is in progress.
                                        particleEmit(player.bulletStart.X, player.bulletStart.Y,
                                            sprSmokeGradient, Color.WhiteSmoke, 2, 15, random.Next(2, 3),
                                            -90, 180, 0.35f, 0.65f, -0.5f, true);
                                    }

                                    // Melee needs a fresh press, a spent limiter, no centipede and
                                    // ground contact. The limiter of 15 then counts down one per
                                    // frame, so swings are at least 15 frames apart.
                                    if (WasPressed(player.controllerIndex, Buttons.Y, Keys.D1) && player.comboLimiter <= 0 && !player.centipede && player.onGround)
                                    {
                                        player.comboLimiter = 15;
                                        // The hit origin is 64 pixels ahead of the player's centre
                                        // in the facing direction and 20 pixels up.
                                        player.meleeOrigin.X = player.Center.X + (player.rightFacing ? 64 : -64);
                                        player.meleeOrigin.Y = player.Center.Y - 20;
                                        if (player.melee == null)
                                        {
                                            // The first swing starts combo 1 with base damage. For
                                            // one character the sprite is drawn 32 pixels higher
                                            // during melee.
                                            player.combo = 1;
                                            melee m = new melee(player, damage[0]);
                                            player.melee = m;
                                            meleeList.Add(m);
                                            if (player.name == Player.character.Ram)
                                            {
                                                player.characterDrawOffset.Y = -32;
                                            }
                                            player.meleeAnim[player.combo - 1].CurrentFrame = 0;

                                            PlaySound(sndMeleeSwing, player.Center.X, 0.35f, 0 + (float)(random.NextDouble() * 0.25));
                                        }
                                        else if (player.combo > 0 && player.combo < 3)
                                        {
                                            // Later presses replace the current hit with a new
                                            // one. Its damage is damage[0] times the combo before
                                            // it rises, so with base 10 the three swings deal 10,
                                            // 10 and 20. The animation index used equals the new
                                            // combo minus 1.
                                            meleeList.Remove(player.melee);
                                            melee m = new melee(player, damage[0] * player.combo);
                                            player.melee = m;
                                            meleeList.Add(m);
                                            player.meleeAnim[player.combo].CurrentFrame = 0;
                                            player.combo++;
                                            // The third swing plays at a higher pitch than the
                                            // first two.
                                            if (player.combo == 3)
                                            {
                                                PlaySound(sndMeleeSwing, player.Center.X, 0.35f, 0.5f + (float)(random.NextDouble() * 0.25));
                                            }
                                            else
                                            {
                                                PlaySound(sndMeleeSwing, player.Center.X, 0.35f, 0 + (float)(random.NextDouble() * 0.25));
                                            }
                                        }
                                    }
                                    // The limiter counts down every frame, even without a press,
                                    // and goes below zero.
                                    player.comboLimiter--;

                                    //Refire
                                    for (int i = 0; i < 18; i++)
                                    {
                                        // Each of the 18 weapon counters rises one per frame until
                                        // it reaches refireRate + 1 and stays there, ready.
                                        if (player.refire[i] <= refireRate[i])
                                        {
                                            player.refire[i]++;
                                        }
                                    }

                                    //Pick up wall and put it in front of you
                                    if (WasPressed(player.controllerIndex, Buttons.LeftShoulder, Keys.F))
                                    {
                                        // With empty hands, the shoulder or F key first looks for
                                        // a loose wall to grab, then handles weapon pickups. While
                                        // holding a wall, it throws the wall.
                                        if (player.pickedUpWall == null)
                                        {
                                            // The grab area is a 1-pixel-wide strip just past the
                                            // facing side of the player, 32 pixels shorter than
                                            // the player, trimmed 16 at top and bottom.
                                            Rectangle interactBox = new Rectangle(player.rect.Center.X + (player.rightFacing ? player.rect.Width / 2 + 1 : -(player.rect.Width / 2 + 1)), player.rect.Top + 16, 1, player.rect.Height - 32);
                                            for (int i = 0; i < wallsOnScreen.Count; i++)
                                            {
                                                if (wallsOnScreen[i] is WallPickup)
                                                {
                                                    WallPickup wp = (WallPickup)wallsOnScreen[i];
                                                    if (wp.rect.Intersects(interactBox) && !wp.held)
                                                    {
                                                        // The first loose wall in reach is linked to the
                                                        // player both ways. Any burst in progress is
                                                        // cancelled.
                                                        wp.held = true;
                                                        wp.player = player;
                                                        player.pickedUpWall = wp;
                                                        player.burst = 0;
                                                        wp.OnGround = false;
                                                        wp.position.X = player.Center.X - wp.rect.Width / 2;
                                                        // The wall is centred over the player and placed on
                                                        // top. For one character it sits 25 pixels higher.
                                                        wp.position.Y = player.position.Y - wp.rect.Height - (player.name == Player.character.Ram ? 25 : 0);
                                                        wp.velocity = Vector2.Zero;
                                                        wp.rectUpdate();
                                                        break;
                                                    }
                                                }
                                            }
                                            // If no wall was grabbed, the same press swaps weapons
                                            // instead.
                                            if (player.pickedUpWall == null)
                                            {
                                                if (player.weaponEquip > 1)
                                                {
                                                    WeaponPickup wp = new WeaponPickup(weaponTextures[player.weaponEquip], player.rect.Center.X - player.rect.Width / 2 + 16, player.rect.Center.Y, player.weaponEquip, player.ammo);
                                                    wp.found = false;

                                                    bool secondaryGrabbed = false;
                                                    for (int i = 0; i < weaponPickupList.Count; i++)
                                                    {
                                                        if (weaponPickupList[i].rect.Intersects(player.rect))
                                                        {
                                                            weaponPickupList[i].PickedUp(player);
                                                            weaponPickupList.RemoveAt(i);
                                                            secondaryGrabbed = true;
                                                            break;
                                                        }
                                                    }

                                                    // The old weapon is added to the list only after the
                                                    // search, so the search cannot pick up the weapon
                                                    // just dropped.
                                                    weaponPickupList.Add(wp);

                                                    // If nothing was picked up, the player keeps the
                                                    // basic gun after dropping the old weapon.
                                                    if (!secondaryGrabbed)
                                                    {
                                                        player.weaponEquip = 1;
                                                        player.ammo = Engine.maxAmmo[1];
                                                    }
                                                }
                                                else
                                                {
                                                    // With the basic gun, the first overlapping pickup
                                                    // is taken and nothing is dropped.
                                                    for (int i = 0; i < weaponPickupList.Count; i++)
                                                    {
                                                        if (weaponPickupList[i].rect.Intersects(player.rect))
                                                        {
                                                            weaponPickupList[i].PickedUp(player);
                                                            weaponPickupList.RemoveAt(i);
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The throw adds 17 times the cosine of the aim angle
                                            // to x, and 15 times the sine, minus 2, to y. Aiming
                                            // at 0 degrees adds (17, -2).
                                            player.pickedUpWall.velocity.X += (float)Math.Cos(MathHelper.ToRadians(player.angle)) * 17;
                                            player.pickedUpWall.velocity.Y += (float)Math.Sin(MathHelper.ToRadians(player.angle)) * 15;
                                            player.pickedUpWall.velocity.Y -= 2;
                                            player.pickedUpWall.held = false;
                                            player.pickedUpWall = null;
                                            // After a throw, the developer weapon keys are skipped
                                            // for this player this frame.
                                            continue;
                                        }
                                    }

                                    //Dev Shortcuts
                                    if (devTools)
                                    {
                                        // Developer weapon keys: 1 to 9 and 0 give weapons 1 to
                                        // 10, and with Alt held, 1 to 7 give 11 to 17. Alt
                                        // overrides the plain choice.
                                        int weaponVal = player.weaponEquip;

                                        if (KeyboardState.IsKeyDown(Keys.D1))
                                        {
                                            weaponVal = 1;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D2))
                                        {
                                            weaponVal = 2;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D3))
                                        {
                                            weaponVal = 3;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D4))
                                        {
                                            weaponVal = 4;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D5))
                                        {
                                            weaponVal = 5;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D6))
                                        {
                                            weaponVal = 6;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D7))
                                        {
                                            weaponVal = 7;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D8))
                                        {
                                            weaponVal = 8;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D9))
                                        {
                                            weaponVal = 9;
                                        }
                                        else if (KeyboardState.IsKeyDown(Keys.D0))
                                        {
                                            weaponVal = 10;
                                        }

                                        if (KeyboardState.IsKeyDown(Keys.LeftAlt) || KeyboardState.IsKeyDown(Keys.RightAlt))
                                        {
                                            if (KeyboardState.IsKeyDown(Keys.D1))
                                            {
                                                weaponVal = 11;
                                            }
                                            else if (KeyboardState.IsKeyDown(Keys.D2))
                                            {
                                                weaponVal = 12;
                                            }
                                            else if (KeyboardState.IsKeyDown(Keys.D3))
                                            {
                                                weaponVal = 13;
                                            }
                                            else if (KeyboardState.IsKeyDown(Keys.D4))
                                            {
                                                weaponVal = 14;
                                            }
                                            else if (KeyboardState.IsKeyDown(Keys.D5))
                                            {
                                                weaponVal = 15;
                                            }
                                            else if (KeyboardState.IsKeyDown(Keys.D6))
                                            {
                                                weaponVal = 16;
                                            }
                                            else if (KeyboardState.IsKeyDown(Keys.D7))
                                            {
                                                weaponVal = 17;
                                            }
                                        }

                                        // Ammo is refilled only when the weapon actually changes,
                                        // so holding a key does not keep refilling it.
                                        if (player.weaponEquip != weaponVal)
                                        {
                                            player.weaponEquip = weaponVal;
                                            player.ammo = Engine.maxAmmo[weaponVal];
                                        }
                                    }
                                }

                                // Weapon sounds get quieter with more players: 1 player gives 1.0,
                                // 2 give 0.825, 3 give 0.65 and 4 give 0.475.
                                weaponSoundCoeff = 1.175f - players.Count * 0.175f;

                                //Enemies
                                screenRect.Inflate(1000, 1000);
                                // Walls within 1000 pixels of the screen are collected for boss
                                // and enemy movement, so enemies near the screen edge still
                                // collide with the walls around them.
                                wallsOnScreen.Clear();
                                for (int p = 0; p < wallList.Count; p++)
                                {
                                    if (wallList[p].rect.Intersects(screenRect))
                                    {
                                        wallsOnScreen.Add(wallList[p]);
                                    }
                                }
                                // The margin is now 800. Boss spawns and enemy code below read
                                // screenRect at this size.
                                screenRect.Inflate(-200, -200);

                                // Boss code runs only when the level has a boss. Sounds and
                                // effects are chosen from flags the boss sets during its own
                                // Update.
                                if (!(levelBoss is null))
                                {
                                    if (levelBoss.alive && levelBoss.active)
                                    {
                                        // On level 4 the boss is updated only after the crate drop
                                        // has finished and screen lock 5 is engaged.
                                        if (Engine.CurrentLevel != 4 || (!sho1CrateDrop && screenLocks[5].screenLocked))
                                        {
                                            levelBoss.Update(wallsOnScreen, ordnanceList, players, gameTime);
                                        }
                                        // Laser sounds repeat every other frame while firing or
                                        // charging, and the wheel and wall sounds play on one
                                        // exact timer value each.
                                        if (levelBoss is BossScorpion)
                                        {
                                            BossScorpion boss = levelBoss as BossScorpion;
                                            if (boss.firedLaser && updateTimer % 2 == 0)
                                            {
                                                PlaySound(sndLaser, boss.laserPos.X, 0.7f, 0.25f);
                                            }
                                            // The charge sound gets quieter and higher as
                                            // laserChargeScale grows. A scale of 0 gives volume
                                            // 0.7 and pitch -1.
                                            if (boss.laserChargingTimer > 0 && boss.laserChargingTimer < 72 && updateTimer % 2 == 0)
                                            {
                                                PlaySound(sndLaserCharge, boss.laserPos.X, 0.7f - boss.laserChargeScale / 6, boss.laserChargeScale * 3 / 2 - 1);
                                            }
                                            if (boss.dashChargingTimer == 150)
                                            {
                                                PlaySound(sndScorpWheel, boss.position.X + boss.wheelOrigin.X, 0.6f, -0.5f);
                                            }
                                            if (boss.recoilTimer == 30)
                                            {
                                                PlaySound(sndScorpWall, boss.position.X, 1f, -0.1f);
                                            }
                                        }
                                        else if (levelBoss is BossDirby)
                                        {
                                            // Each boss flag plays its sound for as long as it is
                                            // set. A landing also shakes the screen by 35.
                                            BossDirby boss = levelBoss as BossDirby;
                                            if (boss.firedHat)
                                            {
                                                PlaySound(sndHatThrow, boss.weakPoints[0].Center.X, 0.55f, -0.2f);
                                            }
                                            if (boss.jump)
                                            {
                                                PlaySound(sndDerbyJump, boss.weakPoints[0].Center.X, 0.9f, -0.1f);
                                            }
                                            if (boss.land)
                                            {
                                                camera.ScreenShake(35);
                                                PlaySound(sndDerbySlam, boss.weakPoints[0].Center.X, 1f, -0.1f);
                                            }
                                            if (boss.swing)
                                            {
                                                PlaySound(sndHatThrow, boss.weakPoints[0].Center.X, 0.55f, 1f);
                                                PlaySound(sndSwordSwing[1], boss.weakPoints[0].Center.X, 0.35f, 0);
                                            }
                                        }
                                        else if (levelBoss is VirusFlytrap)
                                        {
                                            VirusFlytrap boss = levelBoss as VirusFlytrap;
                                            // Every 15 frames of the boss's life it tries to add
                                            // slime. If it succeeds, the vine sound plays at the
                                            // last wall in wallList, where the new slime is read
                                            // from.
                                            if (boss.aliveTimer % 15 == 0 && boss.CreateSlime(wallList))
                                            {
                                                PlaySound(sndVines[random.Next(sndVines.Length)], wallList[wallList.Count-1].rect.Center.X, 0.4f, (float)-0.5 + (float)(random.NextDouble() * 0.2f));
                                            }
                                            if (boss.firedSpit)
                                            {
                                                PlaySound(sndSpit, boss.weakPoints[0].Center.X, 0.9f, 0.25f);
                                            }
                                        }
                                        else if (levelBoss is BossRType)
                                        {
                                            // Cannon, mortar and laser sounds come from boss
                                            // flags. The laser charge sound plays only between
                                            // timer 120 and 180 in the Main AI state, every other
                                            // frame.
                                            BossRType boss = levelBoss as BossRType;
                                            if (boss.firedSideCannon)
                                            {
                                                PlaySound(sndBasicGun, boss.position.X + boss.sideCannonOffset.X, 0.5f, -0.5f);
                                            }
                                            if (boss.firedMortar)
                                            {
                                                PlaySound(sndShotgun, boss.position.X + boss.topCannonOffset.X, 0.5f, -0.8f);
                                            }
                                            if (boss.firedLaser && updateTimer % 2 == 0)
                                            {
                                                PlaySound(sndLaser, boss.position.X + boss.eyeOffset.X, 0.7f, 0.25f);
                                            }
                                            if (boss.timer > 120 && boss.timer < 180 && boss.AIstate == BossRType.AI.Main && updateTimer % 2 == 0)
                                            {
                                                PlaySound(sndLaserCharge, boss.position.X + boss.eyeOffset.X, 0.7f - boss.laserChargeScale / 6, boss.laserChargeScale * 3 / 2 - 1);
                                            }
                                            // On level 6, every 180 frames of the boss's life a
                                            // VirusA worth 0 points with range 2000 appears. With
                                            // the 800 margin in place, it spawns from 50 to 1349
                                            // pixels right of the visible left edge and 50 above
                                            // the visible top.
                                            if (Engine.CurrentLevel == 6 && boss.aliveTimer % 180 == 0)
                                            {
                                                VirusA a = new VirusA(LoadTexture("animVirusA"), (float)screenRect.X + 850 + (float)random.Next(1300), (float)screenRect.Y + 750);
                                                a.points = 0;
                                                a.range = 2000;
                                                enemyList.Add(a);
                                            }
                                        }
                                        else if (levelBoss is BossGear)
                                        {
                                            // The boss receives the live enemy list every frame.
                                            BossGear boss = levelBoss as BossGear;
                                            boss.enemyList = enemyList;
                                            if (updateTimer % 15 == 0)
                                            {
                                                PlaySound(sndGearMove, boss.position.X, 0.55f, -0.275f - boss.gearRotRate / 0.175f);
                                            }
                                            if (boss.spawnWep)
                                            {
                                                // When the boss asks for a weapon, one is drawn from
                                                // a weighted list of 24 entries: 4 each of weapons 2
                                                // and 3, 3 each of 4, 5, 12 and 15, and 2 each of 7
                                                // and 13. The pickup appears at the boss with full
                                                // ammo.
                                                List<int> wepID = new List<int>();
                                                for (int i = 0; i < 4; i++)
                                                {
                                                    wepID.Add(2);
                                                }
                                                for (int i = 0; i < 4; i++)
                                                {
                                                    wepID.Add(3);
                                                }
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    wepID.Add(4);
                                                }
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    wepID.Add(5);
                                                }
                                                for (int i = 0; i < 2; i++)
                                                {
                                                    wepID.Add(7);
                                                }
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    wepID.Add(12);
                                                }
                                                for (int i = 0; i < 2; i++)
                                                {
                                                    wepID.Add(13);
                                                }
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    wepID.Add(15);
                                                }
                                                int wepIndex = wepID[random.Next(wepID.Count)];
                                                weaponPickupList.Add(new WeaponPickup(weaponTextures[wepIndex], (int)boss.position.X - 16, (int)boss.position.Y, wepIndex, Engine.maxAmmo[wepIndex]));
                                            }
                                        }
                                        else if (levelBoss is BossAirship)
                                        {
                                            // The airship also receives the live enemy list.
                                            BossAirship boss = levelBoss as BossAirship;
                                            boss.enemyList = enemyList;
                                            if (boss.firedCannon)
                                            {
                                                Vector2 cannonMuzzlePos = new Vector2();
                                                // cannonsFired - 1 indexes the cannon that has just
                                                // fired. Its muzzle is 50.7 pixels along that
                                                // cannon's angle from its mount point.
                                                cannonMuzzlePos.X = boss.position.X + boss.cannonPos[boss.cannonsFired - 1].X + (float)Math.Cos(MathHelper.ToRadians(boss.cannonAngle[boss.cannonsFired - 1])) * 50.7f;
                                                cannonMuzzlePos.Y = boss.position.Y + boss.cannonPos[boss.cannonsFired - 1].Y + (float)Math.Sin(MathHelper.ToRadians(boss.cannonAngle[boss.cannonsFired - 1])) * 50.7f;
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    particleEmit(cannonMuzzlePos.X,
                                                        cannonMuzzlePos.Y,
                                                        sprSmokeGradient, Color.DarkGray, 2, random.Next(16, 26), random.Next(7, 12),
                                                        boss.cannonAngle[boss.cannonsFired - 1], 90, 0.35f, 0.85f, 0f, true);
                                                }
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    particleEmit(cannonMuzzlePos.X,
                                                        cannonMuzzlePos.Y,
                                                        sprSmokeGradient, flameColor2, 2, random.Next(6, 8), random.Next(15, 22),
                                                        boss.cannonAngle[boss.cannonsFired - 1], 90, 1f, 0.85f, 0f, true);
                                                }
                                                PlaySound(sndRocket, cannonMuzzlePos.X, 0.9f, (float)random.NextDouble() / 20 - 0.4f);
                                            }
                                            if (boss.firedBomb)
                                            {
                                                PlaySound(sndBombFall, boss.position.X, 0.15f, -0.3f);
                                            }
                                        }
                                        else if (levelBoss is BossRedneckDragon)
                                        {
                                            // Spit and flap sounds come from boss flags. The
                                            // shotgun blast is drawn from a fixed point 145 left
                                            // and 128 above the boss's position.
                                            BossRedneckDragon boss = levelBoss as BossRedneckDragon;
                                            if (boss.spit)
                                            {
                                                PlaySound(sndDragonSpit, boss.position.X-100, 0.9f, -0.25f);
                                            }
                                            if (boss.flap)
                                            {
                                                PlaySound(sndDragonFlap, boss.weakPoints[0].Center.X, 0.9f, -0.5f);
                                            }
                                            if (boss.shotgunFired)
                                            {
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    particleEmit(boss.position.X - 145,
                                                        boss.position.Y - 128,
                                                        sprSmokeGradient, Color.DarkGray, 2, random.Next(12, 20), random.Next(7, 25),
                                                        180, 110, 0.35f, 0.85f, 0f, true);
                                                }
                                                for (int i = 0; i < 10; i++)
                                                {
                                                    particleEmit(boss.position.X - 145,
                                                        boss.position.Y - 128,
                                                        sprSmokeGradient, flameColor2, 2, random.Next(6, 12), random.Next(15, 25),
                                                        180, 110, 0.8f, 0.85f, 0f, true);
                                                }
                                                PlaySound(sndShotgun, boss.position.X - 145, 0.325f, (float)random.NextDouble() / 20 - 0.4f);
                                            }
                                        }
                                        else if (levelBoss is BossFinal)
                                        {
                                            // The final boss also receives the live enemy list.
                                            BossFinal boss = levelBoss as BossFinal;
                                            boss.enemyList = enemyList;
                                            if (boss.AI == BossFinal.AIState.Laser && boss.shotsLeft > 0)
                                            {
                                                // While its laser is firing, lightning particles
                                                // fall inside the laser rectangle: 1 per frame for
                                                // the small laser and 2 for the large. The large
                                                // laser's area is widened by 64 pixels above and
                                                // below.
                                                for (int i = 0; i < (boss.smallLaser ? 1 : 2); i++)
                                                {
                                                    particleEmit(boss.laserRect.X + random.Next(boss.laserRect.Width + 64),
                                                        boss.laserRect.Y - (boss.smallLaser ? 16 : 64) + random.Next(boss.laserRect.Height + (boss.smallLaser ? 32 : 128)),
                                                        sprLightning[random.Next(sprLightning.Length)], Color.Chartreuse, 0, 5, 0, 1f, 1f, 0f, 0f, true);
                                                }
                                            }
                                            // Only one of the rocket, laser and claw sounds plays
                                            // per frame, in that order of priority.
                                            if (boss.rocketLaunch)
                                            {
                                                PlaySound(sndRocket, boss.weakPoints[0].Center.X - 5, 0.8f, 0);
                                            }
                                            else if (boss.laserFired)
                                            {
                                                PlaySound(sndLaser, boss.laserRect.Right, boss.smallLaser ? 0.6f : 0.8f, boss.smallLaser ? -0.25f : -0.75f);
                                                PlaySound(sndLaserHit, boss.laserRect.Right, boss.smallLaser ? 0.075f : 0.15f, boss.smallLaser ? -0.25f : -0.5f);
                                            }
                                            else if (!boss.enemyLaunched && boss.clawSwipe)
                                            {
                                                PlaySound(sndSpit, boss.laserRect.Right, 0.65f, 0.5f);
                                            }
                                            if (boss.AI == BossFinal.AIState.Laser && boss.shotsLeft == 0
                                                && boss.laserChargeScale > 0 && updateTimer % 2 == 0)
                                            {
                                                // The charge sound plays between shots, every other
                                                // frame. Its pitch rises from -1 as laserChargeScale
                                                // grows, twice as fast for the small laser.
                                                PlaySound(sndLaserCharge, boss.laserRect.Right, 0.7f - boss.laserChargeScale / (boss.smallLaser ? 12 : 24), -1 + boss.laserChargeScale * 2 / (boss.smallLaser ? 3 : 6));
                                            }
                                        }
                                    }
                                    // A dead boss stays active while deathTimer counts down. Each
                                    // frame the health bar fades, the screen shakes and
                                    // boss-specific effects run.
                                    if (!levelBoss.alive && levelBoss.active && levelBoss.deathTimer > 0)
                                    {
                                        levelBoss.hit = false;
                                        levelBoss.healthBar.fadingOut = true;
                                        levelBoss.healthBar.Update();
                                        levelBoss.deathTimer--;
                                        if (levelBoss is VirusFlytrap)
                                        {
                                            if (levelBoss.deathTimer == 0)
                                            {
                                                // When this boss's death timer runs out, three
                                                // characters are placed at fixed level positions and
                                                // added to NPCs in order. Later code reaches them as
                                                // NPCs[0], NPCs[1] and NPCs[2].
                                                AnimatedSprite luis = new AnimatedSprite(sprLuis);
                                                luis.Position = new Vector2(20736, 2240);
                                                luis.OriginOffset = new Vector2(64, 192);
                                                luis.Animations.Add("stand", new FrameAnimation(1, 128, 192, 0, 0));
                                                luis.Animations["stand"].playAnimation = false;
                                                luis.Animations.Add("walk", new FrameAnimation(8, 128, 192, 0, 192));
                                                luis.Animations["walk"].FramesPerSecond = 8f;
                                                luis.currentAnimation = "walk";
                                                luis.Scale = 0.75f;

                                                NPCs.Add(luis);

                                                AnimatedSprite peldenor = new AnimatedSprite(sprMaurice);
                                                peldenor.Position = new Vector2(22784, 2368);
                                                peldenor.Animations.Add("anim", new FrameAnimation(7, 258, 243, 0, 0));
                                                peldenor.OriginOffset = new Vector2(peldenor.texture.Width / 2, peldenor.texture.Height);
                                                peldenor.animating = false;
                                                peldenor.Animations["anim"].CurrentFrame = 7;
                                                peldenor.Animations["anim"].FramesPerSecond = 11f;
                                                peldenor.Animations["anim"].playForward = false;
                                                peldenor.currentAnimation = "anim";
                                                peldenor.IsAnimating = false;

                                                NPCs.Add(peldenor);

                                                AnimatedSprite jasmine = new AnimatedSprite(sprPrincess);
                                                jasmine.Position = new Vector2(22560, 1792);
                                                jasmine.Animations.Add("anim", new FrameAnimation(1, jasmine.texture.Width, jasmine.texture.Height, 0, 0));
                                                jasmine.OriginOffset = new Vector2(jasmine.texture.Width / 2, jasmine.texture.Height);
                                                jasmine.animating = false;
                                                jasmine.currentAnimation = "anim";
                                                jasmine.IsAnimating = false;
                                                jasmine.Scale = 1.25f;
                                                // This starting velocity is what the third NPC
                                                // follows in the arc code near the end of the frame.
                                                jasmine.Velocity = new Vector2(-11f, -15f);

                                                NPCs.Add(jasmine);
                                            }
                                        }
                                        else if (levelBoss is BossGear)
                                        {
                                            // In the last 180 frames of the death timer, every 10
                                            // frames the first satellite still alive explodes and
                                            // is marked dead.
                                            if (levelBoss.deathTimer <= 180 && levelBoss.deathTimer % 10 == 0)
                                            {
                                                BossGear boss = (BossGear) levelBoss;
                                                for (int i = 0; i < boss.satellites.Length; i++)
                                                {
                                                    if (boss.satellites[i].alive)
                                                    {
                                                        for (int j = 0; j < 25; j++)
                                                        {
                                                            particleEmit(boss.satellites[i].position.X, boss.satellites[i].position.Y,
                                                                sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3),
                                                                0.15f, 0.9f, 0f, true);
                                                            particleEmit(boss.satellites[i].position.X, boss.satellites[i].position.Y,
                                                                sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3),
                                                                0.25f, 0.8f, 0f, true);
                                                            particleEmit(boss.satellites[i].position.X, boss.satellites[i].position.Y
                                                                , sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2),
                                                                0.15f, 2f, 0f, true);
                                                        }
                                                        boss.satellites[i].alive = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else if (levelBoss is BossRedneckDragon)
                                        {
                                            BossRedneckDragon boss = levelBoss as BossRedneckDragon;
                                            // The death-explosion centre is lifted to 148 above
                                            // the boss's position every frame of its death.
                                            boss.deathOrigin.Y = -148;
                                        }
                                        else if (levelBoss is BossFinal)
                                        {
                                            BossFinal boss = levelBoss as BossFinal;
                                            // The final boss's death dialog is updated every frame
                                            // of its death.
                                            if (boss.deathDialog != null)
                                            {
                                                boss.deathDialog.Update(players);
                                            }
                                            // The final boss flashes the screen and booms at 210,
                                            // 150 and 90, with a larger flash at 0.
                                            if (boss.deathTimer == 210 || boss.deathTimer == 150 || boss.deathTimer == 90)
                                            {
                                                particleEmit(screenRect.Center.X, screenRect.Center.Y,
                                                    alphaGradient, Color.White, 0, 30, 0, 0f, 360, 0.5f, 65);
                                                PlaySound(sndBossBoom, screenRect.Center.X, 0.75f, 0f);
                                            }
                                            else if (boss.deathTimer == 0)
                                            {
                                                particleEmit(screenRect.Center.X, screenRect.Center.Y,
                                                    alphaGradient, Color.White, 0, 120, 0, 0f, 360, 0.5f, 100);
                                                PlaySound(sndBossBoom, screenRect.Center.X, 1f, 0.15f);
                                            }
                                        }
                                        // Every 5 frames an explosion goes off at a random angle
                                        // and at a random distance up to deathExplosionDist from
                                        // the boss's death origin.
                                        if (levelBoss.deathTimer % 5 == 0)
                                        {
                                            Vector2 deathExplodePos = PolarToRect(random.Next(360), (float)(random.NextDouble() * levelBoss.deathExplosionDist)) + levelBoss.deathOrigin + levelBoss.position;
                                            for (int j = 0; j < 25; j++)
                                            {
                                                particleEmit(deathExplodePos.X, deathExplodePos.Y,
                                                    sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3),
                                                    0.15f, 0.9f, 0f, true);
                                                particleEmit(deathExplodePos.X, deathExplodePos.Y,
                                                    sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3),
                                                    0.25f, 0.8f, 0f, true);
                                                particleEmit(deathExplodePos.X, deathExplodePos.Y
                                                    , sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2),
                                                    0.15f, 2f, 0f, true);
                                            }
                                            particleEmit(deathExplodePos.X, deathExplodePos.Y
                                                , sprSmokeGradient, Color.Orange, 0, 20, 0, 0.5f, 6f, 0f, true);
                                            PlaySound(sndBombExplode, deathExplodePos.X, 0.5f, -0.05f);
                                        }
                                        // On the last frame, levels 4 and 12 reveal a hidden NPC.
                                        // Smoke, 15 fireworks and a flash follow.
                                        if (levelBoss.deathTimer == 0)
                                        {
                                            if (Engine.CurrentLevel == 4)
                                            {
                                                NPCs[0].visible = true;
                                            }
                                            else if (Engine.CurrentLevel == 12)
                                            {
                                                NPCs[2].visible = true;
                                            }

                                            for (int i = 0; i < 20; i++)
                                            {
                                                particleEmit(levelBoss.deathOrigin.X + levelBoss.position.X, levelBoss.deathOrigin.Y + levelBoss.position.Y, sprSmokeGradient, Color.White, 96, 36 + random.Next(36), 4 + random.Next(3), 0.15f, 3.6f, 0f, true);
                                                particleEmit(levelBoss.deathOrigin.X + levelBoss.position.X, levelBoss.deathOrigin.Y + levelBoss.position.Y, sprSmokeGradient, Color.Gray, 96, 36 + random.Next(36), 4 + random.Next(3), 0.25f, 3.2f, 0f, true);
                                                particleEmit(levelBoss.deathOrigin.X + levelBoss.position.X, levelBoss.deathOrigin.Y + levelBoss.position.Y, sprSmokeGradient, Color.Orange, 192, 48 + random.Next(48), 2 + random.Next(2), 0.15f, 6f, 0f, true);
                                            }
                                            for (int i = 0; i < 15; i++)
                                            {
                                                // Fireworks launch between -135 and -45 degrees,
                                                // which points upward since screen y grows downward,
                                                // at speeds of 15 to 24.
                                                Fireworks ff = new Fireworks(levelBoss.deathOrigin.X + levelBoss.position.X, levelBoss.deathOrigin.Y + levelBoss.position.Y, PolarToRect(random.Next(-135, -45), random.Next(15, 25)), 100);
                                                fireworkList.Add(ff);
                                            }
                                            particleEmit((float)screenRect.Center.X, (float)screenRect.Center.Y, sprSmokeGradient, Color.Orange, 0, 30, 0, 0.5f, 12, 0f, true);
                                            particleEmit(screenRect.Center.X, screenRect.Center.Y,
                                                    alphaGradient, Color.White, 0, 30, 0, 0f, 360, 0.5f, 50);
                                            camera.ScreenShake(30);
                                            // Clearing active ends this branch, so the death
                                            // sequence does not repeat.
                                            levelBoss.active = false;
                                            if (levelBoss.deathDialog != null)
                                            {
                                                levelBoss.deathDialog.Update(players);
                                            }
                                            PlaySound(sndBossBoom, levelBoss.position.X + levelBoss.deathOrigin.X, 0.75f, 0f);
                                        }
                                        // The screen shakes by 15 on every frame of the death
                                        // sequence.
                                        camera.ScreenShake(15);
                                    }
                                    else if (!levelBoss.alive && !levelBoss.active && Engine.CurrentLevel == 4)
                                    {
                                        // After the boss on level 4 is gone, every player is
                                        // pulled 2 pixels per frame toward a point 96 pixels above
                                        // NPCs[0]'s centre.
                                        for (int i = 0; i < players.Count; i++)
                                        {
                                            double angle = Math.Atan2((NPCs[0].Center.Y - 96) - players[i].rect.Center.Y, NPCs[0].Center.X - players[i].rect.Center.X);
                                            players[i].velocity.X += (float)Math.Cos(angle) * 2;
                                            players[i].velocity.Y += (float)Math.Sin(angle) * 2;
                                        }
                                    }
                                }

                                // Only the enemies collected near the screen are updated. They
                                // collide with the wider wall set built with the 800-pixel margin.
                                for (int i = 0; i < EnemiesOnScreen.Count; i++)
                                {
                                    EnemiesOnScreen[i].Update(wallsOnScreen, ordnanceList, EnemiesOnScreen, players, gameTime);
                                    for (int ii = 0; ii < 4; ii++)
                                    {
                                        if (EnemiesOnScreen[i].rect.Intersects(HUDRects[ii]))
                                        {
                                            playerCollideHUD[ii] = true;
                                        }
                                    }
                                    // Virus enemies shed number particles every other frame,
                                    // spread over half their width plus height.
                                    if (updateTimer % 2 == 0 && EnemiesOnScreen[i].material == Enemy.mat.virus)
                                    {
                                        if (!EnemiesOnScreen[i].superEnemy)
                                        {
                                            particleEmit(EnemiesOnScreen[i].rect.Center.X, EnemiesOnScreen[i].rect.Center.Y, Engine.sprParticleNumbers[random.Next(2)], Color.Chartreuse, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 2, random.Next(15, 30), 1, 0, 360, 0.5f, 1f, 0f, false, 0f, true);
                                        }
                                        else
                                        {
                                            particleEmit(EnemiesOnScreen[i].rect.Center.X, EnemiesOnScreen[i].rect.Center.Y, Engine.sprParticleNumbers[random.Next(2)], superVirusColor, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 2, random.Next(15, 30), 1, 0, 360, 0.5f, 1f, 0f, false, 0f, true);
                                        }
                                    }
                                    // An enemy's fired flag picks a firing sound and, for some
                                    // types, muzzle smoke.
                                    if (EnemiesOnScreen[i].fired)
                                    {
                                        if (EnemiesOnScreen[i] is VirusE1)
                                        {
                                            PlaySound(sndLaserBullet, EnemiesOnScreen[i].rect.Center.X, 0.5f, 0);
                                        }
                                        if (EnemiesOnScreen[i] is VirusE2)
                                        {
                                            PlaySound(sndSwordSwing[random.Next(sndSwordSwing.Length)], EnemiesOnScreen[i].rect.Center.X, 0.8f, -0.4f);
                                        }
                                        else if (EnemiesOnScreen[i] is VirusF)
                                        {
                                            PlaySound(sndFlamethrower[random.Next(2)], EnemiesOnScreen[i].Center.X, 0.3f, (float)random.NextDouble() / 2);
                                        }
                                        else if (EnemiesOnScreen[i] is VirusWasp)
                                        {
                                            PlaySound(sndFlamethrower[random.Next(2)], EnemiesOnScreen[i].Center.X, 0.3f, (float)random.NextDouble() / 2);
                                        }
                                        else if (EnemiesOnScreen[i] is VirusStrider)
                                        {
                                            PlaySound(sndLaserBullet, EnemiesOnScreen[i].rect.Center.X, 0.55f, 0);
                                        }
                                        else if (EnemiesOnScreen[i] is VirusTank)
                                        {
                                            PlaySound(sndVirusTankBullet, EnemiesOnScreen[i].rect.Center.X, 0.55f, 0.1f);
                                        }
                                        else if (EnemiesOnScreen[i] is Penguin)
                                        {
                                            // The penguin's muzzle smoke comes from its bullet
                                            // start offset, aimed along pointAngle within a
                                            // 45-degree spread.
                                            Penguin p = (Penguin)EnemiesOnScreen[i];
                                            PlaySound(sndShotgun, p.rect.Center.X, 0.25f, 0.5f);
                                            for (int j = 0; j < 10; j++)
                                            {
                                                particleEmit(p.Center.X + p.bulletStartOffset.X, p.Center.Y + p.bulletStartOffset.Y, sprSmokeGradient, Color.WhiteSmoke, 0, 8, random.Next(7, 25), p.pointAngle, 45, 0.15f, 0.85f, 0f, true);
                                            }
                                        }
                                        else if (EnemiesOnScreen[i] is Banana)
                                        {
                                            PlaySound(sndAssaultRifle, EnemiesOnScreen[i].rect.Center.X, 0.25f, -0.25f);
                                            for (int j = 0; j < 2; j++)
                                            {
                                                particleEmit(EnemiesOnScreen[i].Center.X + (EnemiesOnScreen[i].rightFacing ? 38 : -38), EnemiesOnScreen[i].Center.Y, sprSmokeGradient, Color.WhiteSmoke, 0, 6, random.Next(5, 17), (EnemiesOnScreen[i].rightFacing ? 0 : -180), 25, 0.75f, 0.45f, 0f, true);
                                            }
                                        }
                                        else if (EnemiesOnScreen[i] is Pelican)
                                        {
                                            PlaySound(sndBombFall, EnemiesOnScreen[i].rect.Center.X, 0.15f, 0);
                                        }
                                        else if (EnemiesOnScreen[i] is SunFlower)
                                        {
                                            PlaySound(sndSunflowerBite, EnemiesOnScreen[i].rect.Center.X, 0.9f, 0);
                                        }
                                        else if (EnemiesOnScreen[i] is Shark)
                                        {
                                            PlaySound(sndScorpWall, EnemiesOnScreen[i].rect.Center.X, 0.8f, 0.5f);
                                        }
                                        else if (EnemiesOnScreen[i] is Thwomp)
                                        {
                                            camera.ScreenShake(20);
                                            PlaySound(sndDerbySlam, EnemiesOnScreen[i].rect.Center.X, 0.8f, -0.2f);
                                        }
                                        else if (EnemiesOnScreen[i] is P38Lightning)
                                        {
                                            PlaySound(sndAssaultRifle, EnemiesOnScreen[i].rect.Center.X, 0.2f, -0.25f);
                                        }
                                        else if (EnemiesOnScreen[i] is P47Thunderbird)
                                        {
                                            PlaySound(sndBasicGun, EnemiesOnScreen[i].rect.Center.X, 0.25f, -0.25f);
                                        }
                                        else if (EnemiesOnScreen[i] is B29Bomber)
                                        {
                                            PlaySound(sndBombFall, EnemiesOnScreen[i].rect.Center.X, 0.15f, -0.2f);
                                        }
                                        else if (EnemiesOnScreen[i] is Infantry)
                                        {
                                            PlaySound(sndBasicGun, EnemiesOnScreen[i].rect.Center.X, 0.25f, -0.4f);
                                            for (int j = 0; j < 2; j++)
                                            {
                                                particleEmit(EnemiesOnScreen[i].Center.X + (EnemiesOnScreen[i].rightFacing ? 82 : -82), EnemiesOnScreen[i].Center.Y - 28, sprSmokeGradient, Color.WhiteSmoke, 0, 8, random.Next(5, 17), (EnemiesOnScreen[i].rightFacing ? 0 : -180), 25, 0.45f, 0.65f, 0f, true);
                                            }
                                        }
                                        else if (EnemiesOnScreen[i] is Tank)
                                        {
                                            PlaySound(sndShotgun, EnemiesOnScreen[i].rect.Center.X, 0.65f, -0.9f);
                                            for (int j = 0; j < 10; j++)
                                            {
                                                // The tank's muzzle is 266 pixels ahead of its
                                                // centre and 48 up. Ten rings of three particles
                                                // spread from 0 to 90 degrees around the barrel
                                                // direction.
                                                particleEmit(EnemiesOnScreen[i].Center.X + (EnemiesOnScreen[i].rightFacing ? 266 : -266), EnemiesOnScreen[i].Center.Y - 48, sprSmokeGradient, Color.White, 4, 6 + random.Next(6), 14 + random.Next(5), (EnemiesOnScreen[i].rightFacing ? 0 : 180), j * 10, 0.15f, 0.7f, 0f, true);
                                                particleEmit(EnemiesOnScreen[i].Center.X + (EnemiesOnScreen[i].rightFacing ? 266 : -266), EnemiesOnScreen[i].Center.Y - 48, sprSmokeGradient, Color.Gray, 4, 6 + random.Next(12), 14 + random.Next(5), (EnemiesOnScreen[i].rightFacing ? 0 : 180), j * 10, 0.25f, 0.5f, 0f, true);
                                                particleEmit(EnemiesOnScreen[i].Center.X + (EnemiesOnScreen[i].rightFacing ? 266 : -266), EnemiesOnScreen[i].Center.Y - 48, sprSmokeGradient, Color.Orange, 6, 8 + random.Next(10), 11 + random.Next(4), (EnemiesOnScreen[i].rightFacing ? 0 : 180), j * 10, 0.15f, 1f, 0f, true);
                                            }
                                            particleEmit(EnemiesOnScreen[i].Center.X + (EnemiesOnScreen[i].rightFacing ? 266 : -266), EnemiesOnScreen[i].Center.Y - 48, sprSmokeGradient, Color.Orange, 0, 20, 0, 0.5f, 3, 0f, true);
                                        }
                                        else if (EnemiesOnScreen[i] is Turret)
                                        {
                                            PlaySound(sndBasicGun, EnemiesOnScreen[i].rect.Center.X, 0.25f, -0.25f);
                                        }
                                        else if (EnemiesOnScreen[i] is Goblin)
                                        {
                                            PlaySound(sndGoblinBite, EnemiesOnScreen[i].rect.Center.X, 0.5f, -0.25f);
                                        }
                                        else if (EnemiesOnScreen[i] is Knight)
                                        {
                                            PlaySound(sndSwordSwing[random.Next(sndSwordSwing.Length)], EnemiesOnScreen[i].rect.Center.X, 0.7f, (float)-random.NextDouble() / 5 - 0.15f);
                                        }
                                        else if (EnemiesOnScreen[i] is Orc)
                                        {
                                            PlaySound(sndSwordSwing[random.Next(sndSwordSwing.Length)], EnemiesOnScreen[i].rect.Center.X, 0.7f, (float)-random.NextDouble() / 5 - 0.4f);
                                        }
                                        else if (EnemiesOnScreen[i] is Elf)
                                        {
                                            PlaySound(sndSwordSwing[1], EnemiesOnScreen[i].rect.Center.X, 0.7f, (float)-random.NextDouble() / 5);
                                        }
                                        else if (EnemiesOnScreen[i] is VirusFlying)
                                        {
                                            PlaySound(sndLaserBullet, EnemiesOnScreen[i].rect.Center.X, 0.5f, 0);
                                        }
                                        else if (EnemiesOnScreen[i] is RTypeLight)
                                        {
                                            PlaySound(sndLaserBullet, EnemiesOnScreen[i].rect.Center.X, 0.5f, 0);
                                        }
                                        else if (EnemiesOnScreen[i] is RTypeMed)
                                        {
                                            PlaySound(sndLaserBullet, EnemiesOnScreen[i].rect.Center.X, 0.5f, 0);
                                        }
                                        else if (EnemiesOnScreen[i] is RTypeHeavy)
                                        {
                                            PlaySound(sndLaserBullet, EnemiesOnScreen[i].rect.Center.X, 0.5f, 0);
                                        }
                                    }
                                    // Per-type effects that do not depend on firing.
                                    if (EnemiesOnScreen[i] is VirusA)
                                    {
                                        if (!EnemiesOnScreen[i].alive)
                                        {
                                            // A dead VirusA explodes, with guts, a boom scaled by
                                            // weaponSoundCoeff and a screen shake of 7.
                                            GutSpew(EnemiesOnScreen[i], 10);
                                            PlaySound(sndRocketExplode, EnemiesOnScreen[i].rect.Center.X, 0.6f * weaponSoundCoeff, 0);
                                            camera.ScreenShake(7);
                                            for (int j = 0; j < 15; j++)
                                            {
                                                particleEmit(EnemiesOnScreen[i].rect.Center.X, EnemiesOnScreen[i].rect.Center.Y,
                                                    sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3),
                                                    0.15f, 0.9f, 0f, true);
                                                particleEmit(EnemiesOnScreen[i].rect.Center.X, EnemiesOnScreen[i].rect.Center.Y,
                                                    sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3),
                                                    0.25f, 0.8f, 0f, true);
                                                particleEmit(EnemiesOnScreen[i].rect.Center.X, EnemiesOnScreen[i].rect.Center.Y,
                                                    sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2),
                                                    0.15f, 2f, 0f, true);
                                            }
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is VirusWasp)
                                    {
                                        // The buzz plays once every 12 frames per wasp. Using the
                                        // list index modulo 5 as the phase spreads wasps over five
                                        // different frames. For example, index 7 buzzes when
                                        // updateTimer modulo 12 is 2.
                                        if (updateTimer % 12 == i % 5)
                                        {
                                            PlaySound(sndWasp, EnemiesOnScreen[i].rect.Center.X, 0.45f, -0.1f + (float)random.NextDouble() / 4);
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is VirusTank)
                                    {
                                        VirusTank tank = (VirusTank)EnemiesOnScreen[i];
                                        if (tank.velocity.X != 0 && updateTimer % 2 == 0)
                                        {
                                            PlaySound(sndVirusTankRoll, tank.rect.Center.X, 0.2f, 0);
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is Lemming && !(levelBoss is null) && levelBoss.alive && levelBoss.active)
                                    {
                                        // A lemming that touches a weak point damages the boss,
                                        // credited to the lemming's player, and dies. One that
                                        // touches only a hit box dies with no damage.
                                        Lemming l = (Lemming)EnemiesOnScreen[i];
                                        for (int j = 0; j < levelBoss.weakPoints.Length; j++)
                                        {
                                            if (l.rect.Intersects(levelBoss.weakPoints[j]))
                                            {
                                                levelBoss.Damage(l.damage, l.player);
                                                l.alive = false;
                                                break;
                                            }
                                        }
                                        if (l.alive)
                                        {
                                            for (int j = 0; j < levelBoss.hitBoxes.Length; j++)
                                            {
                                                if (l.rect.Intersects(levelBoss.hitBoxes[j]))
                                                {
                                                    l.alive = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is P38Lightning)
                                    {
                                        // Aircraft engines use the same staggering on a 40-frame
                                        // cycle.
                                        if (updateTimer % 40 == i % 5)
                                        {
                                            PlaySound(sndAircraftEngine[random.Next(2)], EnemiesOnScreen[i].rect.Center.X, 0.25f, -0.1f + (float)random.NextDouble() / 4);
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is P47Thunderbird)
                                    {
                                        if (updateTimer % 40 == i % 5)
                                        {
                                            PlaySound(sndAircraftEngine[random.Next(2)], EnemiesOnScreen[i].rect.Center.X, 0.25f, 0f + (float)random.NextDouble() / 4);
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is Zero)
                                    {
                                        if (updateTimer % 40 == i % 5)
                                        {
                                            PlaySound(sndAircraftEngine[random.Next(2)], EnemiesOnScreen[i].rect.Center.X, 0.25f, (float)random.NextDouble() / 2);
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is B29Bomber)
                                    {
                                        if (updateTimer % 40 == i % 5)
                                        {
                                            PlaySound(sndAircraftEngine[random.Next(2)], EnemiesOnScreen[i].rect.Center.X, 0.3f, 0f - (float)random.NextDouble() / 4);
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is Tank)
                                    {
                                        Tank tank = (Tank)EnemiesOnScreen[i];
                                        if (tank.gunFired)
                                        {
                                            PlaySound(sndAssaultRifle, tank.rect.Center.X, 0.4f, -0.1f);
                                        }
                                        if (tank.velocity.X != 0 && updateTimer % 2 == 0)
                                        {
                                            PlaySound(sndTankRoll, tank.rect.Center.X, 0.3f, 0);
                                        }
                                    }
                                    else if (EnemiesOnScreen[i] is Goblin)
                                    {
                                        Goblin goblin = (Goblin)EnemiesOnScreen[i];
                                        // A jumping goblin plays its sound at most once every 30
                                        // frames of its own cooldown.
                                        if (goblin.jumped && goblin.soundCooldown <= 0)
                                        {
                                            PlaySound(sndGoblinJump, goblin.rect.Center.X, 0.6f, 0);
                                            goblin.soundCooldown = 30;
                                        }
                                    }
                                }
                                // The margin is now 200. In campaign the wall set is rebuilt at
                                // this size for the ordnance, melee and wall passes below.
                                screenRect.Inflate(-600, -600);
                                if (!Engine.PvP)
                                {
                                    wallsOnScreen.Clear();
                                    for (int i = 0; i < wallList.Count; i++)
                                    {
                                        if (wallList[i].rect.Intersects(screenRect))
                                        {
                                            wallsOnScreen.Add(wallList[i]);
                                        }
                                    }
                                }

                                // The rectangle returns to the visible area and then grows by 128
                                // for weapon pickups.
                                screenRect.Inflate(-200, -200);
                                screenRect.Inflate(128, 128);
                                for (int i = 0; i < weaponPickupList.Count; i++)
                                {
                                    // Only pickups within 128 pixels of the screen are updated. A
                                    // pickup touching any wall except a SecretAreaObject stops and
                                    // rests with its centre 15 pixels above that wall's top.
                                    if (weaponPickupList[i].rect.Intersects(screenRect))
                                    {
                                        weaponPickupList[i].Update();
                                        for (int j = 0; j < wallsOnScreen.Count; j++)
                                        {
                                            if (weaponPickupList[i].rect.Intersects(wallsOnScreen[j].rect) && wallsOnScreen[j].GetType() != typeof(SecretAreaObject))
                                            {
                                                weaponPickupList[i].center.Y = wallsOnScreen[j].position.Y - 15;
                                                weaponPickupList[i].velocity = Vector2.Zero;
                                                weaponPickupList[i].onGround = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Back to the visible area. The ordnance updates below receive
                                // this rectangle.
                                screenRect.Inflate(-128, -128);

                                //Visual for Life in Boss HP
                                if (!(levelBoss is null) && levelBoss.alive && levelBoss.active && Engine.healthParticles > 0)
                                {
                                    // The loop runs once for every started 10 health particles. A
                                    // value of 25 gives three passes, and 10 gives one.
                                    for (float i = 0; i < Engine.healthParticles / 10f; i++)
                                    {
                                        // The x position is whichever is further right: the end of
                                        // the health bar plus a random amount, or the bar's start.
                                        // The y position is 175 to 179 HUD pixels below the top of
                                        // the screen. Screen offsets are divided by zoom to turn
                                        // them into world units.
                                        particleEmit(Math.Max(screenRect.Left + (int)((90 + levelBoss.healthBar.healthRect.Width + random.Next(Engine.healthParticles))/camera.zoomScale), screenRect.Left + (76 + levelBoss.healthBar.healthRect.X)), (int)(screenRect.Top + ((175 + random.Next(5))/camera.zoomScale)),
                                            Engine.sprParticleNumbers[random.Next(2)], levelBoss.healthBar.healthColor, 0, random.Next(40, 50), 0, 90, 0, 2, 0.7f/camera.zoomScale, (float)(0.15f + random.NextDouble() * 0.4f)/camera.zoomScale, false, 0f, true, true);
                                    }
                                }

                                for (int i = 0; i < spawnPoints.Count; i++)
                                {
                                    // When a spawn point reports a spawn, the flag is cleared here
                                    // and a burst is shown if it is visible.
                                    spawnPoints[i].Update(players, enemyList, gameTime);
                                    if (spawnPoints[i].spawned)
                                    {
                                        spawnPoints[i].spawned = false;
                                        if (spawnPoints[i].visible)
                                        {
                                            for (int j = 0; j < 30; j++)
                                            {
                                                particleEmit(spawnPoints[i].position.X + 32, spawnPoints[i].position.Y + 48, Engine.sprParticleNumbers[random.Next(2)], Color.Chartreuse, 72, random.Next(20, 50), random.Next(1, 4), 0f, 360, 1.25f, 1, 0f, false, 0f, true);
                                            }
                                        }
                                    }
                                    // The opening sound plays once per spawn point, guarded by
                                    // soundPlayed.
                                    if (spawnPoints[i].Activated && !spawnPoints[i].soundPlayed)
                                    {
                                        spawnPoints[i].soundPlayed = true;
                                        PlaySound(sndSpawnOpen, spawnPoints[i].position.X, 1f, 0);
                                    }
                                }
                                for (int i = 0; i < weaponSpawnPoints.Count; i++)
                                {
                                    // Each weapon spawn point updates with the pickup and wall
                                    // lists.
                                    weaponSpawnPoints[i].Update(weaponPickupList, wallList);
                                    // An empty point, with no live weapon and no live health item,
                                    // shows maroon particles and skips the rest of its loop pass.
                                    if (weaponSpawnPoints[i].weapon is null || !weaponSpawnPoints[i].weapon.alive)
                                    {
                                        if (weaponSpawnPoints[i].health is null || !weaponSpawnPoints[i].health.alive)
                                        {
                                            for (int j = 0; j < 6; j++)
                                            {
                                                particleEmit(weaponSpawnPoints[i].position.X, weaponSpawnPoints[i].position.Y + 12, alphaGradient, Color.Maroon, 12, random.Next(10, 12), 6, -90, 160, 0.25f, 0.5f, 0, true, 0f);
                                            }
                                            continue;
                                        }
                                    }
                                    
                                    if (weaponSpawnPoints[i].weapon != null && weaponSpawnPoints[i].weapon.alive)
                                    {
                                        // A live weapon is held 64 pixels above the point and bobs
                                        // with weaponBobVel.
                                        weaponSpawnPoints[i].weapon.rect.Y = (int)weaponSpawnPoints[i].position.Y - 64;
                                        weaponSpawnPoints[i].weapon.velocity.Y = weaponSpawnPoints[i].weaponBobVel - 0.5f;
                                    }
                                    for (int j = 0; j < 6; j++)
                                    {
                                        particleEmit(weaponSpawnPoints[i].position.X, weaponSpawnPoints[i].position.Y + 12, alphaGradient, Color.Green, 12, random.Next(10, 12), 6, -90, 160, 0.25f, 0.5f, 0, true, 0f);
                                    }
                                }
                                // The exit is created once per level. If the boss has a death
                                // dialog, it waits for that scene to finish. If not, it is added
                                // the first frame this runs, whether or not the boss is alive.
                                if (!(levelBoss is null) && !exitCreated)
                                {
                                    if (levelBoss.deathDialog != null)
                                    {
                                        if (levelBoss.deathDialog.sceneFinished)
                                        {
                                            // Levels 4 and 12 get an exit with no sign texture.
                                            // Level 12's exit is 64 pixels larger on every side.
                                            ExitLevel exit = new ExitLevel(Engine.CurrentLevel == 4 || Engine.CurrentLevel == 12 ? null : sprExitSign, levelExitPos);
                                            if (Engine.CurrentLevel == 12)
                                            {
                                                exit.rect.Inflate(64, 64);
                                            }
                                            wallList.Add(exit);
                                            exitCreated = true;
                                        }
                                    }
                                    else
                                    {
                                        ExitLevel exit = new ExitLevel(Engine.CurrentLevel == 4 || Engine.CurrentLevel == 12 ? null : sprExitSign, levelExitPos);
                                        if (Engine.CurrentLevel == 12)
                                        {
                                            exit.rect.Inflate(64, 64);
                                        }
                                        wallList.Add(exit);
                                        exitCreated = true;
                                    }
                                }
                                for (int i = 0; i < meleeList.Count; i++)
                                {
                                    // Melee hits update against players, on-screen enemies and the
                                    // boss.
                                    meleeList[i].Update(players, EnemiesOnScreen, levelBoss);
                                    for (int j = 0; j < wallsOnScreen.Count; j++)
                                    {
                                        // A breakable wall takes damage from a swing only once,
                                        // tracked in wallsHit. Frozen walls also spray ice.
                                        if (wallsOnScreen[j].breakable && !meleeList[i].wallsHit.Contains(wallsOnScreen[j]) && meleeList[i].rect.Intersects(wallsOnScreen[j].rect))
                                        {
                                            wallsOnScreen[j].Damage(meleeList[i].damage);
                                            meleeList[i].wallsHit.Add(wallsOnScreen[j]);
                                            if (wallsOnScreen[j].frozen)
                                            {
                                                GutSpewIce(wallsOnScreen[j]);
                                            }
                                        }
                                    }
                                    // The first frame a swing connects, the hit sound plays and
                                    // the rest of its pass is skipped. The spark spray starts on
                                    // the next frame.
                                    if (meleeList[i].enemiesHit.Count > 0 || meleeList[i].playersHit.Count > 0)
                                    {
                                        if (!meleeList[i].hit)
                                        {
                                            meleeList[i].hit = true;
                                            PlaySound(sndMeleeHit, meleeList[i].rect.Center.X, 0.5f, 0);
                                            continue;
                                        }
                                    }
                                    // The spray happens once per swing, and only while at least 20
                                    // frames of its life remain.
                                    if (meleeList[i].hit && !meleeList[i].partSpray && meleeList[i].lifeLeft >= 20)
                                    {
                                        meleeList[i].partSpray = true;
                                        for (int j = 0; j < 20; j++)
                                        {
                                            particleEmit(meleeList[i].player.meleeOrigin.X, meleeList[i].player.meleeOrigin.Y, sprSmokeGradient, Color.White, 24, random.Next(12, 24), random.Next(3, 5), 0.15f, 0.45f, 0f, true);
                                            particleEmit(meleeList[i].player.meleeOrigin.X, meleeList[i].player.meleeOrigin.Y, sprSmokeGradient, Color.Gray, 24, random.Next(12, 24), random.Next(3, 5), 0.25f, 0.4f, 0f, true);
                                            particleEmit(meleeList[i].player.meleeOrigin.X, meleeList[i].player.meleeOrigin.Y, sprSmokeGradient, Color.Orange, 48, random.Next(18, 32), random.Next(2, 3), 0.15f, 1f, 0f, true);
                                        }
                                    }
                                }
                                // The list may grow during this loop, since split bullets are
                                // appended, and the new items are reached later in the same pass.
                                for (int i = 0; i < ordnanceList.Count; i++)
                                {
                                    if (ordnanceList[i] is bullet)
                                    {
                                        bullet b = (bullet)ordnanceList[i];
                                        b.Update(screenRect);
                                        OrdnanceCollisions(b);
                                        // A bullet whose timer reaches 0 bursts into 16 enemy
                                        // bullets and dies.
                                        if (b.timer == 0)
                                        {
                                            float offset = (float)(random.NextDouble() * 22.5f);
                                            for (int j = 0; j < 16; j++)
                                            {
                                                // The sixteen shots are 22.5 degrees apart, turned
                                                // by a random offset. An offset of 10 gives 10, 32.5
                                                // and so on up to 347.5, a full circle.
                                                bullet b2 = new bullet(b.sprite, b.center.X, b.center.Y, j * 22.5f + offset, 24, 2, 8, 0, 8);
                                                b2.origin = Ordnance.Origin.enemy;
                                                ordnanceList.Add(b2);
                                            }
                                            b.alive = false;
                                            // The timer is set to int.MinValue so it cannot equal
                                            // 0 again, and explodeImpact is cleared.
                                            b.timer = int.MinValue;
                                            b.explodeImpact = false;
                                            PlaySound(sndRocketExplode, b.rectArray[0].Center.X, 0.45f, 0);
                                        }
                                        // Flaming bullets leave five fire particles spaced evenly
                                        // from half a step behind the centre to half a step ahead
                                        // of it.
                                        if (b.flaming)
                                        {
                                            for (int j = 0; j < 5; j++)
                                            {
                                                particleEmit(b.center.X - b.velocity.X / 2 + b.velocity.X / 4 * j,
                                                    b.center.Y - b.velocity.Y / 2 + b.velocity.Y / 4 * j,
                                                    alphaGradient, flameColor1, 5, 6, random.Next(4), 0.5f, 0.5f, -0.5f, true);
                                            }
                                        }
                                    }
                                    else if (ordnanceList[i] is Flame)
                                    {
                                        // Non-dragon flames show fire or ice. Dragon flames show
                                        // either an explosion or a spray of dark drops.
                                        Flame f = (Flame)ordnanceList[i];
                                        f.Update(screenRect);
                                        OrdnanceCollisions(f);
                                        if (!f.dragonFlame)
                                        {
                                            if (f.flame)
                                            {
                                                if (f.origin == Ordnance.Origin.player)
                                                {
                                                    particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor1, 2, 13, 4, 0.65f, 0.8f, -0.9f, true);
                                                    particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 10, 4, 0.5f, 0.85f, -0.9f, true);
                                                    // Two particle values scale with range. A range of
                                                    // 10 gives 0.44 and 1.5, so a longer reach makes the
                                                    // first larger and the second smaller.
                                                    particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor3, 2, 10, 4, 0.04f * (f.range * 0.9f + 2), 4.0f / (f.range / 6.0f + 1), -0.9f, true);
                                                    particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 10, 4, 0.175f, 4f, -0.9f, true);
                                                }
                                                else
                                                {
                                                    particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor1, 2, 13, 4, 0.7f, 0.8f, -0.9f, true);
                                                    particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 10, 4, 0.5f, 0.85f, -0.9f, true);
                                                    particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor3, 2, 10, 4, 0.04f * (f.range * 0.9f + 2), 4.0f / (f.range / 6.0f + 1), -0.9f, true);
                                                    particleEmit(f.center.X, f.center.Y, sprSmokeGradient, Color.Chartreuse, 2, 10, 4, 0.065f, 4f, -0.9f, true);
                                                }
                                            }
                                            else
                                            {
                                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, iceColor1, 12, 5, 6,
                                                    MathHelper.ToDegrees(f.rotation) + 180, 90, 0.8f, 0.8f, -0.75f, true);
                                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, iceColor2, 12, 5, 10,
                                                    MathHelper.ToDegrees(f.rotation) + 180, 90, 0.8f, 0.6f, -0.5f, true);
                                                particleEmit(f.center.X, f.center.Y, sprSmokeGradient, Color.White, 5, 5, 8,
                                                    MathHelper.ToDegrees(f.rotation) + 180, 90, 0.5f, 0.55f, -0.5f, true);
                                            }
                                        }
                                        else if (f.dragonExplode)
                                        {
                                            // The dark drops are colored between black and a dark
                                            // brown at a random mix.
                                            particleEmit(f.center.X, f.center.Y, plainCircle, Color.Lerp(Color.Black, new Color(42, 24, 3), (float)random.NextDouble()), 2, 2, 5, MathHelper.ToDegrees(f.rotation), 30, 2f, 0.75f, 0.35f, false, (float)(random.NextDouble() * 0.30000001192092896));
                                            particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor1, 2, 13, 4, 0.65f, 0.8f, -0.9f, true);
                                            particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 10, 4, 0.5f, 0.85f, -0.9f, true);
                                            particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor3, 2, 10, 4, 0.04f * (f.range * 0.9f + 2), 4.0f / (f.range / 6.0f + 1), -0.9f, true);
                                            particleEmit(f.center.X, f.center.Y, sprSmokeGradient, flameColor2, 2, 10, 4, 0.175f, 4f, -0.9f, true);
                                        }
                                        else
                                        {
                                            particleEmit(f.center.X, f.center.Y, plainCircle, Color.Lerp(Color.Black, new Color(42, 24, 3), (float)random.NextDouble()), 16, 24, (int)Math.Abs(Math.Atan2(f.velocity.Y, f.velocity.X) * 3), MathHelper.ToDegrees(f.rotation), 30, 2f, (float)(random.NextDouble() * 0.30000001192092896 + 0.20000000298023224), 0.2f, false, (float)(random.NextDouble() * 0.30000001192092896));
                                        }
                                    }
                                    else if (ordnanceList[i] is Laser)
                                    {
                                        // Lasers are only tested for collisions here. They are not
                                        // moved.
                                        Laser l = (Laser)ordnanceList[i];
                                        
                                        OrdnanceCollisions(l);
                                    }
                                    else if (ordnanceList[i] is rocket)
                                    {
                                        rocket r = (rocket)ordnanceList[i];
                                        r.Update(screenRect);
                                        OrdnanceCollisions(r);
                                        // A player rocket with no target locks onto the nearest
                                        // on-screen enemy, skipping lemmings, thwomps and
                                        // formations. If none qualifies, it stays without a
                                        // target.
                                        if (r.target is null && r.origin == Ordnance.Origin.player)
                                        {
                                            Enemy closestEnemy = null;
                                            float closestDistance = 999999; //Large value that exceeds any distance in the level hopefully
                                            for (int j = 0; j < EnemiesOnScreen.Count; j++)
                                            {
                                                if (Vector2.Distance(r.center, EnemiesOnScreen[j].Center) < closestDistance
                                                    && !(EnemiesOnScreen[j] is Lemming) && !(EnemiesOnScreen[j] is Thwomp) && !(EnemiesOnScreen[j] is RTypeFormation))
                                                {
                                                    closestEnemy = EnemiesOnScreen[j];
                                                    closestDistance = Vector2.Distance(r.center, EnemiesOnScreen[j].Center);
                                                }
                                            }
                                            if (closestEnemy != null)
                                            {
                                                r.target = closestEnemy;
                                            }
                                        }
                                        // Smoke is laid at three quarters, half and a quarter of
                                        // one step behind the smoke point, and at the point
                                        // itself.
                                        for (int j = 1; j < 5; j++)
                                        {
                                            particleEmit(r.smokePos.X - r.velocity.X + r.velocity.X / 4 * j, r.smokePos.Y - r.velocity.Y + r.velocity.Y / 4 * j, sprSmokeGradient, Color.Gray, 5, random.Next(5, 13), 4, r.rotation + 180, 90, 0.3f, 0.75f, 0f, true);
                                            particleEmit(r.smokePos.X - r.velocity.X + r.velocity.X / 4 * j, r.smokePos.Y - r.velocity.Y + r.velocity.Y / 4 * j, sprSmokeGradient, flameColor2, 5, random.Next(3, 6), 4, r.rotation + 180, 90, 0.3f, 0.6f, 0f, true);
                                        }
                                    }
                                    else if (ordnanceList[i] is MagicBullet)
                                    {
                                        MagicBullet m = (MagicBullet)ordnanceList[i];
                                        m.Update(screenRect);
                                        OrdnanceCollisions(m);
                                    }
                                    else if (ordnanceList[i] is boomerang)
                                    {
                                        boomerang boom = (boomerang)ordnanceList[i];
                                        boom.Update(screenRect);
                                        OrdnanceCollisions(boom);
                                        // The whoosh plays when the rotation is a multiple of 5.
                                        if (boom.rotation % 5 == 0)
                                        {
                                            PlaySound(sndBoomerang, boom.center.X, 0.75f, 0.05f - (float)(random.NextDouble() * 0.1f));
                                        }
                                    }
                                    else if (ordnanceList[i] is asteriodShot)
                                    {
                                        asteriodShot a = (asteriodShot)ordnanceList[i];
                                        a.Update(screenRect);
                                        OrdnanceCollisions(a);
                                    }
                                    else if (ordnanceList[i] is star)
                                    {
                                        star s = (star)ordnanceList[i];
                                        s.Update(screenRect);
                                        OrdnanceCollisions(s);
                                        // Flying stars leave a trail. Stuck stars that explode
                                        // give a burst.
                                        if (!s.stuck)
                                        {
                                            for (int j = 0; j < 2; j++)
                                            {
                                                particleEmit(s.center.X, s.center.Y, sprStar, Color.White, 32, 15, 3, 1f, 0.25f, 0.5f, 0.3f - random.Next(2) * 0.6f, true);
                                            }
                                            particleEmit(s.center.X, s.center.Y, sprStar, Color.White, 32, 15, 3, 1f, 0.375f, 0.5f, 0.3f - random.Next(2) * 0.6f, true);
                                        }
                                        else if (s.explode)
                                        {
                                            for (int j = 0; j < 5; j++)
                                            {
                                                particleEmit(s.center.X, s.center.Y, sprStar, Color.White, 32, 30 + random.Next(10), 3 + random.Next(9), 1f, 0.25f, 0.3f, 0.3f - random.Next(2) * 0.6f, true);
                                                particleEmit(s.center.X, s.center.Y, sprStar, Color.White, 32, 30 + random.Next(10), 3 + random.Next(9), 1f, 0.25f, 0.3f, 0.3f - random.Next(2) * 0.6f, true);
                                                particleEmit(s.center.X, s.center.Y, sprStar, Color.White, 32, 25 + random.Next(10), 3 + random.Next(7), 1f, 0.375f, 0.3f, 0.3f - random.Next(2) * 0.6f, true);
                                            }
                                        }
                                    }
                                    else if (ordnanceList[i] is BlackHole)
                                    {
                                        // A black hole shakes the screen every frame and adds
                                        // reverse particles that fall inward.
                                        BlackHole b = (BlackHole)ordnanceList[i];
                                        OrdnanceCollisions(b);
                                        b.Update(ordnanceList, gameTime);
                                        camera.ScreenShake(7);
                                        for (int j = 0; j < 2; j++)
                                        {
                                            RevParticles.Add(new ReverseParticle(alphaGradient, b, 10));
                                            particleEmit((float)b.rectArray[0].Center.X, (float)b.rectArray[0].Center.Y,
                                                alphaGradient, new Color(128, 128, 200, 255), 64, 20, 3, 0.2f, 0.5f, 0f, false);
                                        }
                                        // For every enemy it has swallowed, guts spray at
                                        // enemyAngle plus angleDiff. The three lists run in
                                        // parallel, one entry per enemy.
                                        for (int j = 0; j < b.enemyMat.Count; j++)
                                        {
                                            switch (b.enemyMat[j])
                                            {
                                                case Enemy.mat.organic:
                                                    for (int k = 0; k < 2; k++)
                                                    {
                                                        particleEmit((float)b.rectArray[0].Center.X, (float)b.rectArray[0].Center.Y
                                                            , sprGutsOrganic[random.Next(sprGutsOrganic.Length)], Color.White, 4, random.Next(20, 35), random.Next(8, 14),
                                                            b.enemyAngle[j] + b.angleDiff[j], 5, 3f, 1f, 0.15f, false, 0.15f);
                                                    }
                                                    break;
                                                case Enemy.mat.mechanical:
                                                    for (int k = 0; k < 2; k++)
                                                    {
                                                        particleEmit((float)b.rectArray[0].Center.X, (float)b.rectArray[0].Center.Y
                                                            , sprGutsMetallic[random.Next(sprGutsMetallic.Length)], Color.White, 4, random.Next(20, 35), random.Next(8, 14),
                                                            b.enemyAngle[j] + b.angleDiff[j], 5, 3f, 1f, 0.15f, false, 0.15f);
                                                    }
                                                    break;
                                                case Enemy.mat.virus:
                                                    for (int k = 0; k < 2; k++)
                                                    {
                                                        particleEmit((float)b.rectArray[0].Center.X, (float)b.rectArray[0].Center.Y
                                                        , sprGutsVirus[random.Next(sprGutsVirus.Length)], Color.White, 4, random.Next(20, 35), random.Next(8, 14),
                                                        b.enemyAngle[j] + b.angleDiff[j], 5, 3f, 1f, 0.15f, false, 0.15f);
                                                    }
                                                    break;
                                            }
                                            // angleDiff moves 10 toward zero each frame, sweeping
                                            // the spray around.
                                            if (b.angleDiff[j] > 0)
                                            {
                                                b.angleDiff[j] -= 10;
                                            }
                                            else if (b.angleDiff[j] < 0)
                                            {
                                                b.angleDiff[j] += 10;
                                            }
                                            else
                                            {
                                                // An entry that has reached zero is removed from all
                                                // three lists together. j is stepped back so the
                                                // next entry is not skipped.
                                                b.angleDiff.RemoveAt(j);
                                                b.enemyAngle.RemoveAt(j);
                                                b.enemyMat.RemoveAt(j);
                                                j--;
                                            }
                                        }
                                    }
                                    else if (ordnanceList[i] is shield)
                                    {
                                        // A shield destroys enemy or neutral ordnance touching its
                                        // rotated rectangle, and any ordnance at all in versus.
                                        // Shields, lasers and black holes are left alone.
                                        shield s = (shield)ordnanceList[i];
                                        // Destroys Enemy Ordnance
                                        for (int j = 0; j < ordnanceList.Count; j++)
                                        {
                                            if (!(ordnanceList[j] is shield) && !(ordnanceList[j] is Laser) && !(ordnanceList[j] is BlackHole))
                                            {
                                                if (ordnanceList[j].origin == Ordnance.Origin.enemy || ordnanceList[j].origin == Ordnance.Origin.neutral || Engine.PvP)
                                                {
                                                    for (int k = 0; k < ordnanceList[j].rectArray.Length; k++)
                                                    {
                                                        if (s.rRect.Intersects(ordnanceList[j].rectArray[k]))
                                                        {
                                                            ordnanceList[j].alive = false;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        OrdnanceCollisions(s);
                                        for (int j = 0; j < 1; j++)
                                        {
                                            // Particles sit at five points along the shield edge
                                            // from UR to LR: 1/5, 1/3, 1/2, 2/3 and 4/5 of the
                                            // way. Each loop here runs once.
                                            particleEmit((s.rRect.LR + s.rRect.UR * 2).X / 3, (s.rRect.LR + s.rRect.UR * 2).Y / 3, sprSmokeGradient, Color.Red, 22, 8, 6, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                            particleEmit((s.rRect.LR * 2 + s.rRect.UR).X / 3, (s.rRect.LR * 2 + s.rRect.UR).Y / 3, sprSmokeGradient, Color.Red, 22, 8, 6, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                            particleEmit((s.rRect.LR + s.rRect.UR * 4).X / 5, (s.rRect.LR + s.rRect.UR * 4).Y / 5, sprSmokeGradient, Color.Red, 22, 8, 6, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                            particleEmit((s.rRect.LR * 4 + s.rRect.UR).X / 5, (s.rRect.LR * 4 + s.rRect.UR).Y / 5, sprSmokeGradient, Color.Red, 22, 8, 6, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                            particleEmit((s.rRect.LR + s.rRect.UR).X / 2, (s.rRect.LR + s.rRect.UR).Y / 2, sprSmokeGradient, Color.Red, 22, 8, 6, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                        }
                                        for (int j = 0; j < 1; j++)
                                        {
                                            particleEmit((s.rRect.LR + s.rRect.UR * 2).X / 3, (s.rRect.LR + s.rRect.UR * 2).Y / 3, sprSmokeGradient, new Color(255, 63, 63), 22, 15, 4, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                            particleEmit((s.rRect.LR * 2 + s.rRect.UR).X / 3, (s.rRect.LR * 2 + s.rRect.UR).Y / 3, sprSmokeGradient, new Color(255, 63, 63), 22, 15, 4, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                            particleEmit((s.rRect.LR + s.rRect.UR * 4).X / 5, (s.rRect.LR + s.rRect.UR * 4).Y / 5, sprSmokeGradient, new Color(255, 63, 63), 22, 15, 4, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                            particleEmit((s.rRect.LR * 4 + s.rRect.UR).X / 5, (s.rRect.LR * 4 + s.rRect.UR).Y / 5, sprSmokeGradient, new Color(255, 63, 63), 22, 15, 4, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                            particleEmit((s.rRect.LR + s.rRect.UR).X / 2, (s.rRect.LR + s.rRect.UR).Y / 2, sprSmokeGradient, new Color(255, 63, 63), 22, 15, 4, s.player.angle + 180, 45, 0.4f, 0.5f, 0f, true, 0f);
                                        }
                                    }
                                }
                                // Reverse sort, to make centipedes work
                                centipede[] centipedesReversed = ordnanceList.OfType<centipede>().Reverse().ToArray();
                                // ToArray copies the list, so centipede pieces added during these
                                // updates wait until the next frame. At most one sound plays per
                                // frame, and only when updateTimer is a multiple of 5.
                                bool cSoundPlayed = false;
                                for (int i = 0; i < centipedesReversed.Length; i++)
                                {
                                    centipedesReversed[i].Update(ordnanceList, screenRect);
                                    OrdnanceCollisions(centipedesReversed[i]);
                                    if (!cSoundPlayed)
                                    {
                                        if (updateTimer % 5 == 0)
                                        {
                                            PlaySound(sndCentipedeBullet, centipedesReversed[i].center.X, 0.6f * weaponSoundCoeff, 0f);
                                        }
                                        cSoundPlayed = true;
                                    }
                                }

                                // Dead on-screen enemies get effects based on material. Removal
                                // happens in the sweep at the end of the frame.
                                for (int i = 0; i < EnemiesOnScreen.Count; i++)
                                {
                                    if (!EnemiesOnScreen[i].alive)
                                    {
                                        switch (EnemiesOnScreen[i].material)
                                        {
                                            case Enemy.mat.mechanical:
                                                // Mechanical deaths get louder with maxHP, adding 1
                                                // to the 0.9 base for every 150 HP.
                                                PlaySound(sndRocket, EnemiesOnScreen[i].rect.Center.X, 0.9f + EnemiesOnScreen[i].maxHP / 150f, EnemiesOnScreen[i].maxHP / -200 - 0.1f + (float)(random.NextDouble() * 0.4f));
                                                // Effect size follows the enemy's size. A 64 by 64
                                                // enemy gives 21 passes of three particles each, 63
                                                // in all.
                                                for (int j = 0; j < (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 6; j++)
                                                {
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y,
                                                        sprSmokeGradient, Color.White, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 5, 15 + random.Next(12), 2 + random.Next(5),
                                                        0.15f, 0.9f, 0f, true);
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y,
                                                        sprSmokeGradient, Color.Gray, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 5, 15 + random.Next(12), 2 + random.Next(5),
                                                        0.25f, 0.8f, 0f, true);
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y
                                                        , sprSmokeGradient, Color.Orange, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 3, 21 + random.Next(18), 1 + random.Next(3),
                                                        0.15f, 2f, 0f, true);
                                                }
                                                break;
                                            case Enemy.mat.organic:
                                                PlaySound(sndSplat[random.Next(sndSplat.Length)], EnemiesOnScreen[i].rect.Center.X, 0.4f, -0.3f + (float)(random.NextDouble() * 0.25));
                                                for (int j = 0; j < (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 6; j++)
                                                {
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y,
                                                        sprSmokeGradient, Color.White, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 5, 18 + random.Next(12), 2 + random.Next(2),
                                                        0.15f, 0.9f, 0f, true);
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y,
                                                        sprSmokeGradient, Color.Tomato, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 5, 21 + random.Next(12), 2 + random.Next(2),
                                                        0.25f, 0.9f, 0f, false);
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y
                                                        , sprSmokeGradient, Color.Red, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 3, 24 + random.Next(18), 1 + random.Next(2),
                                                        0.15f, 2f, 0f, false);
                                                }
                                                break;
                                            case Enemy.mat.virus:
                                                PlaySound(sndVirusDeath[random.Next(sndVirusDeath.Length)], EnemiesOnScreen[i].rect.Center.X, 0.3f + EnemiesOnScreen[i].maxHP / 150f, EnemiesOnScreen[i].maxHP / -200 - 0.1f + (float)(random.NextDouble() * 0.25));
                                                for (int j = 0; j < (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 6; j++)
                                                {
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y,
                                                        sprSmokeGradient, Color.White, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 5, 15 + random.Next(12), 2 + random.Next(5),
                                                        0.15f, 0.9f, 0f, true);
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y,
                                                        sprSmokeGradient, Color.Gray, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 5, 15 + random.Next(12), 2 + random.Next(5),
                                                        0.25f, 0.8f, 0f, true);
                                                    particleEmit((float)EnemiesOnScreen[i].rect.Center.X, (float)EnemiesOnScreen[i].rect.Center.Y
                                                        , sprSmokeGradient, Color.Chartreuse, (EnemiesOnScreen[i].rect.Width + EnemiesOnScreen[i].rect.Height) / 3, 21 + random.Next(18), 1 + random.Next(3),
                                                        0.15f, 2f, 0f, true);
                                                }
                                                break;
                                        }
                                        // A dead lemming also explodes into ordnance.
                                        if (EnemiesOnScreen[i] is Lemming)
                                        {
                                            Lemming l = (Lemming)EnemiesOnScreen[i];
                                            l.Explode(ordnanceList);
                                            PlaySound(sndRocketExplode, l.rect.Center.X, 0.6f, 0f);
                                        }
                                    }
                                }
                                //Walls
                                for (int i = 0; i < wallsOnScreen.Count; i++)
                                {
                                    // Broken walls that are not frozen leave debris and a break
                                    // sound.
                                    if (!wallsOnScreen[i].alive && !wallsOnScreen[i].frozen)
                                    {
                                        if (wallsOnScreen[i].material == Wall.mat.dirt)
                                        {
                                            // Dirt gives 2 particles for every 9 pixels of width,
                                            // so a 64-pixel block makes 7 pairs.
                                            for (int j = 0; j < wallsOnScreen[i].rect.Width / 9; j++)
                                            {
                                                particleEmit(wallsOnScreen[i].rect.Left + random.Next(wallsOnScreen[i].rect.Width), wallsOnScreen[i].rect.Top + random.Next(wallsOnScreen[i].rect.Height), sprSmokeGradient, Color.BurlyWood, 0, random.Next(20, 25), 2 + random.Next(2), 0.4f, 0.9f, 0, true);
                                                particleEmit(wallsOnScreen[i].rect.Center.X, wallsOnScreen[i].rect.Center.Y, sprSmokeGradient, Color.Chocolate, wallsOnScreen[i].rect.Width / 2, random.Next(20, 25), 2 + random.Next(2), 0.5f, 0.65f, 0, true);
                                            }
                                        }
                                        else
                                        {
                                            // Other materials give one spark for every 16 pixels
                                            // of width plus one white flash.
                                            for (int j = 0; j < wallsOnScreen[i].rect.Width / 16; j++)
                                            {
                                                particleEmitSpark(wallsOnScreen[i].rect.Left + random.Next(wallsOnScreen[i].rect.Width), wallsOnScreen[i].rect.Top + random.Next(wallsOnScreen[i].rect.Height), 48 + random.Next(48));
                                            }
                                            particleEmit(wallsOnScreen[i].rect.Center.X, wallsOnScreen[i].rect.Center.Y,
                                                alphaGradient, Color.White, 0, 12, 0, 0.35f, 4f, 0f, true);
                                        }
                                            PlaySound(sndBlockBreak, wallsOnScreen[i].rect.Center.X, 0.8f, -(float)random.NextDouble() / 10 - 0.1f);
                                    }
                                    // Each kind of wall on screen gets its own update.
                                    if (wallsOnScreen[i] is WallPickup)
                                    {
                                        WallPickup wp = (WallPickup)wallsOnScreen[i];
                                        wp.Update(wallList, players, enemyList);
                                    }
                                    else if (wallsOnScreen[i] is HealthPickup)
                                    {
                                        HealthPickup hp = (HealthPickup)wallsOnScreen[i];
                                        hp.Update(wallList);
                                        for (int j = 0; j < players.Count; j++)
                                        {
                                            // A health pickup heals a player below full HP. An
                                            // extra-life pickup also works on a player at full HP
                                            // who has fewer than 4 lives, adding one. Either way
                                            // the pickup is used up.
                                            if (players[j].HP < 100 || (hp.extraLife && playerLives[players[j].controllerIndex] < 4))
                                            {
                                                if (players[j].rect.Intersects(hp.rect))
                                                {
                                                    players[j].HP = 100;
                                                    if (hp.extraLife && playerLives[players[j].controllerIndex] < 4)
                                                    {
                                                        playerLives[players[j].controllerIndex]++;
                                                    }
                                                    hp.alive = false;
                                                }
                                            }
                                        }
                                        if (!hp.alive)
                                        {
                                            // A used pickup leaves wallList at once. It is still
                                            // in wallsOnScreen until the next rebuild.
                                            wallList.Remove(hp);
                                        }
                                    }
                                    else if (wallsOnScreen[i] is SecretAreaObject)
                                    {
                                        SecretAreaObject sao = (SecretAreaObject)wallsOnScreen[i];
                                        sao.CheckIfPlayerBehind(players);
                                    }
                                    else if (wallsOnScreen[i] is WallStandard)
                                    {
                                        WallStandard w = (WallStandard)wallsOnScreen[i];
                                        // Elevators move players, walls and enemies. They run
                                        // differently while the camera is locked to a screen.
                                        if (w.elevator)
                                        {
                                            w.Update(players, wallList, enemyList, camera.screenLock != null);
                                            if (w.moving && updateTimer % 7 == 0)
                                            {
                                                PlaySound(sndElevator, w.rect.Center.X, 1f, 0f);
                                            }
                                            // On level 11, weapon spawn points 0 and 1 ride 32
                                            // pixels above the elevator.
                                            if (Engine.CurrentLevel == 11)
                                            {
                                                weaponSpawnPoints[0].position.Y = w.position.Y - 32;
                                                weaponSpawnPoints[1].position.Y = w.position.Y - 32;
                                            }
                                        }
                                        else if (w.finBossPlat)
                                        {
                                            // The final boss platforms carry players and play the
                                            // same elevator sound while moving.
                                            w.FinBossUpdate(players);
                                            if (w.moving && updateTimer % 7 == 0)
                                            {
                                                PlaySound(sndElevator, w.rect.Center.X, 1f, 0f);
                                            }
                                        }
                                    }
                                    else if (wallsOnScreen[i] is TeleportTile)
                                    {
                                        TeleportTile t = (TeleportTile)wallsOnScreen[i];
                                        t.Update(gameTime, players, ordnanceList);
                                    }
                                    else if (wallsOnScreen[i] is TimedTrap)
                                    {
                                        TimedTrap tt = (TimedTrap)wallsOnScreen[i];
                                        tt.Update(ordnanceList);
                                    }
                                    else if (wallsOnScreen[i] is LemmingSpawn)
                                    {
                                        LemmingSpawn ls = (LemmingSpawn)wallsOnScreen[i];
                                        ls.Update(enemyList);
                                        for (int j = 0; j < 1; j++)
                                        {
                                            particleEmit(ls.rect.X + (ls.rightFacing ? 64 : 0), ls.rect.Y + 8 + random.Next(20), alphaGradient, ls.timer > 45 ? Color.Red : Color.Chartreuse, 4, 12, 1 + random.Next(4), ls.rightFacing ? 0 : 180, 20, 0.5f, 0.3f, 0.5f, true);
                                        }
                                    }
                                    else if (wallsOnScreen[i] is ExitLevel)
                                    {
                                        // Any player touching the exit starts the stat screen.
                                        // Scores are finalized with each player's remaining lives,
                                        // and the timer is set to 30 so it counts to the
                                        // stat-screen hold at 15.
                                        for (int j = 0; j < players.Count; j++)
                                        {
                                            if (wallsOnScreen[i].rect.Intersects(players[j].rect))
                                            {
                                                statScreen = true;
                                                transitionTimer = 30;
                                                for (int k = 0; k < players.Count; k++)
                                                {
                                                    players[k].statTracker.CalculatePoints(playerLives[players[k].controllerIndex]);
                                                }
                                                PlaySound(sndLevelFolder, wallsOnScreen[i].rect.Center.X, 0.7f, 0f);
                                                // Finishing level 10 while anyone holds weapon 17
                                                // unlocks it.
                                                if(Engine.CurrentLevel == 10) 
                                                {
                                                    for (int k = 0; k < players.Count; k++)
                                                    {
                                                        if (players[k].weaponEquip == 17)
                                                        {
                                                            potpourriUnlocked = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (wallsOnScreen[i] is DamageOverTime)
                                    {
                                        DamageOverTime d = (DamageOverTime)wallsOnScreen[i];
                                        for (int j = 0; j < players.Count; j++)
                                        {
                                            // Damage zones hurt every player inside them every
                                            // frame. The sound repeats every 5 frames.
                                            if (d.rect.Intersects(players[j].rect))
                                            {
                                                players[j].Damage(d.DoT);
                                                if (updateTimer % 5 == 0)
                                                {
                                                    PlaySound(sndSlimeDamage, d.rect.Center.X, 0.6f, 0);
                                                }
                                            }
                                        }
                                        // The zone animates only while a live boss exists.
                                        if (d.anim != null && levelBoss != null && levelBoss.alive)
                                        {
                                            d.Update(gameTime);
                                        }
                                        // Bubbles show on frames where updateTimer modulo 6
                                        // matches a random 0 or 1, about one frame in six.
                                        if (updateTimer % 6 == random.Next(2))
                                        {
                                            // One bubble column every 32 pixels, leaving out both
                                            // ends. A 256-pixel zone gives 7 columns, from 32 to
                                            // 224.
                                            for (int j = 0; j < wallsOnScreen[i].rect.Width / 32 - 1; j++)
                                            {
                                                particleEmit(wallsOnScreen[i].rect.X + 32 + j * 32, wallsOnScreen[i].rect.Center.Y,
                                                    alphaGradient, Color.LightGreen, 48, random.Next(7, 24), random.Next(0, 1),
                                                    0.55f, 0.3f + (float)random.NextDouble() * 0.2f, 0f, true);
                                            }
                                        }
                                    }
                                }

                                //Anti Memory Leak operations from turning campaign into endless runner
                                Engine.RemoveAll(wallList, item => !item.alive);
                                // Every list drops its dead items once per frame, after all passes
                                // have read them.
                                Engine.RemoveAll(enemyList, item => !item.alive);
                                Engine.RemoveAll(meleeList, item => !item.alive);
                                Engine.RemoveAll(RevParticles, item => !item.alive);
                                Engine.RemoveAll(weaponPickupList, item => !item.alive);
                                Engine.RemoveAll(ordnanceList, item => !item.alive);
                                Engine.RemoveAll(fireworkList, item => item.lifeLeft <= 0);
                            }
                            else if (!(levelBoss is null)) // Paused or waiting for the versus countdown
                            {
                                // While play is suspended, either paused or during the versus
                                // countdown, only the boss health bar is updated. The final boss's
                                // death is the exception.
                                if (levelBoss.active && levelBoss.alive)
                                {
                                    levelBoss.healthBar.Update();
                                }
                                else if (levelBoss is BossFinal && !levelBoss.alive && levelBoss.active && levelBoss.deathTimer > 0)
                                {
                                    // The final boss's death keeps exploding during a pause. Each
                                    // time the timer reaches 210 it is pushed back up, so the 150,
                                    // 90 and 0 steps in the active branch cannot happen until play
                                    // resumes.
                                    levelBoss.deathTimer--;
                                    if (levelBoss.deathTimer == 210)
                                    {
                                        particleEmit(screenRect.Center.X, screenRect.Center.Y,
                                            alphaGradient, Color.White, 0, 30, 0, 0f, 360, 1f, 50);
                                        PlaySound(sndBossBoom, screenRect.Center.X, 0.75f, 0f);
                                        // The new value is from 260 to 355 in steps of 5.
                                        levelBoss.deathTimer = 260 + random.Next(20) * 5;
                                    }
                                    if (levelBoss.deathTimer % 5 == 0)
                                    {
                                        Vector2 deathExplodePos = PolarToRect(random.Next(360), (float) (random.NextDouble() * levelBoss.deathExplosionDist)) + levelBoss.deathOrigin + levelBoss.position;
                                        for (int j = 0; j < 25; j++)
                                        {
                                            particleEmit(deathExplodePos.X, deathExplodePos.Y,
                                                sprSmokeGradient, Color.White, 48, 12 + random.Next(12), 4 + random.Next(3),
                                                0.15f, 0.9f, 0f, true);
                                            particleEmit(deathExplodePos.X, deathExplodePos.Y,
                                                sprSmokeGradient, Color.Gray, 48, 12 + random.Next(12), 4 + random.Next(3),
                                                0.25f, 0.8f, 0f, true);
                                            particleEmit(deathExplodePos.X, deathExplodePos.Y
                                                , sprSmokeGradient, Color.Orange, 96, 18 + random.Next(18), 2 + random.Next(2),
                                                0.15f, 2f, 0f, true);
                                        }
                                        particleEmit(deathExplodePos.X, deathExplodePos.Y
                                            , sprSmokeGradient, Color.Orange, 0, 20, 0, 0.5f, 6f, 0f, true);
                                        PlaySound(sndBombExplode, deathExplodePos.X, 0.5f, -0.05f);
                                    }
                                }
                            }
                            // The boss theme starts once, the first frame a live, active boss
                            // exists.
                            if (!bossSongPlaying && !(levelBoss is null) && levelBoss.alive && levelBoss.active)
                            {
                                currentSong = bossMusic;
                                MediaPlayer.Play(currentSong);
                                bossSongPlaying = true;
                            }

                            // NPCs are updated every frame. Only NPC types react to player 0.
                            for (int i = 0; i < NPCs.Count; i++)
                            {
                                NPCs[i].Update(gameTime);
                                if (NPCs[i] is NPC)
                                {
                                    NPC npc = (NPC)NPCs[i];
                                    // Only the first player can talk. While a dialog is open, that
                                    // player is marked as talking. When none is open and none is
                                    // visible, the mark is cleared.
                                    if (npc.InSpeakingRange(players[0]))
                                    {
                                        if (dialog.Enabled)
                                        {
                                            players[0].Talking = true;
                                        }
                                        else
                                        {
                                            npc.StartConversation("StartScene");
                                        }
                                        if (!dialog.Enabled && !dialog.Visible)
                                        {
                                            players[0].Talking = false;
                                        }
                                        // Until the NPC's cinematic is done, player 0 cannot get
                                        // nearer than 256 pixels from the left. They are set back
                                        // to 257 pixels away.
                                        if (players[0].position.X > NPCs[i].Position.X - 256 && !(npc.CinematicCompleted))
                                        {
                                            players[0].position.X = NPCs[i].Position.X - 257;
                                        }
                                    }
                                }
                            }
                            if (!Engine.PvP)
                            {
                                switch (Engine.CurrentLevel)
                                {
                                    // On level 1, NPCs[0]'s animation follows dialog scene 0.
                                    // While the scene runs, it plays until frame 0. After the
                                    // scene, it plays forward until frame 6.
                                    case 1:
                                        if (dialogScenes[0].sceneRunning)
                                        {
                                            if (!dialogScenes[0].sceneFinished)
                                            {
                                                NPCs[0].animating = true;
                                                if (NPCs[0].CurrentAnimation.CurrentFrame == 0)
                                                {
                                                    NPCs[0].animating = false;
                                                }
                                            }
                                            else
                                            {
                                                NPCs[0].CurrentAnimation.playForward = true;
                                                if (NPCs[0].CurrentAnimation.CurrentFrame != 6)
                                                {
                                                    NPCs[0].animating = true;
                                                }
                                                else
                                                {
                                                    NPCs[0].animating = false;
                                                }
                                            }
                                        }
                                        break;
                                    case 3:
                                        // On level 3 during the boss death dialog, the first NPC
                                        // walks right 4 pixels per frame until 21504. The second
                                        // rises 2 per frame until 2240, then animates until frame
                                        // 0.
                                        if (levelBoss.deathDialog.sceneRunning)
                                        {
                                            if (NPCs[0].Position.X < 21504)
                                            {
                                                NPCs[0].Position.X += 4;
                                            }
                                            else
                                            {
                                                NPCs[0].currentAnimation = "stand";
                                            }

                                            if (NPCs[1].Position.Y > 2240)
                                            {
                                                NPCs[1].Position.Y -= 2;
                                            }
                                            else
                                            {
                                                NPCs[1].IsAnimating = true;
                                                if (NPCs[1].CurrentAnimation.CurrentFrame == 0)
                                                {
                                                    NPCs[1].animating = false;
                                                }
                                            }

                                            // The third NPC flies in an arc with gravity 0.5.
                                            // Starting from a vertical speed of -15, it rises
                                            // 232.5 pixels over 30 frames, then falls and is set
                                            // to 2240 once the next step would reach it.
                                            if (NPCs[2].Position.Y + NPCs[2].Velocity.Y < 2240)
                                            {
                                                NPCs[2].Position.X += NPCs[2].Velocity.X;
                                                NPCs[2].Position.Y += NPCs[2].Velocity.Y;
                                                NPCs[2].Velocity.Y += 0.5f;
                                            }
                                            else
                                            {
                                                NPCs[2].Position.Y = 2240;
                                                NPCs[2].IsAnimating = true;
                                                if (NPCs[2].CurrentAnimation.CurrentFrame == 0)
                                                {
                                                    NPCs[2].animating = false;
                                                }
                                            }
                                        }
                                        break;
                                    case 12:
                                        // On level 12, the first two NPCs follow the first two
                                        // walls horizontally.
                                        NPCs[0].Position.X = wallList[0].position.X;
                                        NPCs[1].Position.X = wallList[1].position.X;
                                        break;
                                }
                            }
                            // Fireworks are updated and trail smoke in every frame that reaches
                            // here, paused or not.
                            for (int i = 0; i < fireworkList.Count; i++)
                            {
                                fireworkList[i].Update();
                                particleEmit(fireworkList[i].center.X, fireworkList[i].center.Y,
                                    sprSmokeGradient, Color.DarkGray, 40, random.Next(20, 40), 2, 0.3f, 1.5f, 0f, 0, true);
                                particleEmit(fireworkList[i].center.X, fireworkList[i].center.Y,
                                    sprSmokeGradient, Color.Orange, 30, random.Next(15, 20), 2, 0.125f, 1.25f, 0f, 0, true);

                            }
                            // Torches within 160 pixels of the published screen rectangle emit
                            // flames. The margin is removed again after the loop.
                            Engine.ScreenRect.Inflate(160, 160);
                            for (int i = 0; i < torchList.Count; i++)
                            {
                                if (Engine.ScreenRect.Contains((int)torchList[i].position.X, (int)torchList[i].position.Y))
                                {
                                    if (!torchList[i].bigFlame)
                                    {
                                        // A small torch gives one flame at its top. A big flame
                                        // gives two side jets and a centre jet.
                                        particleEmit(torchList[i].position.X + 32, torchList[i].position.Y + 64, sprSmokeGradient, flameColor1, 2, 11, 1, 0f, 360, 0.35f, 0.5f, -0.3f, true, 0f, false, true);
                                        particleEmit(torchList[i].position.X + 32, torchList[i].position.Y + 64, sprSmokeGradient, flameColor2, 2, 12, 1, 0f, 360, 0.3f, 0.3f, -0.3f, true, 0f, false, true);
                                        particleEmit(torchList[i].position.X + 32, torchList[i].position.Y + 64,
                                            alphaGradient, flameColor2, random.Next(3, 8), 4, 0, 0f, 360, 0.2f, 4, 0f, true);
                                    }
                                    else
                                    {
                                        for (int j = 0; j < 2; j++)
                                        {
                                            particleEmit(torchList[i].position.X - 24 + j * 48,
                                                torchList[i].position.Y + 36, sprSmokeGradient, flameColor1, 16, 13, 1,
                                                -90, 170, 0.3f, 0.7f, -0.15f, true, 0f, false, true);
                                            particleEmit(torchList[i].position.X - 24 + j * 48,
                                                torchList[i].position.Y + 36, sprSmokeGradient, flameColor2, 16, 15, 2,
                                                -90, 170, 0.5f, 0.4f, -0.15f, true, 0f, false, true);
                                        }
                                        particleEmit(torchList[i].position.X,
                                            torchList[i].position.Y + 36, sprSmokeGradient, flameColor1, 16, 16, 1,
                                            -90, 160, 0.3f, 0.7f, -0.35f, true, 0f, false, true);
                                        particleEmit(torchList[i].position.X,
                                            torchList[i].position.Y + 36, sprSmokeGradient, flameColor2, 16, 19, 2,
                                            -90, 160, 0.5f, 0.4f, -0.35f, true, 0f, false, true);
                                        particleEmit(torchList[i].position.X,
                                            torchList[i].position.Y + 36, alphaGradient, flameColor2, random.Next(5, 11), 3, random.Next(2), 
                                            0f, 360, 0.3f, 7, 0f, true);
                                    }
                                }
                            }
                            Engine.ScreenRect.Inflate(-160, -160);

                            // Only live particles are updated.
                            for (int i = 0; i < maxParticles; i++)
                            {
                                if (particles[i].lifeLeft > 0)
                                {
                                    particles[i].Update(gameTime);
                                }
                            }
                            for (int i = 0; i < RevParticles.Count; i++)
                            {
                                RevParticles[i].Update();
                            }
                            pI = 0;
                            // The camera follows the players, kept inside the level less one tile
                            // in each direction.
                            camera.Update(players, screenCenter, aspectRatio, GetLevelWidthInPixels() - TileSheetLayer.tileWidth, GetLevelHeightInPixels() - TileSheetLayer.tileHeight);
                            for (int i = 0; i < screenLocks.Count; i++)
                            {
                                screenLocks[i].Update(camera, players);
                                // On level 10, the frame a boss lock engages adds a door wall. Any
                                // player left of 26864 is moved into the arena.
                                if (Engine.CurrentLevel == 10 && screenLocks[i].linkedBoss is BossRat && screenLocks[i].screenLocked && !screenLocks[i].prevScreenLocked)
                                {
                                    //Add a Locked Door the boss arena
                                    WallStandard w = new WallStandard(new Vector2(419, 30));
                                    w.texture = Content.Load<Texture2D>(@"Sprites\LevelSpecific\spr_fin1_door");
                                    w.rect.Height = 128;
                                    wallList.Add(w);

                                    for (int j = 0; j < players.Count; j++)
                                    {
                                        if (players[j].rect.X < 26864)
                                        {
                                            players[j].position.X = 26864f;
                                            players[j].position.Y = 1920.5f;
                                        }
                                    }
                                }
                                // On level 4, lock 5 engaging starts the crate drop, which is then
                                // animated here.
                                if (Engine.CurrentLevel == 4 && i == 5)
                                {
                                    if (!sho1CrateDrop)
                                    {
                                        if (screenLocks[i].screenLocked && !screenLocks[i].prevScreenLocked)
                                        {
                                            sho1CrateDrop = true;
                                        }
                                    }
                                    else
                                    {
                                        // The crate speeds up by 0.125 each frame until it reaches
                                        // 602, then stops and clears the drop flag.
                                        sho1CrateVel += 0.125f;
                                        sho1CrateY += sho1CrateVel;
                                        if (sho1CrateY >= 602)
                                        {
                                            sho1CrateY = 602;
                                            sho1CrateDrop = false;
                                            int locX = 0;
                                            for (int l = 0; l < 100; l++)
                                            {
                                                //Dust explosion where the crate landed
                                                locX = 30341 + random.Next(672);
                                                // Dust is spread over x from 30341 to 31012, along a
                                                // slope. At x 30349 it runs from y 674 to 1148. At x
                                                // 31000 the top rises to about 602 while the bottom
                                                // stays near 1148.
                                                particleEmit(locX, sho1CrateY + 72
                                                    - ((locX - 30349) * 0.110f) + random.Next((int)(475 + (locX - 30349) * 0.110f)), sprSmokeGradient, Color.BurlyWood, 10, random.Next(60, 90), 1 + random.Next(3),
                                                    1, (float)(1 + random.NextDouble() * 1.5f), 0f, true);
                                                particleEmit(locX, sho1CrateY + 72
                                                    - ((locX - 30349) * 0.110f) + random.Next((int)(475 + (locX - 30349) * 0.110f)), sprSmokeGradient, Color.Chocolate, 10, random.Next(35, 75), 2 + random.Next(2),
                                                    1, (float)(1 + random.NextDouble() * 0.45f), 0f, true);
                                            }
                                            camera.ScreenShake(30);
                                            // Both landing sounds are placed at a fixed x of
                                            // 30685.
                                            PlaySound(sndBlockBreak, 30685, 0.85f, -1f);
                                            PlaySound(sndBossBoom, 30685, 0.6f, -0.7f);
                                        }
                                    }
                                }
                            }
                            // Level 12's scrolling sequence starts when every player is either
                            // right of 9648 or below 2560.
                            if (Engine.CurrentLevel == 12)
                            {
                                bool allPlayersRight = true;
                                for (int j = 0; j < players.Count; j++)
                                {
                                    if (players[j].position.X < 9648 && players[j].position.Y < 2560)
                                    {
                                        allPlayersRight = false;
                                    }
                                }
                                if (allPlayersRight)
                                {
                                    // Background Darkens
                                    if (bkgColor.R > 128)
                                    {
                                        // The background darkens one step per frame until red
                                        // reaches 128.
                                        bkgColor.R--;
                                        bkgColor.G--;
                                        bkgColor.B--;
                                    }

                                    // Scrolls Left
                                    camera.ScreenShake(8);

                                    //Particle Vomit
                                    if (updateTimer % 2 == 0)
                                    {
                                        // Metal debris falls from just above the screen every
                                        // other frame, across the screen plus 192 on each side.
                                        particleEmit((float)screenRect.X - 192 + random.Next(screenRect.Width + 384), (float)screenRect.Y - 32, sprGutsMetallic[random.Next(sprGutsMetallic.Length)], Color.White, 0, 90, 4, 90,
                                            90, 3f, 1f, 0.5f, false, -0.1f + (float)random.NextDouble() * 0.2f);
                                    }

                                    // While the boss lives, a drop appears every 900 frames.
                                    if (levelBoss.alive && levelBoss.active && updateTimer % 900 == 0)
                                    {
                                        List<int> wepID = new List<int>();
                                        for (int i = 0; i < 4; i++)
                                        {
                                            wepID.Add(2);
                                        }
                                        for (int i = 0; i < 4; i++)
                                        {
                                            wepID.Add(3);
                                        }
                                        for (int i = 0; i < 3; i++)
                                        {
                                            wepID.Add(4);
                                        }
                                        for (int i = 0; i < 3; i++)
                                        {
                                            wepID.Add(5);
                                        }
                                        for (int i = 0; i < 2; i++)
                                        {
                                            wepID.Add(7);
                                        }
                                        for (int i = 0; i < 3; i++)
                                        {
                                            wepID.Add(8);
                                        }
                                        for (int i = 0; i < 2; i++)
                                        {
                                            wepID.Add(10);
                                        }
                                        for (int i = 0; i < 3; i++)
                                        {
                                            wepID.Add(11);
                                        }
                                        for (int i = 0; i < 3; i++)
                                        {
                                            wepID.Add(12);
                                        }
                                        for (int i = 0; i < 2; i++)
                                        {
                                            wepID.Add(13);
                                        }
                                        for (int i = 0; i < 2; i++)
                                        {
                                            wepID.Add(14);
                                        }
                                        for (int i = 0; i < 3; i++)
                                        {
                                            wepID.Add(15);
                                        }
                                        for (int i = 0; i < 3; i++)
                                        {
                                            wepID.Add(16);
                                        }
                                        // The list has 37 entries. Drawing 16, with 3 chances in
                                        // 37, gives a health pickup instead of a weapon. Every
                                        // item appears from 96 to 1119 right of the screen edge
                                        // and 64 above it.
                                        int ID = wepID[random.Next(wepID.Count)];
                                        if (ID == 16)
                                        {
                                            wallList.Add(new HealthPickup(sprHealthPickup, new Vector2(screenRect.X + 96 + random.Next(1024), screenRect.Y - 64), false));
                                        }
                                        else
                                        {
                                            weaponPickupList.Add(new WeaponPickup(weaponTextures[ID], screenRect.X + 96 + random.Next(1024), screenRect.Y - 64, ID, Engine.maxAmmo[ID]));
                                        }
                                    }
                                }
                            }

                            //Side Scrolling
                            camera.shake();
                            // The visible area is rebuilt around the camera from screen size and
                            // zoom. For a 1280 by 720 screen at zoom 0.5, it is 2561 by 1441 world
                            // pixels, starting 1280 left of and 720 above the camera. The next
                            // frame's culling starts from this.
                            screenTopLeft.X = camera.Position.X - screenWidth / (camera.zoomScale * 2);
                            screenTopLeft.Y = camera.Position.Y - screenHeight / (camera.zoomScale * 2);
                            screenRect.X = (int)screenTopLeft.X;
                            screenRect.Y = (int)screenTopLeft.Y;
                            screenRect.Width = (int)(screenWidth / camera.zoomScale + 1);
                            screenRect.Height = (int)(screenHeight / camera.zoomScale + 1);
                            
                            //Dialog Stuff
                            for (int i = 0; i < dialogScenes.Count; i++)
                            {
                                if (!dialogScenes[i].sceneFinished)
                                {
                                    // Dialog scenes stop being updated once finished.
                                    dialogScenes[i].Update(players);
                                }
                            }
                            // In campaign, levels 4 and 8 have rain.
                            if (!Engine.PvP && (Engine.CurrentLevel == 4 || Engine.CurrentLevel == 8))
                            {
                                CreateRain();
                            }
                        }
                        else if (gameOver == true)
                        {
                            // Game over waits 50 frames in campaign and 120 in versus before
                            // accepting Start.
                            int gameOverWait = 0;
                            if (!Engine.PvP)
                            {
                                gameOverWait = 50;
                            }
                            else
                            {
                                gameOverWait = 120;
                            }
                            if (gameOverTimer < gameOverWait)
                            {
                                gameOverTimer++;
                            }
                            else
                            {
                                for (int j = 0; j < 4; j++)
                                {
                                    // Start restarts at character select with lives and characters
                                    // cleared, after reloading content and the interface.
                                    if (WasPressed(j, Buttons.Start, Keys.Enter))
                                    {
                                        State = GameState.CharacterSelect;
                                        gameOver = false;
                                        for (int c = 0; c < 4; c++)
                                        {
                                            // Lives are reset to -1 for all four controllers.
                                            playerLives[c] = -1;
                                            charSelected[c] = -1;
                                        }
                                        UnloadContent();
                                        LoadContent();
                                        LoadInterface();
                                        break;
                                    }
                                }
                            }
                        }
                        else if (statScreen == true && !(dialog.Enabled))
                        {
                            // The stat screen keeps each level's best score as the highest of all
                            // players. It runs every frame the screen is up, which changes nothing
                            // after the first.
                            for (int i = 0; i < players.Count; i++)
                            {
                                if (players[i].statTracker.points > Engine.highScores[Engine.CurrentLevel])
                                {
                                    Engine.highScores[Engine.CurrentLevel] = players[i].statTracker.points;
                                }
                            }
                            // Clearing the furthest unlocked level unlocks the next. Finishing
                            // level 3 with 3 unlocked makes it 4.
                            if (Engine.CurrentLevel >= Engine.levelsUnlocked)
                            {
                                Engine.levelsUnlocked = Engine.CurrentLevel + 1;
                            }
                            for (int i = 0; i < 4; i++)
                            {
                                if (WasPressed(i, Buttons.Start, Keys.Enter))
                                {
                                    // Start sets 14, past the stat-screen hold at 15, so the count
                                    // reaches 0 14 frames later.
                                    transitionTimer = 14;
                                }
                            }
                        }
                        // At 0 the game is saved before moving on, and the stat screen is closed.
                        if (transitionTimer == 0)
                        {
                            SaveData(deviceManager.Device);
                            NextLevel();
                            statScreen = false;
                        }
                    }
                    else//Load Level
                    {
                        // The level is loaded on the frame updateTimer reads 1.
                        if (updateTimer == 1)
                        {
                            LoadLevel();
                        }
                        // The spinner turns 14 degrees per frame, one full turn about every 26
                        // frames, drawing three particles 5 degrees apart on a 64-pixel circle 140
                        // above screen centre.
                        loaderAngle += 14f;
                        for (int i = 0; i < 3; i++)
                        {
                            particleEmit(screenCenter.X + LevelEngine.Ordnance.PolarToRect(loaderAngle + i * 5, 64).X, 
                            screenCenter.Y + LevelEngine.Ordnance.PolarToRect(loaderAngle + i * 5, 64).Y - 140, alphaGradient, Color.White, 0, 10, 3, 0.3f, 0.6f, 0f, 0, false);
                        }
                        // Loading ends only once the measured rate is at least 60 and more than 60
                        // updates have passed, so a slow first second keeps the loader on screen.
                        if (_DisplayFPS >= 60 && updateTimer > 60)
                        {
                            if (Engine.PvP)
                            {
                                // Versus matches begin with a 240 countdown before play.
                                PvPTimer = 240; //Half seconds in update frequency
                            }

                            Loading = false;
                            skipDraw = true;
                        }
                        // While loading, fireworks, particles, the camera, locks, the screen
                        // rectangle and rain still run, as at the end of the play branch, so the
                        // level is framed correctly when loading ends.
                        for (int i = 0; i < fireworkList.Count; i++)
                        {
                            fireworkList[i].Update();
                            particleEmit(fireworkList[i].center.X, fireworkList[i].center.Y,
                            sprSmokeGradient, Color.DarkGray, 40, random.Next(20, 40), 2, 0.3f, 1.5f, 0f, 0, true);
                            particleEmit(fireworkList[i].center.X, fireworkList[i].center.Y,
                                sprSmokeGradient, Color.Orange, 30, random.Next(15, 20), 2, 0.125f, 1.25f, 0f, 0, true);
                        }
                        for (int i = 0; i < maxParticles; i++)
                        {
                            if (particles[i].lifeLeft > 0)
                            {
                                particles[i].Update(gameTime);
                            }
                        }
                        for (int i = 0; i < RevParticles.Count; i++)
                        {
                            RevParticles[i].Update();
                        }
                        pI = 0;
                        camera.Update(players, screenCenter, aspectRatio, GetLevelWidthInPixels() - TileSheetLayer.tileWidth, GetLevelHeightInPixels() - TileSheetLayer.tileHeight);
                        for (int i = 0; i < screenLocks.Count; i++)
                        {
                            screenLocks[i].Update(camera, players);
                        }
                        camera.shake();
                        screenTopLeft.X = camera.Position.X - screenWidth / (camera.zoomScale * 2);
                        screenTopLeft.Y = camera.Position.Y - screenHeight / (camera.zoomScale * 2);
                        screenRect.X = (int)screenTopLeft.X;
                        screenRect.Y = (int)screenTopLeft.Y;
                        screenRect.Width = (int)(screenWidth / camera.zoomScale + 1);
                        screenRect.Height = (int)(screenHeight / camera.zoomScale + 1);
                        if (!Engine.PvP)
                        {
                            if (Engine.CurrentLevel == 4 || Engine.CurrentLevel == 8)
                            {
                                CreateRain();
                            }
                        }
                    }
                    break;
            }
            // Any early return above skips this and the rest of the method for that frame.
            prevKeyboardState = KeyboardState;
            for (int i = 0; i < 4; i++)
            {
                // Outside the Game state, any inactive controller becomes active when Start, its
                // mapped key or A is pressed. Character select plays a door sound as well. During
                // play, joining happens in the Game branch instead.
                if (controllerActivated[i] == false)
                {
                    if (WasPressed(i, Buttons.Start, keys[2, i]) || WasButtonPressed(i, Buttons.A))
                    {
                        switch (State)
                        {
                            case GameState.Game:
                                break;
                            case GameState.CharacterSelect:
                                PlaySound(sndCharSelDoorOpen, screenCenter.X, 1f, 0f);
                                controllerActivated[i] = true;
                                break;
                            default:
                                controllerActivated[i] = true;
                                break;
                        }
                    }
                }
            }
            // The peak managed memory seen so far is tracked.
            bytesCurrentlyAllocated = System.GC.GetTotalMemory(false);
            if (bytesCurrentlyAllocated > maxBytesAllocated)
            {
                maxBytesAllocated = bytesCurrentlyAllocated;
            }
            // Dialog input is read once per frame, after all game updates.
            dialog.UpdateInput(input);
            
            // The framework's own update runs last.
            base.Update(gameTime);
        }
    }
}
