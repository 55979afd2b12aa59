using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

// The client's player prefs: key=value lines in one ini file (prefs.ini), written by Save only after a change.
public static class MyPlayerPrefs
{
    static string _path;
    static Dictionary<string, string> _dict = new Dictionary<string, string>();
    static bool _dirty;

    public static void Load(string path)
    {
        _path = path;
        _dict = File.Exists(path) ? TextParser.ParseIni(File.ReadAllText(path)) : new Dictionary<string, string>();
        _dirty = false;
    }

    public static void Save()
    {
        if (!_dirty || _path == null)
        {
            return;
        }
        File.WriteAllText(_path, TextParser.SaveIni(_dict));
        _dirty = false;
    }

    public static string GetString(string key, string def)
    {
        string value;
        return _dict.TryGetValue(key, out value) ? value : def;
    }

    public static void SetString(string key, string value)
    {
        string old;
        if (_dict.TryGetValue(key, out old) && old == value)
        {
            return;
        }
        _dict[key] = value;
        _dirty = true;
    }

    public static int GetInt(string key, int def)
    {
        int value;
        return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : def;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    // The client's own fields (not the engine base classes') of plain types.
    static bool IsStored(FieldInfo fi)
    {
        Type t = fi.FieldType;
        string ns = fi.DeclaringType.Namespace;
        return (t.IsPrimitive || t.IsEnum || t == typeof(string)) && (ns == null || !ns.StartsWith("UnityEngine"));
    }

    // The object's public instance fields of plain types (numbers, bool, enums, strings), as escaped
    // url pairs under one key; null strings are left out.
    public static void SaveObject(string key, object obj)
    {
        StringBuilder sb = new StringBuilder();
        foreach (FieldInfo fi in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object v = IsStored(fi) ? fi.GetValue(obj) : null;
            if (v == null)
            {
                continue;
            }
            if (sb.Length > 0)
            {
                sb.Append('&');
            }
            sb.Append(fi.Name).Append('=').Append(Uri.EscapeDataString(Convert.ToString(v, CultureInfo.InvariantCulture)));
        }
        SetString(key, sb.ToString());
    }

    // Sets the fields SaveObject stored; fields not stored, or whose value no longer parses, keep their values.
    public static void LoadObject(string key, object obj)
    {
        string text = GetString(key, null);
        if (text == null)
        {
            return;
        }
        Dictionary<string, string> values = TextParser.ParseUrl(text);
        foreach (FieldInfo fi in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            string s;
            if (!IsStored(fi) || !values.TryGetValue(fi.Name, out s))
            {
                continue;
            }
            s = Uri.UnescapeDataString(s);
            try
            {
                fi.SetValue(obj, fi.FieldType.IsEnum ? Enum.Parse(fi.FieldType, s) : Convert.ChangeType(s, fi.FieldType, CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                Log.LogWarning("MyPlayerPrefs.LoadObject, key:{0}, field:{1}, bad value:{2}", key, fi.Name, s);
            }
        }
    }
}
