/*
 * A menu screen that lists level choices over a full-screen background, with a title banner across
 * the top half. Selecting a level starts a loading screen whose callback builds a GameplayScreen
 * for that level number and adds it to the ScreenManager. In trial mode a purchase entry is shown,
 * and Update drops it once the game is no longer a trial. Selecting the purchase entry opens the
 * marketplace for the first signed-in Live player holding A. Back or cancel exits to a new
 * MainMenuScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace Aoob2
{
    class LevelSelectScreen : MenuScreen
    {
        Texture2D background;
        Texture2D title;

        /// <summary>
        /// Draw uses both textures, so this must have run before the first draw.
        /// </summary>
        public override void LoadContent()
        {
            background = G.game.Content.Load<Texture2D>("Textures/title_background");
            title = G.game.Content.Load<Texture2D>("Textures/titlebanner");  
            base.LoadContent();
        }

        /// <summary>
        /// Kept as a field so Update can find and remove this same instance later.
        /// </summary>
        MenuEntry purchaseGameMenuEntry = new MenuEntry("Purchase Game");

        public LevelSelectScreen()
            : base()
        {
            MenuEntry park = new MenuEntry("Park");
            MenuEntry volcano = new MenuEntry("Volcano");
            MenuEntry plateau = new MenuEntry("Plateau");
            MenuEntry backEntry = new MenuEntry("Back");

            // Each entry's Selected event goes to its own handler. An entry is shown only if it is
            // added to the menu list below.
            purchaseGameMenuEntry.Selected += PurchaseGameMenuEntrySelected;
            backEntry.Selected += BackToMainEntrySelected;

            park.Selected += PlayGame1MenuEntrySelected;
            volcano.Selected += PlayGame2MenuEntrySelected;
            plateau.Selected += PlayGame3MenuEntrySelected;



            // The purchase entry is listed first, and only if the screen is built in trial mode.
            if (Guide.IsTrialMode)
                menuEntries.Add(purchaseGameMenuEntry);

            MenuEntries.Add(park);
            

            MenuEntries.Add(backEntry);


        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // This is checked on every update, so buying the game removes the entry without
            // rebuilding the screen. The Contains check keeps it from being removed twice.
            if (!Guide.IsTrialMode)
            {
                if (menuEntries.Contains(purchaseGameMenuEntry))
                {
                    menuEntries.Remove(purchaseGameMenuEntry);
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        public override void Draw(GameTime gameTime)
        {
            Viewport viewPort = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewPortSize = new Vector2(viewPort.Width, viewPort.Height);


            // The background is stretched over the whole viewport and the title over its top half.
            // base.Draw runs afterwards, so the menu entries appear on top.
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(background, new Rectangle(0, 0, (int)viewPortSize.X, (int)viewPortSize.Y), Color.White);
            ScreenManager.SpriteBatch.Draw(title, new Rectangle(0, 0, (int)viewPortSize.X, (int)viewPortSize.Y / 2), Color.White);
            ScreenManager.SpriteBatch.End();


            base.Draw(gameTime);
        }
        void PlayGame1MenuEntrySelected(object sender, EventArgs e)
        {
            // The level itself is built in LoadGameplayScreen1, when the loading screen calls
            // back, not here.
            LoadingScreen.Load(ScreenManager, new EventHandler<EventArgs>(LoadGameplayScreen1), true);
        }
        void PlayGame2MenuEntrySelected(object sender, EventArgs e)
        {
            LoadingScreen.Load(ScreenManager, new EventHandler<EventArgs>(LoadGameplayScreen2), true);
        }
        void PlayGame3MenuEntrySelected(object sender, EventArgs e)
        {
            LoadingScreen.Load(ScreenManager, new EventHandler<EventArgs>(LoadGameplayScreen3), true);
        }

        void LoadGameplayScreen1(object sender, EventArgs e)
        {
            // The number passed to GameplayScreen picks the level: 1 here, 2 and 3 in the other
            // two loaders.
            GameplayScreen gameplayScreen = new GameplayScreen(1);
            // ScreenManager is set before Initialize, and the screen joins the manager only after
            // Initialize returns.
            gameplayScreen.ScreenManager = this.ScreenManager;
            gameplayScreen.Initialize();
            this.ScreenManager.AddScreen(gameplayScreen);

        }
        void LoadGameplayScreen2(object sender, EventArgs e)
        {
            GameplayScreen gameplayScreen = new GameplayScreen(2);
            gameplayScreen.ScreenManager = this.ScreenManager;
            gameplayScreen.Initialize();
            this.ScreenManager.AddScreen(gameplayScreen);

        }

        void LoadGameplayScreen3(object sender, EventArgs e)
        {
            GameplayScreen gameplayScreen = new GameplayScreen(3);
            gameplayScreen.ScreenManager = this.ScreenManager;
            gameplayScreen.Initialize();
            this.ScreenManager.AddScreen(gameplayScreen);

        }
    

      
        protected override void OnCancel()
        {
            // Cancel behaves like Back: this screen exits and a fresh main menu is pushed.
            this.ExitScreen();
            this.ScreenManager.AddScreen(new MainMenuScreen());
        }

        void PurchaseGameMenuEntrySelected(object sender, EventArgs e)
        {
            GamePad.GetState(PlayerIndex.One);

           
            // Player 1: Check if the player is signed-in and open the marketplace respectively
            SignedInGamer gamer = Gamer.SignedInGamers[PlayerIndex.One];
            
            // Players are tried in order from One to Four. The first one signed in to Live whose
            // pad has A held right now gets the marketplace, and the handler returns.
            if (gamer != null)
            {
                if (gamer.IsSignedInToLive)
                {
                    GamePadState state = GamePad.GetState(PlayerIndex.One);
                    // This reads the current pad state, not the menu selection. If player One is
                    // signed in only locally and player Two is on Live holding A, the marketplace
                    // opens for Two.
                    if (state.Buttons.A == ButtonState.Pressed)
                    {
                        Guide.ShowMarketplace(PlayerIndex.One);
                        return;
                    }
                }
            }
            
            // Player 2: Check if the player is signed-in and open the marketplace respectively
            gamer = Gamer.SignedInGamers[PlayerIndex.Two];
            
            if (gamer != null)
            {
                if (gamer.IsSignedInToLive)
                {
                    GamePadState state = GamePad.GetState(PlayerIndex.Two);
                    if (state.Buttons.A == ButtonState.Pressed)
                    {
                        Guide.ShowMarketplace(PlayerIndex.Two);
                        return;
                    }
                }
            }
            
            // Player 3: Check if the player is signed-in and open the marketplace respectively
            gamer = Gamer.SignedInGamers[PlayerIndex.Three];
            
            if (gamer != null)
            {
                if (gamer.IsSignedInToLive)
                {
                    GamePadState state = GamePad.GetState(PlayerIndex.Three);
                    if (state.Buttons.A == ButtonState.Pressed)
                    {
                        Guide.ShowMarketplace(PlayerIndex.Three);
                        return;
                    }
                }
            }
            
            // Player 4: Check if the player is signed-in and open the marketplace respectively
            gamer = Gamer.SignedInGamers[PlayerIndex.Four];
            
            if (gamer != null)
            {
                if (gamer.IsSignedInToLive)
                {
                    GamePadState state = GamePad.GetState(PlayerIndex.Four);
                    if (state.Buttons.A == ButtonState.Pressed)
                    {
                        Guide.ShowMarketplace(PlayerIndex.Four);
                        return;
                    }
                }
            }
            
            
            // Reached when no player passed every check, including when the entry was chosen
            // without A held.
            MessageBoxScreen marketplaceErrorMessageBox = new MessageBoxScreen("Use a signed in profile to purchase");
            this.ScreenManager.AddScreen(marketplaceErrorMessageBox);
        }

        /// <summary>
        /// Exits this screen and pushes a new main menu, the same as OnCancel.
        /// </summary>
        void BackToMainEntrySelected(object sender, EventArgs e)
        {
            this.ExitScreen();
            this.ScreenManager.AddScreen(new MainMenuScreen());
        }

    }
}
