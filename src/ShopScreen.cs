/*
 * Runs a between-rounds shop overlay in which each of up to four gamepad players moves a cursor
 * over a grid of items, buys them and marks themselves ready. HandleInput reads every ship's pad
 * state each pass and passes it to BuyGuns, which edge-detects presses against the previous pass
 * and drives the per-player purchaseState machine through the ship's CheckPrice and AddWeapon.
 * When the ready count reaches the number of playing ships, BuyGuns restores the round component,
 * turns turret fortifications back into crates, closes the screen and may spawn a first aid kit.
 * Draw reads the same per-player arrays to render each player's quarter of the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aoob2
{
    /// <summary>
    /// A button counts only when it is Pressed in currentGamePadState and Released in
    /// oldGamePadState for the same player index, so both arrays must be refreshed in the order
    /// HandleInput uses.
    /// </summary>
    class ShopScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Static, so one count is shared by every ShopScreen; the constructor sets it back to 0 so
        /// a count left over from an earlier shop cannot carry into the next one. It is kept equal
        /// to the number of true entries in ready.
        /// </summary>
        static int readyCount = 0;
        Texture2D texture;
        /// <summary>
        /// One cursor per player on the item sheet, X being the column and Y the row; BuyGuns keeps
        /// it within item indices 0 to 16.
        /// </summary>
        Point[] currentFrame = new Point[4] { new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0) };
        /// <summary>
        /// Pixel size of one sheet cell, used both to cut the source rectangle and to centre the
        /// sprite, which is drawn unscaled.
        /// </summary>
        Vector2 frameSize = new Vector2(128, 128);
        /// <summary>
        /// Per-player purchase state. 0 is browsing, 1 is waiting for confirm or cancel, and 2 and
        /// above show a result message until timeInMode passes 25. Draw maps each of these
        /// values to its message, so they must stay in step with CheckPrice and AddWeapon.
        /// </summary>
        int[] purchaseState = new int[4] {0, 0, 0, 0};
        /// <summary>
        /// The purchase state each player's quarter was last drawn with, so a result's cue plays
        /// once, on the first frame that shows it.
        /// </summary>
        int[] drawnState = new int[4] {0, 0, 0, 0};
        Point readyFrame = new Point(5, 7);
        Point pressStartFrame = new Point(4, 7);
        /// <summary>
        /// Columns and rows of the sheet; X is also the row stride when a cursor becomes an item
        /// index, index = X + Y * 8.
        /// </summary>
        Point sheetSize = new Point(8, 8);
        /// <summary>
        /// Pad state for this pass and the last one per player, filled from each ship's
        /// ProcessShopInput rather than read from the pads directly.
        /// </summary>
        GamePadState[] currentGamePadState = new GamePadState[4];
        GamePadState[] oldGamePadState = new GamePadState[4];
        bool[] ready = new bool[4] {false, false, false, false};
        string message;
        SpriteFont smallFont;
        Texture2D shopWindow;
        /// <summary>
        /// One countdown for all players, decremented once per BuyGuns call and therefore once per
        /// ship per input pass; stick moves are allowed only while it is below zero. With four
        /// ships, setting it to 48 blocks stick moves for twelve passes.
        /// </summary>
        int selectDelay;
        /// <summary>
        /// One counter for all players that measures how long a result message has been shown;
        /// every player in a result state adds one to it per pass.
        /// </summary>
        int timeInMode;
        /// <summary>
        /// True until the first HandleInput pass, which only takes pad snapshots.
        /// </summary>
        bool firstTimeThru = true;

        #endregion
        #region Initialization
        
        /// <summary>
        /// The message is centred on the screen behind the four player quarters.
        /// </summary>
        public ShopScreen(string message)
        {
            // Reset here because the field is static and may still hold a count from an earlier
            // shop.
            readyCount = 0;
            G.firstPerson = false;
            this.message = message;
            IsPopup = true;

            // Quarter-second fades in and out.
            TransitionOnTime = TimeSpan.FromSeconds(.25);
            TransitionOffTime = TimeSpan.FromSeconds(.25);
            for (int i = 0; i < 4; i++)
            {
                ready[i] = false;
                purchaseState[i] = 0;
            }

            // Copies each ship's pad state into both arrays, so the first comparison sees no
            // change and a button already held as the shop opens is not taken as a fresh press.
            for (int i = 0; i < G.world.ships.Length; i++)
            {
                currentGamePadState[i] = G.world.ships[i].ProcessShopInput();
                oldGamePadState[i] = currentGamePadState[i];
            }
            //stop the bike sound
            G.world.AudioManager.StopBikeSound();
        }
        
        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            // The small font labels each quarter, the threerings sheet holds the item pictures and
            // shopWindow is the backdrop stretched over each playing player's quarter.
            smallFont = this.ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts/retroSmall");
            texture = this.ScreenManager.Game.Content.Load<Texture2D>(@"Textures/threerings");
            shopWindow = this.ScreenManager.Game.Content.Load<Texture2D>(@"Textures/Shop/shopWindow");
        }

        #endregion
 #region Update and Drawing

 /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // The first pass copies fresh state into both arrays again and buys nothing, which
            // covers input that changed between construction and the first update.
            if (firstTimeThru)
            {
                firstTimeThru = false;
                for (int i = 0; i < G.world.ships.Length; i++)
                {
                    currentGamePadState[i] = G.world.ships[i].ProcessShopInput();
                    oldGamePadState[i] = currentGamePadState[i];
                }
            }
            else
            {  for (int i = 0; i < G.world.ships.Length; i++)
                {
                    // Order matters: the current state is read, BuyGuns compares it with the
                    // previous pass, and only then does it become the old state. Moving the copy
                    // above the BuyGuns call would make every press look like a held button.
                    currentGamePadState[i] = G.world.ships[i].ProcessShopInput();

                    BuyGuns(i);

                    oldGamePadState[i] = currentGamePadState[i];
                }
            }
            
        }

        #endregion

        /// <summary>
        /// Handles one player's shop input for one pass: readiness, cursor movement and purchase
        /// steps, chosen by that player's purchaseState.
        /// </summary>
        private void BuyGuns(int i)
        {
            selectDelay--;
            // Recounted on every call from the Playing flags, so a player joining or leaving
            // changes the target at once. If no ship is playing it is 0 and the readiness check
            // below passes straight away.
            int readyNeeded = 0;
            for (int j = 0; j < G.world.ships.Length; j++)
            {
                if (G.world.ships[j].Playing)
                {
                    readyNeeded++;
                }
            }

            
            switch (purchaseState[i])
            {
                case 0:
                    // A fresh Back press toggles this player's ready flag, but only for a playing
                    // ship, and moves readyCount by one in step with it.
                    if (currentGamePadState[i].Buttons.Back == ButtonState.Pressed)
                    {
                        if (oldGamePadState[i].Buttons.Back == ButtonState.Released && G.world.ships[i].Playing)
                        {
                            if (ready[i])
                            {
                                ready[i] = false;
                                readyCount--;
                            }
                            else
                            {
                                ready[i] = true;
                                readyCount++;
                            }
                        }
                    }

                    // This check sits inside case 0, so it is reached only while the player being
                    // processed is browsing. Example: two playing ships that have both pressed
                    // Back give readyCount 2, which meets readyNeeded 2.
                    if (readyCount >= readyNeeded)
                    {
                        // Clearing the count first means the remaining ships processed in the same
                        // pass do not run this block again, unless no ship is playing.
                        readyCount = 0;
                        // The Contains guard keeps the round component from being added twice.
                        if (!G.game.Components.Contains(G.round))
                        {
                            G.game.Components.Add(G.round);
                        }
                        // Every ship leaves block placement, and a driving ship gets out of its
                        // vehicle before the round resumes.
                        foreach (Ship s in G.world.ships)
                        {
                            s.playerObject.placingBlock = false;
                            if (s.drivingVehicle)
                            {
                                // GetOutOfCar's return becomes the new drivingVehicle flag; a
                                // carried object is dropped only for ships that were driving.
                                s.drivingVehicle = s.playerObject.GetOutOfCar();
                                if (s.playerObject.carrying)
                                {
                                    s.playerObject.Drop();
                                }
                            }
                            // Turrets to remove are gathered first and removed after the loop,
                            // since changing the collection inside the foreach that walks it would
                            // break the enumeration.
                            List<Fortification> fortRem = new List<Fortification>();
                            foreach (Fortification f in s.fortifications)
                            {
                                // Each turret kind becomes a crate placed one unit off the
                                // player's position on every axis, with the same owner; the last
                                // argument is 0 for a turret, 1 for a flame turret and 2 for a
                                // rocket turret.
                                if (f is TurretFortification)
                                {
                                    CrateObject c = new CrateObject(G.game, G.crateModel, new Vector3(1, 1, 1), Matrix.Identity, s.playerObject.PhysicsBody.Position + Vector3.One, null, s.playerObject.owner, 0);
                                    fortRem.Add(f);
                                }
                                if (f is FlameTurretFortification)
                                {
                                    CrateObject c = new CrateObject(G.game, G.crateModel, new Vector3(1, 1, 1), Matrix.Identity, s.playerObject.PhysicsBody.Position + Vector3.One, null, s.playerObject.owner, 1);
                                    fortRem.Add(f);
                                }
                                if (f is RocketTurretFortification)
                                {
                                    CrateObject c = new CrateObject(G.game, G.crateModel, new Vector3(1, 1, 1), Matrix.Identity, s.playerObject.PhysicsBody.Position + Vector3.One, null, s.playerObject.owner, 2);
                                    fortRem.Add(f);
                                }
                            }
                            foreach (Fortification f in fortRem)
                            {
                                s.fortifications.Remove(f);
                            }
                            
                        }

                        // ExitScreen is called only after the ships are reset, and the rest of
                        // this call and of the current pass still runs.
                        this.ExitScreen();
                        // A kit is spawned only when kits are enabled and the count is zero or
                        // less, at a fixed position and with a fixed starting velocity.
                        if (FirstAidKit.enabled && FirstAidKit.count <= 0)
                        {
                            FirstAidKit firstAidKit = new FirstAidKit(G.game, G.firstAidKitModel, new Vector3(1, .5f, 1), new Vector3(36, 5, 91));
                            firstAidKit.PhysicsBody.Velocity = new Vector3(4, 5, 5);
                            G.game.Components.Add(firstAidKit);
                        }
                    }

                    // Stepping right needs either a stick push while selectDelay is below zero or
                    // a fresh D-pad press, which ignores the delay. Passing the last column moves
                    // to the first column of the next row, and passing the last row returns to the
                    // first.
                    if ((currentGamePadState[i].ThumbSticks.Left.X > 0.5f && selectDelay < 0) || (currentGamePadState[i].DPad.Right == ButtonState.Pressed && oldGamePadState[i].DPad.Right == ButtonState.Released))
                    {
                        selectDelay = 48;
                        currentFrame[i].X++;
                        if (currentFrame[i].X >= sheetSize.X)
                        {
                            currentFrame[i].X = 0;
                            currentFrame[i].Y++;
                            if (currentFrame[i].Y >= sheetSize.Y)
                            {
                                currentFrame[i].Y = 0;
                            }
                        }
                    }
                    // Mirror of the right step: passing column 0 moves to the last column of the
                    // row above, and passing row 0 wraps to the last row.
                    if ((currentGamePadState[i].ThumbSticks.Left.X < -0.5f && selectDelay < 0) || (currentGamePadState[i].DPad.Left == ButtonState.Pressed && oldGamePadState[i].DPad.Left == ButtonState.Released))
                    {
                        selectDelay = 48;
                        currentFrame[i].X--;
                        if (currentFrame[i].X < 0)
                        {
                            currentFrame[i].X = sheetSize.X - 1;
                            currentFrame[i].Y--;
                            if (currentFrame[i].Y < 0)
                            {
                                currentFrame[i].Y = sheetSize.Y - 1;
                            }
                        }
                    }
                    // These two remaps make the 17 cells with indices 0 to 16 into one loop.
                    // Stepping right from (0,2), index 16, reaches (1,2) and is sent to (0,0);
                    // stepping left from (0,0) wraps to (7,7) and is sent to (0,2).
                    if (currentFrame[i].Y == 2 && currentFrame[i].X == 1)
                    {
                        currentFrame[i].Y = 0;
                        currentFrame[i].X = 0;
                    }
                    else if (currentFrame[i].Y == 7 && currentFrame[i].X == 7)
                    {
                        currentFrame[i].Y = 2;
                        currentFrame[i].X = 0;
                    }


                    // A fresh A press while browsing asks the ship to price the item, and
                    // CheckPrice's return becomes the new state; for example, cursor (3,1) gives
                    // item 11.
                    if (currentGamePadState[i].Buttons.A == ButtonState.Pressed)
                    {
                        if (oldGamePadState[i].Buttons.A == ButtonState.Released)
                        {
                            if (purchaseState[i] == 0)
                            {
                                //Select Item for purchase.
                                int weaponSelection = currentFrame[i].X + currentFrame[i].Y * sheetSize.X;
                                purchaseState[i] = G.world.ships[i].CheckPrice(weaponSelection);
                                return;
                            }
                        }
                    }
                    break;
                // State 1 waits for the player to confirm with A or cancel with B.
                case 1:
                    //Confirm or cancel purchase.
                    if (currentGamePadState[i].Buttons.A == ButtonState.Pressed)
                    {
                        if (oldGamePadState[i].Buttons.A == ButtonState.Released)
                        {
                            //Confirm purchase.
                            int weaponSelection = currentFrame[i].X + currentFrame[i].Y * sheetSize.X;
                            // AddWeapon's return replaces the state, and Draw picks the result
                            // message from that value.
                            purchaseState[i] = G.world.ships[i].AddWeapon(weaponSelection);
                        }
                    }
                    // B is checked after A, so when both are freshly pressed in the same pass the
                    // cancel wins and the state returns to 0.
                    if (currentGamePadState[i].Buttons.B == ButtonState.Pressed)
                    {
                        if (oldGamePadState[i].Buttons.B == ButtonState.Released)
                        {
                            //cancel purchase.
                            purchaseState[i] = 0;
                            return;
                        }
                    }
                    break;
                // States 2 to 7 and any other value share one timeout: once timeInMode passes 25
                // the player goes back to browsing and the counter is zeroed. Because the counter
                // is shared, the first player to cross the limit restarts it for everyone else.
                case 2:
                    timeInMode++;
                    if (timeInMode > 25)
                    {
                        purchaseState[i] = 0;
                        timeInMode = 0;
                    }

                    break;
                case 3:
                    timeInMode++;
                    if (timeInMode > 25)
                    {
                        purchaseState[i] = 0;
                        timeInMode = 0;
                    }
                    break;
                case 4:
                    timeInMode++;
                    if (timeInMode > 25)
                    {
                        purchaseState[i] = 0;
                        timeInMode = 0;
                    }
                    break;
                case 5:
                    timeInMode++;
                    if (timeInMode > 25)
                    {
                        purchaseState[i] = 0;
                        timeInMode = 0;
                    }
                    break;
                case 6:
                    timeInMode++;
                    if (timeInMode > 25)
                    {
                        purchaseState[i] = 0;
                        timeInMode = 0;
                    }
                    break;
                case 7:
                    timeInMode++;
                    if (timeInMode > 25)
                    {
                        purchaseState[i] = 0;
                        timeInMode = 0;
                    }
                    break;
                // Covers any state value beyond 7 that CheckPrice or AddWeapon might return.
                default:
                    timeInMode++;
                    if (timeInMode > 25)
                    {
                        purchaseState[i] = 0;
                        timeInMode = 0;
                    }
                    break;
            
            }
        }
        /// <summary>
        /// Draws the centred message, a bordered panel and one quarter per ship, using the state
        /// BuyGuns left behind.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The labels below are drawn through this copy, so the screen's message stays as it
            // was opened.
            string message = this.message;
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = ScreenManager.Font.MeasureString(message);
            // Half the leftover space on each axis centres the text; this uses the screen
            // manager's main font, not smallFont.
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // Fades the text in and out with the screen's transition.
            Color color = new Color(255, 255, 255, (int)(TransitionAlpha));

            // The background includes a border somewhat larger than the text itself.
            Rectangle textRectOne = new Rectangle(0, 0, (int)viewportSize.X, (int)viewportSize.Y);
            // Insets the panel by 10% on each side and gives it 80% of the viewport; at 1280 by
            // 720 it becomes X 128, Y 72, 1024 wide and 576 tall.
            textRectOne.X += (int)(0.1f * textRectOne.Width);
            textRectOne.Y += (int)(0.1f * textRectOne.Height);
            textRectOne.Width = (int)(0.8f * textRectOne.Width);
            textRectOne.Height = (int)(0.8f * textRectOne.Height);
            // One pixel larger on every side than the panel, so the grey rectangle shows as a thin
            // border around the black one.
            Rectangle textRect = new Rectangle(textRectOne.X - 1, textRectOne.Y - 1, textRectOne.Width + 2, textRectOne.Height + 2);

            // The panel split into quarters, indexed by player: 0 top-left, 1 top-right, 2
            // bottom-left, 3 bottom-right; in the example above each is 512 by 288.
            Rectangle[] textFrameTwo = new Rectangle[4];
            textFrameTwo[0] = new Rectangle(textRectOne.X, textRectOne.Y, textRectOne.Width / 2, textRectOne.Height / 2);
            textFrameTwo[1] = new Rectangle(textRectOne.X + textRectOne.Width / 2, textRectOne.Y, textRectOne.Width / 2, textRectOne.Height / 2);
            textFrameTwo[2] = new Rectangle(textRectOne.X, textRectOne.Y + textRectOne.Height / 2, textRectOne.Width / 2, textRectOne.Height / 2);
            textFrameTwo[3] = new Rectangle(textRectOne.X + textRectOne.Width / 2, textRectOne.Y + textRectOne.Height / 2, textRectOne.Width / 2, textRectOne.Height / 2);


            // Draw the text.
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, message, textPosition, color);
            // Draw the background rectangle.
            ScreenManager.DrawRectangle(textRect, new Color(128, 128, 128, 192 * TransitionAlpha / 255));
            ScreenManager.DrawRectangle(textRectOne, new Color(0, 0, 0, 232 * TransitionAlpha / 255));

            // Ship i is drawn in quarter i.
            for (int i = 0; i < G.world.ships.Length; i++)
            {
                // A player who is not playing gets a join prompt in place of the shop.
                if(!G.world.ships[i].Playing)
                {
                    Vector2 center = new Vector2(textFrameTwo[i].X + textFrameTwo[i].Width / 2, textFrameTwo[i].Y + textFrameTwo[i].Height / 2);
                    Vector2 textSizeNew;
                    // Integer division, so the scale is the whole number of times 640 fits in the
                    // width: 1280 gives 2 and 800 gives 1.
                    float scale = viewport.Width / 640;
                    message = "Press A on\n\rgame screen\n\rto join.";
                    textSizeNew = scale * smallFont.MeasureString(message);
                    // The grey box is sized to the scaled text and centred on the quarter, so the
                    // prompt sits on a backing of exactly its own size.
                    ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                    ScreenManager.SpriteBatch.DrawString(smallFont, message, center - textSizeNew / 2, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                }
                else
                {
                    // A playing player's quarter gets a grey fill with the shop window stretched
                    // over it.
                    ScreenManager.DrawRectangle(textFrameTwo[i], new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                    ScreenManager.SpriteBatch.Draw(shopWindow, textFrameTwo[i], Color.White);

                    //First shop.
                    Vector2 center = new Vector2(textFrameTwo[i].X + textFrameTwo[i].Width / 2, textFrameTwo[i].Y + textFrameTwo[i].Height / 2);
                    Vector2 textSizeNew;
                    float scale = viewport.Width / 640;
                    // The source cell is the cursor times 128 pixels; the origin of one pixel
                    // shifts the sprite by that much, and its scale of 1 keeps it at 128
                    // regardless of the viewport.
                    ScreenManager.SpriteBatch.Draw(texture, center - frameSize / 2, new Rectangle((int)((currentFrame[i].X) * frameSize.X), (int)((currentFrame[i].Y) * frameSize.Y), (int)frameSize.X, (int)frameSize.Y), Color.White, 0, Vector2.One, 1f, SpriteEffects.None, 0f);

                    // Same formula as BuyGuns, so the name and cost shown belong to the item a
                    // purchase would use.
                    int weaponSelection = currentFrame[i].X + currentFrame[i].Y * sheetSize.X;

                    message = Weapon.Name(weaponSelection).ToString();
                    textSizeNew = scale * smallFont.MeasureString(message);
                    Vector2 newPosition = center - textSizeNew / 2;
                    // Raising the name by half a cell centres it on the top edge of the sprite.
                    newPosition.Y -= frameSize.Y / 2;
                    ScreenManager.SpriteBatch.DrawString(smallFont, message, newPosition, Color.Gold, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);

                    message = "$ " + Weapon.Cost(weaponSelection).ToString();

                    textSizeNew = scale * smallFont.MeasureString(message);
                    // The cost is centred across the quarter, with its top two text heights above
                    // the quarter's bottom edge.
                    center = new Vector2(textFrameTwo[i].X + textFrameTwo[i].Width / 2 - textSizeNew.X / 2, textFrameTwo[i].Y + textFrameTwo[i].Height - 2 * textSizeNew.Y);
                    newPosition = center;
                    ScreenManager.SpriteBatch.DrawString(smallFont, message, newPosition, Color.Gold, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                    // The centre is restored so the state messages below overlay the sprite.
                    center = new Vector2(textFrameTwo[i].X + textFrameTwo[i].Width / 2, textFrameTwo[i].Y + textFrameTwo[i].Height / 2);

                    bool newState = drawnState[i] != purchaseState[i];
                    drawnState[i] = purchaseState[i];
                    // Each result state draws its text on a fitted grey box at the quarter's
                    // centre; failures are drawn in red, and state 0 draws nothing.
                    switch (purchaseState[i])
                    {
                        case 1:
                            message = "Sure?";
                            textSizeNew = scale * smallFont.MeasureString(message);
                            ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                            ScreenManager.SpriteBatch.DrawString(smallFont, message, center - textSizeNew / 2, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);

                            break;
                        case 2:
                            message = "Purchased";
                            textSizeNew = scale * smallFont.MeasureString(message);
                            ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                            ScreenManager.SpriteBatch.DrawString(smallFont, message, center - textSizeNew / 2, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                            if (newState)
                                G.world.AudioManager.PlayCue("swapWeapon");
                            break;
                        case 3:
                            message = "Not enough\ncash";
                            textSizeNew = scale * smallFont.MeasureString(message);
                            ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                            ScreenManager.SpriteBatch.DrawString(smallFont, message, center - textSizeNew / 2, Color.Red, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                            if (newState)
                                G.world.AudioManager.PlayCue("UIerror2");
                            break;
                        case 4:
                            message = "Already in\ninventory";
                            textSizeNew = scale * smallFont.MeasureString(message);
                            ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                            ScreenManager.SpriteBatch.DrawString(smallFont, message, center - textSizeNew / 2, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                            if (newState)
                                G.world.AudioManager.PlayCue("UIerror2");
                            break;
                        case 5:
                            message = "You're already\nhealthy";
                            textSizeNew = scale * smallFont.MeasureString(message);
                            ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                            ScreenManager.SpriteBatch.DrawString(smallFont, message, center - textSizeNew / 2, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                            if (newState)
                                G.world.AudioManager.PlayCue("UIerror2");
                            break;
                        case 6:
                            message = "Not available\n in demo";
                            textSizeNew = scale * smallFont.MeasureString(message);
                            ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                            ScreenManager.SpriteBatch.DrawString(smallFont, message, center - textSizeNew / 2, Color.Red, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                            if (newState)
                                G.world.AudioManager.PlayCue("UIerror2");
                            break;
                        case 7:
                            message = "Sold out";
                            textSizeNew = scale * smallFont.MeasureString(message);
                            ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                            ScreenManager.SpriteBatch.DrawString(smallFont, message, center - textSizeNew / 2, Color.Red, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                            if (newState)
                                G.world.AudioManager.PlayCue("UIerror2");
                            break;
                        case 0:
                            
                            break;
                    }
                    // Drawn after the state message, so it lands on top of any result at the same
                    // centre.
                    if (ready[i])
                    {
                        message = "Waiting on\nothers";
                        textSizeNew = scale * (smallFont.MeasureString(message));
                        ScreenManager.DrawRectangle(new Rectangle((int)(center.X - textSizeNew.X / 2f), (int)(center.Y - textSizeNew.Y / 2f), (int)(textSizeNew.X), (int)(textSizeNew.Y)), new Color(128, 128, 128, 192 * TransitionAlpha / 255));
                        ScreenManager.SpriteBatch.DrawString(smallFont, "Waiting on\nothers", center - textSizeNew / 2, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
                    }
                    // Money goes in the quarter's top-left corner and life in the top-right, both
                    // unscaled; life is divided by 100, so 7550 shows as 75.5%.
                    message = "$" + G.world.ships[i].PlayerScore.ToString();
                    center = new Vector2(textFrameTwo[i].X, textFrameTwo[i].Y);
                    ScreenManager.SpriteBatch.DrawString(smallFont, message, center, Color.White);
                    message = (G.world.ships[i].life / 100f).ToString() + "%";
                    textSizeNew = smallFont.MeasureString(message);
                    // Subtracting the measured width right-aligns the life text to the quarter's
                    // right edge.
                    center = new Vector2(textFrameTwo[i].X + textFrameTwo[i].Width - textSizeNew.X, textFrameTwo[i].Y);
                    ScreenManager.SpriteBatch.DrawString(smallFont, message, center, Color.Red);
                }
            }

            // One Begin and End pair wraps every draw in this method.
            ScreenManager.SpriteBatch.End();
        }
    }
}
