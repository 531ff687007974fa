using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Solrizo
{
    /// <summary>
    /// Reads the four gamepads once a frame and answers the menu questions: select, cancel,
    /// up and down. Each answer is a press, true only on the frame the control goes down,
    /// so holding a button does not repeat it.
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// The pads in order; the state arrays below are indexed the same way.
        /// </summary>
        static readonly PlayerIndex[] players =
        {
            PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four
        };

        GamePadState[] currentGamePadStates = new GamePadState[4];
        GamePadState[] lastGamePadStates = new GamePadState[4];

        // How far the left stick must be pushed up or down to count as a menu move.
        const float stickThreshold = 0.5f;

        #endregion

        #region Update


        /// <summary>
        /// Keeps this frame's states as the previous ones and reads the pads again.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < players.Length; i++)
            {
                lastGamePadStates[i] = currentGamePadStates[i];
                currentGamePadStates[i] = GamePad.GetState(players[i]);
            }
        }

        #endregion

        #region Menu Input


        /// <summary>
        /// A or Start was pressed. With a controlling player only that pad counts; with null
        /// any pad does, and playerIndex says which one pressed.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewPress(IsSelectDown, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// B or Back was pressed, read the same way as IsMenuSelect.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewPress(IsCancelDown, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// The D-pad or the left stick was pushed up.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewPress(IsUpDown, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// The D-pad or the left stick was pushed down.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewPress(IsDownDown, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// True when, on a pad that counts, the control is down now and was not down in the
        /// previous frame. Each control joins its buttons (A or Start, D-pad or stick), so a
        /// key that moves both the D-pad and the stick is still one press.
        /// </summary>
        bool IsNewPress(Predicate<GamePadState> isDown, PlayerIndex? controllingPlayer,
                        out PlayerIndex playerIndex)
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (controllingPlayer.HasValue && controllingPlayer.Value != players[i])
                    continue;

                if (isDown(currentGamePadStates[i]) && !isDown(lastGamePadStates[i]))
                {
                    playerIndex = players[i];
                    return true;
                }
            }

            playerIndex = PlayerIndex.One;
            return false;
        }


        static bool IsSelectDown(GamePadState state)
        {
            return state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.Start);
        }


        static bool IsCancelDown(GamePadState state)
        {
            return state.IsButtonDown(Buttons.B) || state.IsButtonDown(Buttons.Back);
        }


        static bool IsUpDown(GamePadState state)
        {
            return state.IsButtonDown(Buttons.DPadUp) ||
                   state.ThumbSticks.Left.Y > stickThreshold;
        }


        static bool IsDownDown(GamePadState state)
        {
            return state.IsButtonDown(Buttons.DPadDown) ||
                   state.ThumbSticks.Left.Y < -stickThreshold;
        }

        #endregion
    }
}
