using System;
using System.IO;
using System.Linq;
using System.Reflection;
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

        /// <summary>
        /// Moves down the menu to the entry and chooses it with A, still held as the chosen screen
        /// opens.
        /// </summary>
        public void ChooseEntry(int entry)
        {
            for (int i = 0; i < entry; i++)
                Press(PlayerIndex.One, Buttons.DPadDown);
            Press(PlayerIndex.One, Buttons.A);
        }

        /// <summary>
        /// Holds A on pad one for some frames while a screen leaves, and checks that the screen
        /// loaded the next ones only once: the loading screen of the first frame stays.
        /// </summary>
        public void HoldAAndLoadOnce()
        {
            Hold(PlayerIndex.One, Buttons.A);
            Frames(1);
            LoadingScreen loading = Stack.OfType<LoadingScreen>().Single();
            Frames(5);
            Release(PlayerIndex.One);
            Assert.Contains(loading, Stack);
        }

        public void Hold(PlayerIndex pad, params Buttons[] buttons)
        {
            GamePad.SetState(pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons));
        }

        public void Release(PlayerIndex pad)
        {
            GamePad.SetState(pad, Neutral);
        }

        /// <summary>
        /// Waits for the level's popup, closes it, and returns the level screen other than
        /// previous once it runs.
        /// </summary>
        public T EnterLevel<T>(T previous) where T : TutorialGameplayScreen
        {
            Until<TutorialPopupScreen>();
            Press(PlayerIndex.One, Buttons.A);
            for (int i = 0; i < 600; i++)
            {
                T level = Stack.OfType<T>().FirstOrDefault(s => s != previous && s.ScreenState == ScreenState.Active && s.IsActive);
                if (level != null)
                    return level;
                Game.RunOneFrame();
            }
            throw new TimeoutException("no new level; stack: " + string.Join(", ", Stack.Select(s => s.GetType().Name)));
        }

        /// <summary>
        /// Meets a level's win condition through its objects: every hunter, merchant and armada
        /// boss out of lives, every port taken by player 0's team, every nautilus sunk twice.
        /// </summary>
        public void WinLevel(TutorialGameplayScreen level)
        {
            foreach (Hunter h in Field<Hunter[]>(level, "hunters"))
                h.noLives = true;
            foreach (WanderMerchant m in Field<WanderMerchant[]>(level, "wanderMerchs"))
                m.noLives = true;
            foreach (ArmadaBoss a in Field<ArmadaBoss[]>(level, "armadaBoss"))
                a.noLives = true;
            foreach (PortBuilding p in Field<PortBuilding[]>(level, "portBuildings"))
                p.respawn(level.Players[0].myTeam);
            foreach (Nautilus n in Field<Nautilus[]>(level, "nautiluz"))
                n.timesSunk = 2;
            Game.RunOneFrame();
        }

        /// <summary>Reads a field that a screen keeps to itself (or its base class does).</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)FindField(owner, name).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            FindField(owner, name).SetValue(owner, value);
        }

        static FieldInfo FindField(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                    return f;
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
