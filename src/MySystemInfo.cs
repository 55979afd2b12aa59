/*
 * Collects diagnostic text about memory, device and application state, and either returns it or
 * writes it through Log. The private builders append to a shared StringBuilder and put a prefix
 * string in front of each line. GetAllInfo chains build configuration, graphics, paths and
 * resource-manager values, then appends the memory and SystemInfo sections. UnloadAndGC is a
 * coroutine that frees unused assets and then forces a collection.
 */
using System.Collections;
using System.IO;
using System.Text;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Profiling;

public static class MySystemInfo
{
    // 异步垃圾回收
    public static IEnumerator UnloadAndGC()
    {
        // Must be run as a coroutine. It yields one frame at a time until the asset unload
        // operation finishes, and only then forces a garbage collection.
        var op = Resources.UnloadUnusedAssets();

        while (!op.isDone) {
            yield return null;
        }

        GC.Collect();
    }

    public static string GetMemoryInfo()
    {
        StringBuilder sb = new StringBuilder();
        // An empty prefix leaves the lines unindented.
        GetMemoryInfo(sb, "");
        return sb.ToString();
    }

    private static void GetMemoryInfo(StringBuilder sb, string prefix)
    {
        // N0 formats byte counts with group separators and no decimals. The prefix is repeated
        // before every line, so the block can be indented inside another dump.
        sb.AppendFormat("{0}MemoryInfo\n", prefix);
        // Passing false reads the count without first forcing a collection.
        sb.AppendFormat("{0}  GC.GetTotalMemory:{1:N0}\n", prefix, GC.GetTotalMemory(false));
        sb.AppendFormat("{0}  Profiler.usedHeapSize:{1:N0}\n", prefix, Profiler.usedHeapSize);
        sb.AppendFormat("{0}  Profiler.GetMonoHeapSize:{1:N0}\n", prefix, Profiler.GetMonoHeapSize());
        sb.AppendFormat("{0}  Profiler.GetMonoUsedSize:{1:N0}\n", prefix, Profiler.GetMonoUsedSize());
        sb.AppendFormat("{0}  Profiler.GetTotalAllocatedMemory:{1:N0}\n", prefix, Profiler.GetTotalAllocatedMemory());
        sb.AppendFormat("{0}  Profiler.GetTotalReservedMemory:{1:N0}\n", prefix, Profiler.GetTotalReservedMemory());
        sb.AppendFormat("{0}  Profiler.GetTotalUnusedReservedMemory:{1:N0}\n", prefix, Profiler.GetTotalUnusedReservedMemory());
    }

    public static string GetMemoryStr()
    {
        // Integer division by 1 MiB truncates, so 1,572,864 bytes prints as 1. The output is the
        // managed heap, then Unity's allocated/reserved memory, all in MiB.
        int m = 1024 * 1024;
        return $"mem:{GC.GetTotalMemory(false) / m},{Profiler.GetTotalAllocatedMemory() / m}/{Profiler.GetTotalReservedMemory() / m}";
    }

    public static void DumpLeakMemory()
    {
        Log.LogInfo("---- DumpLeakMemory ----");
        Log.LogInfo(GetMemoryInfo());
        Log.LogInfo(LeakManager.Dump());
    }

    public static void DumpResInfo()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("DumpResInfo:\n");

        // Each manager appends its own section into the same builder, indented by two spaces.
        resource.BundleManager.DumpBundles(sb, "  ");
        resource.DownloadManager.DumpItems(sb, "  ");
        resource.AssetBundleManager.Dump(sb, "  ");

