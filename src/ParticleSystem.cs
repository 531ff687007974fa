using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// A system of point sprite particles. The CPU side only keeps each particle's start position,
    /// velocity, random values and birth time in a ring, and retires particles by age; the effect
    /// works out where each one is and how it looks from those and the settings.
    /// The gameplay screens never add a system to Game.Components: they call Initialize, Update,
    /// SetCamera and Draw by hand.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        #region Fields

        // The asset every particle system draws with; each system works on its own clone of it.
        const string EffectAssetName = "Effects\\ParticleEffect";

        ParticleSettings settings = new ParticleSettings();

        ContentManager content;

        Effect particleEffect;

        VertexDeclaration vertexDeclaration;

        /// <summary>
        /// The ring of particles, MaxParticles long. The live ones are the activeParticleCount
        /// slots starting at firstActiveParticle, oldest first, wrapping around the end of the
        /// array; a new particle goes into the slot just after the newest.
        /// </summary>
        ParticleVertex[] particles;

        int firstActiveParticle;
        int activeParticleCount;

        // Seconds of game time passed to Update so far; particles are stamped with it when they
        // are born.
        float currentTime;

        static Random random = new Random();

        #endregion

        #region Properties

        /// <summary>
        /// How many particles are alive.
        /// </summary>
        internal int ActiveParticleCount
        {
            get { return activeParticleCount; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a particle system that loads its effect and texture through the given
        /// ContentManager.
        /// </summary>
        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Fills the settings and makes the ring, then loads the content. Called by hand, since
        /// the systems are never in Game.Components.
        /// </summary>
        public override void Initialize()
        {
            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles];

            base.Initialize();
        }

        /// <summary>
        /// Sets the settings that make this particle system look the way it does.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        /// <summary>
        /// Loads the effect and the texture, and hands the settings to the effect.
        /// </summary>
        protected override void LoadContent()
        {
            // The ContentManager hands the same Effect to every system that loads it, so each
            // system clones it to keep its own settings.
            particleEffect = content.Load<Effect>(EffectAssetName).Clone(GraphicsDevice);

            EffectParameterCollection parameters = particleEffect.Parameters;

            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));

            vertexDeclaration = new VertexDeclaration(GraphicsDevice, ParticleVertex.VertexElements);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Advances the time and retires the particles older than their duration, so their slots
        /// can be used again.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;

            // Every particle lives for the same Duration, so the oldest ones are always at the
            // start of the ring.
            while (activeParticleCount > 0 &&
                   currentTime - particles[firstActiveParticle].Time > duration)
            {
                firstActiveParticle = (firstActiveParticle + 1) % particles.Length;
                activeParticleCount--;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the live particles into the current viewport, with the camera last given to
        /// SetCamera. Alpha blending is left on.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (activeParticleCount > 0)
            {
                GraphicsDevice device = GraphicsDevice;

                // Point sizes are in pixels, so they scale with the height of the viewport being
                // drawn into.
                particleEffect.Parameters["ViewportHeight"].SetValue((float)device.Viewport.Height);
                particleEffect.Parameters["CurrentTime"].SetValue(currentTime);

                device.VertexDeclaration = vertexDeclaration;

                RenderState renderState = device.RenderState;

                renderState.PointSpriteEnable = true;
                // Raises the cap on the point size so the large dust clouds are not clipped small.
                renderState.PointSizeMax = 256;

                renderState.AlphaBlendEnable = true;
                renderState.SourceBlend = settings.SourceBlend;
                renderState.DestinationBlend = settings.DestinationBlend;

                // The particles are tested against the depth buffer but do not write to it, so
                // they do not hide each other.
                renderState.DepthBufferWriteEnable = false;

                particleEffect.Begin();

                foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
                {
                    pass.Begin();

                    // When the live particles wrap around the end of the ring, they are drawn
                    // in two parts.
                    int firstPartCount = Math.Min(activeParticleCount, particles.Length - firstActiveParticle);

                    device.DrawUserPrimitives(PrimitiveType.PointList, particles,
                                              firstActiveParticle, firstPartCount);

                    if (firstPartCount < activeParticleCount)
                    {
                        device.DrawUserPrimitives(PrimitiveType.PointList, particles,
                                                  0, activeParticleCount - firstPartCount);
                    }

                    pass.End();
                }

                particleEffect.End();

                renderState.PointSpriteEnable = false;
                renderState.DepthBufferWriteEnable = true;
            }

            base.Draw(gameTime);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tells the effect the camera to draw the particles with, before each view is drawn.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            particleEffect.Parameters["View"].SetValue(view);
            particleEffect.Parameters["Projection"].SetValue(projection);
        }

        /// <summary>
        /// Adds a particle at the given position. It keeps EmitterVelocitySensitivity of the given
        /// velocity, plus a random horizontal and vertical speed from the settings. The particle is
        /// dropped while the ring is full.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (activeParticleCount == particles.Length)
            {
                return;
            }

            velocity *= settings.EmitterVelocitySensitivity;

            float horizontalVelocity = RandomBetween(settings.MinHorizontalVelocity,
                                                     settings.MaxHorizontalVelocity);
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);

            velocity.Y += RandomBetween(settings.MinVerticalVelocity,
                                        settings.MaxVerticalVelocity);

            int newParticle = (firstActiveParticle + activeParticleCount) % particles.Length;

            particles[newParticle].Position = position;
            particles[newParticle].Velocity = velocity;
            // Four random values that the effect uses to pick the particle's colour, size, spin
            // and life between the settings' ranges.
            particles[newParticle].Random = new Color((byte)random.Next(256), (byte)random.Next(256),
                                                      (byte)random.Next(256), (byte)random.Next(256));
            particles[newParticle].Time = currentTime;

            activeParticleCount++;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// A random value between min and max.
        /// </summary>
        static float RandomBetween(float min, float max)
        {
            return min + (max - min) * (float)random.NextDouble();
        }

        #endregion
    }
}
