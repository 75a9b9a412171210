// Stand-in for XNA 3.1 Microsoft.Xna.Framework.Storage: one always-connected storage device over a
// local folder (by default <LocalApplicationData>/CheneyStar/SavedGames), whose containers are
// plain directories <root>/<title>/AllPlayers.

using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The local save folder. Got from Guide.EndShowStorageDeviceSelector.
    /// </summary>
    public sealed class StorageDevice
    {
        internal StorageDevice()
        {
        }

        /// <summary>
        /// Folder that holds every container. A test may point it elsewhere.
        /// </summary>
        internal static string RootPath { get; set; } = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CheneyStar", "SavedGames");

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Creates (if needed) and opens the folder <root>/<titleName>/AllPlayers.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            if (string.IsNullOrEmpty(titleName))
            {
                throw new ArgumentNullException("titleName");
            }

            char[] invalid = System.IO.Path.GetInvalidFileNameChars();
            char[] name = titleName.ToCharArray();
            for (int i = 0; i < name.Length; i++)
            {
                if (Array.IndexOf(invalid, name[i]) >= 0)
                {
                    name[i] = '_';
                }
            }

            string path = System.IO.Path.Combine(RootPath, new string(name), "AllPlayers");
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    /// <summary>
    /// An open save folder.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Existing, writable directory of this container.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Nothing to release: the folder and its files stay.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
