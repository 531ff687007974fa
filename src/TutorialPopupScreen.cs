using Microsoft.Xna.Framework;

namespace Solrizo
{
	/// <summary>
	/// A message box can be brought up to inform the user of whatever the game should need to say.
	/// </summary>
	class TutorialPopupScreen : PopupScreen
	{
		public TutorialPopupScreen(Game1 game, string title, string text)
			: base(title, text)
		{
				this.game = game;
				IsPopup = true;

				PopupEntry back = new PopupEntry("Attempt the Tutorial");

				// Hook up back event handler.
				back.Selected += OnCancel;

				// Add entry to the menu.
				PopupEntries.Add(back);
		}

		/// <summary>
		/// Darkens the screen behind the popup, then draws it.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			// Dims the screen behind using two thirds of the transition alpha, so the game behind
			// the tutorial text stays partly visible.
			ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
			base.Draw(gameTime);
		}

        
	}
}
