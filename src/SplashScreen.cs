/*
 * Plays a timed sequence of two logo splash pages, then hands over to the main menu. Update moves
 * a (screen, stage) pair through fade-in, hold and fade-out stages, and drives logoFadeValue and
 * hold_time from the elapsed seconds. Draw picks the textures and the alpha from the same pair
 * each frame. Screen 0 fades in the first TALVEDEX image, overlays the second, holds, then fades
 * both out; screen 1 does the same for the LORLEZA images. LoadContent must run before Update or
 * Draw, since both rely on the textures and viewport values it sets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace Solrizo
{
    class SplashScreen : GameScreen
    {
        ContentManager content;
        Game1 game;
        TimeSpan screenTime;

        Texture2D TALVEDEXSplash1, TALVEDEXSplash2;
        Texture2D LORLEZASplash1, LORLEZASplash2;

        /// <summary>
        /// Alpha units per second, so a full fade between 0 and 255 takes 255 / 750 = 0.34 s.
        /// </summary>
        float logoFadeSpeed = 750f;
        float talvedex_pause_time = 1.5f;
        float lorleza_pause_time = 2;
        float brief_pause_time = 0.2f;
        /// <summary>
        /// Seconds left in the current hold stage. It is set when a fade-in ends and counted down
        /// during holds, and the stage advances once it drops below zero.
        /// </summary>
        float hold_time;

        /// <summary>
        /// Current alpha, from 0 to 255. Update clamps it at both ends, so the byte cast in
        /// FadeColor stays in range.
        /// </summary>
        float logoFadeValue;

        /// <summary>
        /// Serves as both the draw position and the texture origin, so each texture's top-left
        /// corner lands at the viewport's top-left. With a 1280x720 viewport, integer division
        /// gives (640, 360).
        /// </summary>
        Vector2 viewPortCenter;

        /// <summary>
        /// screen selects the logo page (0, 1, or 2 once the sequence is done) and stage the step
        /// within it; both Update and Draw branch on the pair.
        /// </summary>
        int screen, stage;
        Rectangle viewportRect;


        public SplashScreen(Game1 game)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            screenTime = TimeSpan.FromSeconds(3);

            this.game = game;
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // Blocks the calling thread for one second before the viewport sizes and textures are
            // read.
            System.Threading.Thread.Sleep(1000);
            viewPortCenter = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2,
                ScreenManager.GraphicsDevice.Viewport.Height / 2);

            viewportRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width,
                    ScreenManager.GraphicsDevice.Viewport.Height);

            TALVEDEXSplash1 = content.Load<Texture2D>(@"ScreenTextures\TALVEDEXSplash1");
            TALVEDEXSplash2 = content.Load<Texture2D>(@"ScreenTextures\TALVEDEXSplash2");
            LORLEZASplash1 = content.Load<Texture2D>(@"ScreenTextures\LORLEZASplash1");
            LORLEZASplash2 = content.Load<Texture2D>(@"ScreenTextures\LORLEZASplash2");

            // Resets the game clock so the first Update after this slow load sees a small elapsed
            // time. Otherwise a large elapsed time would fade the logo in at once.
            ScreenManager.Game.ResetElapsedTime();
        }


        public override void UnloadContent()
        {
            content.Unload();
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                screenTime = screenTime.Subtract(gameTime.ElapsedGameTime);

                if (finished())
                {
                    ScreenManager.storageSelectorRequested = true;
                    // Runs once screen reaches 2 and queues the background and the main menu
                    // behind a loading screen, passing the trial mode from the screen manager.
                    LoadingScreen.Load(ScreenManager, false, false, null,
                                       new BackgroundScreen(false),
                                       new MainMenuScreen(game, ScreenManager.trialMode));
                }

                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Fade-in stages: (0,0) is the first TALVEDEX image, (0,2) the second image over
                // it, (1,0) the first LORLEZA image, and (2,0) the state after the sequence ends.
                if ((screen == 0 && stage == 0) || //TALVEDEX logo
                    (screen == 0 && stage == 2) || //TALVEDEX printing machine
                    (screen == 1 && stage == 0) || //LORLEZA logo
                    (screen == 2 && stage == 0))
                {
                    // A fade-in stage entered with alpha already at 255 does nothing, so each one
                    // relies on the stage before it leaving alpha lower.
                    if (logoFadeValue < 255)
                    {
                        logoFadeValue += elapsed * logoFadeSpeed;
                        if (logoFadeValue >= 255)
                        {
                            logoFadeValue = 255;
                            // Sets a 0.2 s hold after each first logo and a 1.5 s hold after the
                            // overlaid TALVEDEX image; for example, leaving stage (0,2) gives a
                            // 1.5 s hold.
                            if ((screen == 0 && stage == 0) || (screen == 1 && stage == 0))
                                hold_time = brief_pause_time;
                            else
                                hold_time = talvedex_pause_time;

                            // Returning skips the other branches, so the new stage starts on the
                            // next frame.
                            stage++;
                            return;
                        }
                    }
                }
                else if ((screen == 0 && stage == 1) || //hold TALVEDEX logo
                         (screen == 0 && stage == 3) || //hold TALVEDEX printing machine
                         (screen == 1 && stage == 1) || //LORLEZA logo
                         (screen == 1 && stage == 2)) //two logos
                {
                    hold_time -= elapsed;
                    if (hold_time < 0)
                    {
                        if (screen == 0 && stage == 1) //fade TALVEDEX logo
                        {
                            // Fade restarts from 0 so the printing machine fades in over the
                            // TALVEDEX logo, which Draw keeps at full alpha during that stage.
                            logoFadeValue = 0;
                            ScreenManager.soundBank.PlayCue("Piano_spell");
                        }
                        if (screen == 1 && stage == 1) //fade LORLEZA logo
                        {
                            // LORLEZA gets a 2 s hold on the two-logo image; logoFadeValue is
                            // still 255 here, so that image shows at full alpha.
                            hold_time = lorleza_pause_time;
                            ScreenManager.soundBank.PlayCue("Metal_slam");
                        }
                        // Advancing from (0,3) or (1,2) enters a fade-out stage with alpha still
                        // at 255.
                        stage++;
                        return;
                    }
                }
                else if ((screen == 0 && stage == 4) || //fade out TALVEDEX printing machine
                         (screen == 1 && stage == 3)) //fade out LORLEZA
                {
                    // Fades out at the same 750 per second. On reaching 0 it moves to the next
                    // screen's stage 0, which then fades in from 0.
                    if (logoFadeValue > 0)
                    {
                        logoFadeValue -= (elapsed * logoFadeSpeed);
                        if (logoFadeValue <= 0)
                        {
                            logoFadeValue = 0;
                            screen++;
                            stage = 0;
                        }
                    }
                }
            }
        }
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // In stages 0 and 1 the first image carries logoFadeValue. In stage 2 it stays opaque
            // under the second image as that fades in.
            if (screen == 0 && stage < 2) //TALVEDEX logo
            {
               spriteBatch.Draw(TALVEDEXSplash1, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0, viewPortCenter, 1f, SpriteEffects.None, 0f);
            }
            else if(screen == 0 && stage == 2) //TALVEDEX printing machine
            {
                //gives an effect of TALVEDEX logo fading into machine
                spriteBatch.Draw(TALVEDEXSplash1, viewPortCenter, null, Color.White, 0, viewPortCenter, 1f, SpriteEffects.None, 0f);
                spriteBatch.Draw(TALVEDEXSplash2, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0, viewPortCenter, 1f, SpriteEffects.None, 0f);
            }
            else if (screen == 0 && stage > 2) //TALVEDEX printing machine
            {
                // In stages 3 and 4 both images share one alpha, so they fade out together.
                spriteBatch.Draw(TALVEDEXSplash1, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0, viewPortCenter, 1f, SpriteEffects.None, 0f);
                spriteBatch.Draw(TALVEDEXSplash2, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0, viewPortCenter, 1f, SpriteEffects.None, 0);
            } 
            else if (screen == 1 && stage < 2) //LORLEZA logo
            {
                spriteBatch.Draw(LORLEZASplash1, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0, viewPortCenter, 1f, SpriteEffects.None, 0f);
            } 
            else if (screen == 1 && stage >= 2) //LORLEZA logo
            {
                    // On screen 1 the second image replaces the first from stage 2 onward. Once
                    // screen reaches 2, no branch matches and only the black clear shows.
                    spriteBatch.Draw(LORLEZASplash2, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0, viewPortCenter, 1f, SpriteEffects.None, 0f);
            }
            spriteBatch.End();
        }

        public Color FadeColor(Color baseColor, float FadeValue)
        {
            // Keeps the RGB of baseColor and uses the fade value as alpha, truncated toward zero;
            // for example, 127.9 gives 127.
            Color endResult = new Color(baseColor.R, baseColor.G, baseColor.B, (byte)FadeValue);
            return endResult;
        }
        /// <summary>
        /// Returns true only after the LORLEZA fade-out has set screen to 2.
        /// </summary>
        public bool finished()
        {
            if (screen == 2)
                return true;
            return false;
        }
    }
}
