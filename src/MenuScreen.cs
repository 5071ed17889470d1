using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    /// <summary>
    /// Base class for screens that show a list of menu entries. Up and down move the selection,
    /// wrapping at both ends; select raises the selected entry's Selected event; cancel calls
    /// OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// The entries in menu order. Screens may add and remove entries at any time.
        /// </summary>
        protected List<MenuEntry> menuEntries = new List<MenuEntry>();

        /// <summary>
        /// Index into menuEntries of the selected entry.
        /// </summary>
        protected int selectedEntry = 0;

        /// <summary>
        /// Colour of the box drawn behind each entry's text, so it reads over any background.
        /// </summary>
        protected Color boxColor = new Color(0, 0, 0, 160);

        #endregion

        #region Properties


        /// <summary>
        /// The list of entries, for screens to fill in their constructor.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Moves the selection, selects the entry or cancels.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.MenuUp)
            {
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.MenuDown)
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            if (input.MenuSelect)
            {
                menuEntries[selectedEntry].OnSelectEntry();
            }
            else if (input.MenuCancel)
            {
                OnCancel();
            }
        }


        /// <summary>
        /// Called when the user cancels the menu. By default the screen closes.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Runs the transition and lets each entry fade toward its selected or plain look.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                menuEntries[i].Update(this, IsActive && (i == selectedEntry), gameTime);
            }
        }


        /// <summary>
        /// Draws the entries one under another, each centred across the screen on a box, the
        /// list centred in the lower half of the screen. During transitions the list slides down.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            int height = 0;

            for (int i = 0; i < menuEntries.Count; i++)
                height += menuEntries[i].GetHeight(this);

            Vector2 position = new Vector2(0, viewport.Height * 0.75f - height / 2);

            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.Y += transitionOffset * 256;
            else
                position.Y += transitionOffset * 512;

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                int entryHeight = menuEntry.GetHeight(this);
                float width = font.MeasureString(menuEntry.Text).X;

                // MenuEntry draws with its origin at the middle of the line's left edge.
                position.Y += entryHeight / 2;
                position.X = viewport.Width / 2 - width / 2;

                Rectangle box = new Rectangle((int)position.X - 10, (int)position.Y - entryHeight / 2,
                                              (int)width + 20, entryHeight);
                ScreenManager.DrawRectangle(box, boxColor * (TransitionAlpha / 255f));

                menuEntry.Draw(this, position, IsActive && (i == selectedEntry), gameTime);

                position.Y += entryHeight - entryHeight / 2;
            }

            spriteBatch.End();
        }


        #endregion
    }
}
