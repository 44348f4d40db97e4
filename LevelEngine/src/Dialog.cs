/*
 * Shows a conversation as a translucent box centred at the bottom of the screen, with word-wrapped
 * text, the speaker's name, two prompts and a portrait that slides in from the left or right edge.
 * LoadContent fills a name-to-portrait table; Update reads keys and gamepad buttons through the
 * InputHandler stored by UpdateInput, cycles the selected handler with Left/Right, and on confirm
 * invokes it with dialogScene. Handler 0 always supplies the shown name and the portrait side.
 * Conversation, dialogScene, dialogBox and UpdateInput must all be set before the component
 * updates and draws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class Dialog : DrawableGameComponent
    {
        /// <summary>
        /// Supplies the wrapped text and the Handlers list; Handlers[0] decides the speaker name
        /// and which side the portrait enters from.
        /// </summary>
        public Conversation Conversation;
        public DialogScene dialogScene;
        public Texture2D dialogBox;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        ContentManager content;
        /// <summary>
        /// Index into Conversation.Handlers; it wraps in both directions and returns to 0 after
        /// every invoke.
        /// </summary>
        public int currentHandler;
        InputHandler input;
        Texture2D displaySprite;
        Texture2D charBorder;
        string characterName;
        /// <summary>
        /// When false, the next Draw parks the portrait off-screen on its entry side; Update clears
        /// it whenever the speaker changes.
        /// </summary>
        internal bool positionChecked;
        string previousName;
        Rectangle bkgRect;
        Vector2 bkgVector;
        /// <summary>
        /// When true the larger Arial18 font is loaded instead of Arial14.
        /// </summary>
        bool SD;
        /// <summary>
        /// Size of the dialog box; WrapText also caps line width at Area.Width - 64, which is 1056
        /// pixels.
        /// </summary>
        public Rectangle Area = new Rectangle(0, 0, 1120, 192);
        /// <summary>
        /// Portrait destination: X is animated by Update, Width and Height are reset by Draw to the
        /// current portrait, and Y by Draw's placement step.
        /// </summary>
        Rectangle characterSpriteRect = new Rectangle(0, 396, 256, 256);
        /// <summary>
        /// The first Update that has a conversation only records the speaker and clears this flag,
        /// so no input is acted on during that frame.
        /// </summary>
        public bool FirstFrame = true;
        /// <summary>
        /// Maps a speaker name to its portrait; "None" maps to null, and Draw then skips the
        /// portrait. A name missing from the table makes the indexer in Draw throw
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<string, Texture2D> playerSprite = new Dictionary<string, Texture2D>();

        public Dialog(Game game, ContentManager content, bool SD)
            : base(game)
        {
            this.content = content;
            this.SD = SD;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Centres the box horizontally and rests it on the bottom edge: on a 1280x720 viewport
            // X = 640 - 560 = 80 and Y = 720 - 192 = 528.
            bkgRect = new Rectangle(GraphicsDevice.Viewport.Width / 2 - Area.Width / 2, GraphicsDevice.Viewport.Height - Area.Height, Area.Width, Area.Height);
            bkgVector.X = bkgRect.X + 10;
            bkgVector.Y = bkgRect.Y;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = SD ? content.Load<SpriteFont>("Fonts/Arial18") : content.Load<SpriteFont>("Fonts/Arial14");
            charBorder = content.Load<Texture2D>("Interface/itf_char_dialogueBox");

            playerSprite.Add("Beta", content.Load<Texture2D>("Sprites\\Dialog\\dia_beta"));
            playerSprite.Add("Glitch", content.Load<Texture2D>("Sprites\\Dialog\\dia_glitch"));
            playerSprite.Add("RAM", content.Load<Texture2D>("Sprites\\Dialog\\dia_ram"));
            playerSprite.Add("Reboot", content.Load<Texture2D>("Sprites\\Dialog\\dia_reboot"));
            playerSprite.Add("Scorpid", content.Load<Texture2D>("Sprites\\Dialog\\dia_scorpid"));
            playerSprite.Add("Maurice", content.Load<Texture2D>("Sprites\\Dialog\\dia_maurice"));
            playerSprite.Add("Princess", content.Load<Texture2D>("Sprites\\Dialog\\dia_princess"));
            playerSprite.Add("Luis", content.Load<Texture2D>("Sprites\\Dialog\\dia_luis"));
            playerSprite.Add("Dirby", content.Load<Texture2D>("Sprites\\Dialog\\dia_dirby"));
            playerSprite.Add("GearFace", content.Load<Texture2D>("Sprites\\Dialog\\dia_gearFace"));
            playerSprite.Add("Dragon", content.Load<Texture2D>("Sprites\\Dialog\\dia_dragon"));
            playerSprite.Add("Rat", content.Load<Texture2D>("Sprites\\Dialog\\dia_rat"));
            playerSprite.Add("Plague", content.Load<Texture2D>("Sprites\\Dialog\\dia_final"));
            playerSprite.Add("None", null);
        }

        /// <summary>
        /// Must be called before Update, which reads keys and buttons from the stored handler.
        /// </summary>
        public void UpdateInput(InputHandler input)
        {
            this.input = input;
        }

        public override void Update(GameTime gameTime)
        {
            if (characterName == null)
            {
                characterName = Conversation.Handlers[0].CharacterName;
            }

            if (Conversation != null && dialogScene != null)
            {
                if (!FirstFrame)
                {
                    // Left wraps from the first handler to the last: at index 0 with three
                    // handlers it becomes 2.
                    if (input.KeyboardState.WasKeyPressed(Keys.Left))
                    {
                        currentHandler--;
                        if (currentHandler < 0)
                            currentHandler = Conversation.Handlers.Count - 1;
                    }

                    if (input.KeyboardState.WasKeyPressed(Keys.Right))
                    {
                        // Right wraps by modulo: at index 2 of three handlers, (2 + 1) % 3 = 0.
                        currentHandler = (currentHandler + 1) % Conversation.Handlers.Count;
                    }

                    // Checks pads 0 to 3; the keyboard tests sit inside the loop too, so Enter
                    // fires on the first pass. RightShift and Y are held checks, so they trigger
                    // on every frame while held, not only on the press.
                    for (int pad = 0; pad < 4; pad++)
                    {
                        if (input.KeyboardState.WasKeyPressed(Keys.Enter) ||
                            input.KeyboardState.IsHoldingKey(Keys.RightShift) ||
                            input.ButtonHandler.WasButtonPressed(pad, Buttons.A) ||
                            input.ButtonHandler.IsButtonPressed(pad, Buttons.Y))
                        {
                            // The break below limits this to one invoke per frame, even when
                            // several pads confirm at once.
                            Conversation.Handlers[currentHandler].Invoke(dialogScene);
                            currentHandler = 0;
                            previousName = characterName;
                            characterName = Conversation.Handlers[0].CharacterName;
                            // A new speaker restarts the portrait slide from off-screen.
                            if (previousName != characterName)
                                positionChecked = false;
                            break;
                        }
                    }

                    // Horizontal gap between screen edge and box: (1280 - 1120) / 2 = 80.
                    int margin = (GraphicsDevice.Viewport.Width - Area.Width) / 2;

                    // Slides the portrait by at most 64 pixels per frame until it passes margin +
                    // 4. With a 256-wide portrait starting at -260 and margin 80: -260, -196,
                    // -132, -68, -4, 60, then min(20 + 4, 64) = 24 gives 84 and the slide stops.
                    if (Conversation.Handlers[0].SpritePosition == "Left" && characterSpriteRect.X < margin + 4)
                    {
                        characterSpriteRect.X += Math.Min(Math.Abs(characterSpriteRect.X - margin) + 4, 64);
                    }
                    else if (Conversation.Handlers[0].SpritePosition == "Right" && characterSpriteRect.X > Engine.ScreenWidth - characterSpriteRect.Width - margin + 4)
                    {
                        // Mirror of the left slide. With ScreenWidth 1280, width 256 and margin 80
                        // the target is 944: from 1284 it moves 64 per frame to 964, then by |964
                        // - 944 + 4| = 24 to 940 and stops.
                        characterSpriteRect.X -= Math.Min(Math.Abs(characterSpriteRect.X - (Engine.ScreenWidth - characterSpriteRect.Width - margin) + 4), 64);
                    }
                }
                else
                {
                    FirstFrame = false;
                    characterName = Conversation.Handlers[0].CharacterName;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // A null portrait still gets a 128x128 rectangle so placement and sliding keep
            // working.
            if (playerSprite[characterName] != null)
            {
                displaySprite = playerSprite[characterName];
                characterSpriteRect.Width = displaySprite.Width;
                characterSpriteRect.Height = displaySprite.Height;
            }
            else
            {
                displaySprite = null;
                characterSpriteRect.Width = 128;
                characterSpriteRect.Height = 128;
            }

            if (!positionChecked)
            {
                // Starts the portrait just beyond the screen edge on its entry side, 4 pixels
                // clear; Y puts its bottom edge at 524.
                if (Conversation.Handlers[0].SpritePosition == "Left")
                    characterSpriteRect.X = -characterSpriteRect.Width - 4;
                else if (Conversation.Handlers[0].SpritePosition == "Right")
                    characterSpriteRect.X = Engine.ScreenWidth + 4;

                characterSpriteRect.Y = 524 - characterSpriteRect.Height;
                positionChecked = true;
            }

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            if (displaySprite != null)
            {
                // Translucent black backing (alpha 192 of 255) behind the portrait.
                spriteBatch.Draw(Engine.sprPixel, characterSpriteRect, null, new Color(0, 0, 0, 192), 0f, Vector2.Zero, SpriteEffects.None, 0f);

                if (Conversation.Handlers[0].SpritePosition == "Left")
                    spriteBatch.Draw(displaySprite, characterSpriteRect, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 0f);
                else if (Conversation.Handlers[0].SpritePosition == "Right")
                    spriteBatch.Draw(displaySprite, characterSpriteRect, null, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0f);

                // Grows the rectangle by 4 on every side for the frame, then shrinks it back;
                // without the restore it would grow 8 pixels each frame.
                characterSpriteRect.Inflate(4, 4);
                spriteBatch.Draw(charBorder, characterSpriteRect, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 0f);
                characterSpriteRect.Inflate(-4, -4);
            }

            spriteBatch.Draw(Engine.sprPixel, bkgRect, new Color(0, 0, 0, 192));
            spriteBatch.Draw(dialogBox, bkgRect, Color.White);

            // With no conversation only the empty box is drawn.
            if (Conversation == null)
            {
                spriteBatch.End();
                return;
            }

            int lineHeight = (int)spriteFont.MeasureString(" ").Y;
            string[] lines = WrapText(Conversation.Text);
            for (int i = 0; i < lines.Length; i++)
            {
                // Lines are centred on x = 640, not on bkgRect, starting 64 pixels below the box
                // top.
                spriteBatch.DrawString(spriteFont, lines[i],
                    new Vector2((int)(640f - spriteFont.MeasureString(lines[i]).X / 2f), 64f + bkgVector.Y + i * lineHeight),
                    Color.White);
            }

            spriteBatch.DrawString(spriteFont, characterName,
                new Vector2((int)(640f - spriteFont.MeasureString(characterName).X / 2f), 32f + bkgVector.Y),
                Color.Yellow);
            spriteBatch.DrawString(spriteFont, "Press A to continue",
                new Vector2((int)(640f - spriteFont.MeasureString("Press A to continue").X / 2f), 120f + bkgVector.Y),
                Color.Yellow);
            spriteBatch.DrawString(spriteFont, "Press Y to skip",
                new Vector2((int)(640f - spriteFont.MeasureString("Press Y to skip").X / 2f), 120 + lineHeight + bkgVector.Y),
                Color.Yellow);

            spriteBatch.End();
        }

        /// <summary>
        /// Greedy word wrap on single spaces: words are appended while the line stays under
        /// Area.Width - 64, and each line keeps a trailing space. The fit test measures the new
        /// word without its space. If the first word alone is too wide, an empty line is emitted
        /// before it; empty text yields one line holding a single space.
        /// </summary>
        private string[] WrapText(string text)
        {
            string[] words = text.Split(' ');
            StringBuilder line = new StringBuilder();
            float lineWidth = 0f;
            float spaceWidth = spriteFont.MeasureString(" ").X;
            List<string> lines = new List<string>();

            for (int i = 0; i < words.Length; i++)
            {
                Vector2 size = spriteFont.MeasureString(words[i]);
                if (lineWidth + size.X < Area.Width - 64)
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
    }
}
