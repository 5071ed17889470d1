using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    /// <summary>
    /// The loading screen comes up between worlds,
    /// and is responsible for loading the next world.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        /// <summary>
        /// Only when set is "Loading..." drawn. A fast load shows nothing.
        /// </summary>
        bool loadingIsSlow;
        /// <summary>
        /// Set in Draw and acted on in the next Update. The load starts only after a frame has been
        /// drawn with this screen alone, so the text shows before the load blocks.
        /// </summary>
        bool otherScreensAreGone;

        EventHandler<EventArgs> loadNextScreen;

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen()
        {
            // The text alpha follows TransitionAlpha, so it fades in over this half second.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager,
            EventHandler<EventArgs> loadNextScreen,
            bool loadingIsSlow)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                // Exiting screens run their transitions first and stay listed until done. The load
                // waits for that.
                screen.ExitScreen();
            }

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen();

            loadingScreen.loadingIsSlow = loadingIsSlow;
            loadingScreen.loadNextScreen = loadNextScreen;

            screenManager.AddScreen(loadingScreen);
        }

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                // Removed before the callback, so the screens the callback adds are not left
                // sharing the manager with this one.
                this.ScreenManager.RemoveScreen(this);

                // Create and activate the respective world.
                loadNextScreen(this, EventArgs.Empty);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // We should have nothing to draw until the world is loaded.
            if ((this.ScreenState == ScreenState.Active) &&
                (this.ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // Otherwise, display the 'loading' string centred on the screen.
            if (loadingIsSlow)
            {
                Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;

                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                Vector2 textSize = this.ScreenManager.Font.MeasureString("Loading...");
                Vector2 textPosition = (viewportSize - textSize) / 2;

                Color color = new Color(255, 255, 255, (int)TransitionAlpha);

                this.ScreenManager.SpriteBatch.Begin();
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font,
                    "Loading...", textPosition, color);
                this.ScreenManager.SpriteBatch.End();
            }
        }
    }
}
