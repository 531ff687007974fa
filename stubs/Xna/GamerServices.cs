// Stand-in for the gamer services of Microsoft XNA Game Studio 3.1
// (Microsoft.Xna.Framework.GamerServices): the Xbox Guide, sign-in and the marketplace.
// The game is in trial mode (unpaid) unless a test sets Guide.SimulateTrialMode = false; the
// marketplace sells nothing; nobody is signed in and the sign-in pane does nothing. The on-screen
// keyboard is a text entry that starts from the default text and is edited by Guide.SendKey (the
// terminal's keys under Game.Run(), or a test): printable characters append, Backspace deletes, Enter
// completes it, Escape cancels it. The storage device selector completes at once with the one device.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    #region GamerServicesComponent

    /// <summary>
    /// The component that runs the gamer services (nothing to run here).
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    #endregion

    #region Gamers

    /// <summary>
    /// A player's profile.
    /// </summary>
    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        /// <summary>
        /// The gamers signed in on this machine: none.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; protected set; }
    }

    /// <summary>
    /// A profile signed in on this machine.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        private SignedInGamer()
        {
        }
    }

    /// <summary>
    /// The signed-in gamers by controller: always empty.
    /// </summary>
    public sealed class SignedInGamerCollection
    {
        internal SignedInGamerCollection()
        {
        }

        /// <summary>
        /// The gamer signed in on that controller, or null (nobody is).
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    #endregion

    #region Guide

    /// <summary>
    /// The result of a Guide operation; complete once its user has answered.
    /// </summary>
    internal sealed class GuideResult : IAsyncResult
    {
        private readonly object asyncState;
        private readonly AsyncCallback callback;
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
        private volatile bool isCompleted;

        public GuideResult(AsyncCallback callback, object asyncState)
        {
            this.callback = callback;
            this.asyncState = asyncState;
        }

        public object Value { get; private set; }

        public object AsyncState
        {
            get { return asyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return waitHandle; }
        }

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted
        {
            get { return isCompleted; }
        }

        public void Complete(object value, bool synchronously)
        {
            Value = value;
            CompletedSynchronously = synchronously;
            isCompleted = true;
            waitHandle.Set();
            if (callback != null)
                callback(this);
        }
    }

    /// <summary>
    /// The Xbox Guide: trial mode, the on-screen keyboard, the storage selector, the marketplace and
    /// sign-in.
    /// </summary>
    public static class Guide
    {
        private static readonly object sync = new object();
        private static GuideResult keyboardResult;
        private static string keyboardText;
        private static bool simulateTrialMode = true;

        /// <summary>
        /// True (the default) makes the game run as a trial; a test may set it to false.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        /// <summary>
        /// True while the game is a trial (not bought).
        /// </summary>
        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        /// <summary>
        /// True while the on-screen keyboard is open.
        /// </summary>
        public static bool IsVisible
        {
            get
            {
                lock (sync)
                    return keyboardResult != null;
            }
        }

        /// <summary>
        /// Opens the on-screen keyboard with the default text.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(callback, state);
            lock (sync)
            {
                keyboardResult = result;
                keyboardText = defaultText ?? string.Empty;
            }
            Terminal.ShowTextEntry(title, description, keyboardText);
            return result;
        }

        /// <summary>
        /// The text entered, or null when the entry was cancelled.
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            GuideResult guideResult = (GuideResult)result;
            if (!guideResult.IsCompleted)
                throw new InvalidOperationException("The keyboard input has not completed.");
            return (string)guideResult.Value;
        }

        /// <summary>
        /// Types a key into the open on-screen keyboard (nothing happens when it is closed).
        /// </summary>
        public static void SendKey(ConsoleKey key, char keyChar)
        {
            GuideResult completed = null;
            object value = null;
            string text;
            lock (sync)
            {
                if (keyboardResult == null)
                    return;
                if (key == ConsoleKey.Enter)
                {
                    completed = keyboardResult;
                    value = keyboardText;
                }
                else if (key == ConsoleKey.Escape)
                {
                    completed = keyboardResult;
                }
                else if (key == ConsoleKey.Backspace)
                {
                    if (keyboardText.Length > 0)
                        keyboardText = keyboardText.Substring(0, keyboardText.Length - 1);
                }
                else if (!char.IsControl(keyChar) && keyChar != '\0')
                {
                    keyboardText += keyChar;
                }
                if (completed != null)
                    keyboardResult = null;
                text = keyboardText;
            }
            if (completed != null)
            {
                Terminal.EndTextEntry(value != null);
                completed.Complete(value, false);
            }
            else
            {
                Terminal.ShowTextEntry(null, null, text);
            }
        }

        /// <summary>
        /// Completes at once with the one storage device.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(callback, state);
            result.Complete(StorageDevice.Default, true);
            return result;
        }

        /// <summary>
        /// Completes at once with the one storage device.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowStorageDeviceSelector(callback, state);
        }

        /// <summary>
        /// The device chosen.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        /// <summary>
        /// Opens the marketplace, which sells nothing here.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Opens the sign-in pane, which does nothing here.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    #endregion
}
