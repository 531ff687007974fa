#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Solrizo
{
	/// <summary>
	/// Custom particle system for creating a flame effect.
	/// </summary>
	class FireParticleSystem : ParticleSystem
	{
		public FireParticleSystem(Game game, ContentManager content)
			: base(game, content)
		{ }


		/// <summary>
		/// Set the particle system configuration.
		/// </summary>
		protected override void InitializeSettings(ParticleSettings settings)
		{
			// MaxParticles is 2400 but the color range below makes each particle faint.
			settings.TextureName = "fire";

			settings.MaxParticles = 2400;

			settings.Duration = TimeSpan.FromSeconds(2.0f);

			settings.DurationRandomness = 1;

			settings.MinHorizontalVelocity = 0;
			settings.MaxHorizontalVelocity = 15;

			settings.MinVerticalVelocity = -10;
			settings.MaxVerticalVelocity = 10;

			// Set gravity upside down, so the flames will 'fall' upward.
			settings.Gravity = new Vector3(0, 15, 0);

			// Low alpha keeps each particle faint, because additive blending sums overlapping
			// particles and higher alpha would quickly saturate them to white.
			settings.MinColor = new Color(255, 255, 255, 10);
			settings.MaxColor = new Color(255, 255, 255, 40);

			settings.MinStartSize = 5;
			settings.MaxStartSize = 10;

			// End sizes exceed start sizes, so the flames swell as they rise.
			settings.MinEndSize = 10;
			settings.MaxEndSize = 40;

			// Use additive blending.
			settings.SourceBlend = Blend.SourceAlpha;
			settings.DestinationBlend = Blend.One;
		}
	}
}
