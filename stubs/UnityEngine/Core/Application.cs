// Stand-in for UnityEngine's Application, Screen and SystemInfo (plain: an Android phone; the data paths lie
// under the folder named by the NORRIZO_DATA environment variable, default <system temp>/NorriZo).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    /// <summary>
    /// Only these languages exist here, while Unity's SystemLanguage has many more members, such as
    /// Spanish and Dutch.
    /// </summary>
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    /// <summary>Host-facing additions: SetVersion and SetSystemLanguage (what the build and the device say).</summary>
    public static class Application
    {
        static string appVersion = "1.0.0";
        static SystemLanguage language = SystemLanguage.English;

        // The data folder (created on demand): NORRIZO_DATA, else <system temp>/NorriZo.
        internal static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("NORRIZO_DATA");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Path.GetTempPath(), "NorriZo");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string persistentDataPath
        {
            // Each read creates this folder under DataFolder if it is missing and returns its full
            // path, not the app's storage path on a device.
            get { return Directory.CreateDirectory(Path.Combine(DataFolder, "persistent")).FullName; }
        }

        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(DataFolder, "cache")).FullName; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            // This is always Android, whatever the host runs on, while Unity reports the platform
            // that is actually running.
            get { return RuntimePlatform.Android; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isConsolePlatform
        {
            get { return false; }
        }

        public static string version
        {
            get { return appVersion; }
        }

        public static void SetVersion(string value)
        {
            appVersion = value;
        }

        public static SystemLanguage systemLanguage
        {
            get { return language; }
        }

        public static void SetSystemLanguage(SystemLanguage value)
        {
            language = value;
        }

        public static int targetFrameRate { get; set; } = -1;
    }

    /// <summary>Host-facing: SetResolution sets width and height (Reset restores 1080 x 1920).</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        public static float dpi
        {
            get { return 420f; }
        }

        /// <summary>
        /// Width and height change at once and fullscreen is ignored, while Unity applies a
        /// resolution switch only when the current frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType
        {
            get { return DeviceType.Handheld; }
        }

        public static string deviceModel
        {
            get { return "NorriZo Phone"; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 10 / API-29"; }
        }

        public static int systemMemorySize
        {
            get { return 4096; }
        }

        public static int graphicsMemorySize
        {
            get { return 1024; }
        }

        public static int maxTextureSize
        {
            get { return 8192; }
        }

        public static bool supports3DTextures
        {
            get { return true; }
        }

        // Stable per data folder: a GUID kept in the file device-id there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.DataFolder, "device-id");
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }
}
