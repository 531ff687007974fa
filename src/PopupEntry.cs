using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// One line of a popup menu. It is drawn red when selected and grows by up to 5% as
    /// selectionFade rises. Choosing it raises Selected with the choosing player.
    /// </summary>
    class PopupEntry
    {
        #region Properties


        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        #endregion

        #region Events


        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // Nothing happens when no handler is attached.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public PopupEntry(string text)
        {
            this.text = text;
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(PopupScreen screen, bool isSelected, GameTime gameTime)
        {
            // there is no such thing as a selected popup entry, but we want
            // the effect anyways
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // At 4 per second, a full fade in or out takes 0.25 s. selectionFade stays within
            // 0..1.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Draws the menu entry.
        /// </summary>
        public virtual void Draw(PopupScreen screen, Vector2 position,
                                 bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? Color.Red : Color.Black;

            // Enlarge the selected PopupEntry as it fades in.
            // Full fade draws at 1.05 times size.
            float scale = 1 + 0.05f * selectionFade;

            // Modulate alpha to make text appear whilst transitioning between screens.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            // Draw text, centered on the middle of each line.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // Half the line height as origin centers the text vertically on position.
            // Horizontally, the text starts at position.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, text, position, color, 0,
                                   origin, scale, SpriteEffects.None, 0);
        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(PopupScreen screen)
        {
            // Always one font line, whatever the current scale.
            return screen.ScreenManager.Font.LineSpacing;
        }

        #endregion

        #region Fields

        string text;
        float selectionFade;

        #endregion
    }
}
