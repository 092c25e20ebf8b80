// Stand-in for the EasyStorage library's device events (not served by any package registry),
// written from the handlers in Game1.
using System;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum SaveDeviceEventResponse
    {
        Nothing,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response;
        public PlayerIndex PlayerToPrompt;
    }
}
