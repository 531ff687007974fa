using System;
using Microsoft.Xna.Framework;


namespace Solrizo
{
    /// <summary>
    /// Emits particles at a steady rate along the path between updates, so the count per second
    /// does not depend on the frame rate.
    /// </summary>
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;
        float timeLeftOver;

        /// <summary>
        /// Constructs a new particle emitter object.
        /// </summary>
        /// <param name="particleSystem">The particle system.</param>
        /// <param name="particlesPerSecond">The number of particles per second.</param>
        /// <param name="initialPosition">The initial particle position.</param>
        public ParticleEmitter(ParticleSystem particleSystem,
            float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // A rate of 0 gives an infinite interval, so the loop below never spawns.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.previousPosition = initialPosition;
        }

        /// <summary>
        /// Updates the particle emitter.
        /// </summary>
        /// <param name="gameTime">The gameTime object.</param>
        /// <param name="newPosition">The new particle position.</param>
        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
            {
                throw new ArgumentNullException("gameTime");
            }

            // Work out how much time has passed since the previous update.
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero-length frame is skipped to avoid dividing by it. The position is still
            // recorded below.
            if (elapsedTime > 0)
            {
                // Work out how fast we are moving.
                Vector3 velocity = (newPosition - previousPosition) / elapsedTime;

                float timePassed = this.timeLeftOver + elapsedTime;
                // Starts negative by the carried time so that mu is measured from this frame's
                // start. For example: 50 per second (0.02 s apart), 0.005 s carried and a 0.03 s
                // frame. timePassed is 0.035, so one particle spawns at mu 0.015 / 0.03 = 0.5, and
                // 0.015 s carries over.
                float timeToSpend = -this.timeLeftOver;

                // If we had enough time, create a new particle.
                while (timePassed > this.timeBetweenParticles)
                {
                    timeToSpend += this.timeBetweenParticles;
                    timePassed -= this.timeBetweenParticles;
                    
                    // Work out the exact position at which the particle
                    // would have been spawned, assuming we had run at a constant rate.
                    float mu = timeToSpend / elapsedTime;
                    Vector3 spawnPosition = Vector3.Lerp(previousPosition,
                        newPosition, mu);

                    // Create the new particle.
                    particleSystem.AddParticle(spawnPosition, velocity);
                }

                // Store any time we didn't use, so it can be part of the
                // next frame update.
                timeLeftOver = timePassed;
            }

            // Updated even when no time passed, so the next velocity is measured from here.
            previousPosition = newPosition;
        }
    }
}
