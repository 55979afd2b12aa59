/*
 * Loads text data files from Unity Resources for local language and world config. Each public
 * loader names its candidate files, and LoadFile returns the first one that exists, or null when
 * none does. Any non-empty external name makes LoadFile throw, so callers pass false for
 * use_extern.
 */
using UnityEngine;

/// <summary>
/// 加载本地数据提供函数
/// </summary>
public static class LocalDataLoader
{
    public static string Load_LocalLang(bool use_extern)
    {
        var fname_local = BuilderConfig.GetFnameWithLang("local_lang");
        var fname_extern = use_extern ? $"share_data/lang/{fname_local}.txt.gz" : null;
        var file_local = $"data/{fname_local}";

        var file_local2 = "data/local_lang";
        // If the language-specific file is absent, "cn" falls back to "data/local_lang" and every
        // other language falls back to "data/local_lang--len".
        if (BuilderConfig.lang_id != "cn")
        {
            file_local2 = "data/local_lang--len";
        }

        return LoadFile(fname_extern, file_local, file_local2);
    }

    public static string Load_WorldConfig(bool use_extern)
    {
        string fname_extern = use_extern ? "share_data/world_config.txt.gz" : null;
        string file_local = "data/world_config";
        return LoadFile(fname_extern, file_local);
    }

    private static string LoadFile(string extern_name, string local_name, string local_name2 = null)
    {
        if (!string.IsNullOrEmpty(extern_name)) { throw new System.Exception("读入外部配置不支持"); }

        if (!string.IsNullOrEmpty(local_name))
        {
            var txt = LoadLocalFile(local_name);
            if (txt != null) { return txt; }
        }

        if (!string.IsNullOrEmpty(local_name2))
        {
            var txt = LoadLocalFile(local_name2);
            if (txt != null) { return txt; }
        }
        return null;
    }

    /// <summary>
    /// The text is copied out before UnloadAsset releases the TextAsset, so the returned string
    /// stays valid after the unload.
    /// </summary>
    private static string LoadLocalFile(string local_name)
    {
        var asset = UnityEngine.Resources.Load(local_name, typeof(TextAsset)) as TextAsset;
        if (asset != null)
        {
            Log.LogInfo("load local file:{0}", local_name);
            var txt = asset.text;
            UnityEngine.Resources.UnloadAsset(asset);
            return txt;
        }
        return null;
    }
}
