using System;
using Microsoft.Xna.Framework;

namespace Aoob2
{
    /// <summary>
    /// A screen is one layer of the ScreenManager's stack: a menu, a popup, the loading screen or
    /// the game itself. It moves on and off the display through a timed transition, and gets input
    /// only while it is the topmost screen that is on or coming on.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        bool isPopup;
        TimeSpan transitionOnTime = TimeSpan.Zero;
        TimeSpan transitionOffTime = TimeSpan.Zero;

        /// <summary>
        /// 0 is fully on, 1 is fully off. A new screen starts fully off and comes on.
        /// </summary>
        float transitionPosition = 1;

        ScreenState screenState = ScreenState.TransitionOn;
        bool isExiting;
        bool otherScreenHasFocus;
        ScreenManager screenManager;

        #endregion

        #region Properties


        /// <summary>
        /// A popup sits over the screens beneath it, so ScreenManager does not tell them they are
        /// covered and they keep drawing.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }


        /// <summary>
        /// How long the screen takes to come on. Zero means at once.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }


        /// <summary>
        /// How long the screen takes to go off. Zero means at once.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }


        /// <summary>
        /// Where the transition stands, from 0 (fully on) to 1 (fully off).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }


        /// <summary>
        /// The alpha that goes with the transition: 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - transitionPosition * 255); }
        }


        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }


        /// <summary>
        /// Set when the screen is going away for good: it transitions off and then removes itself
        /// from the ScreenManager.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }


        /// <summary>
        /// True while the screen is on or coming on and no other screen has the input focus.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }


        /// <summary>
        /// The manager this screen belongs to. AddScreen sets it.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public virtual void LoadContent() { }


        /// <summary>
        /// Unload content for the screen.
        /// </summary>
        public virtual void UnloadContent() { }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Runs the transition. Called every frame whatever the screen's state, unlike HandleInput.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                // Going away: once fully off, the screen leaves the stack.
                screenState = ScreenState.TransitionOff;

                if (!Transition(gameTime, transitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                // Covered by a non-popup screen above: go off and stay hidden.
                if (Transition(gameTime, transitionOffTime, 1))
                    screenState = ScreenState.TransitionOff;
                else
                    screenState = ScreenState.Hidden;
            }
            else
            {
                // Otherwise come on and stay active.
                if (Transition(gameTime, transitionOnTime, 0))
                    screenState = ScreenState.TransitionOn;
                else
                    screenState = ScreenState.Active;
            }
        }


        /// <summary>
        /// Moves TransitionPosition toward target over the given time. Returns true while it is
        /// still moving, false once it has arrived.
        /// </summary>
        bool Transition(GameTime gameTime, TimeSpan time, float target)
        {
            float step = 1;

            if (time > TimeSpan.Zero)
                step = (float)(gameTime.ElapsedGameTime.TotalSeconds / time.TotalSeconds);

            if (Math.Abs(target - transitionPosition) <= step)
            {
                transitionPosition = target;
                return false;
            }

            transitionPosition += (target > transitionPosition) ? step : -step;
            return true;
        }


        /// <summary>
        /// Lets the screen handle input. Only the topmost screen that is on or coming on gets it.
        /// </summary>
        public virtual void HandleInput(InputState input) { }


        /// <summary>
        /// Draws the screen. Not called while the screen is hidden.
        /// </summary>
        public virtual void Draw(GameTime gameTime) { }


        #endregion

        #region Public Methods


        /// <summary>
        /// Tells the screen to go away. It transitions off first, or is removed straight away when
        /// TransitionOffTime is zero.
        /// </summary>
        public virtual void ExitScreen()
        {
            if (transitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                isExiting = true;
        }


        #endregion
    }
}
