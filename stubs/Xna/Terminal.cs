// Stand-in for the screen and the pads of Microsoft XNA Game Studio 3.1: the terminal. Only while
// Game.Run() is going (never in tests, which step frames with RunOneFrame):
// - Display: the strings SpriteBatch.DrawString drew in a frame are printed one per line as
//   "text #RRGGBB" (invisible ones, alpha 0, are left out; line breaks inside a string become spaces),
//   once the frame's list has stayed the same for 10 frames and differs from the last block printed,
//   with a blank line before each block. The on-screen keyboard prints its title, description and text.
// - Keys (read on a background thread with Console.ReadKey when input is a terminal) press pad
//   controls for 0.15 s: arrows = left stick full + D-pad; Enter/a = A; Backspace/b = B; x, y;
//   Tab/s = Start; Escape = Back; [ ] = shoulders; i j k l = right stick up/left/down/right;
//   z c = left/right trigger; r = right-stick click; 1-4 choose the pad for the keys that follow.
//   While the on-screen keyboard is open, keys go to it instead.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The terminal display and key reader used under Game.Run().
    /// </summary>
    internal static class Terminal
    {
        private const int StableFrames = 10;
        private static readonly TimeSpan pressTime = TimeSpan.FromSeconds(0.15);

        private static readonly ConcurrentQueue<ConsoleKeyInfo> keys = new ConcurrentQueue<ConsoleKeyInfo>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static volatile bool active;
        private static Thread reader;

        private static List<string> frame = new List<string>();
        private static List<string> previous = new List<string>();
        private static List<string> lastPrinted = new List<string>();
        private static int stableCount;

        // For each pad, the controls held and when each is let go.
        private static readonly Dictionary<Control, TimeSpan>[] held = new Dictionary<Control, TimeSpan>[]
        {
            new Dictionary<Control, TimeSpan>(), new Dictionary<Control, TimeSpan>(),
            new Dictionary<Control, TimeSpan>(), new Dictionary<Control, TimeSpan>()
        };
        private static int currentPad;

        private enum Control
        {
            Up, Down, Left, Right,
            A, B, X, Y, Start, Back, LeftShoulder, RightShoulder, RightStickClick,
            RightUp, RightDown, RightLeft, RightRight,
            LeftTrigger, RightTrigger
        }

        /// <summary>
        /// Turns the display on and starts reading keys (once) if input is a terminal.
        /// </summary>
        public static void Start()
        {
            active = true;
            if (reader == null && !Console.IsInputRedirected)
            {
                reader = new Thread(ReadKeys);
                reader.IsBackground = true;
                reader.Start();
            }
        }

        /// <summary>
        /// Turns the display and the key presses off.
        /// </summary>
        public static void Stop()
        {
            active = false;
        }

        private static void ReadKeys()
        {
            try
            {
                while (true)
                    keys.Enqueue(Console.ReadKey(true));
            }
            catch (InvalidOperationException)
            {
                // No console to read from: the game runs without key input.
            }
            catch (System.IO.IOException)
            {
            }
        }

        #region Display

        /// <summary>
        /// Records a string drawn in this frame.
        /// </summary>
        public static void Drawn(string text, Color color)
        {
            if (!active || text == null || color.A == 0)
                return;
            string line = text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            if (line.Trim().Length == 0)
                return;
            frame.Add(line + " " + color.ToString());
        }

        /// <summary>
        /// Ends a drawn frame: prints its strings once they have stayed the same for 10 frames and
        /// differ from the last block printed.
        /// </summary>
        public static void EndFrame()
        {
            if (!active)
                return;
            if (SameLines(frame, previous))
            {
                stableCount++;
            }
            else
            {
                previous = frame;
                stableCount = 1;
            }
            frame = new List<string>();

            if (stableCount == StableFrames && !SameLines(previous, lastPrinted))
            {
                lastPrinted = previous;
                if (previous.Count > 0)
                {
                    Console.Out.WriteLine();
                    foreach (string line in previous)
                        Console.Out.WriteLine(line);
                    Console.Out.Flush();
                }
            }
        }

        private static bool SameLines(List<string> a, List<string> b)
        {
            if (a.Count != b.Count)
                return false;
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the on-screen keyboard: title and description when it opens (non-null), then its text.
        /// </summary>
        public static void ShowTextEntry(string title, string description, string text)
        {
            if (!active)
                return;
            if (title != null || description != null)
            {
                Console.Out.WriteLine();
                Console.Out.WriteLine(title);
                Console.Out.WriteLine(description);
            }
            Console.Out.WriteLine("> " + text);
            Console.Out.Flush();
        }

        /// <summary>
        /// Shows that the on-screen keyboard closed.
        /// </summary>
        public static void EndTextEntry(bool accepted)
        {
            if (!active)
                return;
            Console.Out.WriteLine(accepted ? "(entered)" : "(cancelled)");
            // The screen under the keyboard is printed again.
            lastPrinted = new List<string>();
            Console.Out.Flush();
        }

        #endregion

        #region Keys

        /// <summary>
        /// Applies the keys typed since the last update and sets each pad's state from the controls
        /// still held.
        /// </summary>
        public static void Poll()
        {
            if (!active || reader == null)
                return;
            TimeSpan now = clock.Elapsed;
            ConsoleKeyInfo info;
            while (keys.TryDequeue(out info))
            {
                if (Guide.IsVisible)
                    Guide.SendKey(info.Key, info.KeyChar);
                else
                    Press(info, now);
            }

            for (int pad = 0; pad < held.Length; pad++)
            {
                List<Control> released = new List<Control>();
                foreach (KeyValuePair<Control, TimeSpan> entry in held[pad])
                {
                    if (entry.Value <= now)
                        released.Add(entry.Key);
                }
                foreach (Control control in released)
                    held[pad].Remove(control);
                GamePad.SetState((PlayerIndex)pad, StateOf(held[pad]));
            }
        }

        private static void Press(ConsoleKeyInfo info, TimeSpan now)
        {
            Control control;
            switch (info.Key)
            {
                case ConsoleKey.UpArrow: control = Control.Up; break;
                case ConsoleKey.DownArrow: control = Control.Down; break;
                case ConsoleKey.LeftArrow: control = Control.Left; break;
                case ConsoleKey.RightArrow: control = Control.Right; break;
                case ConsoleKey.Enter: control = Control.A; break;
                case ConsoleKey.Backspace: control = Control.B; break;
                case ConsoleKey.Tab: control = Control.Start; break;
                case ConsoleKey.Escape: control = Control.Back; break;
                default:
                    switch (char.ToLowerInvariant(info.KeyChar))
                    {
                        case 'a': control = Control.A; break;
                        case 'b': control = Control.B; break;
                        case 'x': control = Control.X; break;
                        case 'y': control = Control.Y; break;
                        case 's': control = Control.Start; break;
                        case '[': control = Control.LeftShoulder; break;
                        case ']': control = Control.RightShoulder; break;
                        case 'i': control = Control.RightUp; break;
                        case 'j': control = Control.RightLeft; break;
                        case 'k': control = Control.RightDown; break;
                        case 'l': control = Control.RightRight; break;
                        case 'z': control = Control.LeftTrigger; break;
                        case 'c': control = Control.RightTrigger; break;
                        case 'r': control = Control.RightStickClick; break;
                        case '1': currentPad = 0; return;
                        case '2': currentPad = 1; return;
                        case '3': currentPad = 2; return;
                        case '4': currentPad = 3; return;
                        default: return;
                    }
                    break;
            }
            held[currentPad][control] = now + pressTime;
        }

        private static GamePadState StateOf(Dictionary<Control, TimeSpan> controls)
        {
            Vector2 left = Vector2.Zero;
            Vector2 right = Vector2.Zero;
            float leftTrigger = 0;
            float rightTrigger = 0;
            List<Buttons> buttons = new List<Buttons>();
            foreach (Control control in controls.Keys)
            {
                switch (control)
                {
                    case Control.Up: left.Y += 1; buttons.Add(Buttons.DPadUp); break;
                    case Control.Down: left.Y -= 1; buttons.Add(Buttons.DPadDown); break;
                    case Control.Left: left.X -= 1; buttons.Add(Buttons.DPadLeft); break;
                    case Control.Right: left.X += 1; buttons.Add(Buttons.DPadRight); break;
                    case Control.A: buttons.Add(Buttons.A); break;
                    case Control.B: buttons.Add(Buttons.B); break;
                    case Control.X: buttons.Add(Buttons.X); break;
                    case Control.Y: buttons.Add(Buttons.Y); break;
                    case Control.Start: buttons.Add(Buttons.Start); break;
                    case Control.Back: buttons.Add(Buttons.Back); break;
                    case Control.LeftShoulder: buttons.Add(Buttons.LeftShoulder); break;
                    case Control.RightShoulder: buttons.Add(Buttons.RightShoulder); break;
                    case Control.RightStickClick: buttons.Add(Buttons.RightStick); break;
                    case Control.RightUp: right.Y += 1; break;
                    case Control.RightDown: right.Y -= 1; break;
                    case Control.RightLeft: right.X -= 1; break;
                    case Control.RightRight: right.X += 1; break;
                    case Control.LeftTrigger: leftTrigger = 1; break;
                    case Control.RightTrigger: rightTrigger = 1; break;
                }
            }
            return new GamePadState(left, right, leftTrigger, rightTrigger, buttons.ToArray());
        }

        #endregion
    }
}
