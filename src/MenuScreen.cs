using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// Base class for screens that hold a title and a list of entries. Up and down move the
    /// selection (wrapping at either end), select raises the chosen entry's Selected event,
    /// and cancel calls OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Subclasses store the game here, to hand it on to the screens they open.
        /// </summary>
        protected Game1 game;

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        #endregion

        #region Properties


        /// <summary>
        /// The entries of the menu, drawn top to bottom in the order they were added.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor. The title may be empty, and is then not drawn.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to the controlling player, or to any player if there is none.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }


        /// <summary>
        /// Called when the player cancels the menu; by default the menu closes.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }


        /// <summary>
        /// Lets an entry's Selected event cancel the menu. It goes through the virtual
        /// OnCancel, so an entry does whatever backing out of the menu does.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu and lets each entry fade its selection in or out.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Draws the title near the top and the entries below it, each centered across the
        /// screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            spriteBatch.Begin();

            // The pause menus pass an empty title; it would only be a blank line.
            if (menuTitle.Length > 0)
            {
                Vector2 titleSize = font.MeasureString(menuTitle);
                Vector2 titlePosition = new Vector2((viewport.Width - titleSize.X) / 2,
                                                    viewport.Height / 6);

                // Dark brown ink, faded with the transition like the entries.
                Color titleColor = new Color(64, 32, 0, TransitionAlpha);

                spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor);
            }

            // Entries are placed on the middle of their line, one line below the other.
            Vector2 position = new Vector2(0, viewport.Height / 3);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                position.X = (viewport.Width - font.MeasureString(menuEntry.Text).X) / 2;

                menuEntry.Draw(this, position, isSelected, gameTime);

                position.Y += menuEntry.GetHeight(this);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
