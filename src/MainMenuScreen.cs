/*
 * The title menu. It loads a background texture and a banner texture, lists Start, Options, How to
 * Play, Controls, About and Exit, and also adds a Purchase Game entry when running in trial mode.
 * Most entries' Selected handlers push another screen onto the ScreenManager. Exit and cancel both
 * open an "Exit?" confirmation, and accepting it exits the game. Update drops the purchase entry
 * once the game is no longer in trial mode.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace Aoob2
{

	class MainMenuScreen : MenuScreen
	{
		Texture2D background, title;

		#region Fields
		/// <summary>
		/// Kept as a field rather than a local so Update can find and remove it after construction.
		/// </summary>
		MenuEntry purchaseGameMenuEntry = new MenuEntry("Purchase Game");

		#endregion

		public override void LoadContent()
		{
			// Textures come from the game's shared content manager, not a screen-specific one.
			background = G.game.Content.Load<Texture2D>("Textures/title_background");
			title = G.game.Content.Load<Texture2D>("Textures/titlebanner");
			base.LoadContent();
		}

		public MainMenuScreen()
		{

			MenuEntry playGameMenuEntry = new MenuEntry("Start");
			MenuEntry optionsMenuEntry = new MenuEntry("Options");
			MenuEntry howToPlayMenuEntry = new MenuEntry("How to Play");
			MenuEntry controlsMenuEntry = new MenuEntry("Controls");
			MenuEntry aboutMenuEntry = new MenuEntry("About");
			MenuEntry exitMenuEntry = new MenuEntry("Exit");

			purchaseGameMenuEntry.Selected += new EventHandler<EventArgs>(PurchaseGameMenuEntrySelected);
			playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
			optionsMenuEntry.Selected += OptionsMenuEntrySelected;
			howToPlayMenuEntry.Selected += HowToPlayMenuEntrySelected;
			controlsMenuEntry.Selected += ControlsEntrySelected;
			aboutMenuEntry.Selected += AboutMenuEntrySelected;
			exitMenuEntry.Selected += ExitMenuEntrySelected;

			// Trial mode is checked only here, so the purchase entry can be added only at
			// construction.
			if (Guide.IsTrialMode)
				menuEntries.Add(purchaseGameMenuEntry);

			MenuEntries.Add(playGameMenuEntry);
			MenuEntries.Add(optionsMenuEntry);
			MenuEntries.Add(howToPlayMenuEntry);
			MenuEntries.Add(controlsMenuEntry);
			MenuEntries.Add(aboutMenuEntry);
			MenuEntries.Add(exitMenuEntry);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// Removal is one-way: nothing re-adds the entry later.
			if (!Guide.IsTrialMode)
			{
				if (menuEntries.Contains(purchaseGameMenuEntry))
					menuEntries.Remove(purchaseGameMenuEntry);
			}

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Draw(GameTime gameTime)
		{
			Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
			Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

			this.ScreenManager.SpriteBatch.Begin();
			// The background is stretched over the whole viewport. The banner spans the full width
			// and the top half, so 1280x720 gives a 1280x360 banner. Both are drawn before
			// base.Draw, so the menu text appears on top.
			this.ScreenManager.SpriteBatch.Draw(background, new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y), Color.White);

			this.ScreenManager.SpriteBatch.Draw(title, new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y/2), Color.White);
			this.ScreenManager.SpriteBatch.End();

			base.Draw(gameTime);
		}

		#region Handle Input

		void PlayGameMenuEntrySelected(object sender, EventArgs e)
		{
			ScreenManager.AddScreen(new LevelSelectScreen());
		}

		void OptionsMenuEntrySelected(object sender, EventArgs e)
		{
			ScreenManager.AddScreen(new OptionsMenuScreen());
		}

		void HowToPlayMenuEntrySelected(object sender, EventArgs e)
		{
			ScreenManager.AddScreen(new HowToPlayScreen());
		}

		void AboutMenuEntrySelected(object sender, EventArgs e)
		{
			ScreenManager.AddScreen(new AboutScreen());
		}

		void ExitMenuEntrySelected(object sender, EventArgs e)
		{
			// Routing Exit through OnCancel makes the Exit entry and cancel input show the same
			// confirmation.
			OnCancel();
		}
		protected override void OnCancel()
		{
			MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Exit?");

			confirmExitMessageBox.Accepted += ExitMessageBoxAccepted;
			ScreenManager.AddScreen(confirmExitMessageBox);
		}


		void ExitMessageBoxAccepted(object sender, EventArgs e)
		{
			ScreenManager.Game.Exit();
		}
		void ControlsEntrySelected(object sender, EventArgs e)
		{
			ControlsViewScreen controlsMenuScreen = new ControlsViewScreen();
			ScreenManager.AddScreen(controlsMenuScreen);

		}
		void PurchaseGameMenuEntrySelected(object sender, EventArgs e)
		{
			PlayerIndex playerIndex = new PlayerIndex(); // could be any valid value

			GamePadState gamePadState = GamePad.GetState(playerIndex);
			// Players One to Four are checked in order. The first who is signed in to Live and is
			// holding A on their own pad at that moment gets the marketplace, and the method
			// returns.
			SignedInGamer gamer = Gamer.SignedInGamers[PlayerIndex.One];

			if (gamer != null && gamer.IsSignedInToLive)
			{
				GamePadState gps = GamePad.GetState(PlayerIndex.One);
				if (gps.Buttons.A == ButtonState.Pressed)
				{
					Guide.ShowMarketplace(PlayerIndex.One);
					return;
				}
			}
			gamer = Gamer.SignedInGamers[PlayerIndex.Two];
			if (gamer != null && gamer.IsSignedInToLive)
			{
				GamePadState gps = GamePad.GetState(PlayerIndex.Two);
				if (gps.Buttons.A == ButtonState.Pressed)
				{
					Guide.ShowMarketplace(PlayerIndex.Two);
					return;
				}
			}
			gamer = Gamer.SignedInGamers[PlayerIndex.Three];
			if (gamer != null && gamer.IsSignedInToLive)
			{
				GamePadState gps = GamePad.GetState(PlayerIndex.Three);
				if (gps.Buttons.A == ButtonState.Pressed)
				{
					Guide.ShowMarketplace(PlayerIndex.Three);
					return;
				}
			}
			gamer = Gamer.SignedInGamers[PlayerIndex.Four];
			if (gamer != null && gamer.IsSignedInToLive)
			{
				GamePadState gps = GamePad.GetState(PlayerIndex.Four);
				if (gps.Buttons.A == ButtonState.Pressed)
				{
					Guide.ShowMarketplace(PlayerIndex.Four);
					return;
				}
			}

			// Reached only when no player meets both conditions.
			MessageBoxScreen w = new MessageBoxScreen("Use a signed in profile to purchase?");
			this.ScreenManager.AddScreen(w);

		}
		#endregion
	}
}
