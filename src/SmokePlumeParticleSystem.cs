using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Solrizo
{
    class SmokePlumeParticleSystem : ParticleSystem
    {

        public SmokePlumeParticleSystem(Game game, ContentManager content)
            : base(game, content) { }

        /// <summary>
        /// Set up the constants that will give this particle system its
        /// characteristic smoke plume behavior.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // With a 10-second life, 600 particles allow at most 60 new ones per second to be
            // alive at once.
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(10.0);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;

            settings.MinVerticalVelocity = 10;
            settings.MaxVerticalVelocity = 20;

            // Gravity pushes the smoke sideways, so it drifts as if in a wind.
            settings.Gravity = new Vector3(-20, -5, 0);

            settings.EndVelocity = 0.75f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;

            // Puffs end five to twenty times larger than they start, so the plume spreads as it
            // ages.
            settings.MinEndSize = 50;
            settings.MaxEndSize = 200;
        }
    }
}
