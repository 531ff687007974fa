using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// Custom particle system for creating a cloud of gold dust that rises
    /// and spreads out.
    /// </summary>
    class GoldDustParticleSystem : ParticleSystem
    {
        public GoldDustParticleSystem(Game game, ContentManager content) :
            base(game, content)
        { }


        // Set the properties that control what this particle system looks like.
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "goldDust";
            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1f;

            settings.MinHorizontalVelocity = 0f;
            settings.MaxHorizontalVelocity = 15f;

            settings.MinVerticalVelocity = -10f;
            settings.MaxVerticalVelocity = 10f;

            // Gravity points along +Y, so the dust drifts upward over its life however its random
            // vertical velocity starts.
            settings.Gravity = new Vector3(0, 15, 0);

            settings.MinColor = new Color(255, 255, 255, 10);
            settings.MaxColor = new Color(255, 255, 255, 40);

            settings.MinStartSize = 100;
            settings.MaxStartSize = 100;

            settings.MinEndSize = 1000;
            settings.MaxEndSize = 2000;

            // SourceAlpha with One is additive blending, so overlapping dust brightens instead of
            // covering and draw order does not matter. The low alphas of 10 to 40 keep big
            // overlapping clouds from saturating to white.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
