/*
 * Keeps a shared static palette of eight colours and tints a SpriteRenderer by palette index.
 * InitColors must run before any SetColor call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorSettter : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;

    private static List<Color> colors;

    public static void InitColors()
    {
        var _colors = new List<Color>();
        _colors.Add(new Color(0.28f, 0.8f, 1f));
        _colors.Add(new Color(0.26f, 1f, 0.52f));
        _colors.Add(new Color(0.98f, 0.63f, 0.22f));
        _colors.Add(new Color(0.97f, 0.13f, 0.78f));
        _colors.Add(new Color(1f, 0.97f, 0.23f));
        _colors.Add(new Color(0.22f, 0.29f, 1f));
        _colors.Add(new Color(0.62f, 0f, 1f));
        _colors.Add(new Color(0.13f, 0.96f, 1f));
        colors = _colors;
    }

    /// <summary>
    /// The id indexes the static list directly, so the valid range is 0 to 7.
    /// </summary>
    public void SetColor(int id)
    {
        SpriteRenderer.color = colors[id];
    }
}
