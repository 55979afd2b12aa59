// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public partial class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        internal override long MemorySize() { return (long)m_Width * m_Height * 4; }
    }

    public sealed partial class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap argument is ignored here, unlike Unity, which builds a mip chain for the
        /// texture when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width; m_Height = height; this.format = format;
            Engine.s_Assets.Add(this);
        }
        static Texture2D s_White;
        public static Texture2D whiteTexture { get { if (s_White == null || s_White.m_Destroyed) { s_White = new Texture2D(4, 4) { name = "UnityWhite" }; s_White.Fill(Color.white); } return s_White; } }
        void Fill(Color c) { Color32[] p = new Color32[m_Width * m_Height]; for (int i = 0; i < p.Length; i++) p[i] = c; m_Pixels = p; }
        Color32[] Pixels { get { if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color32[m_Width * m_Height]; return m_Pixels; } }
        byte[] PngBytes;
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            // Only a PNG header is read here: width and height come from its IHDR fields, no
            // pixels are decoded, markNonReadable is ignored, and JPEG data fails; Unity decodes
            // PNG and JPEG into pixels.
            if (!PngSize(data, out w, out h)) { m_Width = 8; m_Height = 8; m_Pixels = null; return false; }
            m_Width = w; m_Height = h; m_Pixels = null; PngBytes = data; format = TextureFormat.RGBA32;
            return true;
        }
        public byte[] EncodeToPNG()
        {
            // A texture loaded by LoadImage and not touched since gets back the exact bytes it was
            // loaded from, unlike Unity, which encodes the current pixels afresh.
            if (m_Pixels == null && PngBytes != null) return PngBytes;
            Color32[] px = Pixels;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = m_Height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < m_Width; x++) { Color32 c = px[y * m_Width + x]; z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a); }
                }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            byte[] hdr = new byte[13];
            Be(hdr, 0, m_Width); Be(hdr, 4, m_Height); hdr[8] = 8; hdr[9] = 6;
            Chunk(png, "IHDR", hdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Be(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4], t = Encoding.ASCII.GetBytes(type), crc = new byte[4];
            Be(len, 0, data.Length);
            uint c = 0xFFFFFFFF;
            foreach (byte[] part in new[] { t, data }) foreach (byte x in part) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            Be(crc, 0, (int)~c);
            s.Write(len, 0, 4); s.Write(t, 0, 4); s.Write(data, 0, data.Length); s.Write(crc, 0, 4);
        }
        internal static bool PngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }
    }

    public partial class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool autoGenerateMips { get; set; }
        bool m_Created;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; this.depth = depth; this.format = format; Engine.s_Assets.Add(this); }
        /// <summary>
        /// Create only sets a flag and allocates nothing, unlike Unity, which makes the render
        /// target on the graphics device.
        /// </summary>
        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }
        public bool IsCreated() { return m_Created; }
    }

    public sealed partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Vector4 border { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            Sprite s = new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border };
            s.name = texture.name; Engine.s_Assets.Add(s);
            return s;
        }
    }
    public enum SpriteMeshType { FullRect, Tight }

    public partial class Shader : Object
    {
        static Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        public string source { get; internal set; }
        /// <summary>
        /// Always true here; in Unity this depends on whether the shader can run on the current
        /// graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }
        internal Shader(string name, string src) { m_Name = name; source = src; }
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (s_Shaders.TryGetValue(name, out s) && s) return s;
            // Only names passed to Register or matching the built-in prefixes and names in Builtin
            // are found here, while Unity finds any shader included in the build.
            if (!Builtin(name)) return null;
            s = new Shader(name, null); s_Shaders[name] = s;
            return s;
        }
        static bool Builtin(string n) { return n.StartsWith("Unlit/") || n.StartsWith("UI/") || n.StartsWith("Sprites/") || n.StartsWith("Legacy Shaders/") || n.StartsWith("Mobile/") || n.StartsWith("Particles/") || n == "Standard" || n.StartsWith("GUI/") || n == "Diffuse" || n == "Transparent/Diffuse" || n == "VertexLit" || n == "Skybox/Procedural"; }
        internal static void Register(Shader s) { s_Shaders[s.name] = s; }
        internal static void Reset() { s_Shaders.Clear(); }
    }

    public partial class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; m_Name = shader != null ? shader.name : ""; Engine.s_Assets.Add(this); }
        public Material(Material source) { shader = source.shader; m_Name = source.name; m_Props = new Dictionary<string, object>(source.m_Props); Engine.s_Assets.Add(this); }
        internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.m_Props = new Dictionary<string, object>(m_Props); return m; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        T Get<T>(string n, T d) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : d; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetColor(string n, Color c) { m_Props[n] = c; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetTexture(string n, Texture t) { m_Props[n] = t; }
    }

    public partial class TextAsset : Object
    {
        byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return Text(m_Bytes); } }
        internal static string Text(byte[] b)
        {
            if (b == null) return null;
            int o = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, o, b.Length - o);
        }
        public override string ToString() { return text; }
        internal override long MemorySize() { return m_Bytes == null ? 0 : m_Bytes.Length; }
    }

    public sealed partial class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }
        internal byte[] m_Data;
        internal static AudioClip FromBytes(string name, byte[] d)
        {
            AudioClip c = new AudioClip { m_Data = d }; c.m_Name = name;
            if (d != null && d.Length >= 44 && d[0] == 'R' && d[1] == 'I' && d[2] == 'F' && d[3] == 'F')
            {
                c.channels = BitConverter.ToInt16(d, 22); c.frequency = BitConverter.ToInt32(d, 24);
                int bits = BitConverter.ToInt16(d, 34), pos = 12;
                while (pos + 8 <= d.Length)
                {
                    int len = BitConverter.ToInt32(d, pos + 4);
                    if (Encoding.ASCII.GetString(d, pos, 4) == "data") { c.samples = len / Math.Max(1, c.channels * bits / 8); break; }
                    pos += 8 + len;
                }
            }
            return c;
        }
        internal override long MemorySize() { return m_Data != null ? m_Data.Length : samples * channels * 2; }
    }

    public sealed partial class AnimationClip : Object
    {
    }

    public sealed partial class Mesh : Object
    {
        public Mesh() { Engine.s_Assets.Add(this); }
        Vector3[] m_Vertices = new Vector3[0];
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        /// <summary>
        /// These arrays are stored and handed back as the same instance, unlike Unity's mesh
        /// getters, which return a fresh copy each time.
        /// </summary>
        public Vector3[] normals { get; set; }
        public Vector4[] tangents { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Color[] colors { get; set; }
        public Color32[] colors32 { get; set; }
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void Clear() { Clear(true); }
        /// <summary>
        /// keepVertexLayout is ignored here, while in Unity it keeps the vertex attribute layout.
        /// </summary>
        public void Clear(bool keepVertexLayout) { m_Vertices = new Vector3[0]; normals = null; tangents = null; uv = uv2 = null; colors = null; colors32 = null; triangles = new int[0]; bounds = new Bounds(); }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero); foreach (Vector3 v in m_Vertices) b.Encapsulate(v); bounds = b;
        }
        internal override long MemorySize() { return m_Vertices.Length * 48L + triangles.Length * 4L; }
    }
}
