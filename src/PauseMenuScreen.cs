/*
 * Pause popup that lists resume, how-to-play, controls, music and SFX volume, and quit, with a
 * purchase entry first while in trial mode. Building the screen sets G.gamePaused, and every exit
 * passes through the ExitScreen override that clears it. Both cancel and Resume also re-enable
 * zombies, players, rounds and turrets among the game components. Update rebuilds the two volume
 * labels each frame and drops the purchase entry once the trial ends. Quitting asks for
 * confirmation in a message box and then loads the main menu through LoadingScreen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using JigLibX.Physics;
using JigLibX.Math;
using JigLibX.Geometry;
using JigLibX.Collision;

namespace Aoob2
{
    class PauseMenuScreen : MenuScreen
    {
        /// <summary>
        /// Loaded in LoadContent and drawn over the whole viewport in Draw.
        /// </summary>
        Texture2D titleTexture;
        /// <summary>
        /// These three entries are fields so that Update can later remove the purchase entry and
        /// relabel the volume entries.
        /// </summary>
        MenuEntry purchaseGameMenuEntry = new MenuEntry("Purchase Game");
        /// <summary>
        /// Starts blank; Update writes the label on every frame.
        /// </summary>
        MenuEntry musicMenuEntry = new MenuEntry(string.Empty);
        MenuEntry soundMenuEntry = new MenuEntry(string.Empty);


        //  Initializes a new instance of the PauseMenuScreen class.
        public PauseMenuScreen()
            : base()
        {
            
            // Set as soon as the screen is built, and cleared only in the ExitScreen override
            // below.
            G.gamePaused = true;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry howToPlayMenuEntry = new MenuEntry("How to Play");
            MenuEntry controlsMenuEntry = new MenuEntry("Controls");
            MenuEntry exitMenuEntry = new MenuEntry("Quit Game");

            // Configure the menu entries
            purchaseGameMenuEntry.Selected += new EventHandler<EventArgs>(PurchaseGameMenuEntrySelected);
            resumeGameMenuEntry.Selected += new EventHandler<EventArgs>(ResumeGameMenuEntrySelected);
            howToPlayMenuEntry.Selected += new EventHandler<EventArgs>(HowToPlayMenuEntrySelected);
            controlsMenuEntry.Selected += new EventHandler<EventArgs>(ControlsEntrySelected);
            musicMenuEntry.Selected += new EventHandler<EventArgs>(MusicMenuEntrySelected);
            soundMenuEntry.Selected += new EventHandler<EventArgs>(SoundMenuEntrySelected);
            exitMenuEntry.Selected += new EventHandler<EventArgs>(QuitGameEntrySelected);

            // Added before the other entries, so in trial mode purchase is the top item.
            if (Guide.IsTrialMode)
            {
                menuEntries.Add(purchaseGameMenuEntry);
            }
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(howToPlayMenuEntry);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(soundMenuEntry);
            MenuEntries.Add(exitMenuEntry);
            IsPopup = true;
        }

        // Initializes resources for drawing the PauseMenuScreen, by loading the
        // background texture the menu entries are laid out against.
        public override void LoadContent()
        {
            // The menu background is loaded through the game's shared ContentManager.
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/menu_map");

            base.LoadContent();
        }

        // Allows the screen to update itself, by adding or removing any
        // optional entires on the pause menu.
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Handles a purchase that completes while paused: the entry goes away on the next
            // update.
            if (!Guide.IsTrialMode && menuEntries.Contains(purchaseGameMenuEntry))
            {
                menuEntries.Remove(purchaseGameMenuEntry);

            }

            // The base update runs before the labels are rebuilt, so the new text shows on the
            // following draw.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);



            musicMenuEntry.Text = "Music : ";
            // A level outside the four cases leaves the label as just "Music : ".
            switch ((int)G.musicLevel)
            {
                case (int)G.SoundLevel.Off:
                    musicMenuEntry.Text += "Off";
                    break;
                case (int)G.SoundLevel.Low:
                    musicMenuEntry.Text += "Low";
                    break;
                case (int)G.SoundLevel.Mid:
                    musicMenuEntry.Text += "Mid";
                    break;
                case (int)G.SoundLevel.High:
                    musicMenuEntry.Text += "High";
                    break;
            }


            soundMenuEntry.Text = "SFX : ";
            switch ((int)G.soundLevel)
            {
                case (int)G.SoundLevel.Off:
                    soundMenuEntry.Text += "Off";
                    break;
                case (int)G.SoundLevel.Low:
                    soundMenuEntry.Text += "Low";
                    break;
                case (int)G.SoundLevel.Mid:
                    soundMenuEntry.Text += "Mid";
                    break;
                case (int)G.SoundLevel.High:
                    soundMenuEntry.Text += "High";
                    break;
            }
        }

        // Event handler for when the Purchase Game menu entry is selected.
        void PurchaseGameMenuEntrySelected(object sender, EventArgs e)
        {
            // This first state read is discarded; the slots below read their own pads.
            GamePad.GetState(PlayerIndex.One);
            // Slots One to Four are tried in order. The marketplace opens for the first slot that
            // is signed in to Live, may buy content and is holding A right now. The first match
            // returns at once.
            SignedInGamer signedInGamer = Gamer.SignedInGamers[PlayerIndex.One];

            if (signedInGamer != null &&
                signedInGamer.IsSignedInToLive &&
                signedInGamer.Privileges.AllowPurchaseContent)
            {
                GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

                if (gamePadState.Buttons.A == ButtonState.Pressed)
                {
                    Guide.ShowMarketplace(PlayerIndex.One);
                    return;
                }
            }

            signedInGamer = Gamer.SignedInGamers[PlayerIndex.Two];

            if (signedInGamer != null &&
                signedInGamer.IsSignedInToLive &&
                signedInGamer.Privileges.AllowPurchaseContent)
            {
                GamePadState gamePadState = GamePad.GetState(PlayerIndex.Two);

                if (gamePadState.Buttons.A == ButtonState.Pressed)
                {
                    Guide.ShowMarketplace(PlayerIndex.Two);
                    return;
                }
            }

            signedInGamer = Gamer.SignedInGamers[PlayerIndex.Three];

            if (signedInGamer != null &&
                signedInGamer.IsSignedInToLive &&
                signedInGamer.Privileges.AllowPurchaseContent)
            {
                GamePadState gamePadState = GamePad.GetState(PlayerIndex.Three);

                if (gamePadState.Buttons.A == ButtonState.Pressed)
                {
                    Guide.ShowMarketplace(PlayerIndex.Three);
                    return;
                }
            }

            signedInGamer = Gamer.SignedInGamers[PlayerIndex.Four];

            if (signedInGamer != null &&
                signedInGamer.IsSignedInToLive &&
                signedInGamer.Privileges.AllowPurchaseContent)
            {
                GamePadState gamePadState = GamePad.GetState(PlayerIndex.Four);

                if (gamePadState.Buttons.A == ButtonState.Pressed)
                {
                    Guide.ShowMarketplace(PlayerIndex.Four);
                    return;
                }
            }

            // Reached only when no slot qualifies. This message box has no Accepted handler, so
            // confirming it does nothing more.
            MessageBoxScreen messageBox = new MessageBoxScreen("Use a signed in profile to purchase?");
            this.ScreenManager.AddScreen(messageBox);
        }

        protected override void OnCancel()
        {
            // The screen is closed before the components are re-enabled, matching the Resume
            // handler.
            ExitScreen();

            // Only ZombieObject, PlayerObject, Round and TurretObject components are re-enabled;
            // XNA calls Update only on enabled components, so these start running again.
            foreach (GameComponent g in G.game.Components)
            {
                if (g is ZombieObject)
                {
                    (g as ZombieObject).Enabled = true;
                }

                if (g is PlayerObject)
                {
                    (g as PlayerObject).Enabled = true;
                }

                if (g is Round)
                {
                    g.Enabled = true;
                }

                if (g is TurretObject)
                {
                    g.Enabled = true;
                }
            }
        }

        // Event handler for when the Resume Game menu entry is selected.
        void ResumeGameMenuEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();

            foreach (GameComponent g in G.game.Components)
            {
                if (g is ZombieObject)
                {
                    ((ZombieObject)g).Enabled = true;
                }

                if (g is PlayerObject)
                {
                    ((PlayerObject)g).Enabled = true;
                }

                if (g is Round)
                {
                    g.Enabled = true;
                }

                if (g is TurretObject)
                {
                    g.Enabled = true;
                }
            }
        }

        // Event handler for when the How To Play menu entry is selected.
        void HowToPlayMenuEntrySelected(object sender, EventArgs e)
        {
            this.ScreenManager.AddScreen(new HowToPlayScreen());
        }

        void ControlsEntrySelected(object sender, EventArgs e)
        {
            
            ControlsViewScreen screen = new ControlsViewScreen();
            this.ScreenManager.AddScreen(screen);
        }


        void MusicMenuEntrySelected(object sender, EventArgs e)
        {
            // Each selection steps Off, Low, Mid, High, then back to Off.
            switch(G.musicLevel)
            {
                case (G.SoundLevel.Off):
                    G.musicLevel = G.SoundLevel.Low;
                    break;
                case (G.SoundLevel.Low):
                    G.musicLevel = G.SoundLevel.Mid;
                    break;
                case (G.SoundLevel.Mid):
                    G.musicLevel = G.SoundLevel.High;
                    break;
                case (G.SoundLevel.High):
                    G.musicLevel = G.SoundLevel.Off;
                    break;
            }
            // Each level's underlying number is divided by 100, with sound first and music second;
            // a level worth 50 would give 0.5.
            G.world.AudioManager.SetVolumes(((float)G.soundLevel)/100f, ((float)G.musicLevel) / 100f);
        }

        void SoundMenuEntrySelected(object sender, EventArgs e)
        {
            switch (G.soundLevel)
            {
                case (G.SoundLevel.Off):
                    G.soundLevel = G.SoundLevel.Low;
                    break;
                case (G.SoundLevel.Low):
                    G.soundLevel = G.SoundLevel.Mid;
                    break;
                case (G.SoundLevel.Mid):
                    G.soundLevel = G.SoundLevel.High;
                    break;
                case (G.SoundLevel.High):
                    G.soundLevel = G.SoundLevel.Off;
                    break;
            }
            // Both volumes are pushed together, so this re-applies the unchanged music level too.
            G.world.AudioManager.SetVolumes(((float)G.soundLevel) / 100f, ((float)G.musicLevel) / 100f);

        }


        void QuitGameEntrySelected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new
                MessageBoxScreen("Are you sure?");

            // Only this confirmation box is wired to an Accepted handler.
            confirmQuitMessageBox.Accepted += QuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox);
        }

        void QuitMessageBoxAccepted(object sender, EventArgs e)
        {
            ExitScreen();
            // The pause screen exits first, and the LoadMainMenuScreen callback adds a fresh
            // MainMenuScreen once loading runs.
            LoadingScreen.Load(ScreenManager, new EventHandler<EventArgs>(LoadMainMenuScreen), false);
        }

        void LoadMainMenuScreen(object sender, EventArgs e)
        {
            this.ScreenManager.AddScreen(new MainMenuScreen());
        }


        public override void Draw(GameTime gameTime)
        {
            // Fading twice darkens the gameplay behind the popup more than a single call would.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Rectangle titleRect = new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y);
            titleRect.Y -= (int)Math.Pow(TransitionPosition, 2) * titleRect.Y;
            Color tmpColor = Color.White;

            ScreenManager.SpriteBatch.Begin();
            // The background alpha follows TransitionAlpha, so it fades in and out with the screen
            // transition.
            ScreenManager.SpriteBatch.Draw(titleTexture, titleRect, new Color(tmpColor.R, tmpColor.G, tmpColor.B, TransitionAlpha));
            ScreenManager.SpriteBatch.End();



            base.Draw(gameTime);
        }

        public override void ExitScreen()
        {
            // Clears the pause flag before the base exit, so resume, cancel and quit all unpause
            // the game.
            G.gamePaused = false;
            base.ExitScreen();
        }



    }
}
