// Stands in for the Unity engine: Application, Screen, SystemInfo, Handheld, Android calls (no-ops).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    /// Finds the repository's src folder (the one holding Games.csproj) by walking up from the
    /// program's folder and from the current directory.
    internal static class StandInPaths
    {
        static string _srcRoot;

        internal static string SrcRoot
        {
            get
            {
                if (_srcRoot == null) _srcRoot = Find(AppContext.BaseDirectory) ?? Find(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();
                return _srcRoot;
            }
        }

        static string Find(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "src", "Games.csproj"))) return Path.Combine(d.FullName, "src");
                if (File.Exists(Path.Combine(d.FullName, "Games.csproj"))) return d.FullName;
            }
            return null;
        }
    }

    public static class Application
    {
        /// The src folder plays the part of the editor's Assets folder.
        public static string dataPath { get { return StandInPaths.SrcRoot; } }
        public static string streamingAssetsPath { get { return Path.Combine(StandInPaths.SrcRoot, "StreamingAssets"); } }

        /// <summary>
        /// This path is under the system temp folder, not a per-user app data folder as in a Unity
        /// player, and the folder is created on each read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                // one folder per product, as each app has its own on a device
                string path = Path.Combine(Path.GetTempPath(), "unity-standin-persistent", productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This is the shared temp root, without the per-app subfolder that Unity adds.
        /// </summary>
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        /// <summary>
        /// These are fixed values: the stub always reports a playing Linux player, not the editor
        /// and not mobile, in English, whatever the host is.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// These five are settable here, while in Unity they are read-only.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "5.5.0f3"; } }
        public static string productName { get; set; } = "Games";
        public static string companyName { get; set; } = "";
        public static string bundleIdentifier { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// The last URL asked for (nothing is opened).
        internal static string openedURL;
        /// Set once Quit() was asked for.
        internal static bool quitRequested;

        public static void OpenURL(string url) { openedURL = url; }
        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution
        {
            // This gives the window size with a fixed 60 Hz, while Unity gives the desktop
            // resolution in windowed mode.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }
        /// <summary>
        /// The change takes effect at once here, while Unity switches at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// No Java object is made: calls do nothing and each getter returns default(T).
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
