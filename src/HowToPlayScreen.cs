using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aoob2
{
    /// <summary>
    /// Popup that shows the instructions image over the screen beneath it, with a single Back
    /// entry.
    /// </summary>
    class HowToPlayScreen : MenuScreen
    {
        #region Fields
        Texture2D titleTexture;
        #endregion
        #region Initialization


        public HowToPlayScreen()
            : base()
        {
            MenuEntry backEntry = new MenuEntry("Back");
            // Created and wired to the quit confirmation, but never added to MenuEntries, so it is
            // not shown.
            MenuEntry quitGameEntry = new MenuEntry("Quit Game");

            backEntry.Selected += ResumeGameMenuEntrySelected;
            quitGameEntry.Selected += this.QuitGameEntrySelected;

            MenuEntries.Add(backEntry);


            IsPopup = true;
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the Back menu entry is selected.
        /// </summary>
        private void ResumeGameMenuEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
        }

        /// <summary>
        /// Nothing in this class subscribes this handler. If it is used, accepting the confirmation
        /// loads the main menu, the same as quitting.
        /// </summary>
        private void ControlsEntrySelected(object sender, EventArgs e)
        {
            const string message = "Are you sure?";

            MessageBoxScreen confirmControlsMessageBox = new MessageBoxScreen(message);

            confirmControlsMessageBox.Accepted += this.QuitMessageBoxAccepted;

            this.ScreenManager.AddScreen(confirmControlsMessageBox);
        }
        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        private void QuitGameEntrySelected(object sender, EventArgs e)
        {
            const string message = "Are you sure?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += this.QuitMessageBoxAccepted;

            this.ScreenManager.AddScreen(confirmQuitMessageBox);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        private void QuitMessageBoxAccepted(object sender, EventArgs e)
        {
            // The loading screen handles the return to the main menu. Passing false means no
            // progress screen is shown.
            LoadingScreen.Load(this.ScreenManager, this.LoadMainMenuScreen, false);
        }
        private void LoadMainMenuScreen(object sender, EventArgs e)
        {
            this.ScreenManager.AddScreen(new MainMenuScreen());
        }

        /// <summary>
        /// Handles the user cancelling the menu by closing this screen.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        #endregion

        #region Update and Drawing
        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>(@"Textures/how_to_play");
            base.LoadContent();
        }
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // Draw the logo
            ScreenManager.SpriteBatch.Begin();
            Rectangle titleRect = new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y);
            // Top is 0, so this offset is always 0 and the image stays full screen, whatever the
            // transition position.
            titleRect.Y -= (int)(Math.Pow(TransitionPosition, 2) * titleRect.Y);
            Color colorLogo = Color.White;
            ScreenManager.SpriteBatch.Draw(titleTexture, titleRect,
                    new Color(colorLogo.R, colorLogo.G, colorLogo.B, TransitionAlpha));
            ScreenManager.SpriteBatch.End();


            ScreenManager.SpriteBatch.Begin();
            // Computes a text offset that slides further during transition-off (512) than
            // transition-on (256). No text is drawn between Begin and End, so this has no visible
            // effect.
            Vector2 textPosition = new Vector2(0, viewportSize.Y * 0.75f);
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
            {
                textPosition.Y += transitionOffset * 256;
            }
            else
            {
                textPosition.Y += transitionOffset * 512;
            }



            ScreenManager.SpriteBatch.End();

        }
    #endregion
    }
}
