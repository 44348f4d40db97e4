/*
 * Draws a texture at a position with an origin offset and a uniform scale, either the whole
 * texture or the current frame of a named FrameAnimation chosen by currentAnimation. Update
 * advances that animation only while animating. Bounds and Center compute the screen rectangle
 * from the same source rectangle Draw uses, so hit areas and drawing stay matched.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class AnimatedSprite
    {
        public Texture2D texture;
        public Dictionary<string, FrameAnimation> Animations = new Dictionary<string, FrameAnimation>();
        public string currentAnimation;
        public bool animating = true;
        public bool visible = true;
        public Vector2 Position;
        public Vector2 OriginOffset;
        public Vector2 Velocity;
        public float Scale = 1f;

        public AnimatedSprite(Texture2D texture)
        {
            this.texture = texture;
        }

        public bool IsAnimating
        {
            get { return animating; }
            set { animating = value; }
        }

        /// <summary>
        /// Returns null when no name is set or the name has no entry, and SourceRect then falls
        /// back to the whole texture.
        /// </summary>
        public FrameAnimation CurrentAnimation
        {
            get
            {
                if (currentAnimation != null && Animations.ContainsKey(currentAnimation))
                    return Animations[currentAnimation];
                return null;
            }
        }

        Rectangle SourceRect
        {
            get
            {
                if (CurrentAnimation != null)
                    return CurrentAnimation.CurrentRect;
                return texture.Bounds;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                Rectangle source = SourceRect;
                // Example: Position (100,50), OriginOffset (16,32), Scale 2 and a 32×64 frame give
                // the rectangle (68,-14,64,128); the int casts truncate fractions.
                return new Rectangle((int)(Position.X - OriginOffset.X * Scale), (int)(Position.Y - OriginOffset.Y * Scale),
                    (int)(source.Width * Scale), (int)(source.Height * Scale));
            }
        }

        public Vector2 Center
        {
            get { return new Vector2(Bounds.Center.X, Bounds.Center.Y); }
        }

        public virtual void Update(GameTime gameTime)
        {
            // While paused, or with no animation, the displayed frame stays where it is.
            if (!animating || CurrentAnimation == null)
                return;

            CurrentAnimation.Update(gameTime);
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (!visible)
                return;

            // OriginOffset is in unscaled source pixels, and Draw scales around it the same way
            // Bounds subtracts OriginOffset*Scale.
            spriteBatch.Draw(texture, Position, SourceRect, Color.White, 0f, OriginOffset, Scale, SpriteEffects.None, 0f);
        }
    }
}
