// Stand-in for the EasyStorage library's save devices (not served by any package registry),
// written from the game's callers. On a PC the one device is the disk: each container is a folder
// under the user's data folder, and the files in it are read and written for real.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    /// <summary>
    /// A device that keeps its files on the disk, under a root folder, a folder per container.
    /// </summary>
    public abstract class SaveDevice : IAsyncSaveDevice, IGameComponent, IUpdateable
    {
        // A disk is never cancelled or unplugged, so these two are never raised here.
#pragma warning disable 67
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
#pragma warning restore 67
        public event EventHandler DeviceSelected;

        bool promptPending;
        string rootPath;

        public bool IsReady { get { return rootPath != null; } }

        /// <summary>
        /// Asks for a device. The disk is chosen on the next Update, as a picker would answer
        /// after the call has returned.
        /// </summary>
        public void PromptForDevice()
        {
            promptPending = true;
        }

        public void Initialize() { }

        public void Update(GameTime gameTime)
        {
            if (!promptPending)
                return;
            promptPending = false;
            rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Cops_N_Robbers");
            if (DeviceSelected != null)
                DeviceSelected(this, EventArgs.Empty);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return IsReady && File.Exists(FilePath(containerName, fileName));
        }

        public void Load(string containerName, string fileName, Action<Stream> loadAction)
        {
            using (Stream stream = File.OpenRead(FilePath(containerName, fileName)))
                loadAction(stream);
        }

        /// <summary>
        /// Writes the file before returning; the callers hand over data they no longer change.
        /// </summary>
        public void SaveAsync(string containerName, string fileName, Action<Stream> saveAction)
        {
            string path = FilePath(containerName, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream stream = File.Create(path))
                saveAction(stream);
        }

        string FilePath(string containerName, string fileName)
        {
            return Path.Combine(rootPath, containerName, fileName);
        }

        public bool Enabled { get { return true; } }
        public int UpdateOrder { get { return 0; } }
#pragma warning disable 67
        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> UpdateOrderChanged;
#pragma warning restore 67
    }

    /// <summary>
    /// The one device that every player shares.
    /// </summary>
    public class SharedSaveDevice : SaveDevice
    {
    }
}
