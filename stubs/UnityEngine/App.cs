// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static partial class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }
        static readonly object s_Lock = new object();
        internal static void Write(LogType t, string msg, string stack)
        {
            lock (s_Lock)
            {
                string prefix = t == LogType.Log ? "" : t == LogType.Warning ? "[Warning] " : t == LogType.Exception ? "[Exception] " : "[Error] ";
                Console.Out.WriteLine(prefix + msg);
                Console.Out.Flush();
            }
            Application.Dispatch(msg, stack ?? "", t);
        }
        static string S(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { Write(LogType.Log, S(message), null); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, S(message), null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, S(message), null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        public static void LogAssertion(object message) { Write(LogType.Assert, S(message), null); }
        public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }
        public static void Assert(bool condition, string message) { if (!condition) LogAssertion(message); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0, bool depthTest = true) { }
        public static void DrawRay(Vector3 a, Vector3 dir) { }
        public static void DrawRay(Vector3 a, Vector3 dir, Color c, float d = 0, bool depthTest = true) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback s_Registered, s_RegisteredThreaded;
        public static event LogCallback logMessageReceived, logMessageReceivedThreaded;
        internal static bool s_Quit;
        static string s_DataPath, s_Persistent;
        internal static void Reset(string persistent, string data)
        {
            s_Persistent = persistent;
            s_DataPath = data ?? Path.Combine(AppContext.BaseDirectory, "assets");
            s_Quit = false; s_Registered = s_RegisteredThreaded = null; logMessageReceived = logMessageReceivedThreaded = null;
            targetFrameRate = -1; runInBackground = false; backgroundLoadingPriority = ThreadPriority.Normal;
            isFocused = true; OpenedURLs.Clear();
        }
        internal static void Dispatch(string msg, string stack, LogType t)
        {
            LogCallback a = s_Registered, b = s_RegisteredThreaded, c = logMessageReceived, d = logMessageReceivedThreaded;
            if (a != null) a(msg, stack, t);
            if (c != null) c(msg, stack, t);
            if (b != null) b(msg, stack, t);
            if (d != null) d(msg, stack, t);
        }
        public static void RegisterLogCallback(LogCallback handler) { s_Registered = handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_RegisteredThreaded = handler; }

        public static string dataPath { get { return s_DataPath ?? Path.Combine(AppContext.BaseDirectory, "assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath { get { return s_Persistent ?? Path.Combine(AppContext.BaseDirectory, "persistent"); } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
        public static RuntimePlatform platform
        {
            get { return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool isFocused { get; private set; } = true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string productName { get { return "Game"; } }
        public static string companyName { get { return ""; } }
        public static string identifier { get { return "com.company.game"; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static string absoluteURL { get { return ""; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = System.Globalization.CultureInfo.CurrentCulture.Name;
                if (n.StartsWith("zh")) return n.Contains("TW") || n.Contains("HK") || n.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (n.StartsWith("ja")) return SystemLanguage.Japanese;
                if (n.StartsWith("ko")) return SystemLanguage.Korean;
                return SystemLanguage.English;
            }
        }
        public static readonly System.Collections.Generic.List<string> OpenedURLs = new System.Collections.Generic.List<string>();
        public static void OpenURL(string url) { OpenedURLs.Add(url); Console.Out.WriteLine("OpenURL: " + url); }
        public static void Quit() { s_Quit = true; }
        public static bool CanStreamedLevelBeLoaded(string name) { return true; }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
    }

    public partial class Resolution { public int width, height, refreshRate; }
    public static partial class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
    public static partial class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get { return 96; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int rate) { SetResolution(w, h, full); }
        internal static void Reset() { width = 1280; height = 720; sleepTimeout = SleepTimeout.SystemSetting; fullScreen = false; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
    public static partial class SystemInfo
    {
        static long TotalMem { get { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorFrequency { get { return 0; } }
        public static int systemMemorySize { get { return (int)(TotalMem / (1024 * 1024)); } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + RuntimeInformation.OSDescription; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "Unity stand-in"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 8192; } }
        public static bool supportsRenderTextures { get { return true; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsShadows { get { return false; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return format == RenderTextureFormat.ARGB32 || format == RenderTextureFormat.Default || format == RenderTextureFormat.RGB565 || format == RenderTextureFormat.ARGB4444 || format == RenderTextureFormat.Depth; }
    }

    public static partial class QualitySettings
    {
        static int s_Level = 3;
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
        public static void IncreaseLevel(bool b = false) { SetQualityLevel(s_Level + 1); }
        public static void DecreaseLevel(bool b = false) { SetQualityLevel(s_Level - 1); }
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int pixelLightCount { get; set; }
        public static float shadowDistance { get; set; }
        public static float lodBias { get; set; } = 1;
        internal static void Reset() { s_Level = 3; vSyncCount = 0; antiAliasing = 0; masterTextureLimit = 0; }
    }

    public static partial class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static long spaceOccupied
        {
            get
            {
                string d = Path.Combine(Application.persistentDataPath, "UnityCache");
                if (!Directory.Exists(d)) return 0;
                long s = 0; foreach (string f in Directory.GetFiles(d, "*", SearchOption.AllDirectories)) s += new FileInfo(f).Length;
                return s;
            }
        }
        public static long spaceFree { get { return maximumAvailableDiskSpace - spaceOccupied; } }
        public static bool enabled { get; set; } = true;
        public static bool ready { get { return true; } }
        public static bool CleanCache() { string d = Path.Combine(Application.persistentDataPath, "UnityCache"); if (Directory.Exists(d)) Directory.Delete(d, true); return true; }
        public static bool ClearCache() { return CleanCache(); }
    }

    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1, SeparateDirectional = 2, Single = 0, Dual = 1, Directional = 2 }
    public partial class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
        public Texture2D lightmapLight { get { return lightmapColor; } set { lightmapColor = value; } }
        public Texture2D lightmapFar { get { return lightmapColor; } set { lightmapColor = value; } }
        public Texture2D lightmapNear { get { return lightmapDir; } set { lightmapDir = value; } }
    }
    public static partial class LightmapSettings
    {
        static LightmapData[] s_Maps = new LightmapData[0];
        public static LightmapData[] lightmaps { get { return (LightmapData[])s_Maps.Clone(); } set { s_Maps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); } }
        public static LightmapsMode lightmapsMode { get; set; }
        internal static void Reset() { s_Maps = new LightmapData[0]; }
    }
    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
    public static partial class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Material skybox { get; set; }
        public static float ambientIntensity { get; set; } = 1;
        internal static void Reset() { ambientLight = new Color(0.2f, 0.2f, 0.2f, 1); fog = false; fogColor = Color.gray; fogDensity = 0.01f; fogStartDistance = 0; fogEndDistance = 300; fogMode = FogMode.ExponentialSquared; skybox = null; }
    }

    internal static partial class Engine
    {
        static partial void ResetPartial()
        {
            Screen.Reset(); QualitySettings.Reset(); LightmapSettings.Reset(); RenderSettings.Reset();
            SceneManagement.SceneManager.Reset(); Resources.Reset(); AssetBundle.Reset(); Camera.Reset();
        }
    }
}
namespace UnityEngine.Profiling
{
    public static partial class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported { get { return false; } }
        public static long usedHeapSizeLong { get { return GC.GetTotalMemory(false); } }
        public static uint usedHeapSize { get { return (uint)Math.Min(usedHeapSizeLong, uint.MaxValue); } }
        public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static uint GetMonoHeapSize() { return (uint)Math.Min(GetMonoHeapSizeLong(), uint.MaxValue); }
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        public static uint GetMonoUsedSize() { return (uint)Math.Min(GetMonoUsedSizeLong(), uint.MaxValue); }
        public static long GetTotalAllocatedMemoryLong() { return Environment.WorkingSet; }
        public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(GetTotalAllocatedMemoryLong(), uint.MaxValue); }
        public static long GetTotalReservedMemoryLong() { return GC.GetGCMemoryInfo().TotalCommittedBytes + Environment.WorkingSet; }
        public static uint GetTotalReservedMemory() { return (uint)Math.Min(GetTotalReservedMemoryLong(), uint.MaxValue); }
        public static long GetTotalUnusedReservedMemoryLong() { return Math.Max(0, GC.GetGCMemoryInfo().TotalCommittedBytes - GC.GetTotalMemory(false)); }
        public static uint GetTotalUnusedReservedMemory() { return (uint)Math.Min(GetTotalUnusedReservedMemoryLong(), uint.MaxValue); }
        public static long GetRuntimeMemorySizeLong(Object o) { return o == null ? 0 : o.MemorySize(); }
        public static int GetRuntimeMemorySize(Object o) { return (int)GetRuntimeMemorySizeLong(o); }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object target) { }
        public static void EndSample() { }
    }
}
