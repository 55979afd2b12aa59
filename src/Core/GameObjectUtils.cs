using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SimpleUtils
{
    // A sprite of the whole texture, pivot given in 0..1 (centred by default); null for no texture.
    public static Sprite CreateSprite(Texture2D tex, float px = 0.5f, float py = 0.5f)
    {
        if (tex == null)
        {
            return null;
        }
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(px, py));
    }
}

public static class GameObjectUtils
{
    // The screen adaptation table (share_data/config/adatation), key=value lines.
    public static Dictionary<string, string> AspectConfig = new Dictionary<string, string>();

    public static void ParseAspectConfig(string text)
    {
        AspectConfig = TextParser.ParseIni(text);
    }

    // Destroys every object below go whose layer is in the mask (bit 1<<layer); go itself stays.
    public static void ClearByMask(GameObject go, uint mask)
    {
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            GameObject child = t.GetChild(i).gameObject;
            if ((mask & (1u << child.layer)) != 0)
            {
                Destroy(child);
            }
            else
            {
                ClearByMask(child, mask);
            }
        }
    }

    public static void Destroy(GameObject go)
    {
        if (go != null)
        {
            Object.Destroy(go);
        }
    }
}

public static class TextExt
{
    static readonly ConditionalWeakTable<Text, string> _formats = new ConditionalWeakTable<Text, string>();

    // The text's first content is kept as its format, filled with args on every call.
    public static void SetTextByArgs(this Text text, params object[] args)
    {
        string fmt;
        if (!_formats.TryGetValue(text, out fmt))
        {
            fmt = text.text ?? "";
            _formats.Add(text, fmt);
        }
        text.text = string.Format(fmt, args);
    }
}

public static class LeakManager
{
    // The live engine objects, counted by type, most first.
    public static string Dump()
    {
        StringBuilder sb = new StringBuilder("LeakManager.Dump\n");
        var groups = Resources.FindObjectsOfTypeAll(typeof(Object))
            .GroupBy(o => o.GetType().Name)
            .OrderByDescending(g => g.Count()).ThenBy(g => g.Key);
        foreach (var g in groups)
        {
            sb.AppendFormat("  {0}: {1}\n", g.Key, g.Count());
        }
        return sb.ToString();
    }
}

namespace Core.Utils
{
    public static class GameTools
    {
        // A new empty child at the parent's origin, on the parent's layer.
        public static GameObject AddChild(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.layer = parent.layer;
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }

    public static class GameObjectExt
    {
        // Puts go under parent keeping its local position/rotation/scale.
        public static void MoveToParent(this GameObject go, GameObject parent)
        {
            go.transform.SetParent(parent.transform, false);
        }
    }
}
