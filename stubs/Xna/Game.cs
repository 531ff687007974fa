// Stand-in for the game loop of Microsoft XNA Game Studio 3.1 (Microsoft.Xna.Framework).
// The loop is real: Run() initializes the components in the order they were added
// (DrawableGameComponent.Initialize calls LoadContent), then updates and draws at a fixed step of
// 1/60 s, paced in real time, until Exit(); Dispose() unloads the components. RunOneFrame() steps the
// same loop one frame at a time for tests, without sleeping and without printing. Only under Run()
// does the terminal show the drawn strings and turn typed keys into pad presses (Terminal.cs).
// No window is opened and nothing is rendered.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    #region GameTime

    /// <summary>
    /// Time of the current frame: the fixed step and the game time elapsed since the start.
    /// </summary>
    public class GameTime
    {
        private readonly TimeSpan elapsedGameTime;
        private readonly TimeSpan totalGameTime;

        /// <summary>
        /// The real times are taken and not kept: only game time is read.
        /// </summary>
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
        }

        /// <summary>
        /// Game time since the last update (exactly 1/60 s).
        /// </summary>
        public TimeSpan ElapsedGameTime
        {
            get { return elapsedGameTime; }
        }

        /// <summary>
        /// Game time since the game started.
        /// </summary>
        public TimeSpan TotalGameTime
        {
            get { return totalGameTime; }
        }
    }

    #endregion

    #region Components

    /// <summary>
    /// A part of the game that is initialized with it.
    /// </summary>
    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>
    /// A component the game updates every frame.
    /// </summary>
    public class GameComponent : IGameComponent, IDisposable
    {
        private readonly Game game;

        public GameComponent(Game game)
        {
            this.game = game;
        }

        public Game Game
        {
            get { return game; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// A component the game also draws every frame; it loads its content when initialized and
    /// unloads it when disposed.
    /// </summary>
    public class DrawableGameComponent : GameComponent
    {
        private bool contentLoaded;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The game's graphics device.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        /// <summary>
        /// Loads the content (calls LoadContent).
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (!contentLoaded)
            {
                contentLoaded = true;
                LoadContent();
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Unloads the content (calls UnloadContent) if it was loaded.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (contentLoaded)
            {
                contentLoaded = false;
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The game's components, in the order they were added (which is the order they are
    /// initialized, updated and drawn in).
    /// </summary>
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        internal event EventHandler<EventArgs> ItemAdded;

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (ItemAdded != null)
                ItemAdded(item, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The game's services, looked up by type.
    /// </summary>
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            services[type] = provider;
        }

        public object GetService(Type serviceType)
        {
            object provider;
            services.TryGetValue(serviceType, out provider);
            return provider;
        }
    }

    #endregion

    #region GraphicsDeviceManager

    /// <summary>
    /// Creates the game's graphics device with the preferred back-buffer size (it is applied when the
    /// game starts) and provides it to the components as IGraphicsDeviceService.
    /// </summary>
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        private readonly GraphicsDevice device = new GraphicsDevice(800, 600);

        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
            game.Services.AddService(typeof(GraphicsDeviceManager), this);
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return device; }
        }

        /// <summary>
        /// Gives the device the preferred back-buffer size.
        /// </summary>
        internal void ApplyChanges()
        {
            device.ResetBackBuffer(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    #endregion

    #region Game

    /// <summary>
    /// The game: its content, components, services and loop.
    /// </summary>
    public class Game : IDisposable
    {
        private static readonly TimeSpan step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        private readonly GameServiceContainer services = new GameServiceContainer();
        private readonly GameComponentCollection components = new GameComponentCollection();
        private ContentManager content;
        private bool initialized;
        private bool exitRequested;
        private bool resetElapsedTime;
        private bool disposed;
        private TimeSpan totalGameTime = TimeSpan.Zero;

        public Game()
        {
            content = new ContentManager(services);
            components.ItemAdded += ComponentAdded;
        }

        /// <summary>
        /// Raised once, when Exit() is called.
        /// </summary>
        public event EventHandler<EventArgs> Exiting;

        public ContentManager Content
        {
            get { return content; }
        }

        public GameComponentCollection Components
        {
            get { return components; }
        }

        public GameServiceContainer Services
        {
            get { return services; }
        }

        /// <summary>
        /// The device of the GraphicsDeviceManager created for this game.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>
        /// Always true: the game always has the focus.
        /// </summary>
        public bool IsActive
        {
            get { return true; }
        }

        /// <summary>
        /// Ends the loop after the current frame and raises Exiting.
        /// </summary>
        public void Exit()
        {
            if (exitRequested)
                return;
            exitRequested = true;
            if (Exiting != null)
                Exiting(this, EventArgs.Empty);
        }

        /// <summary>
        /// Drops the time the loop is behind, so that a long pause (loading) is not caught up with
        /// extra updates.
        /// </summary>
        public void ResetElapsedTime()
        {
            resetElapsedTime = true;
        }

        /// <summary>
        /// Initializes the game, then updates and draws at 60 frames a second, paced in real time, until
        /// Exit() is called. Strings drawn are shown in the terminal and typed keys press pad buttons.
        /// </summary>
        public void Run()
        {
            Terminal.Start();
            try
            {
                EnsureInitialized();
                Stopwatch clock = Stopwatch.StartNew();
                TimeSpan nextTick = clock.Elapsed;
                while (!exitRequested)
                {
                    TimeSpan now = clock.Elapsed;
                    if (now < nextTick)
                    {
                        Thread.Sleep(nextTick - now);
                        continue;
                    }

                    // Fixed step: catch up with at most a few updates, then draw once.
                    int updates = 0;
                    resetElapsedTime = false;
                    while (clock.Elapsed >= nextTick && updates < 5 && !exitRequested)
                    {
                        Terminal.Poll();
                        Tick();
                        nextTick += step;
                        updates++;
                        if (resetElapsedTime)
                        {
                            resetElapsedTime = false;
                            nextTick = clock.Elapsed + step;
                        }
                    }
                    if (clock.Elapsed >= nextTick)
                        nextTick = clock.Elapsed + step;

                    Frame();
                    Terminal.EndFrame();
                }
            }
            finally
            {
                Terminal.Stop();
            }
        }

        /// <summary>
        /// For tests: the first call initializes the game as Run() does; each call then runs one update
        /// and one draw with an elapsed game time of exactly 1/60 s. Nothing sleeps, nothing is printed.
        /// </summary>
        public void RunOneFrame()
        {
            EnsureInitialized();
            Tick();
            Frame();
        }

        private void EnsureInitialized()
        {
            if (initialized)
                return;
            initialized = true;
            GraphicsDeviceManager manager = (GraphicsDeviceManager)services.GetService(typeof(GraphicsDeviceManager));
            if (manager != null)
                manager.ApplyChanges();
            Initialize();
        }

        private void Tick()
        {
            totalGameTime += step;
            Update(new GameTime(totalGameTime, step, totalGameTime, step));
        }

        private void Frame()
        {
            Draw(new GameTime(totalGameTime, step, totalGameTime, step));
        }

        private void ComponentAdded(object sender, EventArgs e)
        {
            // A component added after the game has started is initialized at once.
            if (initialized && componentsInitialized)
                ((IGameComponent)sender).Initialize();
        }

        private bool componentsInitialized;

        /// <summary>
        /// Initializes the components in the order they were added, then loads the game's content.
        /// </summary>
        protected virtual void Initialize()
        {
            for (int i = 0; i < components.Count; i++)
                components[i].Initialize();
            componentsInitialized = true;
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Updates the components in the order they were added.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (IGameComponent component in new List<IGameComponent>(components))
            {
                GameComponent updateable = component as GameComponent;
                if (updateable != null)
                    updateable.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the drawable components in the order they were added.
        /// </summary>
        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IGameComponent component in new List<IGameComponent>(components))
            {
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null)
                    drawable.Draw(gameTime);
            }
        }

        /// <summary>
        /// Unloads the game's content and disposes the components (which unloads theirs).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;
            disposed = true;
            if (initialized)
                UnloadContent();
            foreach (IGameComponent component in new List<IGameComponent>(components))
            {
                IDisposable disposable = component as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            content.Unload();
        }
    }

    #endregion
}
