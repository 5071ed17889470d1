using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace Aoob2
{
    /// <summary>
    /// The controls screen comes up over the top of the game,
    /// showing the controller layout.
    /// </summary>
    class ControlsViewScreen : MenuScreen
    {
        Texture2D titleTexture;
        Texture2D controlsTexture;

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlsViewScreen()
        {
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Back");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += ResumeGameMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            // The order of the adds is the menu order: Back first, then Quit Game.
            MenuEntries.Add(quitGameMenuEntry);

            // Marked as a popup, so Draw darkens the screen beneath rather than replacing it.
            IsPopup = true;
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/title_background");
            controlsTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/controller");
            base.LoadContent();
        }


        #endregion


        #region Handle Input
        
        /// <summary>
        /// Responds to user pressing the menu cancel button (closes this screen).
        /// </summary>
        protected override void OnCancel()
        {
            // Only closes this screen and returns to whatever lies beneath it.
            ExitScreen();
        }


        /// <summary>
        /// Event handler for when the Back menu entry is selected.
        /// </summary>
        void ResumeGameMenuEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Controls menu entry is selected.
        /// </summary>
        void ControlsEntrySelected(object sender, EventArgs e)
        {
            const string message = "Are you sure?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += QuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox);
        }


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameEntrySelected(object sender, EventArgs e)
        {
            const string message = "Are you sure?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += QuitMessageBoxAccepted;

            // The quit happens only if the box raises Accepted.
            ScreenManager.AddScreen(confirmQuitMessageBox);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void QuitMessageBoxAccepted(object sender, EventArgs e)
        {
            // LoadingScreen runs the transition, and LoadMainMenuScreen is the callback that adds
            // the main menu.
            LoadingScreen.Load(ScreenManager, LoadMainMenuScreen, false);
        }
        /// <summary>
        /// Called by the loading screen to bring up the main menu.
        /// </summary>
        void LoadMainMenuScreen(object sender, EventArgs e)
        {            
            ScreenManager.AddScreen(new MainMenuScreen());
        }

        #endregion


        #region Draw


        /// <summary>
        /// Draws the controls screen.
        /// This darkens down the gameplay screen that is underneath us, and
        /// then draws the background and the controller picture.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Fade the popup alpha during transitions.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Draw title
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Rectangle backgroundBox = new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y);
            backgroundBox.Y -= (int)(Math.Pow(TransitionPosition, 2) * backgroundBox.Y);

            Color backgroundColor = Color.White;

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(titleTexture, backgroundBox, new Color(backgroundColor.R, backgroundColor.G, backgroundColor.B, TransitionAlpha));
            // Drawn after the background in the same rectangle with the same alpha. The controller
            // picture sits on top and both fade together.
            ScreenManager.SpriteBatch.Draw(controlsTexture, backgroundBox, new Color(backgroundColor.R, backgroundColor.G, backgroundColor.B, TransitionAlpha));

            ScreenManager.SpriteBatch.End();
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Vector2 position = new Vector2(0f, viewportSize.Y * 0.75f);

            // Adjust the position slightly according to the TransitionPosition.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.Y += transitionOffset * 256;
            }
            else
            {
                position.Y += transitionOffset * 512;
            }
            
            spriteBatch.Begin();

            spriteBatch.End();
        }


        #endregion
    }
}
