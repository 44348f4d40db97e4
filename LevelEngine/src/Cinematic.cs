/*
 * Plays a captioned slideshow of full-screen images, advanced by Enter or the A button on any of
 * four gamepads. Update runs a 30-tick countdown; when it reaches zero the frame index moves
 * forward, and while it runs the outgoing image's alpha drops. Draw puts the next image under the
 * fading previous one and, only while no countdown is running, wraps and draws the caption and a
 * prompt over dark boxes. Frame 0 draws nothing, and the countdown starts at construction, so the
 * first image appears without input.
 */
using System;
using System.Text;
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
    public class Cinematic
    {
        Texture2D[] textureOnFrame;
        string[] textOnFrame;

        int numberOfFrames;
        int currentFrame = 0;
        /// <summary>
        /// Starts counting down immediately, so the first transition runs unprompted and ends by
        /// moving from the empty frame 0 to frame 1.
        /// </summary>
        int transitionTimer = 30 + 1;
        Color fadeOutColor = Color.White;

        /// <summary>
        /// Cleared once a transition completes while the last frame is already showing.
        /// </summary>
        public bool alive = true;

        Vector2 textPos = new Vector2();

        /// <summary>
        /// numberOfFrames comes from the caption count; Draw indexes images up to numberOfFrames -
        /// 1, so images needs at least as many entries as strings.
        /// </summary>
        public Cinematic(string[] strings, Texture2D[] images)
        {
            numberOfFrames = strings.Length;
            textOnFrame = strings;
            textureOnFrame = images;
        }

        public void Update(KeyboardHandler keyboardHandler, ButtonHandler buttonHandler)
        {
            // Checks gamepad indices 0 to 3; a press only restarts the countdown when it is idle
            // at zero, so input during a fade is ignored.
            for (int i = 0; i < 4; i++)
            {
                if (transitionTimer == 0 && (keyboardHandler.IsKeyDown(Keys.Enter) || buttonHandler.IsButtonPressed(i, Buttons.A)))
                {
                    transitionTimer = 30;
                }
            }

            //transition between frames
            if (transitionTimer > 0)
            {
                transitionTimer--;

                if (transitionTimer == 0)
                {
                    // Resets to opaque white so the next fade starts from full alpha.
                    fadeOutColor = Color.White;
                    // After the last frame (currentFrame == numberOfFrames), the next completed
                    // transition ends the cinematic instead of advancing.
                    if (currentFrame < numberOfFrames)
                        currentFrame++;
                    else
                    {
                        alive = false;
                    }
                }
                else
                {
                    // Alpha follows the remaining time, e.g. 15 ticks left gives 15/30*255 = 127;
                    // skipped on frame 0, where nothing is drawn.
                    if (currentFrame > 0)
                        fadeOutColor.A = (byte)((transitionTimer / 30f) * 255);
                }
            }
        }

        /// <summary>
        /// Greedy word wrap: words are appended while the line's unscaled width plus the next word
        /// stays under 680/scale. For example, scale 0.5 gives a limit of 1360 font units, which
        /// draws at about 680 pixels. Each line keeps a trailing space. If the first word alone
        /// exceeds the limit, an empty line is emitted before it.
        /// </summary>
        string[] WrapText(SpriteFont font, string text, float scale)
        {
            string[] words = text.Split(' ');

            //line to be returned
            StringBuilder line = new StringBuilder();
            float lineWidth = 0f;

            float spaceWidth = font.MeasureString(" ").X;

            List<string> lines = new List<string>();


            for (int i =0; i < words.Length; i++)
            {
                Vector2 size = font.MeasureString(words[i]);
                if (lineWidth + size.X < 680 / scale)
                {
                    line.Append(words[i] + " ");
                    lineWidth += size.X + spaceWidth;
                }
                else
                {
                    lines.Add(line.ToString());
                    line.Remove(0, line.Length);
                    line.Append(words[i] + " ");
                    lineWidth = size.X + spaceWidth;
                }
            }

            lines.Add(line.ToString());

            return lines.ToArray();
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont font, float scale)
        {
            if (currentFrame > 0)
            {
                // The next image is drawn opaque underneath the fading previous one; on the last
                // frame there is no next image, so only the fading one shows.
                if (currentFrame < numberOfFrames)
                    spriteBatch.Draw(textureOnFrame[currentFrame],
                        Engine.FullScreen, Color.White);

                spriteBatch.Draw(textureOnFrame[currentFrame - 1],
                    Engine.FullScreen, fadeOutColor);

                // Captions and the prompt appear only when no transition is running.
                if (transitionTimer == 0)
                {
                    string[] lines = WrapText(font, textOnFrame[currentFrame - 1], scale);
                    Vector2 strSize;

                    for (int i = 0; i < lines.Length; i++)
                    {
                        strSize = font.MeasureString(lines[i]) * scale;

                        // Centres each line on a 1280-wide layout; lines stack downward from Y
                        // 560, or 525 when scaled, by the scaled line height.
                        textPos.X = (int)(1280 / 2 - strSize.X / 2);
                        textPos.Y = (scale == 1 ? 560 : 525) + (strSize.Y * i);

                        // The one-pixel sprite is stretched by the scale vector into a translucent
                        // black box behind the text, starting 6 pixels left of it.
                        spriteBatch.Draw(Engine.sprPixel, textPos - Vector2.UnitX*6, null, new Color(0, 0, 0, 210),
                            0, Vector2.Zero, new Vector2(strSize.X + 6, strSize.Y), SpriteEffects.None, 0);

                        spriteBatch.DrawString(font, lines[i], textPos, Color.White,
                            0, Vector2.Zero, scale, SpriteEffects.None, 0);
                    }

                    // The prompt sits at fixed Y 635, and its box is widened by 12 so it pads both
                    // sides.
                    strSize = font.MeasureString("Press A to continue") * scale;

                    textPos.X = (int)(1280 / 2 - strSize.X / 2);
                    textPos.Y = 635;

                    spriteBatch.Draw(Engine.sprPixel, textPos - Vector2.UnitX * 6, null, new Color(0, 0, 0, 210),
                        0, Vector2.Zero, new Vector2(strSize.X + 12, strSize.Y), SpriteEffects.None, 0);

                    spriteBatch.DrawString(font, "Press A to continue", textPos, Color.White,
                        0, Vector2.Zero, scale, SpriteEffects.None, 0);
                }
            }
        }
    }
}
