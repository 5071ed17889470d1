using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aoob2
{
    /// <summary>
    /// Popup shown once a wave is cleared. Confirming the entry and pressing cancel both add the
    /// shop screen and then close this one.
    /// </summary>
    class WaveClearedScreen : MenuScreen
    {
        Texture2D titleTexture;
        Texture2D blankTexture;
        public WaveClearedScreen()
        {
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += ResumeGameMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);

            // Marked as a popup. Draw darkens the screen underneath to two thirds rather than
            // clearing it.
            IsPopup = true;
        }
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/title_background");
            blankTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/blank");
            base.LoadContent();
        }
        /// <summary>
        /// Responds to user pressing the menu cancel button (moves on to the shop).
        /// </summary>
        protected override void OnCancel()
        {
            // This does the same as ResumeGameMenuEntrySelected, so cancel is another way into the
            // shop. The shop screen is added before this screen starts exiting.
            G.screenManager.AddScreen(new ShopScreen("Waiting"));
            ExitScreen();
        }
        /// <summary>
        /// Event handler for when the Resume menu entry is selected.
        /// </summary>
        void ResumeGameMenuEntrySelected(object sender, EventArgs e)
        {
            G.screenManager.AddScreen(new ShopScreen("Waiting"));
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

            // The quit happens only if the message box raises Accepted. Declining just closes the
            // box.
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
        public override void Draw(GameTime gameTime)
        {
            // Shows RoundNumber minus one. For example, RoundNumber 4 gives "Mission 3" above
            // "Complete".
            string title = "Mission " + (G.round.RoundNumber-1).ToString()+"\nComplete";

            // Fade the popup alpha during transitions.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Draw title
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Rectangle backgroundBox = new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y);
            backgroundBox.Y -= (int)(Math.Pow(TransitionPosition, 2) * backgroundBox.Y);

            Color backgroundColor = Color.White;

            ScreenManager.SpriteBatch.Begin();

            // Alpha comes from TransitionAlpha, so the background fades in and out with the
            // screen.
            ScreenManager.SpriteBatch.Draw(titleTexture, backgroundBox, new Color(backgroundColor.R, backgroundColor.G, backgroundColor.B, TransitionAlpha));

            ScreenManager.SpriteBatch.End();
            // Resume drawing MenuScreen sprites, using the ScreenManager's shared SpriteBatch.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // The title starts 10% down the viewport, e.g. 72 px on a 720-high screen.
            Vector2 position = new Vector2(0f, viewportSize.Y * 0.1f);

            // Adjust the position slightly according to the TransitionPosition.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            
            // The offset is squared, so the slide eases out near rest. At TransitionPosition 0.5
            // the text sits 64 px lower while coming on and 128 px lower while going off.
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.Y += transitionOffset * 256;
            }
            else
            {
                position.Y += transitionOffset * 512;
            }
            
            spriteBatch.Begin();
           

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Each entry is to be centered horizontally.
                Color color = Color.White;
                float scale = 1f;


                if (IsActive && (i == selectedEntry))
                {
                    // The selected entry is highlighted.
                    color = Color.Red;
                }

                // Alpha is replaced by TransitionAlpha so the text fades together with the
                // background.
                color = new Color(color.R, color.G, color.B, TransitionAlpha);

                // Draw text, centered on the middle of each line.
                Vector2 origin = new Vector2(0, ScreenManager.Font.LineSpacing / 2);
                Vector2 size = ScreenManager.BigFont.MeasureString(title);
                // Centres the title horizontally. For example, a 1280 px viewport and 400 px of
                // text give X = 440.
                position.X = viewportSize.X / 2 - size.X / 2 * scale;

                // The backing box adds 10 px on each side: it starts 10 px left of the text and is
                // 20 px wider.
                Rectangle bgSize = new Rectangle((int)position.X-10, (int)position.Y, (int)(size.X + 20), (int)size.Y);
                spriteBatch.Draw(blankTexture, bgSize, boxColor);
                spriteBatch.DrawString(ScreenManager.BigFont, title, position, color, 0,
                    origin, scale, SpriteEffects.None, 0);

                // The prompt goes 100 px below the bottom of the title.
                position.Y += (size.Y+100);

                // X moves to the title's centre, then back by half the prompt's width. This
                // centres "Press A" under the title.
                position.X += size.X / 2;

                title = "Press A";
                size = ScreenManager.Font.MeasureString(title);
                position.X -= size.X / 2;
                color = Color.Green;

                spriteBatch.DrawString(ScreenManager.Font, title, position, color, 0,
                    origin, scale, SpriteEffects.None, 0);

            }

            spriteBatch.End();

        }


    }
}
