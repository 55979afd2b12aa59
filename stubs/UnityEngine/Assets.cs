// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.Collections.Generic;
using System.Text;
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA8 = 47 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public partial class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(width > 0 ? 1f / width : 0, height > 0 ? 1f / height : 0); } }
        public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
        internal override long MemorySize() { return (long)m_Width * m_Height * 4; }
    }

    public sealed partial class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; } = 1;
        public bool alphaIsTransparency { get; set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_Width = width; m_Height = height; this.format = format; mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            Engine.s_Assets.Add(this);
        }
        static Texture2D s_White, s_Black;
        public static Texture2D whiteTexture { get { if (s_White == null || s_White.m_Destroyed) { s_White = new Texture2D(4, 4) { name = "UnityWhite" }; s_White.Fill(Color.white); } return s_White; } }
        public static Texture2D blackTexture { get { if (s_Black == null || s_Black.m_Destroyed) { s_Black = new Texture2D(4, 4) { name = "UnityBlack" }; s_Black.Fill(Color.black); } return s_Black; } }
        void Fill(Color c) { Color32[] p = new Color32[m_Width * m_Height]; for (int i = 0; i < p.Length; i++) p[i] = c; m_Pixels = p; }
        Color32[] Pixels { get { if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color32[m_Width * m_Height]; return m_Pixels; } }
        public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); return Pixels[y * m_Width + x]; }
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_Width), (int)(v * m_Height)); }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[y * m_Width + x] = c; }
        public Color[] GetPixels() { return Array.ConvertAll(Pixels, c => (Color)c); }
        public Color[] GetPixels(int x, int y, int w, int h) { Color[] r = new Color[w * h]; for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j); return r; }
        public void SetPixels(Color[] c) { m_Pixels = Array.ConvertAll(c, p => (Color32)p); }
        public void SetPixels(int x, int y, int w, int h, Color[] c) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, c[j * w + i]); }
        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
        public void SetPixels32(Color32[] c) { m_Pixels = (Color32[])c.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h) { m_Width = w; m_Height = h; m_Pixels = null; return true; }
        public bool Resize(int w, int h, TextureFormat f, bool mip) { format = f; return Resize(w, h); }
        public void Compress(bool highQuality) { }
        public byte[] PngBytes { get; private set; }
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            if (!PngSize(data, out w, out h)) { m_Width = 8; m_Height = 8; m_Pixels = null; return false; }
            m_Width = w; m_Height = h; m_Pixels = null; PngBytes = data; format = TextureFormat.RGBA32;
            return true;
        }
        public void LoadRawTextureData(byte[] data) { }
        public byte[] EncodeToPNG() { return PngBytes; }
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
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool isPowerOfTwo { get; set; }
        bool m_Created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; this.depth = depth; this.format = format; Engine.s_Assets.Add(this); }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite rw) : this(width, height, depth, format) { }
        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }
        public bool IsCreated() { return m_Created; }
        public void DiscardContents() { }
        public void MarkRestoreExpected() { }
        public static RenderTexture GetTemporary(int w, int h, int depth = 0, RenderTextureFormat f = RenderTextureFormat.Default) { return new RenderTexture(w, h, depth, f); }
        public static void ReleaseTemporary(RenderTexture t) { Object.DestroyImmediate(t); }
    }

    public sealed partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Vector4 border { get; private set; }
        public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit)); } }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
        public bool packed { get { return false; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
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
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; } = -1;
        public static int globalMaximumLOD { get; set; } = -1;
        public int renderQueue { get; internal set; } = 2000;
        internal Shader(string name, string src) { m_Name = name; source = src; }
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (s_Shaders.TryGetValue(name, out s) && s) return s;
            if (!Builtin(name)) return null;
            s = new Shader(name, null); s_Shaders[name] = s;
            return s;
        }
        static bool Builtin(string n) { return n.StartsWith("Unlit/") || n.StartsWith("UI/") || n.StartsWith("Sprites/") || n.StartsWith("Legacy Shaders/") || n.StartsWith("Mobile/") || n.StartsWith("Particles/") || n == "Standard" || n.StartsWith("GUI/") || n == "Diffuse" || n == "Transparent/Diffuse" || n == "VertexLit" || n == "Skybox/Procedural"; }
        internal static void Register(Shader s) { s_Shaders[s.name] = s; }
        internal static void ResetAll() { s_Shaders.Clear(); }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        static Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        public static void SetGlobalColor(string n, Color c) { s_Globals[n] = c; }
        public static void SetGlobalFloat(string n, float f) { s_Globals[n] = f; }
        public static void SetGlobalTexture(string n, Texture t) { s_Globals[n] = t; }
        public static void SetGlobalVector(string n, Vector4 v) { s_Globals[n] = v; }
        public static void EnableKeyword(string k) { s_Globals["kw:" + k] = true; }
        public static void DisableKeyword(string k) { s_Globals.Remove("kw:" + k); }
        public static bool IsKeywordEnabled(string k) { return s_Globals.ContainsKey("kw:" + k); }
        public static void WarmupAllShaders() { }
    }

    public partial class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        HashSet<string> m_Keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Material(Shader shader) { this.shader = shader; m_Name = shader != null ? shader.name : ""; Engine.s_Assets.Add(this); }
        public Material(Material source) { shader = source.shader; m_Name = source.name; m_Props = new Dictionary<string, object>(source.m_Props); m_Keywords = new HashSet<string>(source.m_Keywords); renderQueue = source.renderQueue; Engine.s_Assets.Add(this); }
        public Material(string contents) { shader = new Shader("Custom", contents); Engine.s_Assets.Add(this); }
        internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.m_Props = new Dictionary<string, object>(m_Props); m.m_Keywords = new HashSet<string>(m_Keywords); return m; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public string[] shaderKeywords { get { return new List<string>(m_Keywords).ToArray(); } set { m_Keywords = new HashSet<string>(value ?? new string[0]); } }
        T Get<T>(string n, T d) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : d; }
        public bool HasProperty(string n) { return m_Props.ContainsKey(n) || n == "_Color" || n == "_MainTex"; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetColor(string n, Color c) { m_Props[n] = c; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetFloat(string n, float f) { m_Props[n] = f; }
        public int GetInt(string n) { return (int)GetFloat(n); }
        public void SetInt(string n, int i) { m_Props[n] = (float)i; }
        public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
        public void SetVector(string n, Vector4 v) { m_Props[n] = v; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetTexture(string n, Texture t) { m_Props[n] = t; }
        public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_off", Vector2.zero); }
        public void SetTextureOffset(string n, Vector2 v) { m_Props[n + "_ST_off"] = v; }
        public Vector2 GetTextureScale(string n) { return Get(n + "_ST_scale", Vector2.one); }
        public void SetTextureScale(string n, Vector2 v) { m_Props[n + "_ST_scale"] = v; }
        public Matrix4x4 GetMatrix(string n) { return Get(n, Matrix4x4.identity); }
        public void SetMatrix(string n, Matrix4x4 m) { m_Props[n] = m; }
        public void EnableKeyword(string k) { m_Keywords.Add(k); }
        public void DisableKeyword(string k) { m_Keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) { return m_Keywords.Contains(k); }
        public void CopyPropertiesFromMaterial(Material m) { m_Props = new Dictionary<string, object>(m.m_Props); }
        public bool SetPass(int pass) { return true; }
        public int passCount { get { return 1; } }
    }

    public partial class MaterialPropertyBlock
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public void Clear() { m_Props.Clear(); }
        public bool isEmpty { get { return m_Props.Count == 0; } }
        public void SetColor(string n, Color c) { m_Props[n] = c; }
        public void SetFloat(string n, float f) { m_Props[n] = f; }
        public void SetTexture(string n, Texture t) { m_Props[n] = t; }
        public void SetVector(string n, Vector4 v) { m_Props[n] = v; }
        public Color GetColor(string n) { object v; return m_Props.TryGetValue(n, out v) ? (Color)v : Color.clear; }
        public float GetFloat(string n) { object v; return m_Props.TryGetValue(n, out v) ? (float)v : 0; }
        public Texture GetTexture(string n) { object v; return m_Props.TryGetValue(n, out v) ? (Texture)v : null; }
        public Vector4 GetVector(string n) { object v; return m_Props.TryGetValue(n, out v) ? (Vector4)v : Vector4.zero; }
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

    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21 }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public sealed partial class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        internal byte[] m_Data;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { AudioClip c = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency }; c.m_Name = name; return c; }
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
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
        internal override long MemorySize() { return m_Data != null ? m_Data.Length : samples * channels * 2; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public sealed partial class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
    }

    public sealed partial class Mesh : Object
    {
        public Mesh() { Engine.s_Assets.Add(this); }
        Vector3[] m_Vertices = new Vector3[0];
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public Vector3[] normals { get; set; }
        public Vector4[] tangents { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Color[] colors { get; set; }
        public Color32[] colors32 { get; set; }
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return m_Vertices.Length; } }
        public int subMeshCount { get; set; } = 1;
        public Bounds bounds { get; set; }
        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout) { m_Vertices = new Vector3[0]; normals = null; tangents = null; uv = uv2 = null; colors = null; colors32 = null; triangles = new int[0]; bounds = new Bounds(); }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero); foreach (Vector3 v in m_Vertices) b.Encapsulate(v); bounds = b;
        }
        public void RecalculateNormals() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool noLongerReadable) { }
        public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
        public void SetColors(List<Color32> c) { colors32 = c.ToArray(); }
        public void SetUVs(int ch, List<Vector2> u) { if (ch == 0) uv = u.ToArray(); else uv2 = u.ToArray(); }
        public void SetNormals(List<Vector3> n) { normals = n.ToArray(); }
        public void SetTangents(List<Vector4> t) { tangents = t.ToArray(); }
        public void SetTriangles(int[] t, int sub) { triangles = t; }
        public void SetTriangles(List<int> t, int sub) { triangles = t.ToArray(); }
        public int[] GetTriangles(int sub) { return triangles; }
        internal override long MemorySize() { return m_Vertices.Length * 48L + triangles.Length * 4L; }
    }
}
