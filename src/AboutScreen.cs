using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Aoob2
{
    /// <summary>
    /// Popup screen that shows the about texture over the screens beneath it, with a Back entry.
    /// </summary>
    class AboutScreen : MenuScreen
    {
        Texture2D titleTexture;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AboutScreen()
            : base()
        {
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Back");
            // This entry gets a handler but is never added to MenuEntries, so only Back appears in
            // the menu.
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += ResumeGameMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameEntrySelected;
            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);

            // As a popup, the screens underneath keep drawing, which the fade in Draw relies on.
            IsPopup = true;

        }

        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/about");

            base.LoadContent();
        }

        /// <summary>
        /// Closes the about screen when the user cancels.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the user selects the back Entry.
        /// </summary>
        void ResumeGameMenuEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
        }

        void ControlsEntrySelected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure?");
            confirmQuitMessageBox.Accepted += QuitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmQuitMessageBox);
        }

        /// <summary>
        /// Event handler for when the user selects the quit Entry.
        /// </summary>
        void QuitGameEntrySelected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure?");
            confirmQuitMessageBox.Accepted += QuitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmQuitMessageBox);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void QuitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Goes through the loading screen so the current screens are cleared before the main
            // menu is added.
            LoadingScreen.Load(ScreenManager, LoadMainMenuScreen, false);
        }

        void LoadMainMenuScreen(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new MainMenuScreen());
        }

        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Rectangle backgroundRectangle = new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y);
            // The cast applies to the squared position before multiplying; since Y starts at 0,
            // this line leaves the rectangle at the top either way.
            backgroundRectangle.Y -= (int)Math.Pow(TransitionPosition, 2) * backgroundRectangle.Y;

            // Fade the popup alpha during transitions.
            Color color = Color.White;

            // Draw the background rectangle.
            ScreenManager.SpriteBatch.Begin();
            // The alpha is the byte TransitionAlpha used directly, so the texture fades in with
            // the transition.
            ScreenManager.SpriteBatch.Draw(titleTexture, backgroundRectangle, new Color(color.R,color.G,color.B,(int)TransitionAlpha));
            ScreenManager.SpriteBatch.Draw(titleTexture, backgroundRectangle, new Color(color.R, color.G, color.B, (int)TransitionAlpha));
            ScreenManager.SpriteBatch.End();


            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Vector2 textPosition = new Vector2(0f, viewportSize.Y * 0.75f);
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                textPosition.Y += transitionOffset * 256;
            else
                textPosition.Y += transitionOffset * 512;


            spriteBatch.Begin();
            spriteBatch.End();
        }
    }
}
