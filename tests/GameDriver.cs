using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The game's state is static in places (pads, Guide, the storage root), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solrizo.Tests
{
    /// <summary>
    /// Drives Game1 as Program.Main builds it, through the XNA stand-in: frames are stepped without
    /// sleeping, pads are set by the test, and saves go to a storage folder of the test's own.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        public readonly Game1 Game;
        public readonly string StorageRoot;

        public GameDriver(string storageRoot = null)
        {
            StorageRoot = storageRoot ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
            Guide.SimulateTrialMode = true;
            for (PlayerIndex pad = PlayerIndex.One; pad <= PlayerIndex.Four; pad++)
                GamePad.SetState(pad, Neutral);
            Game = new Game1();
        }

        static GamePadState Neutral
        {
            get { return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0); }
        }

        public ScreenManager Screens
        {
            get { return Game.Components.OfType<ScreenManager>().First(); }
        }

        /// <summary>The screens from the bottom of the stack to the top.</summary>
        public GameScreen[] Stack
        {
            get { return Screens.GetScreens(); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Steps frames until a screen of type T is active on the stack, and returns it.
        /// </summary>
        public T Until<T>(int maxFrames = 3000) where T : GameScreen
        {
            for (int i = 0; i < maxFrames; i++)
            {
                T screen = Stack.OfType<T>().FirstOrDefault(s => s.ScreenState == ScreenState.Active);
                if (screen != null)
                    return screen;
                Game.RunOneFrame();
            }
            throw new TimeoutException(typeof(T).Name + " never became active; stack: " +
                string.Join(", ", Stack.Select(s => s.GetType().Name)));
        }

        /// <summary>
        /// Holds the buttons on a pad for a few frames, then lets go for a few frames.
        /// </summary>
        public void Press(PlayerIndex pad, params Buttons[] buttons)
        {
            Hold(pad, buttons);
            Frames(3);
            Release(pad);
            Frames(3);
        }

        public void Hold(PlayerIndex pad, params Buttons[] buttons)
        {
            GamePad.SetState(pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons));
        }

        public void Release(PlayerIndex pad)
        {
            GamePad.SetState(pad, Neutral);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
