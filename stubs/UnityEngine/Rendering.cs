// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct CharacterInfo
    {
        public int index, size;
        public FontStyle style;
        public float width;
        public Rect uv, vert;
    }

    public sealed partial class Font : Object
    {
        HashSet<long> m_Requested = new HashSet<long>();
        public int fontSize { get; internal set; } = 16;
        public Material material { get; set; }
        internal byte[] m_Data;
        public Font() { }
        public Font(string name) { m_Name = name; }
        static long Key(char c, int size, FontStyle style) { return ((long)c << 24) | ((long)(size & 0xFFFF) << 8) | (long)(int)style; }
        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null) return;
            foreach (char c in characters) m_Requested.Add(Key(c, size == 0 ? fontSize : size, style));
        }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size == 0 ? fontSize : size;
            info = new CharacterInfo();
            if (!m_Requested.Contains(Key(ch, s, style))) return false;
            float adv = Advance(ch, s, style);
            info.index = ch; info.size = size; info.style = style; info.width = adv;
            info.vert = new Rect(0, s * 0.8f, adv, -s);
            return true;
        }
        internal static float Advance(char ch, int size, FontStyle style)
        {
            float w = ch > 0x2E80 ? 1f : ch == ' ' ? 0.28f : char.IsUpper(ch) || ch == 'm' || ch == 'w' ? 0.66f : 0.52f;
            if (style == FontStyle.Bold || style == FontStyle.BoldAndItalic) w *= 1.08f;
            return (float)Math.Round(w * size);
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public partial class Camera : Behaviour
    {
        static List<Camera> s_Cameras = new List<Camera>();
        internal static void Reset() { s_Cameras.Clear(); current = null; }
        public Camera() { s_Cameras.Add(this); }
        public static Camera current { get; internal set; }
        public static Camera main
        {
            get { foreach (Camera c in allCameras) if (c.gameObject.tag == "MainCamera") return c; return null; }
        }
        public static Camera[] allCameras
        {
            get
            {
                s_Cameras.RemoveAll(c => c.m_Destroyed);
                List<Camera> r = s_Cameras.FindAll(c => c.isActiveAndEnabled);
                r.Sort((a, b) => a.depth.CompareTo(b.depth));
                return r.ToArray();
            }
        }
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        float m_Aspect = -1;
        public float aspect { get { return m_Aspect > 0 ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1; } set { m_Aspect = value; } }
        float TargetW { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetH { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * TargetW, r.y * TargetH, r.width * TargetW, r.height * TargetH); } set { rect = new Rect(value.x / TargetW, value.y / TargetH, value.width / TargetW, value.height / TargetH); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; } }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (orthographic) { float h = orthographicSize, w = h * aspect; return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane); }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { }
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p); Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(p);
            Vector3 n = projectionMatrix.MultiplyPoint(c);
            if (!orthographic && c.z != 0) { Matrix4x4 m = projectionMatrix; float w = m.m32 * c.z + m.m33; n = m.MultiplyPoint3x4(c) / w; }
            return new Vector3((n.x + 1) / 2, (n.y + 1) / 2, -c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float nx = v.x * 2 - 1, ny = v.y * 2 - 1, hy, hx;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else { float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); hy = t * v.z; hx = hy * aspect; }
            return cameraToWorldMatrix.MultiplyPoint3x4(new Vector3(nx * hx, ny * hy, -v.z));
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.forward : o - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
        public void Render() { Camera prev = current; current = this; Engine.OnGO(gameObject, Engine.Msg.OnPreRender); Engine.OnGO(gameObject, Engine.Msg.OnPostRender); current = prev; }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public partial class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1;
    }

    public partial class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        bool m_Instanced;
        public int lightmapIndex { get; set; } = -1;
        public Material sharedMaterial { get { return m_Shared.Length > 0 ? m_Shared[0] : null; } set { m_Shared = new[] { value }; m_Instanced = false; } }
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; m_Instanced = true; } }
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Shared.Length; i++) if (m_Shared[i] != null) { Material m = new Material(m_Shared[i]); m.name = m_Shared[i].name + " (Instance)"; m_Shared[i] = m; }
        }
    }
    public partial class MeshRenderer : Renderer { }
    public sealed partial class MeshFilter : Component
    {
        Mesh m_Mesh; bool m_Own;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Own = false; } }
        public Mesh mesh
        {
            get
            {
                if (!m_Own && m_Mesh != null) { Mesh c = (Mesh)Object.Instantiate(m_Mesh); c.name = m_Mesh.name + " Instance"; m_Mesh = c; }
                if (m_Mesh == null) m_Mesh = new Mesh();
                m_Own = true; return m_Mesh;
            }
            set { m_Mesh = value; m_Own = true; }
        }
    }
    public sealed partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = new RaycastHit(); return false; }
    }
    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Matrix4x4 w2l = transform.worldToLocalMatrix, l2w = transform.localToWorldMatrix;
            Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
            float dist;
            if (!new Bounds(center, size).IntersectRay(new Ray(o, d), out dist)) return false;
            Vector3 lp = o + d.normalized * dist, wp = l2w.MultiplyPoint3x4(lp);
            float wd = Vector3.Distance(ray.origin, wp);
            if (wd > maxDistance) return false;
            Vector3 rel = lp - center, n = Vector3.zero; float best = -1;
            for (int i = 0; i < 3; i++) { float f = size[i] > 0 ? Math.Abs(rel[i]) / (size[i] * 0.5f) : 0; if (f > best) { best = f; n = Vector3.zero; n[i] = Math.Sign(rel[i]); } }
            hit.point = wp; hit.distance = wd; hit.normal = l2w.MultiplyVector(n).normalized; hit.collider = this;
            return true;
        }
    }

    public static partial class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            List<RaycastHit> r = new List<RaycastHit>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o; RaycastHit h;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, maxDistance)) r.Add(h);
            }
            r.Sort((a, b) => a.distance.CompareTo(b.distance));
            return r.ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            RaycastHit[] a = RaycastAll(ray, maxDistance, layerMask);
            hit = a.Length > 0 ? a[0] : new RaycastHit();
            return a.Length > 0;
        }
    }
}
