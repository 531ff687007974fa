// Stand-in for the input types of Microsoft XNA Game Studio 3.1 (Microsoft.Xna.Framework.Input).
// There are four pads, all connected, at rest with sticks exactly 0 unless something presses them:
// under Game.Run() the terminal's keys do (Terminal.cs), and tests set a pad's state with
// GamePad.SetState. Vibration is accepted and ignored. The keyboard has no keys pressed.
using System;

namespace Microsoft.Xna.Framework.Input
{
    #region Enums

    /// <summary>
    /// The state of a button; Released is 0, so a default state reads released.
    /// </summary>
    public enum ButtonState
    {
        Released = 0,
        Pressed = 1
    }

    /// <summary>
    /// Pad buttons, one bit each.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768
    }

    #endregion

    #region GamePadState and its parts

    /// <summary>
    /// The pad's buttons.
    /// </summary>
    public struct GamePadButtons
    {
        private readonly Buttons buttons;

        public GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }

        private ButtonState Get(Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        public ButtonState A { get { return Get(Buttons.A); } }
        public ButtonState B { get { return Get(Buttons.B); } }
        public ButtonState X { get { return Get(Buttons.X); } }
        public ButtonState Y { get { return Get(Buttons.Y); } }
        public ButtonState Back { get { return Get(Buttons.Back); } }
        public ButtonState Start { get { return Get(Buttons.Start); } }
        public ButtonState LeftShoulder { get { return Get(Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Get(Buttons.RightShoulder); } }
        public ButtonState RightStick { get { return Get(Buttons.RightStick); } }
    }

    /// <summary>
    /// The pad's directional pad.
    /// </summary>
    public struct GamePadDPad
    {
        private readonly Buttons buttons;

        internal GamePadDPad(Buttons buttons)
        {
            this.buttons = buttons;
        }

        private ButtonState Get(Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        public ButtonState Left { get { return Get(Buttons.DPadLeft); } }
        public ButtonState Right { get { return Get(Buttons.DPadRight); } }
    }

    /// <summary>
    /// The pad's sticks, each axis in -1..1 (up is +Y).
    /// </summary>
    public struct GamePadThumbSticks
    {
        private readonly Vector2 left;
        private readonly Vector2 right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = leftThumbstick;
            right = rightThumbstick;
        }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    /// <summary>
    /// The pad's triggers, each in 0..1.
    /// </summary>
    public struct GamePadTriggers
    {
        private readonly float left;
        private readonly float right;

        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = leftTrigger;
            right = rightTrigger;
        }

        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }

    /// <summary>
    /// A pad's state; the default state is a disconnected pad with nothing pressed.
    /// </summary>
    public struct GamePadState
    {
        private readonly bool isConnected;
        private readonly Buttons buttons;
        private readonly GamePadThumbSticks thumbSticks;
        private readonly GamePadTriggers triggers;

        /// <summary>
        /// A connected pad with these sticks and triggers and these buttons pressed.
        /// </summary>
        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger,
            params Buttons[] buttons)
        {
            isConnected = true;
            this.buttons = 0;
            if (buttons != null)
            {
                foreach (Buttons button in buttons)
                    this.buttons |= button;
            }
            thumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            triggers = new GamePadTriggers(leftTrigger, rightTrigger);
        }

        public bool IsConnected { get { return isConnected; } }

        public GamePadButtons Buttons { get { return new GamePadButtons(buttons); } }

        public GamePadDPad DPad { get { return new GamePadDPad(buttons); } }

        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }

        public GamePadTriggers Triggers { get { return triggers; } }

        /// <summary>
        /// True when every button given is pressed.
        /// </summary>
        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }
    }

    #endregion

    #region GamePad

    /// <summary>
    /// The four pads.
    /// </summary>
    public static class GamePad
    {
        private static readonly object sync = new object();
        private static readonly GamePadState[] states = new GamePadState[]
        {
            AtRest(), AtRest(), AtRest(), AtRest()
        };

        private static GamePadState AtRest()
        {
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0);
        }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            lock (sync)
                return states[(int)playerIndex];
        }

        /// <summary>
        /// Sets what GetState returns for a pad from now on (tests and the terminal's keys).
        /// </summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            lock (sync)
                states[(int)playerIndex] = state;
        }

        /// <summary>
        /// Accepted and ignored; returns true.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return true;
        }
    }

    #endregion

    #region Keyboard

    /// <summary>
    /// A keyboard state: no keys are pressed.
    /// </summary>
    public struct KeyboardState
    {
    }

    /// <summary>
    /// The keyboard, which never has keys down (the terminal's keys press pad buttons instead).
    /// </summary>
    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState();
        }
    }

    #endregion
}
