// Stand-in for the storage of Microsoft XNA Game Studio 3.1 (Microsoft.Xna.Framework.Storage).
// There is one storage device, always connected (DeviceChanged is never raised). OpenContainer(title)
// gives a real folder <storage root>/<title>, created on open; the storage root is the folder named by
// the environment variable XNA_STORAGE_ROOT (read at each OpenContainer), else "XnaStorage" in the
// user's local application data. TitleLocation is the output folder (the one holding Content).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The storage device.
    /// </summary>
    public sealed class StorageDevice
    {
        internal static readonly StorageDevice Default = new StorageDevice();

        private StorageDevice()
        {
        }

        /// <summary>
        /// Never raised: the device stays connected.
        /// </summary>
        public static event EventHandler<EventArgs> DeviceChanged
        {
            add { }
            remove { }
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// The title's folder on the device, created if it does not exist.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "XnaStorage");
            string path = System.IO.Path.Combine(root, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    /// <summary>
    /// A title's folder on the storage device.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The folder's full path.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// The folder the game is installed in (the output folder).
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }

        public void Dispose()
        {
        }
    }
}
