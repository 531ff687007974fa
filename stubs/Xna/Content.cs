// Stand-in for the content loading of Microsoft XNA Game Studio 3.1 (Microsoft.Xna.Framework.Content).
// ContentManager.Load<T> opens <output folder>/<RootDirectory>/<asset>.xnb, where '\', '/' and '//'
// separate folders and every segment matches the disk whatever its case; a missing file throws
// ContentLoadException, and each manager caches what it loaded until Unload(). The files are plain-text
// placeholders, not compiled XNA content:
//   Texture2D   "W H"                     width and height in pixels
//   SpriteFont  "lineSpacing charWidth"
//   Effect      empty
//   Model       "radius [ReaderType numbers...]"  bounding-sphere radius; if a ContentTypeReader's full
//               type name follows, that reader is created and reads the numbers after it (ReadSingle,
//               ReadInt32, ReadVector3, in order); what it returns is the model's Tag.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    #region ContentLoadException

    /// <summary>
    /// Thrown when an asset cannot be found or read.
    /// </summary>
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }

        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    #endregion

    #region ContentTypeReader

    /// <summary>
    /// Base of the readers that build an object from a content file.
    /// </summary>
    public abstract class ContentTypeReader
    {
        internal abstract object ReadObject(ContentReader input);
    }

    /// <summary>
    /// A reader that builds a T from a content file.
    /// </summary>
    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected ContentTypeReader()
        {
        }

        internal override object ReadObject(ContentReader input)
        {
            return Read(input, default(T));
        }

        protected abstract T Read(ContentReader input, T existingInstance);
    }

    #endregion

    #region ContentReader

    /// <summary>
    /// Reads the whitespace-separated numbers of a placeholder content file, in order.
    /// </summary>
    public sealed class ContentReader : BinaryReader
    {
        private readonly string[] tokens;
        private readonly string assetName;
        private int next;

        internal ContentReader(string assetName, string[] tokens, int first)
            : base(Stream.Null)
        {
            this.assetName = assetName;
            this.tokens = tokens;
            next = first;
        }

        private string NextToken()
        {
            if (next >= tokens.Length)
                throw new ContentLoadException("Unexpected end of asset '" + assetName + "'.");
            return tokens[next++];
        }

        public override float ReadSingle()
        {
            return float.Parse(NextToken(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public override int ReadInt32()
        {
            return int.Parse(NextToken(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Three numbers: X, Y, Z.
        /// </summary>
        public Vector3 ReadVector3()
        {
            float x = ReadSingle();
            float y = ReadSingle();
            float z = ReadSingle();
            return new Vector3(x, y, z);
        }
    }

    #endregion

    #region ContentManager

    /// <summary>
    /// Loads placeholder assets from the output folder and caches them until Unload().
    /// </summary>
    public class ContentManager : IDisposable
    {
        private readonly IServiceProvider serviceProvider;
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private string rootDirectory = string.Empty;

        public ContentManager(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : this(serviceProvider)
        {
            RootDirectory = rootDirectory;
        }

        /// <summary>
        /// The folder under the output folder that asset names start from.
        /// </summary>
        public string RootDirectory
        {
            get { return rootDirectory; }
            set { rootDirectory = value ?? string.Empty; }
        }

        /// <summary>
        /// Loads an asset, or gives the one this manager already loaded under that name.
        /// </summary>
        public virtual T Load<T>(string assetName)
        {
            string key = string.Join("/", Segments(assetName));
            object asset;
            if (!loaded.TryGetValue(key, out asset))
            {
                asset = ReadAsset<T>(assetName);
                loaded[key] = asset;
            }
            if (!(asset is T))
                throw new ContentLoadException("Asset '" + assetName + "' is not a " + typeof(T).Name + ".");
            return (T)asset;
        }

        /// <summary>
        /// Forgets every asset this manager loaded.
        /// </summary>
        public virtual void Unload()
        {
            loaded.Clear();
        }

        public void Dispose()
        {
            Unload();
        }

        private static string[] Segments(string path)
        {
            return path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private GraphicsDevice Device
        {
            get
            {
                if (serviceProvider == null)
                    return null;
                IGraphicsDeviceService service = serviceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                return service == null ? null : service.GraphicsDevice;
            }
        }

        private object ReadAsset<T>(string assetName)
        {
            List<string> segments = new List<string>(Segments(rootDirectory));
            segments.AddRange(Segments(assetName));
            if (segments.Count == 0)
                throw new ContentLoadException("Empty asset name.");
            segments[segments.Count - 1] += ".xnb";

            string path = FileLookup.Find(AppContext.BaseDirectory, segments);
            if (path == null)
                throw new ContentLoadException("Asset '" + assetName + "' not found in '" + rootDirectory + "'.");

            string[] tokens = File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (typeof(T) == typeof(Texture2D))
                    return new Texture2D(Device, ParseInt(tokens, 0), ParseInt(tokens, 1));
                if (typeof(T) == typeof(SpriteFont))
                    return new SpriteFont(ParseInt(tokens, 0), ParseInt(tokens, 1));
                if (typeof(T) == typeof(Effect))
                    return new Effect(Device);
                if (typeof(T) == typeof(Model))
                    return ReadModel(assetName, tokens);
            }
            catch (ContentLoadException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ContentLoadException("Asset '" + assetName + "' could not be read.", e);
            }
            throw new ContentLoadException("Assets of type " + typeof(T).FullName + " are not supported.");
        }

        private static int ParseInt(string[] tokens, int index)
        {
            if (index >= tokens.Length)
                throw new ContentLoadException("Too few numbers in the asset file.");
            return int.Parse(tokens[index], NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private Model ReadModel(string assetName, string[] tokens)
        {
            if (tokens.Length == 0)
                throw new ContentLoadException("Model '" + assetName + "' has no radius.");
            float radius = float.Parse(tokens[0], NumberStyles.Float, CultureInfo.InvariantCulture);
            object tag = null;
            if (tokens.Length > 1)
            {
                ContentTypeReader reader = CreateReader(tokens[1]);
                tag = reader.ReadObject(new ContentReader(assetName, tokens, 2));
            }
            return new Model(Device, radius, tag);
        }

        private static ContentTypeReader CreateReader(string typeName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName, false);
                if (type != null && typeof(ContentTypeReader).IsAssignableFrom(type))
                    return (ContentTypeReader)Activator.CreateInstance(type, true);
            }
            throw new ContentLoadException("Reader type '" + typeName + "' not found.");
        }
    }

    #endregion
}

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Finds a file from path segments, each matched against the disk whatever its case.
    /// </summary>
    internal static class FileLookup
    {
        /// <summary>
        /// The full path, or null when a segment does not exist.
        /// </summary>
        public static string Find(string baseDirectory, IList<string> segments)
        {
            string current = baseDirectory;
            for (int i = 0; i < segments.Count; i++)
            {
                bool last = i == segments.Count - 1;
                string exact = System.IO.Path.Combine(current, segments[i]);
                if (last ? System.IO.File.Exists(exact) : System.IO.Directory.Exists(exact))
                {
                    current = exact;
                    continue;
                }
                if (!System.IO.Directory.Exists(current))
                    return null;
                string found = null;
                IEnumerable<string> entries = last ? System.IO.Directory.EnumerateFiles(current)
                                                   : System.IO.Directory.EnumerateDirectories(current);
                foreach (string entry in entries)
                {
                    if (string.Equals(System.IO.Path.GetFileName(entry), segments[i], StringComparison.OrdinalIgnoreCase))
                    {
                        found = entry;
                        break;
                    }
                }
                if (found == null)
                    return null;
                current = found;
            }
            return current;
        }
    }
}
