// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.IO;
using System.Runtime.InteropServices;
namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static partial class Debug
    {
        static readonly object s_Lock = new object();
        internal static void Write(LogType t, string msg, string stack)
        {
            lock (s_Lock)
            {
                string prefix = t == LogType.Log ? "" : t == LogType.Warning ? "[Warning] " : t == LogType.Exception ? "[Exception] " : "[Error] ";
                Console.Out.WriteLine(prefix + msg + (t == LogType.Exception && !string.IsNullOrEmpty(stack) ? "\n" + stack : ""));
                Console.Out.Flush();
            }
            Application.Dispatch(msg, stack ?? "", t);
        }
        static string S(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { Write(LogType.Log, S(message), null); }
        public static void LogWarning(object message) { Write(LogType.Warning, S(message), null); }
        public static void LogError(object message) { Write(LogType.Error, S(message), null); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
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
            s_MainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            lock (s_Queued) s_Queued.Clear();
            s_Quit = false; s_Registered = s_RegisteredThreaded = null; logMessageReceived = logMessageReceivedThreaded = null;
            targetFrameRate = -1; OpenedURLs.Clear();
        }
        internal static int s_MainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
        static readonly System.Collections.Generic.List<Action> s_Queued = new System.Collections.Generic.List<Action>();
        internal static void Dispatch(string msg, string stack, LogType t)
        {
            LogCallback a = s_Registered, b = s_RegisteredThreaded, c = logMessageReceived, d = logMessageReceivedThreaded;
            if (b != null) b(msg, stack, t);
            if (d != null) d(msg, stack, t);
            if (a == null && c == null) return;
            Action call = () => { if (a != null) a(msg, stack, t); if (c != null) c(msg, stack, t); };
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == s_MainThread) call();
            else lock (s_Queued) s_Queued.Add(call);
        }
        internal static void FlushLogs()
        {
            Action[] q;
            lock (s_Queued) { q = s_Queued.ToArray(); s_Queued.Clear(); }
            foreach (Action a in q) a();
        }
        public static void RegisterLogCallback(LogCallback handler) { s_Registered = handler; }

        public static string dataPath { get { return s_DataPath ?? Path.Combine(AppContext.BaseDirectory, "assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath { get { return s_Persistent ?? Path.Combine(AppContext.BaseDirectory, "persistent"); } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
        /// <summary>
        /// This only ever reports one of three desktop players, never an editor or mobile value,
        /// whatever the real host is.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }
        /// <summary>
        /// These are fixed at false and true here, while Unity reports whether the code runs in the
        /// editor and whether play mode is active.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only Chinese, Japanese and Korean cultures are told apart here, and every other culture
        /// gives English, while Unity reports the system's actual language, such as French.
        /// </summary>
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
        /// <summary>
        /// Nothing is opened here: the URL is only recorded in OpenedURLs and printed, while Unity
        /// hands it to the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Console.Out.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// This only sets a flag that the process keeps running past, while Unity shuts the player
        /// down.
        /// </summary>
        public static void Quit() { s_Quit = true; }
    }

    public static partial class Screen
    {
        /// <summary>
        /// Width and height can be set here, while in Unity they are read-only and report the real
        /// screen.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = -2;
        internal static void Reset() { width = 1280; height = 720; sleepTimeout = -2; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, RGB565 = 4, ARGB4444 = 5, Default = 7 }
    public static partial class SystemInfo
    {
        static long TotalMem { get { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(TotalMem / (1024 * 1024)); } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + RuntimeInformation.OSDescription; } }
        /// <summary>
        /// The graphics values are fixed here, while Unity reports the actual GPU.
        /// </summary>
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static bool supportsRenderTextures { get { return true; } }
        /// <summary>
        /// Every defined enum value is reported as supported here, while Unity asks the graphics
        /// device.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return Enum.IsDefined(typeof(RenderTextureFormat), format); }
    }

    public static partial class QualitySettings
    {
        static int s_Level = 1;
        /// <summary>
        /// The level names are fixed to these six, while Unity reads the quality levels set up in
        /// the project.
        /// </summary>
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        internal static void Reset() { s_Level = 1; }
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
    }

    public partial class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }
    public static partial class LightmapSettings
    {
        static LightmapData[] s_Maps = new LightmapData[0];
        public static LightmapData[] lightmaps { get { return (LightmapData[])s_Maps.Clone(); } set { s_Maps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); } }
        internal static void Reset() { s_Maps = new LightmapData[0]; }
    }
    public static partial class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);
        internal static void Reset() { ambientLight = new Color(0.2f, 0.2f, 0.2f, 1); }
    }

    internal static partial class Engine
    {
        internal static void ResetState()
        {
            Screen.Reset(); QualitySettings.Reset(); LightmapSettings.Reset(); RenderSettings.Reset();
            SceneManagement.SceneManager.Reset(); Resources.Reset(); AssetBundle.Reset(); Camera.Reset(); Shader.Reset();
        }
    }
}
namespace UnityEngine.Profiling
{
    public static partial class Profiler
    {
        public static bool enabled { get; set; }
        /// <summary>
        /// Memory figures here come from the .NET garbage collector and the process working set,
        /// capped at uint.MaxValue, rather than from Unity's own memory tracking.
        /// </summary>
        static uint U(long v) { return (uint)Math.Min(v, uint.MaxValue); }
        public static uint usedHeapSize { get { return U(GC.GetTotalMemory(false)); } }
        public static uint GetMonoHeapSize() { return U(GC.GetGCMemoryInfo().HeapSizeBytes); }
        public static uint GetMonoUsedSize() { return U(GC.GetTotalMemory(false)); }
        public static uint GetTotalAllocatedMemory() { return U(Environment.WorkingSet); }
        public static uint GetTotalReservedMemory() { return U(GC.GetGCMemoryInfo().TotalCommittedBytes + Environment.WorkingSet); }
        public static uint GetTotalUnusedReservedMemory() { return U(Math.Max(0, GC.GetGCMemoryInfo().TotalCommittedBytes - GC.GetTotalMemory(false))); }
        public static int GetRuntimeMemorySize(Object o) { return o == null ? 0 : (int)o.MemorySize(); }
    }
}
