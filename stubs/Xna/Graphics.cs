// Stand-in for the graphics types of Microsoft XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics).
// Nothing is rendered: draw calls do nothing and never throw. What the game reads back keeps its
// state: the back buffer and viewport sizes, presentation parameters, render states, texture and
// buffer sizes, effect parameters and techniques (any name gives one), one pass per technique, and
// models with their meshes, bounding spheres, bones and Tag. The only output is SpriteBatch.DrawString,
// which hands its text to the terminal display while Game.Run() is going (Terminal.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    #region Enums

    /// <summary>
    /// Declares the graphics enums, value types and classes that the game compiles against.
    /// GraphicsDevice owns one set of presentation parameters, render state, clip planes, vertex
    /// streams and a viewport. ResetBackBuffer and SetRenderTarget each replace that viewport with
    /// a full one. Effects make parameters and techniques the first time a name is asked for. Model
    /// builds a one-bone, one-mesh hierarchy, and each mesh's Effects collection reads its parts'
    /// current Effect values.
    /// </summary>
    public enum SurfaceFormat
    {
        Color
    }

    public enum TextureUsage
    {
        None
    }

    public enum DepthFormat
    {
        Depth24,
        Depth24Stencil8
    }

    public enum MultiSampleType
    {
        None,
        FourSamples
    }

    [Flags]
    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 1
    }

    public enum PrimitiveType
    {
        PointList,
        TriangleList,
        TriangleStrip
    }

    [Flags]
    public enum ClearOptions
    {
        Target = 1,
        DepthBuffer = 2
    }

    public enum CullMode
    {
        None,
        CullCounterClockwiseFace
    }

    public enum Blend
    {
        One,
        SourceAlpha,
        InverseSourceAlpha
    }

    public enum SpriteBlendMode
    {
        AlphaBlend
    }

    public enum SpriteSortMode
    {
        Deferred
    }

    public enum SaveStateMode
    {
        None,
        SaveState
    }

    public enum SpriteEffects
    {
        None
    }

    public enum VertexElementFormat
    {
        Single,
        Vector3,
        Color
    }

    public enum VertexElementMethod
    {
        Default
    }

    public enum VertexElementUsage
    {
        Position,
        Normal,
        Color,
        TextureCoordinate
    }

    #endregion

    #region Color

    /// <summary>
    /// An RGBA colour, 8 bits a channel.
    /// </summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        private byte r, g, b, a;

        public Color(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Opaque colour from channels in 0..1.
        /// </summary>
        public Color(Vector3 color)
            : this(ToByte(color.X), ToByte(color.Y), ToByte(color.Z), 255)
        {
        }

        private static byte ToByte(float value)
        {
            if (float.IsNaN(value) || value < 0)
                return 0;
            if (value > 1)
                return 255;
            return (byte)Math.Round(value * 255);
        }

        public byte R
        {
            get { return r; }
        }

        public byte G
        {
            get { return g; }
        }

        public byte B
        {
            get { return b; }
        }

        public byte A
        {
            get { return a; }
        }

        public Vector3 ToVector3()
        {
            return new Vector3(r / 255f, g / 255f, b / 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(ToVector3(), a / 255f);
        }

        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Blue { get { return new Color(0, 0, 255, 255); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237, 255); } }
        public static Color Crimson { get { return new Color(220, 20, 60, 255); } }
        public static Color DarkGray { get { return new Color(169, 169, 169, 255); } }
        public static Color Gold { get { return new Color(255, 215, 0, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color Green { get { return new Color(0, 128, 0, 255); } }
        public static Color LightGray { get { return new Color(211, 211, 211, 255); } }
        public static Color Purple { get { return new Color(128, 0, 128, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color Tomato { get { return new Color(255, 99, 71, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }

        public static bool operator ==(Color a, Color b)
        {
            return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public bool Equals(Color other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return (r << 24) | (g << 16) | (b << 8) | a;
        }

        /// <summary>
        /// "#RRGGBB", as the terminal display prints it.
        /// </summary>
        public override string ToString()
        {
            // XNA's own Color.ToString gives a form like {R:255 G:0 B:0 A:255}. This one drops
            // alpha and prints hex, so any text built from it differs from what the library would
            // give.
            return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
        }
    }

    #endregion

    #region GraphicsDevice and its state

    /// <summary>
    /// Gives the game's graphics device to the components.
    /// </summary>
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    /// <summary>
    /// A viewport in pixels. On Windows the title-safe area is the whole viewport.
    /// </summary>
    [Serializable]
    public struct Viewport
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public float MinDepth { get; set; }

        public float MaxDepth { get; set; }

        /// <summary>
        /// Width / Height (0 for an empty viewport).
        /// </summary>
        public float AspectRatio
        {
            get { return Height == 0 ? 0 : (float)Width / Height; }
        }

        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }
    }

    /// <summary>
    /// The back buffer's settings.
    /// </summary>
    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }

        public int BackBufferHeight { get; set; }

        public SurfaceFormat BackBufferFormat { get; set; }

        public MultiSampleType MultiSampleType { get; set; }

        public int MultiSampleQuality { get; set; }
    }

    /// <summary>
    /// The display's mode.
    /// </summary>
    public class DisplayMode
    {
        public SurfaceFormat Format
        {
            // This is fixed at SurfaceFormat.Color whatever the display is, whereas XNA reports
            // the format of the adapter's current mode.
            get { return SurfaceFormat.Color; }
        }
    }

    /// <summary>
    /// Render states: kept, never applied.
    /// </summary>
    public class RenderState
    {
        public CullMode CullMode { get; set; }

        public bool DepthBufferEnable { get; set; }

        public bool DepthBufferWriteEnable { get; set; }

        public bool AlphaBlendEnable { get; set; }

        public bool AlphaTestEnable { get; set; }

        public Blend SourceBlend { get; set; }

        public Blend DestinationBlend { get; set; }

        public bool PointSpriteEnable { get; set; }

        public float PointSizeMax { get; set; }

        public bool MultiSampleAntiAlias { get; set; }
    }

    /// <summary>
    /// A user clip plane.
    /// </summary>
    public class ClipPlane
    {
        public Plane Plane { get; set; }

        public bool IsEnabled { get; set; }
    }

    /// <summary>
    /// The device's clip planes.
    /// </summary>
    public class ClipPlaneCollection
    {
        private readonly ClipPlane[] planes = new ClipPlane[] { new ClipPlane(), new ClipPlane(), new ClipPlane(),
            new ClipPlane(), new ClipPlane(), new ClipPlane() };

        public ClipPlane this[int index]
        {
            get { return planes[index]; }
        }
    }

    /// <summary>
    /// A vertex stream.
    /// </summary>
    public class VertexStream
    {
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
        }
    }

    /// <summary>
    /// The device's vertex streams.
    /// </summary>
    public class VertexStreamCollection
    {
        private readonly VertexStream[] streams = new VertexStream[] { new VertexStream(), new VertexStream() };

        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }

    /// <summary>
    /// The graphics device: keeps its state, renders nothing.
    /// </summary>
    public class GraphicsDevice
    {
        private readonly PresentationParameters presentationParameters = new PresentationParameters();
        private readonly DisplayMode displayMode = new DisplayMode();
        private readonly RenderState renderState = new RenderState();
        private readonly ClipPlaneCollection clipPlanes = new ClipPlaneCollection();
        private readonly VertexStreamCollection vertices = new VertexStreamCollection();
        private Viewport viewport;

        internal GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            ResetBackBuffer(backBufferWidth, backBufferHeight);
        }

        /// <summary>
        /// Sets the back-buffer size and a full-screen viewport.
        /// </summary>
        internal void ResetBackBuffer(int width, int height)
        {
            presentationParameters.BackBufferWidth = width;
            presentationParameters.BackBufferHeight = height;
            presentationParameters.BackBufferFormat = SurfaceFormat.Color;
            DepthStencilBuffer = new DepthStencilBuffer(this, width, height, DepthFormat.Depth24, MultiSampleType.None, 0);
            viewport = FullViewport(width, height);
        }

        private static Viewport FullViewport(int width, int height)
        {
            Viewport v = new Viewport();
            v.Width = width;
            v.Height = height;
            v.MaxDepth = 1;
            return v;
        }

        public Viewport Viewport
        {
            get { return viewport; }
            set { viewport = value; }
        }

        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
        }

        public DisplayMode DisplayMode
        {
            get { return displayMode; }
        }

        public RenderState RenderState
        {
            get { return renderState; }
        }

        public ClipPlaneCollection ClipPlanes
        {
            get { return clipPlanes; }
        }

        public VertexStreamCollection Vertices
        {
            get { return vertices; }
        }

        public VertexDeclaration VertexDeclaration { get; set; }

        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        /// <summary>
        /// Sets the viewport to the whole target, or to the back buffer for null.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            if (renderTarget == null)
                viewport = FullViewport(presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight);
            else
                viewport = FullViewport(renderTarget.Width, renderTarget.Height);
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset,
            int primitiveCount) where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset,
            int numVertices, int[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
        }
    }

    #endregion

    #region Textures, render targets, depth buffers

    /// <summary>
    /// Base of the texture types.
    /// </summary>
    public abstract class Texture
    {
        /// <summary>Nothing is held on a device, so there is nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A 2D texture: its size, no pixels.
    /// </summary>
    public class Texture2D : Texture
    {
        private readonly int width;
        private readonly int height;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels,
            TextureUsage usage, SurfaceFormat format)
            : this(graphicsDevice, width, height)
        {
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public void SetData<T>(T[] data) where T : struct
        {
        }
    }

    /// <summary>
    /// A render target; its texture has its size.
    /// </summary>
    public class RenderTarget2D
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels,
            SurfaceFormat format)
        {
            texture = new Texture2D(graphicsDevice, width, height);
        }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels,
            SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
            : this(graphicsDevice, width, height, numberLevels, format)
        {
        }

        public int Width
        {
            get { return texture.Width; }
        }

        public int Height
        {
            get { return texture.Height; }
        }

        public Texture2D GetTexture()
        {
            return texture;
        }

        public void Dispose()
        {
            texture.Dispose();
        }
    }

    /// <summary>
    /// A depth/stencil buffer.
    /// </summary>
    public class DepthStencilBuffer
    {
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
        {
        }

        public void Dispose()
        {
        }
    }

    #endregion

    #region Vertices

    /// <summary>
    /// One element of a vertex format.
    /// </summary>
    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat,
            VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }

    /// <summary>
    /// A vertex format.
    /// </summary>
    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }

    /// <summary>
    /// A vertex with a position and a texture coordinate (20 bytes).
    /// </summary>
    [Serializable]
    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public const int SizeInBytes = 20;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };

        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }
    }

    /// <summary>
    /// A vertex buffer: its size, no data.
    /// </summary>
    public class VertexBuffer
    {
        private readonly int sizeInBytes;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
            this.sizeInBytes = sizeInBytes;
        }

        public int SizeInBytes
        {
            get { return sizeInBytes; }
        }

        public void SetData<T>(T[] data) where T : struct
        {
        }
    }

    #endregion

    #region SpriteBatch and SpriteFont

    /// <summary>
    /// A monospaced font: line spacing and character width from its placeholder file.
    /// </summary>
    public class SpriteFont
    {
        private static readonly ReadOnlyCollection<char> characters = MakeCharacters();
        private readonly int lineSpacing;
        private readonly int charWidth;

        internal SpriteFont(int lineSpacing, int charWidth)
        {
            this.lineSpacing = lineSpacing;
            this.charWidth = charWidth;
        }

        private static ReadOnlyCollection<char> MakeCharacters()
        {
            List<char> list = new List<char>();
            for (char c = ' '; c <= '~'; c++)
                list.Add(c);
            return list.AsReadOnly();
        }

        /// <summary>
        /// The printable ASCII characters.
        /// </summary>
        public ReadOnlyCollection<char> Characters
        {
            get { return characters; }
        }

        public int LineSpacing
        {
            get { return lineSpacing; }
        }

        /// <summary>
        /// (longest line length × character width, number of lines × line spacing).
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            // Every character counts as charWidth, with no kerning and no check against
            // Characters, while XNA measures each glyph and throws ArgumentException for a
            // character the font lacks when no DefaultCharacter is set. For "ab\r\ncde" with
            // charWidth 8 and LineSpacing 16, the lines are "ab" and "cde", giving (24, 32). A
            // null text fails here on Replace with NullReferenceException rather than XNA's
            // ArgumentNullException.
            string[] lines = text.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            return new Vector2(longest * charWidth, lines.Length * lineSpacing);
        }
    }

    /// <summary>
    /// Draws nothing; the strings it is given go to the terminal display under Game.Run().
    /// </summary>
    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        public void Dispose()
        {
        }

        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Nullable<Rectangle> sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
        }

        /// <summary>
        /// There is no check that Begin came first, and the font and position are ignored. XNA
        /// throws InvalidOperationException for a draw call made outside Begin/End.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Terminal.Drawn(text, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Terminal.Drawn(text, color);
        }
    }

    #endregion

    #region Effects

    /// <summary>
    /// An effect parameter: values are accepted and not used.
    /// </summary>
    public class EffectParameter
    {
        public void SetValue(float value)
        {
        }

        public void SetValue(Vector2 value)
        {
        }

        public void SetValue(Vector3 value)
        {
        }

        public void SetValue(Vector4 value)
        {
        }

        public void SetValue(Matrix value)
        {
        }

        public void SetValue(Texture value)
        {
        }
    }

    /// <summary>
    /// An effect's parameters: any name gives a parameter.
    /// </summary>
    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            // XNA gives null for a name the effect does not declare. Here the first lookup creates
            // and stores a parameter, so later lookups of the same name return that same instance.
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    parameters[name] = parameter;
                }
                return parameter;
            }
        }
    }

    /// <summary>
    /// A pass of a technique.
    /// </summary>
    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    /// <summary>
    /// A technique's passes: always one.
    /// </summary>
    public class EffectPassCollection : IEnumerable<EffectPass>
    {
        private readonly EffectPass[] passes = new EffectPass[] { new EffectPass() };

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return ((IEnumerable<EffectPass>)passes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return passes.GetEnumerator();
        }
    }

    /// <summary>
    /// A technique of an effect.
    /// </summary>
    public class EffectTechnique
    {
        private readonly EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique()
        {
        }

        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }

    /// <summary>
    /// An effect's techniques: any name gives a technique.
    /// </summary>
    public class EffectTechniqueCollection
    {
        private readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

        public EffectTechnique this[string name]
        {
            // As with parameters, an unknown name makes and stores a new technique here instead of
            // giving null as XNA does. Each technique made this way has exactly one pass.
            get
            {
                EffectTechnique technique;
                if (!techniques.TryGetValue(name, out technique))
                {
                    technique = new EffectTechnique();
                    techniques[name] = technique;
                }
                return technique;
            }
        }
    }

    /// <summary>
    /// A shader effect: parameters and techniques kept, nothing compiled or run.
    /// </summary>
    public class Effect
    {
        private readonly EffectParameterCollection parameters = new EffectParameterCollection();
        private readonly EffectTechniqueCollection techniques = new EffectTechniqueCollection();

        internal Effect(GraphicsDevice graphicsDevice)
        {
            // XNA starts CurrentTechnique at the effect's first declared technique. Here it is the
            // technique stored under the empty name, the same object that Techniques[""] returns
            // later.
            CurrentTechnique = techniques[""];
        }

        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        public EffectTechniqueCollection Techniques
        {
            get { return techniques; }
        }

        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin()
        {
        }

        public void End()
        {
        }

        /// <summary>
        /// A new effect of the same kind, with fresh parameters.
        /// </summary>
        public virtual Effect Clone(GraphicsDevice device)
        {
            // XNA's Clone carries the current parameter values and techniques into the copy. Here
            // the new effect shares nothing with this one, and its CurrentTechnique is reset to
            // its own empty-name technique.
            return new Effect(device);
        }
    }

    /// <summary>
    /// The built-in lit effect of model meshes: settings kept.
    /// </summary>
    public class BasicEffect : Effect
    {
        internal BasicEffect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public void EnableDefaultLighting()
        {
        }

        public bool PreferPerPixelLighting { get; set; }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public bool FogEnabled { get; set; }

        public Vector3 FogColor { get; set; }

        public float FogStart { get; set; }

        public float FogEnd { get; set; }

        public override Effect Clone(GraphicsDevice device)
        {
            return new BasicEffect(device);
        }
    }

    #endregion

    #region Model

    /// <summary>
    /// A bone of a model.
    /// </summary>
    public class ModelBone
    {
        internal ModelBone(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }

    /// <summary>
    /// A part of a mesh, drawn with one effect.
    /// </summary>
    public class ModelMeshPart
    {
        internal ModelMeshPart(Effect effect)
        {
            Effect = effect;
        }

        public Effect Effect { get; set; }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list)
            : base(list)
        {
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list)
            : base(list)
        {
        }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list)
            : base(list)
        {
        }
    }

    /// <summary>
    /// The effects of a mesh's parts (follows what is assigned to ModelMeshPart.Effect).
    /// </summary>
    public sealed class ModelEffectCollection : IEnumerable<Effect>
    {
        private readonly ModelMeshPartCollection parts;

        internal ModelEffectCollection(ModelMeshPartCollection parts)
        {
            this.parts = parts;
        }

        public IEnumerator<Effect> GetEnumerator()
        {
            foreach (ModelMeshPart part in parts)
                yield return part.Effect;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A mesh of a model, with its bounding sphere.
    /// </summary>
    public class ModelMesh
    {
        private readonly ModelMeshPartCollection meshParts;
        private readonly ModelEffectCollection effects;

        internal ModelMesh(BoundingSphere boundingSphere, ModelBone parentBone, ModelMeshPart[] parts)
        {
            BoundingSphere = boundingSphere;
            ParentBone = parentBone;
            meshParts = new ModelMeshPartCollection(parts);
            effects = new ModelEffectCollection(meshParts);
        }

        public BoundingSphere BoundingSphere { get; private set; }

        public ModelBone ParentBone { get; private set; }

        public ModelMeshPartCollection MeshParts
        {
            get { return meshParts; }
        }

        public ModelEffectCollection Effects
        {
            get { return effects; }
        }

        public void Draw()
        {
        }
    }

    /// <summary>
    /// A model: one bone, one mesh (a bounding sphere centred at the origin) with one part drawn by a
    /// BasicEffect, and the Tag its content file gives.
    /// </summary>
    public class Model
    {
        private readonly ModelBoneCollection bones;
        private readonly ModelMeshCollection meshes;

        internal Model(GraphicsDevice graphicsDevice, float radius, object tag)
        {
            ModelBone bone = new ModelBone(0);
            bones = new ModelBoneCollection(new ModelBone[] { bone });
            ModelMeshPart part = new ModelMeshPart(new BasicEffect(graphicsDevice));
            ModelMesh mesh = new ModelMesh(new BoundingSphere(Vector3.Zero, radius), bone, new ModelMeshPart[] { part });
            meshes = new ModelMeshCollection(new ModelMesh[] { mesh });
            Tag = tag;
        }

        public ModelBoneCollection Bones
        {
            get { return bones; }
        }

        public ModelMeshCollection Meshes
        {
            get { return meshes; }
        }

        public object Tag { get; set; }

        /// <summary>
        /// Every bone's absolute transform (all identity).
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < bones.Count; i++)
                destinationBoneTransforms[i] = Matrix.Identity;
        }
    }

    #endregion
}
