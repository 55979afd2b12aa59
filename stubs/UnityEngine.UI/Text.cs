// Stand-in for Unity (UI part, Text and text measuring): not the engine; enough for the client's scripts to run.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    // No glyphs are rasterised: a character is half the font size wide, or the full size for CJK and full-width forms;
    // a line is 1.2 times the font size high.
    internal static class TextMetrics
    {
        static readonly Regex s_Tags = new Regex(@"</?(b|i|color|size|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public static string StripTags(string s) { return string.IsNullOrEmpty(s) ? s ?? "" : s_Tags.Replace(s, ""); }
        public static float CharWidth(char c, int size) { return c >= 0x2E80 ? size : c == '\t' ? size * 2f : size * 0.5f; }
        public static float LineHeight(int size) { return Mathf.Ceil(size * 1.2f); }

        public static float Width(string line, int size)
        {
            float w = 0;
            foreach (char c in line) w += CharWidth(c, size);
            return w;
        }

        public static List<string> Lines(string text, int size, float wrapWidth)
        {
            var lines = new List<string>();
            foreach (var raw in (text ?? "").Replace("\r\n", "\n").Split('\n'))
            {
                if (wrapWidth <= 0) { lines.Add(raw); continue; }
                int start = 0, lastSpace = -1;
                float w = 0;
                for (int i = 0; i < raw.Length; i++)
                {
                    float cw = CharWidth(raw[i], size);
                    if (w + cw > wrapWidth && i > start && raw[i] != ' ')
                    {
                        int cut = lastSpace > start ? lastSpace : i;
                        lines.Add(raw.Substring(start, cut - start).TrimEnd());
                        start = cut < raw.Length && raw[cut] == ' ' ? cut + 1 : cut;
                        lastSpace = -1;
                        w = Width(raw.Substring(start, i - start), size);
                    }
                    if (raw[i] == ' ') lastSpace = i;
                    w += cw;
                }
                lines.Add(raw.Substring(start));
            }
            return lines;
        }

        public static Vector2 Size(string text, int size, float wrapWidth, float lineSpacing)
        {
            var lines = Lines(text, size, wrapWidth);
            float w = 0;
            foreach (var l in lines) w = Mathf.Max(w, Width(l, size));
            return new Vector2(w, LineHeight(size) * (1 + (lines.Count - 1) * lineSpacing));
        }
    }
}

namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1;
        [SerializeField] protected string m_Text = string.Empty;

        protected Text() { }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font { get { return m_Font; } set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }

        public override Texture mainTexture
        {
            get
            {
                if (font != null && font.material != null && font.material.mainTexture != null) return font.material.mainTexture;
                if (m_Material != null) return m_Material.mainTexture;
                return base.mainTexture;
            }
        }

        /// <summary>
        /// Rich-text tags are only stripped here, so color, size and style tags have no visible
        /// effect, while Unity renders them.
        /// </summary>
        private string visibleText { get { return m_RichText ? TextMetrics.StripTags(m_Text) : m_Text ?? ""; } }

        // One quad per visible character, laid out in lines inside the rect as the alignment says.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            if (font == null) return;
            Rect r = GetPixelAdjustedRect();
            int size = m_FontSize;
            var lines = TextMetrics.Lines(visibleText, size, m_HorizontalOverflow == HorizontalWrapMode.Wrap ? r.width : 0);
            float lh = TextMetrics.LineHeight(size), step = lh * m_LineSpacing;
            float total = lh + (lines.Count - 1) * step;
            int a = (int)m_Alignment;
            float top = a < 3 ? r.yMax : a < 6 ? r.center.y + total / 2 : r.yMin + total;
            Color32 c = color;
            for (int li = 0; li < lines.Count; li++, top -= step)
            {
                if (m_VerticalOverflow == VerticalWrapMode.Truncate && top - lh < r.yMin - 0.001f) break;
                string line = lines[li];
                float w = TextMetrics.Width(line, size);
                float x = a % 3 == 0 ? r.xMin : a % 3 == 1 ? r.center.x - w / 2 : r.xMax - w;
                foreach (char ch in line)
                {
                    float cw = TextMetrics.CharWidth(ch, size);
                    if (!char.IsWhiteSpace(ch))
                    {
                        int i = toFill.currentVertCount;
                        // Every character's quad maps the whole texture (UV 0 to 1), while Unity
                        // maps each glyph to its own region of the font texture.
                        toFill.AddVert(new Vector3(x, top - lh), c, new Vector2(0, 0));
                        toFill.AddVert(new Vector3(x, top), c, new Vector2(0, 1));
                        toFill.AddVert(new Vector3(x + cw, top), c, new Vector2(1, 1));
                        toFill.AddVert(new Vector3(x + cw, top - lh), c, new Vector2(1, 0));
                        toFill.AddTriangle(i, i + 1, i + 2);
                        toFill.AddTriangle(i + 2, i + 3, i);
                    }
                    x += cw;
                }
            }
        }

    }
}
