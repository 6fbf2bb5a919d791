// Stand-in for the Unity engine: SystemInfo, the device; its unique id is made once and kept under persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (File.Exists(file))
                {
                    string id = File.ReadAllText(file).Trim();
                    if (id.Length > 0) return id;
                }
                string made = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, made);
                return made;
            }
        }

        public static string deviceModel { get { return "Editor"; } }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3,
    }
}