        Log.LogInfo(sb.ToString());
    }

    // 获取系统信息
    public static string GetSystemInfo(string line_end = "\n")
    {
        StringBuilder sb = new StringBuilder();
        GetSystemInfo(sb, "", line_end);
        return sb.ToString();
    }

    // Unity获取系统信息
    private static void GetSystemInfo(StringBuilder sb, string prefix, string line_end = "\n")
    {
        sb.AppendFormat("{0}SystemInfo{1}", prefix, line_end);

        // Reflects over every public property of UnityEngine.SystemInfo. They are static, so
        // GetValue takes a null target, and properties without a getter are skipped.
        var ps = typeof(SystemInfo).GetProperties();
        foreach (var p in ps) {
            if (p.CanRead) {
                sb.AppendFormat("{0}  {1}:{2}{3}", prefix, p.Name, p.GetValue(null, null), line_end);
            }
        }

        // line_end sets the separator for every line, including these two.
        sb.AppendFormat("{0}  ScreenSize:{1}x{2}{3}", prefix, Screen.width, Screen.height, line_end);
        sb.AppendFormat("{0}  now_time:{1}{2}", prefix, TimeUtils.ToDateTimeStr(DateTime.Now), line_end);
    }

    // 输出应用程序相关信息
    // 用于定位问题
    public static void DumpAllInfo()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("DumpAllInfo\n");

        GetAllInfo(sb);

        Log.LogInfo(sb.ToString());
    }

    public static void GetAllInfo(StringBuilder sb)
    {
        sb.AppendFormat("BuilderConfig\n");
        sb.AppendFormat("  app_name:{0}\n", BuilderConfig.app_name);
        sb.AppendFormat("  app_id_prefix:{0}\n", BuilderConfig.app_id_prefix);
        sb.AppendFormat("  area_id:{0}\n", BuilderConfig.area_id);
        sb.AppendFormat("  lang_id:{0}\n", BuilderConfig.lang_id);
        sb.AppendFormat("  ly_name:{0}\n", BuilderConfig.ly_name);
        sb.AppendFormat("  local_version:{0}\n", BuilderConfig.local_version);
        sb.AppendFormat("  app_ext:{0}\n", BuilderConfig.app_ext);
        sb.AppendFormat("  os_name:{0}\n", BuilderConfig.os_name);
        sb.AppendFormat("  GetAppId:{0}\n", BuilderConfig.GetAppId());
        sb.AppendFormat("  GetVersionAndLianYun:{0}\n", BuilderConfig.GetVersionAndLianYun());

        sb.AppendFormat("AppConfig\n");

        sb.AppendFormat("Graphic\n");
        sb.AppendFormat("  deviceName:{0}\n", SystemInfo.deviceName);
        sb.AppendFormat("  deviceModel:{0}\n", SystemInfo.deviceModel);
        sb.AppendFormat("  graphicsDeviceName:{0}\n", SystemInfo.graphicsDeviceName);
        sb.AppendFormat("  graphicsDeviceVersion:{0}\n", SystemInfo.graphicsDeviceVersion);
        sb.AppendFormat("  graphicsShaderLevel:{0}\n", SystemInfo.graphicsShaderLevel);
        sb.AppendFormat("  graphicsMemorySize:{0}\n", SystemInfo.graphicsMemorySize);

        sb.AppendFormat("Application\n");
        // Path.GetFullPath(".") resolves the process's current working directory.
        sb.AppendFormat("  cur_path:{0}\n", Path.GetFullPath("."));
        sb.AppendFormat("  dataPath:{0}\n", Application.dataPath);
        sb.AppendFormat("  streamingAssetsPath:{0}\n", Application.streamingAssetsPath);
        sb.AppendFormat("  temporaryCachePath:{0}\n", Application.temporaryCachePath);
        sb.AppendFormat("  persistentDataPath:{0}\n", Application.persistentDataPath);
        sb.AppendFormat("  systemLanguage:{0}\n", Application.systemLanguage);

        sb.AppendFormat("Others\n");
        sb.AppendFormat("  CanUseCutout:{0}\n", resource.ShaderManager.CanUseCutout);
        sb.AppendFormat("  OpenGL-ver:{0}\n", resource.ShaderManager.GetOpenGLVersion());
        sb.AppendFormat("  GetQualityLevel:{0}\n", QualitySettings.GetQualityLevel());
        sb.AppendFormat("  flielist-name:{0}\n", resource.FileList.Filename);

        // Both sections are written with no prefix and the default newline separator.
        GetMemoryInfo(sb, "");
        GetSystemInfo(sb, "");
    }
}
