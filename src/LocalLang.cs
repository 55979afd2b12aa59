/*
 * Holds the local language strings in a dictionary that Load fills from LocalDataLoader by parsing
 * "key=value" lines. Load must succeed before GetLang is called.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 本地语言:厂家提供的语言
///          这个语言应该和游戏自身实现的语言没有任何关系，这里是提供给厂家使用的语言
/// </summary>
public static class LocalLang
{
    static Dictionary<string, string> _langs = null;
    public static bool Load()
    {
        // _langs is cleared first, so a failed reload leaves no stale table behind, and Load
        // returns false.
        _langs = null;
        var content = LocalDataLoader.Load_LocalLang(false);
        if (content == null)
        {
            Log.LogError("cant load local-lang");
            return false;
        }
        _langs = TextParser.ParseIni(content, null, '=');
        return true;
    }

    public static string GetLang(string id)
    {
        string txt = null;
        if (_langs.TryGetValue(id, out txt)) { return txt; }
        Log.LogError("GetLang, lost id:{0}", id);
        // A missing id is logged and returned in braces, so "ok" gives "{ok}"; the format overload
        // does the same and skips formatting.
        return $"{{{id}}}";
    }

    public static string GetLang(string id, params object[] args)
    {
        string txt = null;
        if (_langs.TryGetValue(id, out txt)) { return string.Format(txt, args); }
        Log.LogError("GetLang, lost id:{0}", id);
        return $"{{{id}}}";
    }
}
