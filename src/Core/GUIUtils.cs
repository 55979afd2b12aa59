using UnityEngine;

// IMGUI sizes are designed for a screen 640 pixels high and scaled to the real height.
public static class GUIScale
{
    public const float DesignHeight = 640f;

    public static int Scale(int size)
    {
        return Mathf.RoundToInt(size * Screen.height / DesignHeight);
    }
}

public static class GUIUtils
{
    // Scales the font sizes of the skin's styles (0, the font's own size, stays 0).
    public static void ScaleSkin(GUISkin skin)
    {
        ScaleStyle(skin.label);
        ScaleStyle(skin.button);
        ScaleStyle(skin.box);
        if (skin.customStyles != null)
        {
            foreach (GUIStyle style in skin.customStyles)
            {
                ScaleStyle(style);
            }
        }
    }

    static void ScaleStyle(GUIStyle style)
    {
        if (style != null)
        {
            style.fontSize = GUIScale.Scale(style.fontSize);
        }
    }
}

// A label with a drop shadow: the text drawn in the shadow colour at the offset, then in its colour on top.
public class ShadowStyle
{
    readonly GUIStyle _style;
    readonly GUIStyle _shadow;
    readonly Vector2 _offset;

    public ShadowStyle(Color color, TextAnchor anchor, int font_size, bool word_wrap, Color shadow_color, Vector2 shadow_offset)
    {
        _style = Make(color, anchor, font_size, word_wrap);
        _shadow = Make(shadow_color, anchor, font_size, word_wrap);
        _offset = shadow_offset;
    }

    static GUIStyle Make(Color color, TextAnchor anchor, int font_size, bool word_wrap)
    {
        GUIStyle style = new GUIStyle();
        style.alignment = anchor;
        style.fontSize = font_size;
        style.wordWrap = word_wrap;
        style.normal.textColor = color;
        return style;
    }

    public void Draw(Rect rc, string text)
    {
        GUI.Label(new Rect(rc.x + _offset.x, rc.y + _offset.y, rc.width, rc.height), text, _shadow);
        GUI.Label(rc, text, _style);
    }
}
