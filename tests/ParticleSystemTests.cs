using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace Solrizo.Tests
{
    /// <summary>
    /// The particle systems as the gameplay screens use them: built with the screen's
    /// ContentManager, initialized by hand, then Update, SetCamera and Draw each frame.
    /// Gold dust lives 2 s in a ring of 200.
    /// </summary>
    public class ParticleSystemTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(1.0 / 60);

        [Fact]
        public void ParticlesLiveForTheirDurationAndAFullRingDropsNewOnes()
        {
            using (GameDriver g = new GameDriver())
            {
                g.Frames(1);
                Dust dust = new Dust(g.Game);

                // 150 at 0 s, then at 1 s only 50 of 100 fit in the ring.
                dust.Add(150);
                dust.Frames(60);
                dust.Add(100);
                Assert.Equal(200, dust.Particles.ActiveParticleCount);

                // At 1.97 s all are alive; at 2.03 s the first 150 are retired.
                dust.Frames(58);
                Assert.Equal(200, dust.Particles.ActiveParticleCount);
                dust.Frames(4);
                Assert.Equal(50, dust.Particles.ActiveParticleCount);

                // New ones wrap around into the freed slots until the ring is full again.
                dust.Add(200);
                Assert.Equal(200, dust.Particles.ActiveParticleCount);

                dust.Frames(60);
                Assert.Equal(150, dust.Particles.ActiveParticleCount);
                dust.Frames(62);
                Assert.Equal(0, dust.Particles.ActiveParticleCount);
            }
        }

        /// <summary>
        /// A gold dust system built as the gameplay screens build it, stepped frame by frame.
        /// </summary>
        sealed class Dust
        {
            public readonly ParticleSystem Particles;
            TimeSpan total;

            public Dust(Game1 game)
            {
                Particles = new GoldDustParticleSystem(game, new ContentManager(game.Services, "Content"));
                Particles.Initialize();
            }

            public void Add(int count)
            {
                for (int i = 0; i < count; i++)
                    Particles.AddParticle(new Vector3(i, 0, 0), Vector3.Zero);
            }

            public void Frames(int count)
            {
                for (int i = 0; i < count; i++)
                {
                    total += Frame;
                    GameTime gameTime = new GameTime(total, Frame, total, Frame);
                    Particles.Update(gameTime);
                    Particles.SetCamera(Matrix.Identity, Matrix.Identity);
                    Particles.Draw(gameTime);
                }
            }
        }
    }
}
