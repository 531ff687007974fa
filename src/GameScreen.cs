using System;
using Microsoft.Xna.Framework;

namespace Solrizo
{
    /// <summary>
    /// A screen is one layer on the ScreenManager's stack: a menu, a popup or the game itself.
    /// It keeps its own transition on and off, which the screens use to fade while they come
    /// and go, and it is removed from the manager once it has finished transitioning off.
    /// </summary>
    public abstract class GameScreen
    {
        #region Properties


        /// <summary>
        /// A popup lets the screens beneath it keep drawing and stay uncovered; only
        /// the screens themselves set it.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }


        /// <summary>
        /// How long the screen takes to transition on when it is added or uncovered.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }


        /// <summary>
        /// How long the screen takes to transition off when it exits or is covered.
        /// Zero unless a screen sets it, and then ExitScreen removes the screen at once.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }


        /// <summary>
        /// Where the transition stands, from zero (fully on) to one (fully off).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }


        /// <summary>
        /// The alpha that matches the transition: 255 when fully on, 0 when fully off.
        /// A byte, so it fits the Color(byte, byte, byte, byte) constructor directly.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }


        /// <summary>
        /// Whether the screen is coming on, active, going off or hidden.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }


        /// <summary>
        /// Set once the screen has been told to exit and is transitioning off; the screen
        /// is removed when that transition ends. The ScreenManager clears it when a screen
        /// is added.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }


        /// <summary>
        /// True while the screen is coming on or active and no screen above it has the
        /// focus, i.e. while it is the screen that receives input.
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
        /// The manager this screen belongs to, set when the screen is added.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }


        /// <summary>
        /// The player the screen takes input from, or null to take it from any player.
        /// Set when the screen is added.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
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
        /// Moves the transition along. An exiting screen goes off and is removed at the end;
        /// a covered screen goes off and is then hidden; any other screen comes on and is
        /// then active. Called every frame, whether or not the screen has the focus.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                screenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // The transition has ended, so the screen goes away.
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                    screenState = ScreenState.TransitionOff;
                else
                    screenState = ScreenState.Hidden;
            }
            else
            {
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                    screenState = ScreenState.TransitionOn;
                else
                    screenState = ScreenState.Active;
            }
        }


        /// <summary>
        /// Moves the transition position by this frame's share of time in the given
        /// direction (-1 on, +1 off). Returns false once the position has reached its end.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            // A zero time finishes the transition in one step.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);

            transitionPosition += transitionDelta * direction;

            if ((direction < 0 && transitionPosition <= 0) ||
                (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Lets the screen respond to input. Only the topmost active screen is asked.
        /// </summary>
        public virtual void HandleInput(InputState input) { }


        /// <summary>
        /// Draws the screen.
        /// </summary>
        public virtual void Draw(GameTime gameTime) { }

        #endregion

        #region Public Methods


        /// <summary>
        /// Tells the screen to go away. A screen with no transition-off time is removed at
        /// once; any other transitions off first and is removed by Update.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                isExiting = true;
        }

        #endregion

        #region Fields

        bool isPopup;
        TimeSpan transitionOnTime = TimeSpan.Zero;
        TimeSpan transitionOffTime = TimeSpan.Zero;

        // A new screen starts fully off and transitions on.
        float transitionPosition = 1;
        ScreenState screenState = ScreenState.TransitionOn;
        bool isExiting;
        bool otherScreenHasFocus;
        ScreenManager screenManager;
        PlayerIndex? controllingPlayer;

        #endregion
    }
}
