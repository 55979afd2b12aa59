// Stand-in for Unity (UI part, IMGUI): not the engine; nothing is rasterised, each frame records in GUIRecord what it drew.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
    public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }
    public enum TextClipping { Overflow = 0, Clip = 1 }

    public static partial class GUIRecord
    {
        public static List<string> Items = new List<string>();
        public static Vector2? Click;
        private static Vector2? s_FrameClick;

        // Starts a frame: forgets the last frame's draws, takes the pending click for this frame and resets the GUI state.
        public static void BeginFrame()
        {
            Items.Clear();
            s_FrameClick = Click;
            Click = null;
            GUI.ResetState();
            GUILayoutUtility.Reset();
        }

        internal static void Add(string kind, GUIContent content)
        {
            if (GUI.color.a <= 0f || content == null) return;
            if (!string.IsNullOrEmpty(content.text)) Items.Add(kind + ": " + content.text);
            if (content.image != null) Items.Add("texture: " + content.image.name);
        }

        internal static bool TakeClick(Rect rect)
        {
            if (!GUI.enabled || !s_FrameClick.HasValue || !rect.Contains(s_FrameClick.Value)) return false;
            s_FrameClick = null;
            return true;
        }
    }

    public partial class GUIContent
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Texture m_Image;
        [SerializeField] private string m_Tooltip = string.Empty;

        public GUIContent() { }
        public GUIContent(string text) : this(text, null, string.Empty) { }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Texture image { get { return m_Image; } set { m_Image = value; } }
        public string tooltip { get { return m_Tooltip; } set { m_Tooltip = value; } }
    }

    public sealed partial class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
        internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
    }

    public sealed partial class GUIStyle
    {
        private static GUIStyle s_None;

        public GUIStyle()
        {
            name = "";
            normal = new GUIStyleState(); hover = new GUIStyleState(); active = new GUIStyleState(); focused = new GUIStyleState();
            border = new RectOffset(); margin = new RectOffset(); padding = new RectOffset(); overflow = new RectOffset();
            richText = true;
        }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) other = none;
            name = other.name;
            normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
            border = Copy(other.border); margin = Copy(other.margin); padding = Copy(other.padding); overflow = Copy(other.overflow);
            font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; clipping = other.clipping; imagePosition = other.imagePosition;
            contentOffset = other.contentOffset; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
        }

        private static RectOffset Copy(RectOffset r) { return new RectOffset(r.left, r.right, r.top, r.bottom); }

        public static GUIStyle none { get { if (s_None == null) s_None = new GUIStyle { name = "none" }; return s_None; } }

        public string name { get; set; }
        public GUIStyleState normal { get; set; }
        public GUIStyleState hover { get; set; }
        public GUIStyleState active { get; set; }
        public GUIStyleState focused { get; set; }
        public RectOffset border { get; set; }
        public RectOffset margin { get; set; }
        public RectOffset padding { get; set; }
        public RectOffset overflow { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public TextClipping clipping { get; set; }
        public ImagePosition imagePosition { get; set; }
        public Vector2 contentOffset { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; }
        public bool stretchHeight { get; set; }

        // A style with font size 0 uses the default font size, 13.
        internal int effectiveFontSize { get { return fontSize > 0 ? fontSize : 13; } }

        private Vector2 ContentSize(GUIContent content, float wrapWidth)
        {
            string text = content == null ? "" : richText ? TextMetrics.StripTags(content.text) : content.text ?? "";
            Texture img = content == null ? null : content.image;
            Vector2 t = imagePosition == ImagePosition.ImageOnly ? Vector2.zero : TextMetrics.Size(text, effectiveFontSize, wrapWidth, 1f);
            if (img == null || imagePosition == ImagePosition.TextOnly) return t;
            if (imagePosition == ImagePosition.ImageOnly) return new Vector2(img.width, img.height);
            if (imagePosition == ImagePosition.ImageAbove) return new Vector2(Mathf.Max(t.x, img.width), t.y + img.height);
            return new Vector2(t.x + img.width, Mathf.Max(t.y, img.height));
        }

        public Vector2 CalcSize(GUIContent content)
        {
            Vector2 s = ContentSize(content, 0);
            float w = fixedWidth > 0 ? fixedWidth : s.x + padding.horizontal;
            float h = fixedHeight > 0 ? fixedHeight : s.y + padding.vertical;
            return new Vector2(w, h);
        }

        public override string ToString() { return "GUIStyle '" + name + "'"; }
    }

    public sealed partial class GUISkin : Object
    {
        private static GUISkin s_Default;

        public GUISkin()
        {
            box = new GUIStyle { name = "box" }; button = new GUIStyle { name = "button" }; toggle = new GUIStyle { name = "toggle" };
            label = new GUIStyle { name = "label" }; textField = new GUIStyle { name = "textfield" }; textArea = new GUIStyle { name = "textarea" };
            window = new GUIStyle { name = "window" }; scrollView = new GUIStyle { name = "scrollview" };
            customStyles = new GUIStyle[0];
        }

        internal static GUISkin Default { get { if (s_Default == null) s_Default = new GUISkin { name = "GameSkin" }; return s_Default; } }

        public Font font;
        public GUIStyle box;
        public GUIStyle button;
        public GUIStyle toggle;
        public GUIStyle label;
        public GUIStyle textField;
        public GUIStyle textArea;
        public GUIStyle window;
        public GUIStyle scrollView;
        public GUIStyle[] customStyles;

        // Built-in styles by their fixed names first, then the custom styles by their own names; case is ignored.
        public GUIStyle FindStyle(string styleName)
        {
            if (string.IsNullOrEmpty(styleName)) return null;
            switch (styleName.ToLowerInvariant())
            {
                case "box": return box;
                case "button": return button;
                case "toggle": return toggle;
                case "label": return label;
                case "textfield": return textField;
                case "textarea": return textArea;
                case "window": return window;
                case "scrollview": return scrollView;
            }
            if (customStyles != null)
                foreach (var s in customStyles)
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s != null) return s;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return GUIStyle.none;
        }
    }

    public partial class GUI
    {
        private static GUISkin s_Skin;
        private static Color s_Color = Color.white;

        /// <summary>
        /// Only the alpha is read in this stub: zero alpha stops recording in GUIRecord.Add and
        /// DrawTexture, while Unity tints what it draws with this color.
        /// </summary>
        public static Color color { get { return s_Color; } set { s_Color = value; } }
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }

        public static GUISkin skin
        {
            get { if (s_Skin == null) s_Skin = GUISkin.Default; return s_Skin; }
            set { s_Skin = value; }
        }

        internal static void ResetState()
        {
            s_Color = Color.white;
            enabled = true;
            changed = false;
            s_Skin = null;
        }

        public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
        /// <summary>
        /// Records only the text and image; position and style are ignored and nothing is drawn,
        /// unlike Unity.
        /// </summary>
        public static void Label(Rect position, GUIContent content, GUIStyle style) { GUIRecord.Add("label", content); }

        public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { GUIRecord.Add("box", content); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            GUIRecord.Add("button", content);
            // A click counts here only as the one point recorded for the frame, taken by the first
            // button whose rect holds it; Unity handles the mouse events for each control itself.
            if (!GUIRecord.TakeClick(position)) return false;
            changed = true;
            return true;
        }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0); }
        /// <summary>
        /// Position, scaleMode, alphaBlend and imageAspect are ignored and only the texture's name
        /// is recorded, whereas Unity draws the texture scaled by scaleMode.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            if (image == null || color.a <= 0f) return;
            GUIRecord.Items.Add("texture: " + image.name);
        }
    }

    public sealed partial class GUILayoutOption
    {
        internal readonly bool height;
        internal readonly float value;
    }

    // A plain layout: elements go one under another from the top-left corner, at their CalcSize or the size the options give.
    public partial class GUILayoutUtility
    {
        private static float s_Y;
        private static Rect s_LastRect;

        internal static void Reset() { s_Y = 0; s_LastRect = new Rect(); }

        /// <summary>
        /// Width and height are used as given, with no margins, spacing or group; Unity's GetRect
        /// reserves the space within the current layout group.
        /// </summary>
        public static Rect GetRect(float width, float height)
        {
            s_LastRect = new Rect(0, s_Y, width, height);
            s_Y += height;
            return s_LastRect;
        }

        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            // A height option replaces y and any other option replaces x; Unity's options also set
            // minimum, maximum and expand sizes.
            Vector2 s = style.CalcSize(content);
            if (options != null)
                foreach (var o in options)
                    if (o.height) s.y = o.value; else s.x = o.value;
            return GetRect(s.x, s.y);
        }
    }

    public partial class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(GUILayoutUtility.GetRect(content, style, options), content, style); }
    }
}
