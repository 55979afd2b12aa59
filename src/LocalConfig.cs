/*
 * Reads an optional res_url override from local_config.txt in the persistent data folder. The file
 * has one "key=value" entry per line, and res_url stays null when the file is missing.
 */
using UnityEngine;

public static class LocalConfig
{
    /// <summary>
    /// 资源服务器地址
    /// </summary>
    public static string res_url;
    /// <summary>
    /// This is true only for file URLs that start with three slashes; a null value gives false.
    /// </summary>
    public static bool use_local_res_url => res_url != null && res_url.StartsWith("file:///");
    // 读入 persistent 目录下的 local_config.txt (res_url=...), 没有文件时 res_url 为 null
    public static void Load()
    {
        res_url = null;
        string path = System.IO.Path.Combine(Application.persistentDataPath, "local_config.txt");
        if (!System.IO.File.Exists(path))
            return;
        foreach (string line in System.IO.File.ReadAllLines(path))
        {
            int pos = line.IndexOf('=');
            // Lines that start with '=' or have no '=' are skipped, and when res_url appears more
            // than once the last one wins.
            if (pos > 0 && line.Substring(0, pos).Trim() == "res_url")
                res_url = line.Substring(pos + 1).Trim();
        }
        Log.LogInfo("LocalConfig.Load, res_url:{0}", res_url);
    }
}
