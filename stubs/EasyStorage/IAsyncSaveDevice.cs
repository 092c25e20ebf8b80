// Stand-in for the EasyStorage library's IAsyncSaveDevice (not served by any package registry),
// written from the game's callers: only the members that Global, Game1 and GamePlayScreen use.
using System;
using System.IO;

namespace EasyStorage
{
    /// <summary>
    /// A place to keep files, grouped by container name.
    /// </summary>
    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, Action<Stream> loadAction);
        void SaveAsync(string containerName, string fileName, Action<Stream> saveAction);
    }
}
