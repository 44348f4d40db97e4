/*
 * Renders one frame for whichever screen State selects: splash, main menu, options, the two pause
 * overlays, character select, level select, and the gameplay world with its loading screen. Each
 * case opens and closes its own SpriteBatch passes. It switches between camera-transformed world
 * passes and untransformed screen passes, and between additive and non-premultiplied blending, to
 * stack sprites in the right order. The pause states have no backdrop of their own: they jump into
 * the gameplay case, which draws the world and then jumps back with a local flag set, so the menu
 * lands on top. A trial-mode label is added after any state, and a pending skipDraw request leaves
 * one frame cleared to black.
 */
using System;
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
    public partial class Game1 : Game
    {
        /// <summary>
        /// Called once per frame by the XNA game loop. All drawing state here is either local or
        /// lives in shared fields that the update code also reads and writes.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // The clear runs before the skipDraw check, so a skipped frame shows as plain black
            // rather than keeping the previous image.
            GraphicsDevice.Clear(Color.Black);
            // This flag is local and false at the start of every frame. Only the gameplay case
            // sets it, just before jumping back into a pause case. So a pause case entered
            // straight from the switch first redirects to gameplay, and it draws its menu only on
            // the second entry.
            bool drawPauseFadeToBlack = false;
            Color fadeToBlack = Color.Black;
            // Black at alpha 127 of 255, about half transparent. Both pause overlays use it to dim
            // the world drawn beneath them.
            fadeToBlack.A = (byte)127;
            // When skipDraw is set, all drawing is skipped and the flag is cleared at the bottom,
            // so a request suppresses exactly one frame.
            if (!skipDraw)
            {
                switch (State)
                {
                    case GameState.Splash:
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                        // The angle advances once per drawn frame, not per update, so the bobbing
                        // speed follows the draw rate.
                        titleOffsetAngle += 2f;
                        // The title and its reflection share this offset, so they bob together. It
                        // circles with radius 7, divided by aspectRatio, around a point 48 pixels
                        // above the base positions.
                        titleOffset = PolarToRect(titleOffsetAngle, 7) / aspectRatio
                            - Vector2.UnitY * 48;
                        Color titleReflColor = Color.Chartreuse;
                        titleReflColor.A = 95;
                        spriteBatch.Draw(sprTitleScreen, Vector2.One * 216 + Vector2.UnitX * 80 + titleOffset, Color.White);
                        // The reflection's origin sits at half its width and a fifth of its
                        // height. Its scale is 1.12 plus 0.0025 per pixel of vertical offset. At
                        // an offset Y of -48 that gives 1.12 - 0.12 = 1.0, and the reflection
                        // grows slightly as the title dips lower.
                        spriteBatch.Draw(sprTitleScreenReflect, Vector2.One * 420 + Vector2.UnitX * 202 + titleOffset, null,
                            Color.White, 0, new Vector2(sprTitleScreenReflect.Width / 2, sprTitleScreenReflect.Height / 5),
                            1.12f + titleOffset.Y * 0.0025f, SpriteEffects.None, 0);
                        // A chartreuse wash at alpha 95 with origin (32, 32), stretched 21 times
                        // wide and 14 times tall around screenCenter, laid over the title art.
                        spriteBatch.Draw(alphaGradient, screenCenter, null, titleReflColor, 0, Vector2.One * 32, new Vector2(21, 14), SpriteEffects.None, 0);
                        // The prompt shows for 40 of every 60 values of updateTimer, so it blinks
                        // two thirds on and one third off.
                        if (updateTimer % 60 < 40)
                            spriteBatch.Draw(sprTitlePressStart, Vector2.One * 508 + Vector2.UnitY * 64, Color.White);
                        // The fade is drawn after the scene but inside the same pass, so it covers
                        // everything already drawn this frame.
                        DrawFadeToBlack();
                        spriteBatch.End();
                        break;
                    case GameState.MainMenu:
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                        // The origin is half of 1280x720, so the background stays centred on the
                        // title-safe area whatever the back-buffer size.
                        spriteBatch.Draw(mainMenuBG, new Vector2(titleSafeArea.Center.X, titleSafeArea.Center.Y), null, Color.White, 0f, new Vector2(1280, 720) / 2, 1f, SpriteEffects.None, 0f);
                        // There are four buttons, each 61 px tall and spaced 51 px apart, so
                        // neighbours overlap by 10 px; button i spans y 266+51i to 327+51i.
                        // btnSelectedIndex picks which one gets the highlighted texture.
                        for (int i = 0; i < 4; i++)
                            spriteBatch.Draw((btnSelectedIndex == i) ? btnMmuBkgHighlighted : btnMmuBkg, new Rectangle(448, 266 + i * 51, 384, 61), Color.White);
                        // Labels are centred on x 636 and y 295+51n to line up with the button
                        // rows; row 0 runs from 266 to 327. Subtracting half of MeasureString
                        // turns that centre point into the top-left position that DrawOutlineText
                        // expects.
                        DrawOutlineText(font, "Campaign", new Vector2(636, 295) - font.MeasureString("Campaign") / 2, Color.White, Color.Black);
                        DrawOutlineText(font, "Deathmatch", new Vector2(636, 346) - font.MeasureString("Deathmatch") / 2, Color.White, Color.Black);
                        DrawOutlineText(font, "Options", new Vector2(636, 397) - font.MeasureString("Options") / 2, Color.White, Color.Black);
                        DrawOutlineText(font, "Exit", new Vector2(636, 448) - font.MeasureString("Exit") / 2, Color.White, Color.Black);
                        // Debug text and the fade come before the rules picker and the cinematic,
                        // so both of those stay fully visible over a fading menu.
                        DrawDebug();
                        DrawFadeToBlack();
                        // The rules picker has two rows, 33 px apart, whose tops sit at
                        // screenCenter.Y - 33 and screenCenter.Y; currentPvPRules decides which
                        // one is lit. The label offsets (33 - 62 and 66 - 62) place each label 4
                        // px below its row's top edge.
                        if (SelectPvPRules)
                        {
                            DrawOutlineText(font2, "Select Rules", new Vector2(screenCenter.X - (int)font2.MeasureString("Select Rules").X / 2, screenCenter.Y - 72 - 64f), Color.Ivory, Color.Black);
                            spriteBatch.Draw(currentPvPRules == PvPRules.LMS ? btnPmuBkgHighlighted : btnPmuBkg, new Vector2(screenCenter.X - 190, screenCenter.Y - 33), Color.White);
                            DrawOutlineText(font, "Last Man Standing (4 lives)", new Vector2(screenCenter.X - (int)font.MeasureString("Last Man Standing (4 lives)").X / 2, screenCenter.Y + 33 - 62), Color.White, Color.Black);
                            spriteBatch.Draw(currentPvPRules == PvPRules.FirstTo5 ? btnPmuBkgHighlighted : btnPmuBkg, new Vector2(screenCenter.X - 190, screenCenter.Y), Color.White);
                            DrawOutlineText(font, "First to 5 kills", new Vector2(screenCenter.X - (int)font.MeasureString("First to 5 kills").X / 2, screenCenter.Y + 66 - 62), Color.White, Color.Black);
                        }
                        // The cinematic draws last in the pass. In standard definition it uses
                        // font2 at 0.95 scale instead of font at full size.
                        if (currentCinematic != null && currentCinematic.alive)
                        {
                            currentCinematic.Draw(spriteBatch,
                                !standardDef? font: font2,
                                !standardDef? 1f: 0.95f);
                        }
                        spriteBatch.End();
                        break;

                    case GameState.Help:
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                        // One rectangle serves both volume sliders and is changed in place between
                        // them, so each step below depends on the one before.
                        Rectangle volumeBar = new Rectangle(686, 286, 127, 22);
                        // The credits replace the whole page. Otherwise the menu background shows
                        // either the controls image or the six-row options list.
                        if (!creditsShow)
                        {
                            spriteBatch.Draw(mainMenuBG, new Vector2(titleSafeArea.Center.X, titleSafeArea.Center.Y), null, Color.White, 0f, new Vector2(1280, 720) / 2, 1f, SpriteEffects.None, 0f);
                            if (controlsShow)
                            {
                                spriteBatch.Draw(controlsPage, screenCenter / 2 - Vector2.One * 16, Color.White);
                            }
                            else
                            {
                                // Six rows use the same 51 px pitch as the main menu. Row i holds
                                // music volume, effects volume, delete save, controls, credits and
                                // back, in that order from the top.
                                for (int i = 0; i < 6; i++)
                                {
                                    spriteBatch.Draw((btnSelectedIndex == i) ? btnMmuBkgHighlighted : btnMmuBkg, new Rectangle(448, 266 + i * 51, 384, 61), Color.White);
                                }
                                DrawOutlineText(font, "Music Volume:", new Vector2(490, 282), Color.White, Color.Black);
                                // A white 127x22 frame is drawn first. Inflate(-1, -1) then
                                // shrinks it to 125x20 at (687, 287), so the green fill leaves a 1
                                // px white border.
                                spriteBatch.Draw(LevelEngine.Engine.sprPixel, volumeBar, Color.White);
                                volumeBar.Inflate(-1, -1);
                                // The fill width is 125 times bgmVolume, truncated. For example,
                                // 0.5 gives 62 px, and 1.0 fills the whole 125 px interior.
                                volumeBar.Width = (int)(125 * bgmVolume);
                                spriteBatch.Draw(LevelEngine.Engine.sprPixel, volumeBar, Color.Green);
                                // This undoes the shrink and restores the full 127 width. The
                                // second slider then reuses the same frame, moved down one 51 px
                                // row to y 337 beside its label at 333.
                                volumeBar.Inflate(1, 1);
                                volumeBar.Width = 127;
                                volumeBar.Y += 51;
                                // In standard definition a shorter label is used so the text stays
                                // clear of the slider at x 686.
                                DrawOutlineText(font, !standardDef ? "Sound Effect Volume:" : "Snd Eff Volume:", new Vector2(490, 333), Color.White, Color.Black);
                                spriteBatch.Draw(LevelEngine.Engine.sprPixel, volumeBar, Color.White);
                                volumeBar.Inflate(-1, -1);
                                volumeBar.Width = (int)(125 * sndEfcVolume);
                                spriteBatch.Draw(LevelEngine.Engine.sprPixel, volumeBar, Color.Green);
                                // Deleting save data asks for confirmation inline. confirmDelete2
                                // decides which answer is lit: Yes is white when it is true, and
                                // No is white when it is false.
                                if (!confirmDelete)
                                    DrawOutlineText(font, "Delete Save Data", new Vector2(490, 384), Color.White, Color.Black);
                                else
                                {
                                    DrawOutlineText(font, "Are you sure?", new Vector2(490, 384), Color.White, Color.Black);
                                    DrawOutlineText(font, "No", new Vector2(690, 384), confirmDelete2? Color.Gray: Color.White, Color.Black);
                                    DrawOutlineText(font, "Yes", new Vector2(740, 384), confirmDelete2 ? Color.White : Color.Gray, Color.Black);
                                }
                                DrawOutlineText(font, "View Controls", new Vector2(490, 435), Color.White, Color.Black);
                                DrawOutlineText(font, "View Credits", new Vector2(490, 486), Color.White, Color.Black);

                                DrawOutlineText(font, "Back", new Vector2(490, 537), Color.White, Color.Black);
                            }
                        }
                        else
                        {
                            // The credits image is drawn alone, without the menu background, at
                            // (28, 28).
                            spriteBatch.Draw(creditsPage, Vector2.One * 28, Color.White);
                        }
                        DrawDebug();
                        DrawFadeToBlack();
                        spriteBatch.End();
                        break;

                    case GameState.PauseMenu:
                        // On first entry from the switch, the flag is false and control falls
                        // through to the gameplay case, which draws the frozen world. That case
                        // then sets the flag and jumps back here. If the game is still loading,
                        // the jump back never happens, so no pause menu is drawn that frame.
                        if (drawPauseFadeToBlack)                            
                        {
                            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                            // Dims the world that was just drawn with the half-transparent black.
                            spriteBatch.Draw(LevelEngine.Engine.sprPixel, LevelEngine.Engine.FullScreen, fadeToBlack);
                            // The panel is built from three pieces: a top cap, a middle piece
                            // stretched vertically by 99, and a bottom cap. The stretch grows to
                            // 132 when the extra Leave Game row, one 33 px row taller, is present.
                            Vector2 pauseMenuPos = new Vector2(screenCenter.X - pauseMenuBG[0].Width / 2, screenCenter.Y - 69);
                            spriteBatch.Draw(pauseMenuBG[0], pauseMenuPos, Color.White);
                            pauseMenuPos.Y += pauseMenuBG[0].Height;
                            spriteBatch.Draw(pauseMenuBG[1], pauseMenuPos, null, Color.White,
                                0, Vector2.Zero,
                                new Vector2(1f, ((players.Count > 1 && playerPaused > -1) ? 132 : 99)),
                                SpriteEffects.None, 0);
                            // The bottom cap is placed 97 or 130 below the middle's top, 2 px less
                            // than the stretch, so it slightly overlaps the middle piece.
                            pauseMenuPos.Y += ((players.Count > 1 && playerPaused > -1)? 130 : 97);
                            spriteBatch.Draw(pauseMenuBG[2], pauseMenuPos, Color.White);
                            // Steps back up to the panel's top edge so that button and label
                            // offsets are measured from it.
                            pauseMenuPos.Y -= pauseMenuBG[0].Height;
                            pauseMenuPos.Y -= ((players.Count > 1 && playerPaused > -1) ? 130 : 97);

                            // Buttons start 15 px in from the left and 29 px down, one every 33
                            // px. Labels sit 27 px further right and 2 px below each button's top
                            // (2, 35, 68, 101).
                            pauseMenuPos.X += 15;
                            pauseMenuPos.Y += 29;
                            // The fourth row needs more than one player and a playerPaused index
                            // of 0 or above. The same test drives the panel stretch and the Leave
                            // Game label, so all three must change together.
                            for (int i = 0; i < ((players.Count > 1 && playerPaused > -1) ? 4 : 3); i++)
                                spriteBatch.Draw((btnSelectedIndex == i) ? btnPmuBkgHighlighted : btnPmuBkg,
                                    pauseMenuPos + 33 * i * Vector2.UnitY,
                                    Color.White);
                            pauseMenuPos.X += 27;
                            DrawOutlineText(font, "Resume Game", pauseMenuPos + 2 * Vector2.UnitY, Color.White, Color.Black);
                            DrawOutlineText(font, "Options", pauseMenuPos + 35 * Vector2.UnitY, Color.White, Color.Black);
                            DrawOutlineText(font, "End Game", pauseMenuPos + 68 * Vector2.UnitY, Color.White, Color.Black);
                            if (players.Count > 1 && playerPaused > -1)
                                DrawOutlineText(font, "Leave Game", pauseMenuPos + 101 * Vector2.UnitY, Color.White, Color.Black);

                            DrawFadeToBlack();
                            spriteBatch.End();
                        }
                        else
                            goto case GameState.Game;
                        break;

                    case GameState.HelpPause:
                        // Uses the same redirect as the pause menu: the world is drawn first
                        // through the gameplay case, then this case draws the volume panel over
                        // it.
                        if (drawPauseFadeToBlack)
                        {
                            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                            spriteBatch.Draw(LevelEngine.Engine.sprPixel, LevelEngine.Engine.FullScreen, fadeToBlack);
                            Vector2 pauseMenuPos = new Vector2(screenCenter.X - pauseMenuBG[0].Width / 2, screenCenter.Y - 69);
                            spriteBatch.Draw(pauseMenuBG[0], pauseMenuPos, Color.White);
                            pauseMenuPos.Y += pauseMenuBG[0].Height;
                            // The options panel always has three rows, so the stretch and
                            // bottom-cap offsets are fixed at 99 and 97.
                            spriteBatch.Draw(pauseMenuBG[1], pauseMenuPos, null, Color.White,
                                0, Vector2.Zero,
                                new Vector2(1f, 99),
                                SpriteEffects.None, 0);
                            pauseMenuPos.Y += 97;
                            spriteBatch.Draw(pauseMenuBG[2], pauseMenuPos, Color.White);
                            pauseMenuPos.Y -= (pauseMenuBG[0].Height + 97);

                            pauseMenuPos.X += 15;
                            pauseMenuPos.Y += 29;
                            for (int i = 0; i < 3; i++)
                                spriteBatch.Draw((btnSelectedIndex == i) ? btnPmuBkgHighlighted : btnPmuBkg,
                                    pauseMenuPos + 33 * i * Vector2.UnitY,
                                    Color.White);
                            pauseMenuPos.X += 27;

                            // The sliders sit at fixed screen coordinates, 33 px apart to match
                            // the button pitch, while their labels follow pauseMenuPos. Fill
                            // widths follow the same 125-times-volume rule as the options page.
                            Rectangle volPos = new Rectangle(686, 326, 127, 22);
                            DrawOutlineText(font, "Music Volume:", pauseMenuPos + 4 * Vector2.UnitY, Color.White, Color.Black);
                            spriteBatch.Draw(LevelEngine.Engine.sprPixel, volPos, Color.White);
                            volPos.Inflate(-1, -1);
                            volPos.Width = (int)(125 * bgmVolume);
                            spriteBatch.Draw(LevelEngine.Engine.sprPixel, volPos, Color.Green);
                            volPos.Inflate(1, 1);
                            volPos.Width = 127;
                            volPos.Y += 33;
                            DrawOutlineText(font, "Snd Eff Volume:", pauseMenuPos + 37 * Vector2.UnitY, Color.White, Color.Black);
                            spriteBatch.Draw(LevelEngine.Engine.sprPixel, volPos, Color.White);
                            volPos.Inflate(-1, -1);
                            volPos.Width = (int)(125 * sndEfcVolume);
                            spriteBatch.Draw(LevelEngine.Engine.sprPixel, volPos, Color.Green);
                            DrawOutlineText(font, "Back", pauseMenuPos + 68 * Vector2.UnitY, Color.White, Color.Black);

                            DrawDebug();
                            spriteBatch.End();
                        }
                        else
                            goto case GameState.Game;
                        break;

                    case GameState.CharacterSelect:
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

                        // Each of the four door panels slides 12 px per frame. It moves down
                        // toward y 654 while its controller is active and up toward y 90 while it
                        // is not. Since 654 - 90 = 564 = 47 x 12, a door starting at either end
                        // lands exactly on the other end.
                        for (int i = 0; i < 4; i++)
                        {
                            if (controllerActivated[i])
                            {
                                if (charSelectBackgroundTL[i].Y < 654)
                                    charSelectBackgroundTL[i].Y += 12;
                            }
                            else if (charSelectBackgroundTL[i].Y > 90)
                            {
                                charSelectBackgroundTL[i].Y -= 12;
                                // While a door is closing, the portrait is still drawn underneath
                                // it at x 243 + 265i. The door itself is drawn in the second loop,
                                // so it covers the portrait as it slides down.
                                portaitRect.X = 110 + 132 + 1 + i * 265;
                                spriteBatch.Draw(btnChsPortraits[buttonHighlighted[i]],
                                    portaitRect,
                                    null, Color.White, 0f,
                                    portraitCenter, SpriteEffects.None, 0f);
                            }

                        }

                        // Particles are drawn between the closing-door portraits and the active
                        // portraits, so particles appear behind the selectable characters.
                        for (int i = 0; i < particles.Length; i++)
                        {
                            if (particles[i].lifeLeft > 0)
                                particles[i].Draw(spriteBatch);
                        }

                        // draw character portraits (and light effect) and selection zone
                        Vector2 v = Vector2.Zero;
                        for (int i = 0; i < 4; i++)
                        {
                            if (controllerActivated[i])
                            {
                                portaitRect.X = (110 + 132) + 1 + (i * 265);
                                spriteBatch.Draw(btnChsPortraits[buttonHighlighted[i]],
                                    portaitRect,
                                    null, Color.White, 0f,
                                    portraitCenter, SpriteEffects.None, 0f);
                                // The just-selected flash works like this. Changing the blend
                                // state requires ending the batch, so the portrait is redrawn
                                // charJustSelectedTimer times in an additive pass; more copies
                                // give a brighter flash. The batch is then restored to immediate
                                // non-premultiplied for the rest of the screen.
                                if (charJustSelectedTimer[i] > 0)
                                {
                                    spriteBatch.End();
                                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);
                                    for (int j = 0; j < charJustSelectedTimer[i]; j++)
                                        spriteBatch.Draw(btnChsPortraits[buttonHighlighted[i]],
                                            portaitRect,
                                            null, Color.White, 0f,
                                            portraitCenter, SpriteEffects.None, 0f);
                                    spriteBatch.End();
                                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                                    v.X = portaitRect.X;
                                    v.Y = portaitRect.Y + 128;

                                    // The name fades in and shrinks as the timer runs down: alpha
                                    // is 255 - 32t and scale is 0.75 + t/16. For t = 4 that gives
                                    // alpha 127 at scale 1.0, and for t = 1 alpha 223 at scale
                                    // 0.8125. Character 3's name is tilted by -0.25 rad, here and
                                    // in the settled state.
                                    spriteBatch.Draw(sprChsNames[buttonHighlighted[i]], v,
                                        null, new Color(255, 255, 255, (int)(byte)(255 - charJustSelectedTimer[i] * 32)),
                                        buttonHighlighted[i] == 3 ? -0.25f : 0f,
                                        new Vector2(sprChsNames[buttonHighlighted[i]].Width,
                                            sprChsNames[buttonHighlighted[i]].Height) / 2,
                                        0.75f + (charJustSelectedTimer[i] / 16f), SpriteEffects.None, 0);
                                    // The timer counts down here in Draw, so the flash lasts a
                                    // number of drawn frames, not updates.
                                    charJustSelectedTimer[i]--;
                                }
                                else if (charSelected[i] == -1)
                                {
                                    v.X = (portaitRect.Left - portaitRect.Width / 2) + 42 + arrowVar;
                                    v.Y = portaitRect.Top;
                                    spriteBatch.Draw(sprIndTriangle, v,
                                        null, Color.White, (float)(Math.PI / 2),
                                        Vector2.UnitX * sprIndTriangle.Width / 2, 1f, SpriteEffects.None, 0);
                                    v.X = (portaitRect.Right - portaitRect.Width / 2) - 54 - arrowVar;
                                    spriteBatch.Draw(sprIndTriangle, v,
                                        null, Color.White, -(float)(Math.PI / 2),
                                        Vector2.UnitX * sprIndTriangle.Width / 2, 1f, SpriteEffects.None, 0);

                                    v.X = portaitRect.Left; v.Y = portaitRect.Center.Y - (128);
                                    DrawOutlineText(font, "Press A to Select",
                                        v - font.MeasureString("Press A to Select") / 2,
                                        Color.White, Color.Black);
                                }
                                else
                                {
                                    // Once chosen, the name is shown at full opacity and at scale
                                    // 0.75, 128 px below the portrait's position.
                                    v.X = portaitRect.X;
                                    v.Y = portaitRect.Y + 128;

                                    spriteBatch.Draw(sprChsNames[buttonHighlighted[i]], v,
                                        null, Color.White, buttonHighlighted[i] == 3 ? -0.25f: 0f,
                                        new Vector2(sprChsNames[buttonHighlighted[i]].Width,
                                            sprChsNames[buttonHighlighted[i]].Height) / 2,
                                        0.75f, SpriteEffects.None, 0);
                                }
                            }
                            // The door is drawn after the portrait for every slot, so it covers
                            // the portrait. Its labels are placed relative to the door's top-left
                            // corner, so they slide with it.
                            charSelectBackgroundTL[i].X = 110 + i * 265;
                            spriteBatch.Draw(sprCharDoor, charSelectBackgroundTL[i], null, Color.White, 0f, Vector2.Zero, 1, SpriteEffects.None, 0f);
                            v.X = 130; v.Y = 289;
                            DrawOutlineText(font, "Player " + (i + 1), charSelectBackgroundTL[i] + v - font.MeasureString("Player " + (i + 1)) / 2, Color.White, Color.Black);
                            v.Y = 313;
                            DrawOutlineText(font, "Press Start", charSelectBackgroundTL[i] + v - font.MeasureString("Press Start") / 2, Color.White, Color.Black);
                        }

                        //Frame over top
                        spriteBatch.Draw(sprChsFrame, Vector2.UnitX * (screenWidth - 1280), null, Color.White, 0f, Vector2.Zero, 1280f / sprChsFrame.Width, SpriteEffects.None, 0);


                        //char selection continue regions
                        int allSelected = Engine.PvP ? 2 : 1;
                        // PvP needs two chosen characters and the campaign needs one. Each slot
                        // with a chosen character lowers the count, so zero or less means enough
                        // players are ready.
                        for (int i = 0; i < charSelected.Length; i++)
                        {
                            if (charSelected[i] >= 0)
                                allSelected--;
                        }
                        if (allSelected <= 0)
                        {
                            // The countdown shows only while the timer is below 300. The seconds
                            // shown are timer/60 + 1, using integer division, so 299 shows 5, 60
                            // shows 2 and 0 shows 1.
                            if (charSelectConfirmTimer < 300)
                            {
                                DrawOutlineText(font, "Game will begin in " + (charSelectConfirmTimer / 60 + 1) + " seconds.",
                                    screenCenter - font.MeasureString("Game will begin in " + charSelectConfirmTimer / 60 + " seconds.") / 2,
                                    Color.White, Color.Black);
                            }
                        }
                        else
                        {
                            if (Engine.PvP)
                            {
                                DrawOutlineText(font, "Waiting for more players...", screenCenter + debugPosY * 10 - font.MeasureString("Waiting for more players...") / 2, Color.White, Color.Black);
                            }
                        }


                        DrawOutlineText(font, "Choose your character", screenCenter - debugPosY * 15.5f - font.MeasureString("Choose your character") / 2, Color.White, Color.Black);

                        DrawFadeToBlack();
                        spriteBatch.End();
                        break;

                    case GameState.LevelSelect:
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                        if (!Engine.PvP)
                        {
                            // The campaign carousel has seven slots with the selected level in the
                            // middle slot (i = 3). Slot i shows level btnSelectedIndex - 3 + i,
                            // placed 224 px per step from lvlSelDefPos and shifted by
                            // btnLvlsOffset.
                            for (int i = 0; i < 7; i++)
                            {
                                // The clamped index keeps the lookup in range even for slots that
                                // the test below then skips.
                                Texture2D sprLevelButton = btnLvls[
                                    MathHelper.Clamp(btnSelectedIndex - 3 + i, 0, btnLvls.Length - 1)];
                                // A slot is drawn only when its level exists, is at most
                                // levelsUnlocked + 1, and is at most 12. The first level past the
                                // unlocked ones shows the Locked texture, and later ones are not
                                // drawn. For example, with levelsUnlocked at 2, levels 0 to 2 are
                                // normal, 3 shows as locked, and 4 onward are hidden.
                                if (btnSelectedIndex - 3 + i >= 0 &&
                                    btnSelectedIndex - 3 + i <= btnLvls.Length - 1 &&
                                    btnSelectedIndex - 3 + i <= Engine.levelsUnlocked + 1 &&
                                    btnSelectedIndex - 3 + i <= 12)
                                {
                                    if (btnSelectedIndex - 3 + i > Engine.levelsUnlocked)
                                        sprLevelButton = btnLvls[(int)LevelSelectButton.levels.Locked];
                                    // The scale is SmoothStep(0, 1, (lvlSelDefPos.X - d) / 640),
                                    // where d is the slot's horizontal distance from the default
                                    // position; SmoothStep clamps its amount to 0..1. For example,
                                    // with lvlSelDefPos.X at 640 and no offset, a neighbour 224 px
                                    // away gets t = 0.65 and a scale of about 0.72. Slots 640 px
                                    // or more away shrink to nothing.
                                    spriteBatch.Draw(sprLevelButton,
                                        lvlSelDefPos + (Vector2.UnitX * 224 * (-3 + i)) + btnLvlsOffset,
                                        null, Color.White, 0f, Vector2.One * 110 + Vector2.UnitY * 110, MathHelper.SmoothStep(0f, 1, (Math.Max((lvlSelDefPos.X - Math.Abs(224 * (-3 + i) + btnLvlsOffset.X)) / (640f), 0))), SpriteEffects.None, 0f);
                                }
                            }
                            // The selected level's name comes from levelNames[btnSelectedIndex -
                            // 1], so levelNames runs one index behind the buttons. The neighbour
                            // captions use btnSelectedIndex and btnSelectedIndex - 2 for the same
                            // reason.
                            DrawOutlineText(font, levelNames[btnSelectedIndex - 1], lvlSelDefPos - Vector2.UnitY * 256 - font.MeasureString(levelNames[btnSelectedIndex - 1]) / 2, Color.White, Color.Black);
                            // The right-hand caption appears only while btnSelectedIndex is below
                            // 12. It reads Locked when the next level is the first one past
                            // levelsUnlocked.
                            if (btnSelectedIndex < 12)
                                DrawOutlineText(font,
                                    btnSelectedIndex == Engine.levelsUnlocked ? "Locked" : levelNames[btnSelectedIndex],
                                    lvlSelDefPos + Vector2.UnitX * 224 - Vector2.UnitY * 192 - font.MeasureString(btnSelectedIndex == Engine.levelsUnlocked ? "Locked" : levelNames[btnSelectedIndex]) / 2,
                                    Color.White, Color.Black);
                            if (btnSelectedIndex > 0)
                                DrawOutlineText(font,
                                    btnSelectedIndex == 0 ? "Locked" : levelNames[btnSelectedIndex - 2],
                                    lvlSelDefPos - Vector2.UnitX * 224 - Vector2.UnitY * 192 - font.MeasureString(btnSelectedIndex == 0 ? "Locked" : levelNames[btnSelectedIndex - 2]) / 2,
                                    Color.White, Color.Black);

                            // Only the "High Score: " prefix is measured for centring, so the
                            // score digits extend to the right of centre.
                            DrawOutlineText(font, "High Score: " + Engine.highScores[btnSelectedIndex], lvlSelDefPos + Vector2.UnitY * 16 - font.MeasureString("High Score: ") / 2, Color.White, Color.Black);
                        }
                        else
                        {
                            // The PvP carousel has no locks and wraps around. All seven slots are
                            // always drawn, using the same spacing and scaling as the campaign
                            // carousel.
                            for (int i = 0; i < 7; i++)
                            {
                                Texture2D sprLevelButton = btnLvlsPvP[
                                    MathHelper.Clamp(btnSelectedIndex - 3 + i, 0, btnLvlsPvP.Length - 1)];
                                // A single wrap step brings out-of-range indices back into the
                                // array. For example, with 5 maps and selection 0, slot 0 asks for
                                // -3 and shows map 2. One step is enough only while btnLvlsPvP has
                                // at least three entries.
                                if (btnSelectedIndex - 3 + i < 0)
                                    sprLevelButton = btnLvlsPvP[btnSelectedIndex + btnLvlsPvP.Length - 3 + i];
                                if (btnSelectedIndex - 3 + i > btnLvlsPvP.Length - 1)
                                    sprLevelButton = btnLvlsPvP[btnSelectedIndex - btnLvlsPvP.Length - 3 + i];

                                spriteBatch.Draw(sprLevelButton,
                                    lvlSelDefPos + (Vector2.UnitX * 224 * (-3 + i)) + btnLvlsOffset,
                                    null, Color.White, 0f, Vector2.One * 110 + Vector2.UnitY * 110, MathHelper.SmoothStep(0f, 1, (Math.Max((lvlSelDefPos.X - Math.Abs(224 * (-3 + i) + btnLvlsOffset.X)) / (640f), 0))), SpriteEffects.None, 0f);
                            }
                        }

                        // In gearRotScale, X holds a gear's rotation and Y its scale. Gears 0 to 3
                        // are drawn before the frame so it covers them, and gear 4 is drawn after
                        // it so it sits on top.
                        for (int i = 0; i < 4; i++)
                        {
                            spriteBatch.Draw(sprLvlsGear, gearPos[i], null, Color.White, gearRotScale[i].X, gearCenter, gearRotScale[i].Y, SpriteEffects.None, 0);
                        }

                        // The frame is drawn at the origin at double size.
                        spriteBatch.Draw(sprLvlsFrame, Vector2.Zero, null, Color.White, 0f, Vector2.Zero, 2, SpriteEffects.None, 0);

                        spriteBatch.Draw(sprLvlsGear, gearPos[4], null, Color.White, gearRotScale[4].X, gearCenter, gearRotScale[4].Y, SpriteEffects.None, 0);

                        DrawOutlineText(font, "Select a level", screenCenter - debugPosY * 13 - font.MeasureString("Select a level") / 2, Color.White, Color.Black);    

                        DrawFadeToBlack();

                        // The difficulty picker is drawn after the fade so it stays visible over
                        // it. Engine.difficulty values -1 to 2 match rows Easy, Normal, Hard and
                        // Epic, whose tops sit at screenCenter.Y + 33i. Each label sits 2 px below
                        // its row; Easy, for example, is at -31 against a row top of -33.
                        if (selectDifficulty)
                        {
                            for (int i = -1; i < 3; i++)
                                spriteBatch.Draw(Engine.difficulty == i ? btnPmuBkgHighlighted : btnPmuBkg,
                                    new Vector2(screenCenter.X - 190, screenCenter.Y + 33 * i), Color.White);

                            DrawOutlineText(font2, "Select Difficulty", new Vector2((int)(screenCenter.X - font2.MeasureString("Select Difficulty").X / 2), screenCenter.Y - 72), Color.Ivory, Color.Black);
                            DrawOutlineText(font, "Easy", new Vector2((int)(screenCenter.X - font.MeasureString("Easy").X / 2), screenCenter.Y + 31 - 62), Color.White, Color.Black);
                            DrawOutlineText(font, "Normal", new Vector2((int)(screenCenter.X - font.MeasureString("Normal").X / 2), screenCenter.Y + 64 - 62), Color.White, Color.Black);
                            DrawOutlineText(font, "Hard", new Vector2((int)(screenCenter.X - font.MeasureString("Hard").X / 2), screenCenter.Y + 97 - 62), Color.White, Color.Black);
                            DrawOutlineText(font, "Epic", new Vector2((int)(screenCenter.X - font.MeasureString("Epic").X / 2), screenCenter.Y + 130 - 62), Color.White, Color.Black);
                        }
                        spriteBatch.End();
                        break;

                    case GameState.Game:
                        if (!Loading)
                        {
                            // TileCount is zeroed every frame before any layers are drawn.
                            LevelEngine.Engine.TileCount = 0;
                            // The world passes use camera.TransformMatrix, so everything drawn in
                            // them is in level coordinates. Background and below-player layers
                            // come first, so everything after covers them.
                            spriteBatch.Begin(SpriteSortMode.Immediate,
                            BlendState.NonPremultiplied, SamplerState.LinearClamp,
                            DepthStencilState.None, RasterizerState.CullCounterClockwise, null, camera.TransformMatrix);

                            DrawBackground();

                            DrawLayersBelowPlayer();
                            spriteBatch.End();

                            // The boss health bar is drawn in an untransformed screen pass. Later
                            // world passes are drawn after it, so world sprites overlapping it
                            // will cover it.
                            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                            if (levelBoss != null && levelBoss.active)
                            {
                                levelBoss.healthBar.Draw(spriteBatch);
                            }
                            spriteBatch.End();

                            // Particles flagged behindCollison are drawn before any characters:
                            // additive ones in this pass, non-additive ones in the next.
                            spriteBatch.Begin(SpriteSortMode.Immediate,
                            BlendState.Additive, SamplerState.LinearClamp,
                            DepthStencilState.None, RasterizerState.CullCounterClockwise, null, camera.TransformMatrix);

                            for (int i = 0; i < particles.Length; i++)
                            {
                                if (particles[i].lifeLeft > 0 && particles[i].behindCollison && particles[i].additive)
                                    particles[i].Draw(spriteBatch);
                            }
                            spriteBatch.End();

                            spriteBatch.Begin(SpriteSortMode.Immediate,
                            BlendState.NonPremultiplied, SamplerState.LinearClamp,
                            DepthStencilState.None, RasterizerState.CullCounterClockwise, null, camera.TransformMatrix);

                            for (int i = 0; i < particles.Length; i++)
                            {
                                if (particles[i].lifeLeft > 0 && particles[i].behindCollison && !particles[i].additive)
                                    particles[i].Draw(spriteBatch);
                            }

                            // Spawn points are never drawn on level 9.
                            for (int i = 0; i < spawnPoints.Count; i++)
                            {
                                if (spawnPoints[i].Activated && Engine.CurrentLevel != 9)
                                    spawnPoints[i].Draw(spriteBatch);
                            }

                            // Every enemy in EnemiesOnScreen gets its normal draw here. Some are
                            // drawn again further down for overlays.
                            for (int i = 0; i < EnemiesOnScreen.Count; i++)
                            {
                                EnemiesOnScreen[i].Draw(spriteBatch);
                            }
                            // The level 4 campaign boss appears inside a TV set before the crate
                            // drops and while screenLocks[5] is locked. The draw order is: TV
                            // back, then the crack once the boss is dead and its deathTimer is 0,
                            // then the boss, then the TV front, then an additive static overlay.
                            if (Engine.CurrentLevel == 4 && !Engine.PvP)
                            {

                                if (!sho1CrateDrop && screenLocks[5].screenLocked)
                                {
                                    spriteBatch.Draw(sprTVBehind, new Vector2(30318, 611), Color.White);
                                    if (!levelBoss.alive && levelBoss.deathTimer == 0)
                                    {
                                        spriteBatch.Draw(sprTVCrack, new Vector2(30372, 675), Color.White);
                                    }

                                }
                            }
                            // The boss is drawn only while its deathTimer is above 0. On level 4
                            // it is drawn only during the TV phase described above.
                            if (levelBoss != null && levelBoss.deathTimer > 0)
                            {
                                if (Engine.CurrentLevel != 4 || (!sho1CrateDrop && screenLocks[5].screenLocked))
                                    levelBoss.Draw(spriteBatch);
                            }

                            if (Engine.CurrentLevel == 4 && !Engine.PvP)
                            {
                                if (!sho1CrateDrop && screenLocks[5].screenLocked)
                                {
                                    spriteBatch.Draw(sprTVInFront, new Vector2(30977, 608), Color.White);
                                    spriteBatch.End();
                                    spriteBatch.Begin(SpriteSortMode.Immediate,
                                    BlendState.Additive, SamplerState.LinearClamp,
                                    DepthStencilState.None, RasterizerState.CullCounterClockwise, null, camera.TransformMatrix);
                                    // The overlay frame is re-rolled until it differs from last
                                    // frame's, so the static changes every frame. The loop ends
                                    // only if sprTVOverlay holds at least two textures.
                                    int old = overlayNum;
                                    while (overlayNum == old)
                                    {
                                        overlayNum = random.Next(sprTVOverlay.Length);
                                    }
                                    // The overlay is stretched over a 602x477 area inside the TV
                                    // at fixed level coordinates.
                                    spriteBatch.Draw(sprTVOverlay[overlayNum], new Rectangle(30373, 649, 602, 477), Color.White);
                                    spriteBatch.End();
                                    spriteBatch.Begin(SpriteSortMode.Immediate,
                                    BlendState.NonPremultiplied, SamplerState.LinearClamp,
                                    DepthStencilState.None, RasterizerState.CullCounterClockwise, null, camera.TransformMatrix);
                                }
                                else if (sho1CrateDrop)
                                    spriteBatch.Draw(sprTVCrate, new Vector2(30321, sho1CrateY), Color.White);
                            }

                            // NPCs that overlap screenRect are drawn here, before the players. On
                            // level 8 they are drawn instead after the above-player layers.
                            if (Engine.CurrentLevel != 8)
                            {
                                for (int i = 0; i < NPCs.Count; i++)
                                {
                                    if (NPCs[i].Bounds.Intersects(screenRect))
                                        NPCs[i].Draw(spriteBatch);
                                }
                            }

                            // A respawning player is drawn when respawnTimer % 5 is 0, 1 or 2,
                            // which gives a blink of 3 visible frames in 5. For example, a timer
                            // of 7 draws and 8 does not. A timer of 0 always draws.
                            for (int i = 0; i < players.Count; i++)
                            {
                                if (players[i].respawnTimer == 0 || players[i].respawnTimer % 5 == 0 || players[i].respawnTimer % 5 == 1 || players[i].respawnTimer % 5 == 2)
                                    players[i].Draw(spriteBatch);
                            }


                            // Idle goblins are drawn a second time after the players so they
                            // appear in front of them.
                            for (int i = 0; i < EnemiesOnScreen.Count; i++)
                            {
                                if (EnemiesOnScreen[i] is Goblin)
                                {
                                    Goblin temp = (Goblin)EnemiesOnScreen[i];
                                    if (temp.state == Goblin.State.Idle)
                                        EnemiesOnScreen[i].Draw(spriteBatch);
                                }
                            }

                            for (int i = 0; i < weaponSpawnPoints.Count; i++)
                            {
                                weaponSpawnPoints[i].Draw(spriteBatch);
                            }

                            // Pickups are culled against a view grown by 64 px on every side, so
                            // pickups partly off screen still appear. The shrink afterwards
                            // restores screenRect for the ordnance and level 8 NPC culling that
                            // follows.
                            screenRect.Inflate(64, 64);
                            for (int i = 0; i < weaponPickupList.Count; i++)
                            {
                                if (weaponPickupList[i].rect.Intersects(screenRect))
                                {
                                    // The indicator triangle is centred, with origin (16, 16), at
                                    // the pickup centre plus its arrowOffset, and is drawn before
                                    // the pickup itself.
                                    spriteBatch.Draw(sprIndTriangle, weaponPickupList[i].center + weaponPickupList[i].arrowOffset,
                                        null, Color.White, 0f, Vector2.One * 16, 1, SpriteEffects.None, 0);
                                    weaponPickupList[i].Draw(spriteBatch);
                                }
                            }
                            screenRect.Inflate(-64, -64);

                            for (int i = 0; i < ordnanceList.Count; i++)
                            {
                                // Black holes are left for a later pass. Lasers and shields are
                                // drawn regardless of position, and all other ordnance only when
                                // its first rectangle overlaps the view.
                                if (!(ordnanceList[i] is BlackHole) && (ordnanceList[i] is LevelEngine.Laser || ordnanceList[i] is LevelEngine.shield ||
                                    ordnanceList[i].rectArray[0].Intersects(screenRect)))
                                    ordnanceList[i].Draw(spriteBatch);
                            }

                            for (int i = 0; i < RevParticles.Count; i++)
                                RevParticles[i].Draw(spriteBatch);
                            spriteBatch.End();

                            
                            // This additive pass brightens things already drawn, adding flashes on
                            // top of the normal sprites.
                            spriteBatch.Begin(SpriteSortMode.Immediate,
                            BlendState.Additive, SamplerState.LinearClamp,
                            DepthStencilState.None, RasterizerState.CullCounterClockwise, null, camera.TransformMatrix);

                            // Frozen walls are drawn additively here on top of their normal
                            // appearance.
                            for (int i = 0; i < wallsOnScreen.Count; i++)
                            {
                                if (wallsOnScreen[i].frozen)
                                    wallsOnScreen[i].Draw(spriteBatch);
                            }

                            for (int i = 0; i < EnemiesOnScreen.Count; i++)
                            {
                                // Enemies that were hit are drawn a second time additively as a
                                // hit flash. Thwomps are the exception and get no flash.
                                if (EnemiesOnScreen[i].hit && !(EnemiesOnScreen[i] is LevelEngine.Thwomp))
                                    EnemiesOnScreen[i].Draw(spriteBatch);
                                // This draws the freeze tint. A blue overlay is drawn at alpha (1
                                // - freezeCoeff) x 255. The colour is then reset to white with red
                                // and green set to 255 x (freezeCoeff + 1) / 2. For example, at
                                // freezeCoeff 0.5 the overlay alpha is 127 and red and green
                                // become 191, which leaves a blue tint on the enemy's next normal
                                // draw.
                                if (EnemiesOnScreen[i].freezeCoeff < 1)
                                {
                                    EnemiesOnScreen[i].color = Color.Blue;
                                    EnemiesOnScreen[i].color.A = (byte)((1 - EnemiesOnScreen[i].freezeCoeff) * 255);
                                    EnemiesOnScreen[i].Draw(spriteBatch);
                                    EnemiesOnScreen[i].color = Color.White;
                                    EnemiesOnScreen[i].color.G = EnemiesOnScreen[i].color.R = (byte)(255 * (EnemiesOnScreen[i].freezeCoeff + 1) / 2);
                                }
                            }

                            // The boss gets the same hit flash, under the same deathTimer and
                            // level 4 conditions as its normal draw.
                            if (levelBoss != null && levelBoss.hit && levelBoss.deathTimer > 0)
                            {
                                if (Engine.CurrentLevel != 4 || (!sho1CrateDrop && screenLocks[5].screenLocked))
                                    levelBoss.Draw(spriteBatch);
                            }

                            for (int i = 0; i < players.Count; i++)
                            {
                                if (players[i].hit)
                                    players[i].Draw(spriteBatch);
                            }

                            // Additive particles that are not behind the level geometry are drawn
                            // last in this pass.
                            for (int i = 0; i < particles.Length; i++)
                            {
                                if (particles[i].lifeLeft > 0 && particles[i].additive && !particles[i].behindCollison)
                                    particles[i].Draw(spriteBatch);
                            }
                            spriteBatch.End();

                            spriteBatch.Begin(SpriteSortMode.Immediate,
                            BlendState.NonPremultiplied, SamplerState.LinearClamp,
                            DepthStencilState.None, RasterizerState.CullCounterClockwise, null, camera.TransformMatrix);

                            // Walls with a texture are drawn here. Secret area objects wait until
                            // after the above-player layers, and exits are hidden on level 8.
                            for (int i = 0; i < wallsOnScreen.Count; i++)
                            {
                                if (wallsOnScreen[i].texture != null && !(wallsOnScreen[i] is SecretAreaObject))
                                {
                                    if (!(wallsOnScreen[i] is ExitLevel) || Engine.CurrentLevel != 8)
                                        wallsOnScreen[i].Draw(spriteBatch);
                                }
                            }

                            DrawLayersAbovePlayer();

                            for (int i = 0; i < wallsOnScreen.Count; i++)
                            {
                                // Secret area objects are drawn after the above-player layers so
                                // they cover the layers.
                                if (wallsOnScreen[i] is SecretAreaObject)
                                {
                                    wallsOnScreen[i].Draw(spriteBatch);
                                }
                            }
                            // On level 12 the boss is cast to BossFinal, so levelBoss must be one
                            // there. Its laser is drawn on top of the layers only while its AI is
                            // in the Laser state.
                            if (Engine.CurrentLevel == 12 && levelBoss.active && levelBoss.alive)
                            {
                                BossFinal temp = (BossFinal)levelBoss;
                                if (temp.AI == BossFinal.AIState.Laser)
                                    temp.DrawLaser(spriteBatch);
                            }

                            // Non-additive foreground particles are drawn here. Envir particles
                            // are left for the screen-space pass below.
                            for (int i = 0; i < particles.Length; i++)
                            {
                                if (particles[i].lifeLeft > 0 && !particles[i].additive && !particles[i].behindCollison && !particles[i].envir)
                                    particles[i].Draw(spriteBatch);
                            }

                            // Black holes, skipped in the earlier ordnance loop, are drawn here
                            // above the foreground layers.
                            for (int i = 0; i < ordnanceList.Count; i++)
                            {
                                if (ordnanceList[i] is LevelEngine.BlackHole)
                                    ordnanceList[i].Draw(spriteBatch);
                            }

                            if (Engine.CurrentLevel == 8)
                            {
                                for (int i = 0; i < NPCs.Count; i++)
                                {
                                    if (NPCs[i].Bounds.Intersects(screenRect))
                                        NPCs[i].Draw(spriteBatch);
                                }
                            }

                            if (Engine.showCollisions)
                                DrawCollisions();
                            if (Engine.CurrentLevel == 0 && !Engine.PvP)
                            {
                                DrawTutorialText();
                            }
                            spriteBatch.End();

                            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                            if (Engine.showCollisions)
                            {
                                // A 1165x663 box centred on screenCenter is drawn only while
                                // collision display is on.
                                Rectangle r = new Rectangle(0, 0, 1165, 663);
                                r.X = (int)screenCenter.X - r.Width / 2;
                                r.Y = (int)screenCenter.Y - r.Height / 2;
                                DrawBox(r);
                            }

                            // Envir particles are drawn without the camera transform, so they stay
                            // fixed on screen rather than in the level.
                            for (int i = 0; i < particles.Length; i++)
                            {
                                if (particles[i].lifeLeft > 0 && particles[i].envir)
                                    particles[i].Draw(spriteBatch);
                            }

                            DrawHud();

                            DrawDebug();

                            DrawFadeToBlack();

                            if (gameOver)
                            {
                                if (!Engine.PvP)
                                {
                                    Color temp = Color.White;
                                    // The alpha is gameOverTimer x 255 / 50: a timer of 25 gives
                                    // 127, and 50 gives full opacity.
                                    temp.A = (byte)(gameOverTimer * 255 / 50f);
                                    spriteBatch.Draw(sprGameOver, Engine.FullScreen, temp);
                                    spriteBatch.DrawString(font, "Press A to return",
                                        screenCenter - font.MeasureString("Press A to return") / 2
                                        + debugPosY * 12, temp);
                                }
                                else
                                {
                                    // The coefficient rises from 0 to 1 over the first 60 ticks of
                                    // gameOverTimer. It fades in the dark backdrop and text, and
                                    // shrinks the scaled elements, since their scale is divided by
                                    // it.
                                    float coefficient = 1f;
                                    if (gameOverTimer < 60)
                                        coefficient = gameOverTimer / 60f;

                                    Color temp = Color.Black;

                                    temp.A = (byte)(coefficient * 127);

                                    spriteBatch.Draw(LevelEngine.Engine.sprPixel, LevelEngine.Engine.FullScreen, temp);

                                    temp = Color.White;
                                    temp.A = (byte)(coefficient * 255);

                                    // The text scale is 2 / coefficient. At a timer of 30 the
                                    // coefficient is 0.5, so the scale is 4, settling to 2 at 60.
                                    spriteBatch.DrawString(font, "Winner!", screenCenter - debugPosY * 12, temp,
                                        0, font.MeasureString("Winner!") / 2, 2 / coefficient, SpriteEffects.None, 0);

                                    // players[0] is shown as the winner unless the rules are First
                                    // to 5. In that case the first player, in list order, whose
                                    // kill count is exactly 5 is shown.
                                    Player p = players[0];

                                    if (currentPvPRules == PvPRules.FirstTo5)
                                    {
                                        for (int i = 0; i < players.Count; i++)
                                        {
                                            if (Engine.PvPCharsKills[players[i].name] == 5)
                                            {
                                                p = players[i];
                                                break;
                                            }
                                        }
                                    }

                                    // A single pixel is scaled to (128 + 66) / coefficient with
                                    // its origin at the pixel's centre. This makes a white square
                                    // centred behind the winner's portrait.
                                    spriteBatch.Draw(LevelEngine.Engine.sprPixel, screenCenter - debugPosY * 6, null, temp, 0, Vector2.One / 2, (128 + 66) / coefficient, SpriteEffects.None, 0);

                                    spriteBatch.Draw(charPortraits[p.name], screenCenter - debugPosY * 6, null, temp, 0, Vector2.One * 128, 0.75f / coefficient, SpriteEffects.None, 0);

                                    spriteBatch.DrawString(font, "Kills: " + Engine.PvPCharsKills[p.name], screenCenter - debugPosY / 2, Color.White, 0, font.MeasureString("Kills: " + Engine.PvPCharsKills[p.name]) / 2, 1 / coefficient, SpriteEffects.None, 0);

                                    // The loser row starts at screenCenter.X - Count x 265 / 2,
                                    // using integer division, and steps 265 px before each
                                    // non-winner. With 4 entries it starts 530 px left of centre,
                                    // so the three losers sit at -265, 0 and +265.
                                    Vector2 winningPosition = new Vector2(screenCenter.X - Engine.PvPCharsKills.Count * 265 / 2, 448);
                                    foreach (Player.character character in Engine.PvPCharsKills.Keys)
                                    {
                                        if (p.name != character)
                                        {
                                            winningPosition.X += 265;
                                            spriteBatch.Draw(LevelEngine.Engine.sprPixel, winningPosition, null, Color.White, 0, Vector2.One / 2, (64 + 66) / coefficient, SpriteEffects.None, 0);

                                            spriteBatch.Draw(charPortraits[character], winningPosition, null, Color.White, 0, Vector2.One * 128, 1f / 2 / coefficient, SpriteEffects.None, 0);

                                            spriteBatch.DrawString(font, "Kills: " + Engine.PvPCharsKills[character], winningPosition + debugPosY * 4, Color.White, 0, font.MeasureString("Kills: " + Engine.PvPCharsKills[character]) / 2, 1 / coefficient, SpriteEffects.None, 0);
                                        }
                                    }

                                    // The return prompt appears only once gameOverTimer reaches
                                    // 120.
                                    if (gameOverTimer >= 120)
                                        spriteBatch.DrawString(font, "Press A to return",
                                        screenCenter - font.MeasureString("Press A to return") / 2
                                        + debugPosY * 12, Color.White);
                                }
                            }
                            else if (statScreen && transitionTimer == 15 && !dialog.Enabled)
                            {
                                // The stat screen appears only when statScreen is set,
                                // transitionTimer is exactly 15, and no dialog is open. There is
                                // one column per active controller with a chosen character.
                                // Columns are spaced 15 debugPosX apart, and the player headings
                                // 16 apart.
                                for (int i = 0; i < 4; i++)
                                {
                                    if (controllerActivated[i])
                                    {
                                        if (charSelected[i] > -1)
                                        {
                                            Player p = FindPlayerUsingController(i);
                                            DrawOutlineText(font, "Player " + (p.controllerIndex + 1),
                                                debugPosX * 6 + debugPosY * 7 + debugPosX * i * 16, Color.White, Color.Black);
                                            DrawOutlineText(font, "Base points:" + p.statTracker.basePoints,
                                                debugPosX * 3.3f + debugPosY * 10 + debugPosX * i * 15, Color.White, Color.Black);
                                            DrawOutlineText(font, "Lives Left: " + playerLives[p.controllerIndex],
                                                debugPosX * 3.3f + debugPosY * 13 + debugPosX * i * 15, Color.White, Color.Black);
                                            DrawOutlineText(font, "Kills: " + p.statTracker.enemiesKilled,
                                                debugPosX * 3.3f + debugPosY * 15 + debugPosX * i * 15, Color.White, Color.Black);
                                            DrawOutlineText(font, "Damage Dealt: " + (int)(p.statTracker.damageDealt),
                                                debugPosX * 3.3f + debugPosY * 17 + debugPosX * i * 15, Color.White, Color.Black);
                                            DrawOutlineText(font, "Damage Taken: " + (int)(p.statTracker.damageTaken),
                                                debugPosX * 3.3f + debugPosY * 19 + debugPosX * i * 15, Color.White, Color.Black);
                                            DrawOutlineText(font, "Shots Fired: " + p.statTracker.shotsFired,
                                                debugPosX * 3.3f + debugPosY * 21 + debugPosX * i * 15, Color.White, Color.Black);
                                            // Accuracy is hits over shots, multiplied by 1000,
                                            // rounded, then divided by 10, which gives one decimal
                                            // place. For example, 37 hits from 90 shots gives 411
                                            // and shows 41.1%. Zero shots shows 0 instead of
                                            // dividing.
                                            DrawOutlineText(font, "Accuracy: " + (p.statTracker.shotsFired > 0 ? Math.Round(((float)p.statTracker.shotsHit / (float)p.statTracker.shotsFired) * 1000) / 10 : 0) + "%",
                                                debugPosX * 3.3f + debugPosY * 23 + debugPosX * i * 15, Color.White, Color.Black);
                                            DrawOutlineText(font, "Weapons Found: " + p.statTracker.weaponsFound,
                                                debugPosX * 3.3f + debugPosY * 25 + debugPosX * i * 15, Color.White, Color.Black);
                                            // The stored continuesUsed is shown minus one.
                                            DrawOutlineText(font, "Continues Used: " + (p.statTracker.continuesUsed - 1),
                                                debugPosX * 3.3f + debugPosY * 27 + debugPosX * i * 15, Color.White, Color.Black);
                                            DrawOutlineText(font, "Net Points: " + p.statTracker.points,
                                               debugPosX * 3.3f + debugPosY * 29 + debugPosX * i * 15, Color.White, Color.Black);
                                        }
                                    }
                                }
                                DrawOutlineText(font, "Press A to continue",
                                    new Vector2(screenCenter.X, screenCenter.Y + 295) - font.MeasureString("Press A to continue") / 2,
                                    Color.White, Color.Black);
                            }

                            // Each countdown digit covers 60 ticks of PvPTimer, and its scale is
                            // (PvPTimer - threshold) / 20. For example, at 240 the 3 has scale 3,
                            // and at 181 it has scale 0.05. FIGHT! uses PvPTimer / 20 in its final
                            // 60 ticks.
                            if (PvPTimer > 0)
                            {
                                string ruleName = currentPvPRules == PvPRules.LMS ? "Last Man Standing" : "First to 5";
                                DrawOutlineText(font2, ruleName, screenCenter - debugPosY * 5 - font2.MeasureString(ruleName) / 2, Color.White, Color.Black);
                                if (PvPTimer > 180)
                                    spriteBatch.DrawString(font2, "3", screenCenter, Color.White, 0,
                                        font2.MeasureString("3") / 2,
                                        (PvPTimer - 180) / 20f,
                                        SpriteEffects.None, 0);
                                else if (PvPTimer > 120)
                                    spriteBatch.DrawString(font2, "2", screenCenter, Color.White, 0,
                                        font2.MeasureString("2") / 2,
                                        (PvPTimer - 120) / 20f,
                                        SpriteEffects.None, 0);
                                else if (PvPTimer > 60)
                                    spriteBatch.DrawString(font2, "1", screenCenter, Color.White, 0,
                                        font2.MeasureString("1") / 2,
                                        (PvPTimer - 60) / 20f,
                                        SpriteEffects.None, 0);
                                else if (PvPTimer > 0)
                                    spriteBatch.DrawString(font2, "FIGHT!", screenCenter, Color.White, 0,
                                        font2.MeasureString("FIGHT!") / 2,
                                        (PvPTimer) / 20f,
                                        SpriteEffects.None, 0);
                            }
                            spriteBatch.End();

                            // The world for this frame is finished. If a pause state is what led
                            // here, the flag is set and control jumps back so that case draws its
                            // overlay on top.
                            if (State == GameState.PauseMenu)
                            {
                            drawPauseFadeToBlack = true;
                                goto case GameState.PauseMenu;
                            }
                            else if (State == GameState.HelpPause)
                            {
                            drawPauseFadeToBlack = true;
                                goto case GameState.HelpPause;
                            }
                        }
                        else
                        {
                            // This is the loading screen: a dimmed background with all non-envir
                            // particles drawn over it.
                            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                            spriteBatch.Draw(intBkgLoading, LevelEngine.Engine.FullScreen, Color.DimGray);
                            for (int i = 0; i < particles.Length; i++)
                            {
                                if (particles[i].lifeLeft > 0 && !particles[i].envir)
                                    particles[i].Draw(spriteBatch);
                            }

                            if (!Engine.PvP)
                            {
                                // In the campaign, the button for the level being loaded is drawn
                                // at full scale, 140 px below the default carousel position.
                                if (LevelEngine.Engine.CurrentLevel >= 0)
                                    spriteBatch.Draw(btnLvls[LevelEngine.Engine.CurrentLevel],
                                        lvlSelDefPos + Vector2.UnitY * 140 + btnLvlsOffset,
                                            null, Color.White, 0f, Vector2.One * 110 + Vector2.UnitY * 110, 1f, SpriteEffects.None, 0f);

                            }
                            else
                            {
                                // In PvP, the chosen fighters are laid out in a row with "vs."
                                // between them. This starts from the second value of updateTimer.
                                if (updateTimer >= 1)
                                {
                                    int allCharacters = 0;
                                    for (int i = 0; i < 4; i++)
                                        if (charSelected[i] >= 0)
                                            allCharacters++;

                                    Vector2 portraitPos = Vector2.UnitY * 512;
                                    int rank = 0;
                                    for (int i = 0; i < 4; i++)
                                    {
                                        if (charSelected[i] > -1)
                                        {
                                            // The row is centred on the count of chosen slots,
                                            // with each portrait 265 px further right. For
                                            // example, with two fighters they sit at centre - 201
                                            // and centre + 64.
                                            portraitPos.X = (int)(screenCenter.X - allCharacters * 265 / 2f + rank * 265 + 64);
                                            portraitPos.Y = 512;

                                            // A pixel is scaled to 132 and offset 2 px up and
                                            // left, making a white frame behind the half-scale
                                            // portrait.
                                            spriteBatch.Draw(LevelEngine.Engine.sprPixel, portraitPos - Vector2.One * 2, null, Color.White, 0, Vector2.Zero, 128 + 4, SpriteEffects.None, 0);

                                            // Fighters in the second half of the row are mirrored
                                            // so they face the others; the test uses integer
                                            // division. For example, with three fighters count/2
                                            // is 1, so ranks 1 and 2 are flipped.
                                            spriteBatch.Draw(charPortraits[FindPlayerUsingController(i).name], portraitPos, null, Color.White, 0f, Vector2.Zero, 0.5f, rank + 1 > allCharacters / 2 ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0);
                                            // "vs." is centred 196.5 px right and 64 px below the
                                            // current portrait, between it and the next one, and
                                            // is skipped after the last fighter.
                                            if (rank < allCharacters - 1)
                                            {
                                                portraitPos.X += 196.5f;
                                                portraitPos.Y += 64;
                                                DrawOutlineText(font, "vs.", portraitPos - font.MeasureString("vs.") / 2, Color.White, Color.Black);
                                            }
                                            rank++;
                                        }
                                    }
                                }
                            }

                            DrawOutlineText(font, "Loading...", screenCenter - font.MeasureString("Loading...") / 2 - debugPosY * 7, Color.White, Color.Black);
                            spriteBatch.End();
                        }
                        // A running cinematic is drawn over either the world or the loading
                        // screen, using the same font choice as on the main menu.
                        if (currentCinematic != null && currentCinematic.alive)
                        {
                            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                            currentCinematic.Draw(spriteBatch,
                                                        !standardDef? font: font2,
                                                        !standardDef? 1f: 0.95f);
                            spriteBatch.End();
                        }
                        break;
                }
                // The trial-mode label is drawn after every state, in its own screen pass.
                if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                {
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                    DrawOutlineText(font, "Trial mode", debugPosX*3 + debugPosY* 32, HUDFadeTextColor1, HUDFadeTextColor2);
                    spriteBatch.End();
                }
            }
            else
                skipDraw = false;
            // base.Draw is always called, even on a skipped frame.
            base.Draw(gameTime);
        }
    }
}
