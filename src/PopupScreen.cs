using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// Base class for a box that shows a title, a text and its entries over the screens
    /// beneath. A popup entry is never singled out: every entry is drawn selected, and select
    /// raises their Selected events. Cancel closes the box.
    /// </summary>
    class PopupScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Subclasses store the game here.
        /// </summary>
        protected Game1 game;

        List<PopupEntry> popupEntries = new List<PopupEntry>();
        string title;
        string text;
        Texture2D gradientTexture;

        #endregion

        #region Properties


        /// <summary>
        /// The entries of the popup, drawn below the text in the order they were added.
        /// </summary>
        protected IList<PopupEntry> PopupEntries
        {
            get { return popupEntries; }
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor. The text is wrapped to the box's width when the content is loaded.
        /// </summary>
        public PopupScreen(string title, string text)
        {
            this.title = title;
            this.text = text;
        }


        /// <summary>
        /// Loads the box texture from the game's shared ContentManager (the one the message
        /// box uses) and wraps the text to half the screen's width.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("Textures\\wood25");

            text = WrapText(ScreenManager.Font, text,
                            ScreenManager.GraphicsDevice.Viewport.Width / 2);
        }


        /// <summary>
        /// Breaks the text into lines no wider than maxWidth, between words. Line breaks
        /// already in the text are kept; a single word wider than maxWidth gets a line of
        /// its own.
        /// </summary>
        static string WrapText(SpriteFont font, string text, float maxWidth)
        {
            StringBuilder wrapped = new StringBuilder();
            string[] paragraphs = text.Split('\n');

            for (int p = 0; p < paragraphs.Length; p++)
            {
                if (p > 0)
                    wrapped.Append('\n');

                string line = string.Empty;

                foreach (string word in paragraphs[p].Split(' '))
                {
                    if (line.Length == 0)
                    {
                        line = word;
                    }
                    else if (font.MeasureString(line + " " + word).X <= maxWidth)
                    {
                        line = line + " " + word;
                    }
                    else
                    {
                        wrapped.Append(line);
                        wrapped.Append('\n');
                        line = word;
                    }
                }

                wrapped.Append(line);
            }

            return wrapped.ToString();
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Select raises every entry's Selected event; cancel closes the popup.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                foreach (PopupEntry popupEntry in popupEntries)
                    popupEntry.OnSelectEntry(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }


        /// <summary>
        /// Lets an entry's Selected event close the popup.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the popup and its entries, all of them as selected.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            foreach (PopupEntry popupEntry in popupEntries)
                popupEntry.Update(this, true, gameTime);
        }


        /// <summary>
        /// Draws the box centered on the screen: the title, the text below it and the entries
        /// at the bottom, with a blank line between the parts.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 titleSize = font.MeasureString(title);
            Vector2 textSize = font.MeasureString(text);

            // The block is as wide as its widest part.
            float width = Math.Max(titleSize.X, textSize.X);
            float entriesHeight = 0;

            foreach (PopupEntry popupEntry in popupEntries)
            {
                width = Math.Max(width, font.MeasureString(popupEntry.Text).X);
                entriesHeight += popupEntry.GetHeight(this);
            }

            Vector2 blockSize = new Vector2(width, titleSize.Y + font.LineSpacing + textSize.Y +
                                                   font.LineSpacing + entriesHeight);
            Vector2 blockPosition = (viewportSize - blockSize) / 2;

            // The background includes a border somewhat larger than the block itself.
            const int hPad = 32;
            const int vPad = 16;

            Rectangle backgroundRectangle = new Rectangle((int)blockPosition.X - hPad,
                                                          (int)blockPosition.Y - vPad,
                                                          (int)blockSize.X + hPad * 2,
                                                          (int)blockSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);
            Color titleColor = new Color(255, 255, 0, TransitionAlpha);

            spriteBatch.Begin();

            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);

            // The title is centered over the block; the text starts at its left edge.
            Vector2 position = blockPosition;
            position.X += (width - titleSize.X) / 2;
            spriteBatch.DrawString(font, title, position, titleColor);

            position.X = blockPosition.X;
            position.Y += titleSize.Y + font.LineSpacing;
            spriteBatch.DrawString(font, text, position, color);

            // Entries are drawn on the middle of their line, each centered across the block.
            position.Y += textSize.Y + font.LineSpacing;

            foreach (PopupEntry popupEntry in popupEntries)
            {
                int height = popupEntry.GetHeight(this);

                Vector2 entryPosition = new Vector2(
                    blockPosition.X + (width - font.MeasureString(popupEntry.Text).X) / 2,
                    position.Y + height / 2);

                popupEntry.Draw(this, entryPosition, true, gameTime);

                position.Y += height;
            }

            spriteBatch.End();
        }

        #endregion
    }
}
