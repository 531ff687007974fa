/*
 * Configures the explosion smoke particle system: settings the ParticleSystem base reads for up to
 * 200 smoke-textured particles that live 4 seconds, start at size 10, grow to 100–200 and are
 * tinted light grey to white.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(4);
            
            settings.MinHorizontalVelocity = 0;
    
            settings.MaxHorizontalVelocity = 50;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 50;
            // Negative Y gravity of 20 pulls the puffs back down after an upward launch of up to
            // 50.
            settings.Gravity = new Vector3(0, -20, 0);

            settings.EndVelocity = 0.0f;

            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;


            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;

            settings.MinEndSize = 100;
            settings.MaxEndSize = 200;
        }
    }
}
