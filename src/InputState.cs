using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Aoob2
{
    /// <summary>
    /// Reads the keyboard and the four gamepads once a frame, keeping this frame's and last frame's
    /// states, and answers the menu and pause queries. Every query is a new press: down this frame
    /// and up the last, on the keyboard or on any of the pads.
    /// </summary>
    public class InputState
    {
        #region Fields

        const int MaxInputs = 4;

        KeyboardState currentKeyboardState;
        KeyboardState lastKeyboardState;

        readonly GamePadState[] currentGamePadStates = new GamePadState[MaxInputs];
        readonly GamePadState[] lastGamePadStates = new GamePadState[MaxInputs];

        #endregion

        #region Properties


        /// <summary>
        /// Up arrow, or up on a pad's d-pad or left stick.
        /// </summary>
        public bool MenuUp
        {
            get { return IsNewKeyPress(Keys.Up) || IsNewPadPress(IsUp); }
        }


        /// <summary>
        /// Down arrow, or down on a pad's d-pad or left stick.
        /// </summary>
        public bool MenuDown
        {
            get { return IsNewKeyPress(Keys.Down) || IsNewPadPress(IsDown); }
        }


        /// <summary>
        /// Enter or Space, or A or Start on a pad.
        /// </summary>
        public bool MenuSelect
        {
            get
            {
                return IsNewKeyPress(Keys.Enter) || IsNewKeyPress(Keys.Space) ||
                       IsNewButtonPress(Buttons.A) || IsNewButtonPress(Buttons.Start);
            }
        }


        /// <summary>
        /// Escape, or B or Back on a pad.
        /// </summary>
        public bool MenuCancel
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) ||
                       IsNewButtonPress(Buttons.B) || IsNewButtonPress(Buttons.Back);
            }
        }


        /// <summary>
        /// Escape, or Start or Back on a pad.
        /// </summary>
        public bool PauseGame
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) ||
                       IsNewButtonPress(Buttons.Start) || IsNewButtonPress(Buttons.Back);
            }
        }


        #endregion

        #region Methods


        /// <summary>
        /// Reads the latest state of the keyboard and the four pads. ScreenManager calls it once
        /// at the start of every Update.
        /// </summary>
        public void Update()
        {
            lastKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();

            for (int i = 0; i < MaxInputs; i++)
            {
                lastGamePadStates[i] = currentGamePadStates[i];
                currentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }


        bool IsNewKeyPress(Keys key)
        {
            return currentKeyboardState.IsKeyDown(key) && lastKeyboardState.IsKeyUp(key);
        }


        bool IsNewButtonPress(Buttons button)
        {
            return IsNewPadPress(state => state.IsButtonDown(button));
        }


        /// <summary>
        /// True when isPressed holds for one of the four pads this frame but did not last frame.
        /// </summary>
        bool IsNewPadPress(Func<GamePadState, bool> isPressed)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (isPressed(currentGamePadStates[i]) && !isPressed(lastGamePadStates[i]))
                    return true;
            }

            return false;
        }


        static bool IsUp(GamePadState state)
        {
            return state.DPad.Up == ButtonState.Pressed || state.ThumbSticks.Left.Y > 0.5f;
        }


        static bool IsDown(GamePadState state)
        {
            return state.DPad.Down == ButtonState.Pressed || state.ThumbSticks.Left.Y < -0.5f;
        }


        #endregion
    }
}
