/*
 * Steps through a row of equal-sized source rectangles on a sprite sheet, moving one frame each
 * time accumulated game time passes the frame length. Callers can also set the frame directly
 * through CurrentFrame while playback is stopped or frozen.
 */
using System;
using Microsoft.Xna.Framework;

namespace LevelEngine
{
    public class FrameAnimation
    {
        public Rectangle[] frames;
        public bool playAnimation = true;
        public bool playForward = true;
        int currentFrame = 0;
        float frameLength = 0.5f;
        float timer = 0;

        public FrameAnimation(int numberOfFrames, int frameWidth, int frameHeight, int xOffset, int yOffset)
        {
            frames = new Rectangle[numberOfFrames];
            for (int i = 0; i < numberOfFrames; i++)
            {
                // Frames sit side by side on one row: with width 96 and xOffset 0, frame 2 starts
                // at x 192.
                frames[i] = new Rectangle(xOffset + i * frameWidth, yOffset, frameWidth, frameHeight);
            }
        }

        public float FramesPerSecond
        {
            get { return 1f / frameLength; }
            // Setting 0 makes frameLength infinite, so Update never advances and the frame only
            // changes when set by hand.
            set { frameLength = 1f / value; }
        }

        public Rectangle CurrentRect
        {
            get { return frames[currentFrame]; }
        }

        public int CurrentFrame
        {
            get { return currentFrame; }
            // Out-of-range values are clamped, not wrapped: 5 on a three-frame strip gives frame
            // 2.
            set { currentFrame = (int)MathHelper.Clamp(value, 0, frames.Length - 1); }
        }

        public void Update(GameTime gameTime)
        {
            if (!playAnimation)
                return;

            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (timer >= frameLength)
            {
                // Leftover time is dropped rather than carried over, so at most one frame advances
                // per update.
                timer = 0f;
                // Both directions wrap: going backward from frame 0 of 3 gives (0 - 1 + 3) % 3 =
                // 2.
                if (playForward)
                    currentFrame = (currentFrame + 1) % frames.Length;
                else
                    currentFrame = (currentFrame - 1 + frames.Length) % frames.Length;
            }
        }
    }
}
