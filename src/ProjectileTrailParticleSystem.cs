/*
 * Supplies the settings for a smoke trail drawn with the "smoke" texture, holding up to 1000
 * particles. Everything is done in the InitializeSettings override, which fills the
 * ParticleSettings object passed in by the ParticleSystem base class.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// Custom particle system for creating a trail of smoke behind a projectile.
    /// </summary>
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Game game, ContentManager content) :
            base(game, content)
        { }


        // Set the properties that control what this particle system looks like.
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(3);
            settings.DurationRandomness = 1.5f;
            // A small sensitivity value, so the emitter's movement has only a slight effect on
            // particle motion.
            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;

            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;

            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Each particle grows from a start size of 2–4 to an end size of 5–15, so the trail
            // widens as it ages.
            settings.MinStartSize = 2;
            settings.MaxStartSize = 4;

            settings.MinEndSize = 5;
            settings.MaxEndSize = 15;
        }
    }
}
