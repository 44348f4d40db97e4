/*
 * Runs character selection for up to four controllers. Each active controller moves a highlight
 * across four character slots and then locks one in. The state lives in arrays indexed by
 * controller number: controllerActivated marks who is playing, buttonHighlighted holds the slot
 * under the cursor, and charSelected holds the locked slot, or -1 if none is locked. Moving the
 * highlight skips slots that active players have locked. Locking a slot pushes other cursors off
 * it, so highlights keep away from slots already taken. Sounds play only while State is
 * CharacterSelect.
 */
namespace Plague
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using LevelEngine;
    using Microsoft.Xna.Framework.Storage;
    using Microsoft.Xna.Framework.GamerServices;
    using System.Linq;
    using System.Xml.Serialization;
    
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        #region Character Select

        /// <summary>
        /// Keyboard bindings are read from keys[action, controller]. The code uses action 0 for
        /// left, 1 for right, 2 for confirm and 3 for back.
        /// </summary>
        private void CharSelect()
        {
            // Select characters
            for (int whichController = 0; whichController < 4; whichController++)
            {
                if (controllerActivated[whichController])
                {
                    // A value of -1 means this controller has no character locked yet. Only then
                    // can it move its highlight, confirm a slot or leave.
                    if (charSelected[whichController] == -1)
                    {
                        // Selecting a character
                        if (WasPressed(whichController, Buttons.LeftThumbstickRight, keys[1, whichController]) 
                            || WasButtonPressed(whichController, Buttons.DPadRight))
                        {
                            // The highlight steps right with wrap-around until it lands on a slot
                            // that no active controller has locked. Example: highlight 3, with
                            // controller 2 holding slot 0, goes to 4, wraps to 0, finds 0 taken,
                            // then stops on 1.
                            bool highlightFree = false;

                            do
                            {
                                highlightFree = true;
                                buttonHighlighted[whichController]++;

                                // Both bounds are checked here and in the leftward loop, so the
                                // same wrap code serves either direction. Going right, 4 wraps to
                                // 0.
                                if (buttonHighlighted[whichController] < 0)
                                {
                                    buttonHighlighted[whichController] = 3;
                                }
                                else if (buttonHighlighted[whichController] > 3)
                                {
                                    buttonHighlighted[whichController] = 0;
                                }

                                // Only slots locked by activated controllers count as taken. A
                                // slot held in charSelected by an inactive controller does not
                                // block the cursor.
                                for (int otherController = 0; otherController < 4; otherController++)
                                {
                                    if (controllerActivated[otherController])
                                    {
                                        if (charSelected[otherController] == buttonHighlighted[whichController])
                                        {
                                            highlightFree = false;
                                        }
                                    }
                                }
                            }
                            while (!highlightFree);

                            if (this.State == Game1.GameState.CharacterSelect)
                            {
                                PlaySound(this.sndButtonMove, this.screenCenter.X, 1f, 0f);
                            }
                        }
                        else if (WasPressed(whichController, Buttons.LeftThumbstickLeft, keys[0, whichController]) 
                            || WasButtonPressed(whichController, Buttons.DPadLeft))
                        {
                            // This is the same search as moving right, but stepping down. Going
                            // left, 0 wraps to 3 and taken slots are skipped.
                            bool highlightFree = false;

                            do
                            {
                                highlightFree = true;
                                buttonHighlighted[whichController]--;

                                if (buttonHighlighted[whichController] < 0)
                                {
                                    buttonHighlighted[whichController] = 3;
                                }
                                else if (buttonHighlighted[whichController] > 3)
                                {
                                    buttonHighlighted[whichController] = 0;
                                }

                                for (int otherController = 0; otherController < 4; otherController++)
                                {
                                    if (controllerActivated[otherController])
                                    {
                                        if (charSelected[otherController] == buttonHighlighted[whichController])
                                        {
                                            highlightFree = false;
                                        }
                                    }
                                }
                            }
                            while (!highlightFree);

                            if (this.State == Game1.GameState.CharacterSelect)
                            {
                                PlaySound(this.sndButtonMove, this.screenCenter.X, 1f, 0f);
                            }
                        }
                        // This is a separate if, not part of the move chain. If a move and a
                        // confirm arrive in the same frame, the newly highlighted slot gets
                        // locked. Confirm also takes priority over back, because back is only its
                        // else branch.
                        if (WasPressed(whichController, Buttons.Start, keys[2, whichController]) 
                            || WasButtonPressed(whichController, Buttons.A))
                        {
                            this.charSelected[whichController] = this.buttonHighlighted[whichController];
                            // The loop checks every other controller, activated or not.
                            for (int j = 0; j < 4; j++)
                            {
                                // Any other cursor resting on the slot just locked is advanced to
                                // the next slot free of active locks. Example: controller 0 locks
                                // slot 2 while controller 1 highlights 2 and controller 3 holds 3.
                                // Controller 1 moves to 3, which is taken, then wraps to 0.
                                if (j != whichController && this.buttonHighlighted[j] == this.charSelected[whichController])
                                {
                                    bool highlightFree = false;

                                    do
                                    {
                                        highlightFree = true;
                                        this.buttonHighlighted[j]++;

                                        if (this.buttonHighlighted[j] < 0)
                                        {
                                            this.buttonHighlighted[j] = 3;
                                        }
                                        else if (this.buttonHighlighted[j] > 3)
                                        {
                                            this.buttonHighlighted[j] = 0;
                                        }

                                        for (int k = 0; k < 4; k++)
                                        {
                                            if (this.controllerActivated[k])
                                            {
                                                if (this.charSelected[k] == this.buttonHighlighted[j])
                                                {
                                                    highlightFree = false;
                                                }
                                            }
                                        }
                                    }
                                    while (!highlightFree);
                                }
                            }
                            this.charJustSelectedTimer[whichController] = 7;
                            // potpourri is set true only when the game is not in PvP,
                            // potpourriUnlocked is on, and left shoulder or Left Shift is held at
                            // the moment of confirming. Otherwise it is set false, so an earlier
                            // value is not kept.
                            this.potpourri[whichController] = (!LevelEngine.Engine.PvP && this.potpourriUnlocked && this.IsPressed(whichController, Buttons.LeftShoulder, Keys.LeftShift));

                            if (this.State == Game1.GameState.CharacterSelect)
                            {
                                PlaySound(this.sndButtonSelect, this.screenCenter.X, 1f, 0f);
                            }
                        }
                        // Back from this controller playing
                        else if(WasPressed(whichController, Buttons.B, keys[3, whichController]))
                        {
                            // Backing out is only reachable while no character is locked. The
                            // controller then drops out of the outer loop's handling until it is
                            // activated again.
                            this.controllerActivated[whichController] = false;
                            if (this.State == Game1.GameState.CharacterSelect)
                            {
                                // This player's background Y is capped at 654. Values at or below
                                // 654 are left unchanged.
                                if (this.charSelectBackgroundTL[whichController].Y > 654f)
                                {
                                    this.charSelectBackgroundTL[whichController].Y = 654f;
                                }
                                PlaySound(this.sndCharSelDoorClose, this.screenCenter.X, 1f, 0f);
                            }
                        }
                    }
                    else if (this.State == Game1.GameState.CharacterSelect)
                    {
                        // Once a character is locked, B only clears the lock back to -1 and leaves
                        // the controller active. A B press in a later frame then reaches the
                        // back-out branch and deactivates it. Outside CharacterSelect, locked
                        // controllers ignore input here.
                        if (this.WasPressed(whichController, Buttons.B, keys[3, whichController]))
                        {
                            this.charSelected[whichController] = -1;
                        }
                    }
                }
            }
        }

        #endregion Character Select
    }
}
