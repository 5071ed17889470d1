using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    /// <summary>
    /// A popup asking a yes/no question. Select accepts and raises Accepted; cancel just closes
    /// the box. Either way the box closes.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        const string hint = "A, Enter = OK\nB, Esc = Cancel";

        string message;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the user accepts the message.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a message box showing the given message.
        /// </summary>
        public MessageBoxScreen(string message)
        {
            this.message = message;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Select closes the box and raises Accepted; cancel only closes it.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.MenuSelect)
            {
                ExitScreen();

                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);
            }
            else if (input.MenuCancel)
            {
                ExitScreen();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Darkens the screens beneath, then draws the message and the button hint centred on a
        /// box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 messageSize = font.MeasureString(message);
            Vector2 hintSize = font.MeasureString(hint);
            Vector2 textSize = new Vector2(Math.Max(messageSize.X, hintSize.X),
                                           messageSize.Y + font.LineSpacing + hintSize.Y);

            Vector2 textPosition = (viewportSize - textSize) / 2;
            Vector2 messagePosition = new Vector2((viewportSize.X - messageSize.X) / 2, textPosition.Y);
            Vector2 hintPosition = new Vector2((viewportSize.X - hintSize.X) / 2,
                                               textPosition.Y + messageSize.Y + font.LineSpacing);

            Rectangle box = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                          (int)textSize.X + 64, (int)textSize.Y + 32);

            float fade = TransitionAlpha / 255f;

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.DrawRectangle(box, new Color(0, 0, 0, 224) * fade);
            ScreenManager.SpriteBatch.DrawString(font, message, messagePosition, Color.White * fade);
            ScreenManager.SpriteBatch.DrawString(font, hint, hintPosition, Color.Yellow * fade);
            ScreenManager.SpriteBatch.End();
        }


        #endregion
    }
}
