using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    // Starts the services tests as a new process would, and reads what the server stand-in was sent.
    static class ServicesRun
    {
        // A new save folder that keeps only the device's id: the same device with nothing saved on it.
        public static string SameDeviceNoSave(string folder)
        {
            string fresh = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(fresh);
            File.Copy(Path.Combine(folder, "device-id.txt"), Path.Combine(fresh, "device-id.txt"));
            return fresh;
        }

        public static GameServer.Account Account(string userId)
        {
            return GameRun.Server.State.ByUserId(userId);
        }
    }
}
