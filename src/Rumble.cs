using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Solrizo
{
    /// <summary>
    /// Timed full-strength vibration for four pads. Update must be called every frame, or the
    /// vibration never stops.
    /// </summary>
    public class Rumble
    {
        //variables to keep track of the vibration time
        TimeSpan p1Rumble;
        /// <summary>
        /// The time left for each player. Only counts down while that player's enable flag is set.
        /// </summary>
        TimeSpan p2Rumble;
        TimeSpan p3Rumble;
        TimeSpan p4Rumble;

        //variables to determine if rumble is enabled
        bool p1EnableRumble;
        /// <summary>
        /// False means the pad is idle and its time is not decremented.
        /// </summary>
        bool p2EnableRumble;
        bool p3EnableRumble;
        bool p4EnableRumble;

        //constant times for each rumble
        TimeSpan landRumbleTime = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Stock durations per event, each in milliseconds.
        /// </summary>
        TimeSpan hunterRumbleTime = TimeSpan.FromMilliseconds(750);
        TimeSpan portRumbleTime = TimeSpan.FromMilliseconds(900);
        TimeSpan merchRumbleTime = TimeSpan.FromMilliseconds(600);
        TimeSpan collisionRumbleTime = TimeSpan.FromMilliseconds(500);




        //constructor
        public Rumble()
        {
            //initialize the constants
            this.landRumbleTime = TimeSpan.FromMilliseconds(500);
            this.hunterRumbleTime = TimeSpan.FromMilliseconds(750);
            this.portRumbleTime = TimeSpan.FromMilliseconds(900);
            this.merchRumbleTime = TimeSpan.FromMilliseconds(600);
            this.collisionRumbleTime = TimeSpan.FromMilliseconds(500);

            //initialize everything else
            this.p1Rumble = TimeSpan.Zero;
            this.p2Rumble = TimeSpan.Zero;
            this.p3Rumble = TimeSpan.Zero;
            this.p4Rumble = TimeSpan.Zero;

            this.p1EnableRumble = false;
            this.p2EnableRumble = false;
            this.p3EnableRumble = false;
            this.p4EnableRumble = false;
        }


        //Update function to update rumble times and to check withs stop
        public void Update(GameTime gameTime)
        {
            //check each gamepad and see if rumble needs to stop

            //player 1
            if (p1EnableRumble)
            {
                // Milliseconds is the sub-second part of the span. It turns negative once the
                // remaining time falls a whole millisecond or more below zero, at which point
                // vibration stops.
                p1Rumble = p1Rumble.Subtract(gameTime.ElapsedGameTime);
                if (p1Rumble.Milliseconds < 0)
                {
                    GamePad.SetVibration(PlayerIndex.One, 0, 0);
                    p1EnableRumble = false;
                }
            }

            //player 2
            if (p2EnableRumble)
            {
                p2Rumble = p2Rumble.Subtract(gameTime.ElapsedGameTime);
                if (p2Rumble.Milliseconds < 0)
                {
                    GamePad.SetVibration(PlayerIndex.Two, 0, 0);
                    p2EnableRumble = false;
                }
            }

            //player 3
            if (p3EnableRumble)
            {
                p3Rumble = p3Rumble.Subtract(gameTime.ElapsedGameTime);
                if (p3Rumble.Milliseconds < 0)
                {
                    GamePad.SetVibration(PlayerIndex.Three, 0, 0);
                    p3EnableRumble = false;
                }
            }

            //player 4
            if (p4EnableRumble)
            {
                p4Rumble = p4Rumble.Subtract(gameTime.ElapsedGameTime);
                if (p4Rumble.Milliseconds < 0)
                {
                    GamePad.SetVibration(PlayerIndex.Four, 0, 0);
                    p4EnableRumble = false;
                }
            }
        }


        /// <summary>
        /// Starts full-strength vibration on both motors. Any index other than One, Two or Three is
        /// treated as player four.
        /// </summary>
        public void rumble (PlayerIndex playerIndex, TimeSpan rumbleTime)
        {
            if (playerIndex == PlayerIndex.One)
            {
                GamePad.SetVibration(PlayerIndex.One, 1.0f, 1.0f);
                // A shorter request never cuts an ongoing longer one short. Each call still
                // restarts the motors at full strength.
                p1EnableRumble = true;

                //only update rumble time if the new rumble time is longer than the current
                if (rumbleTime > p1Rumble)
                    p1Rumble = rumbleTime;
            }                
            else if (playerIndex == PlayerIndex.Two)
            {
                GamePad.SetVibration(PlayerIndex.Two, 1.0f, 1.0f);
                p2EnableRumble = true;

                //only update rumble time if the new rumble time is longer than the current
                if (rumbleTime > p2Rumble)
                    p2Rumble = rumbleTime;
            }
            else if (playerIndex == PlayerIndex.Three)
            {
                GamePad.SetVibration(PlayerIndex.Three, 1.0f, 1.0f);
                p3EnableRumble = true;

                //only update rumble time if the new rumble time is longer than the current
                if (rumbleTime > p3Rumble)
                    p3Rumble = rumbleTime;
            }
            else
            {
                GamePad.SetVibration(PlayerIndex.Four, 1.0f, 1.0f);
                p4EnableRumble = true;

                //only update rumble time if the new rumble time is longer than the current
                if (rumbleTime > p4Rumble)
                    p4Rumble = rumbleTime;
            }
        }


        //stop vibration on all gamepads
        public void killRumble()
        {
            // Every pad is stopped and disabled at once. The remaining times are left as they are.
            GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);
            p1EnableRumble = false;

            GamePad.SetVibration(PlayerIndex.Two, 0.0f, 0.0f);
            p2EnableRumble = false;

            GamePad.SetVibration(PlayerIndex.Three, 0.0f, 0.0f);
            p3EnableRumble = false;

            GamePad.SetVibration(PlayerIndex.Four, 0.0f, 0.0f);
            p4EnableRumble = false;
        }
    }
}
