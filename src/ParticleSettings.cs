using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// The look and life of the particles of one particle system. Each subclass of ParticleSystem
    /// fills these in its InitializeSettings; fields it leaves alone keep the defaults below.
    /// </summary>
    public class ParticleSettings
    {
        #region Fields

        /// <summary>
        /// Name of the texture each particle is drawn with, loaded through the system's
        /// ContentManager.
        /// </summary>
        public string TextureName = null;

        /// <summary>
        /// Size of the ring of particles: how many can be alive at once. New particles are dropped
        /// while it is full.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// How long a particle lives. It is retired once it is older than this.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// The effect ages each particle faster by a random factor between 1 and
        /// 1 + DurationRandomness, so some fade out before Duration; 0 gives every particle the
        /// full Duration. None outlives it.
        /// </summary>
        public float DurationRandomness = 0;

        /// <summary>
        /// How much of the velocity handed to AddParticle the particle keeps: 1 moves it with its
        /// emitter, 0 ignores the emitter's velocity.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        /// <summary>
        /// Range of the random horizontal speed added to each particle, in a random direction.
        /// </summary>
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        /// <summary>
        /// Range of the random vertical speed added to each particle.
        /// </summary>
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        /// <summary>
        /// Acceleration applied to every particle over its life.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Fraction of its starting velocity a particle has left at the end of its life: 1 keeps
        /// its speed, 0 slows it to a stop.
        /// </summary>
        public float EndVelocity = 1;

        /// <summary>
        /// Each particle's colour (with its alpha) is chosen at random between these two.
        /// </summary>
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        /// <summary>
        /// Range of each particle's spin, in radians per second.
        /// </summary>
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        /// <summary>
        /// Range of each particle's size when it is born, and when it dies.
        /// </summary>
        public float MinStartSize = 100;
        public float MaxStartSize = 100;
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        /// <summary>
        /// How the particles blend with what is behind them. The defaults are ordinary alpha
        /// blending; SourceAlpha with One adds them up instead.
        /// </summary>
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;

        #endregion
    }
}
