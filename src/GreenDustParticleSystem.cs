/*
 * Configures the green dust particle system: up to 500 particles from the greenDust texture, each
 * living 2 seconds with a duration randomness of 1, starting at size 100 and spreading to
 * 1000–2000.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    class GreenDustParticleSystem : ParticleSystem
    {
        public GreenDustParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "greenDust";

            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;

            // Positive Y gravity makes the dust drift upward instead of settling.
            settings.Gravity = new Vector3(0, 15, 0);

            // An alpha of only 10 to 40 out of 255 keeps each particle faint.
            settings.MinColor = new Color(255, 255, 255, 10);
            settings.MaxColor = new Color(255, 255, 255, 40);

            settings.MinStartSize = 100;
            settings.MaxStartSize = 100;

            settings.MinEndSize = 1000;
            settings.MaxEndSize = 2000;

            // Use particle blend.
            settings.SourceBlend = Blend.SourceAlpha;
            // With SourceAlpha and One, the particle's color is added to what lies behind it, so
            // overlapping dust brightens.
            settings.DestinationBlend = Blend.One;
        }
    }
}
