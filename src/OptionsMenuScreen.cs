/*
 * Implements the options menu shown over the main menu. Score limit and bloom are copied from
 * WorldRules into static fields when the screen is created. They are edited there and written back
 * only in OnCancel. Music and sound levels change the global G settings and the audio volumes at
 * once. Every Update rebuilds each entry's label from the current values, so the handlers only
 * change state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// These hold the edited values while the screen is open and reach WorldRules only when
        /// OnCancel runs.
        /// </summary>
        static int scoreLimit = 10;
        static bool neonEffect = true;

        /// <summary>
        /// The entries start with empty text because Update fills in their labels each frame.
        /// </summary>
        MenuEntry scoreLimitMenuEntry = new MenuEntry(string.Empty);
        MenuEntry musicMenuEntry = new MenuEntry(string.Empty);
        MenuEntry soundMenuEntry = new MenuEntry(string.Empty);
        MenuEntry neonEffectMenuEntry = new MenuEntry(string.Empty);

        Texture2D background;
        Texture2D title;

        #endregion

        #region Initialization

        public override void LoadContent()
        {
            // Both textures load through the game's shared content manager, and Draw uses them.
            background = G.game.Content.Load<Texture2D>("Textures/title_background");

            title = G.game.Content.Load<Texture2D>("Textures/titlebanner");


            base.LoadContent();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
        {
            // Initialize the menu entries.
            scoreLimit = WorldRules.ScoreLimit;
            neonEffect = WorldRules.NeonEffect;

            // Each Selected event is wired to a handler that advances the matching setting one
            // step.
            scoreLimitMenuEntry.Selected += ScoreLimitMenuEntrySelected;

            musicMenuEntry.Selected += MusicMenuEntrySelected;
            soundMenuEntry.Selected += SoundMenuEntrySelected;
            neonEffectMenuEntry.Selected += NeonEffectMenuEntrySelected;
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(soundMenuEntry);
        }


        #endregion


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                               bool coveredByOtherScreen)
        {
            // The base update runs first, and then the labels are rebuilt so they show any change
            // made by a handler.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            scoreLimitMenuEntry.Text = "Score Limit : " + scoreLimit.ToString();

            musicMenuEntry.Text = "Music : ";
            // The switch names each of the four music levels; the SFX label below is built the
            // same way.
            switch (G.musicLevel)
            {
                case G.SoundLevel.Off:
                    {
                        musicMenuEntry.Text += "Off";
                        break;
                    }
                case G.SoundLevel.Low:
                    {
                        musicMenuEntry.Text += "Low";
                        break;
                    }
                case G.SoundLevel.Mid:
                    {
                        musicMenuEntry.Text += "Mid";
                        break;
                    }
                case G.SoundLevel.High:
                    {
                        musicMenuEntry.Text += "High";
                        break;
                    }
            }

            soundMenuEntry.Text = "SFX : ";
            switch (G.soundLevel)
            {
                case G.SoundLevel.Off:
                    {
                        soundMenuEntry.Text += "Off";
                        break;
                    }
                case G.SoundLevel.Low:
                    {
                        soundMenuEntry.Text += "Low";
                        break;
                    }
                case G.SoundLevel.Mid:
                    {
                        soundMenuEntry.Text += "Mid";
                        break;
                    }
                case G.SoundLevel.High:
                    {
                        soundMenuEntry.Text += "High";
                        break;
                    }
            }

            neonEffectMenuEntry.Text = "Bloom : ";
            if (neonEffect)
            {
                neonEffectMenuEntry.Text += "On";
            }
            else
            {
                neonEffectMenuEntry.Text += "Off";
            }
        }

        #region Handle Input

        void ScoreLimitMenuEntrySelected(object sender, EventArgs e)
        {
            // The limit cycles in steps of 5 and wraps from 25 back to 5, so from 10 it goes 15,
            // 20, 25, 5.
            scoreLimit += 5;
            if (scoreLimit > 25)
            {
                scoreLimit = 5;
            }
        }




        void MusicMenuEntrySelected(object sender, EventArgs e)
        {
            // Levels cycle Off, Low, Mid, High and back to Off on each selection.
            switch (G.musicLevel)
            {
                case G.SoundLevel.Off:
                    {
                        G.musicLevel = G.SoundLevel.Low;
                        break;
                    }
                case G.SoundLevel.Low:
                    {
                        G.musicLevel = G.SoundLevel.Mid;
                        break;
                    }
                case G.SoundLevel.Mid:
                    {
                        G.musicLevel = G.SoundLevel.High;
                        break;
                    }
                case G.SoundLevel.High:
                    {
                        G.musicLevel = G.SoundLevel.Off;
                        break;
                    }
            }


            // The underlying value of each level enum is divided by 100 to give a volume, and both
            // volumes are passed so one call keeps them in step.
            G.game.audioManager.SetVolumes((float)G.soundLevel / 100f, (float)G.musicLevel / 100f);
        }

        void SoundMenuEntrySelected(object sender, EventArgs e)
        {
            // Sound effects cycle through the same four levels as music.
            switch (G.soundLevel)
            {
                case G.SoundLevel.Off:
                    {
                        G.soundLevel = G.SoundLevel.Low;
                        break;
                    }
                case G.SoundLevel.Low:
                    {
                        G.soundLevel = G.SoundLevel.Mid;
                        break;
                    }
                case G.SoundLevel.Mid:
                    {
                        G.soundLevel = G.SoundLevel.High;
                        break;
                    }
                case G.SoundLevel.High:
                    {
                        G.soundLevel = G.SoundLevel.Off;
                        break;
                    }
            }

            // Both volumes are set again so the new effects level takes effect at once.
            G.game.audioManager.SetVolumes((float)G.soundLevel / 100f, (float)G.musicLevel / 100f);
        }

        void NeonEffectMenuEntrySelected(object sender, EventArgs e)
        {
            // Each selection flips the bloom setting; it is stored with the others when the screen
            // is cancelled.
            neonEffect = !neonEffect;
        }

        protected override void OnCancel()
        {
            // Leaving the screen is the only point where the edited score limit and bloom setting
            // are stored in WorldRules.
            WorldRules.ScoreLimit = scoreLimit;
            WorldRules.NeonEffect = neonEffect;
            ExitScreen();
        }

        #endregion

        #region Draw


        /// <summary>
        /// Draws the options screen background and title, and then chains
        /// to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            ScreenManager.SpriteBatch.Begin();
            // The background fills the whole viewport and the title banner covers its top half.
            ScreenManager.SpriteBatch.Draw(background, new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y), Color.White);
            ScreenManager.SpriteBatch.Draw(title, new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y / 2), Color.White);
            ScreenManager.SpriteBatch.End();
            

            // The menu entries are drawn last so they appear over the background and banner.
            base.Draw(gameTime);
        }





        #endregion
    }
}
