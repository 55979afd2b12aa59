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
        public bool flipped;
        public int advance { get { return (int)Math.Round(width); } set { width = value; } }
        public int glyphWidth { get { return (int)vert.width; } set { vert.width = value; } }
        public int glyphHeight { get { return (int)-vert.height; } set { float h = vert.height; vert.height = -value; vert.y += h - vert.height; } }
        public int bearing { get { return (int)vert.x; } set { vert.x = value; } }
        public int minX { get { return (int)vert.xMin; } }
        public int maxX { get { return (int)vert.xMax; } }
        public int minY { get { return (int)(vert.y + vert.height); } }
        public int maxY { get { return (int)vert.y; } }
        public Vector2 uvBottomLeft { get { return new Vector2(uv.xMin, uv.yMin); } }
        public Vector2 uvBottomRight { get { return new Vector2(uv.xMax, uv.yMin); } }
        public Vector2 uvTopRight { get { return new Vector2(uv.xMax, uv.yMax); } }
        public Vector2 uvTopLeft { get { return new Vector2(uv.xMin, uv.yMax); } }
    }

    public sealed partial class Font : Object
    {
        public static event Action<Font> textureRebuilt;
        HashSet<long> m_Requested = new HashSet<long>();
        public int fontSize { get; internal set; } = 16;
        public bool dynamic { get { return true; } }
        public Material material { get; set; }
        public string[] fontNames { get; set; }
        public int lineHeight { get { return (int)Math.Ceiling(fontSize * 1.15f); } }
        public int ascent { get { return (int)Math.Ceiling(fontSize * 0.9f); } }
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        internal byte[] m_Data;
        public Font() { }
        public Font(string name) { m_Name = name; }
        public static Font CreateDynamicFontFromOSFont(string name, int size) { return new Font(name) { fontSize = size, fontNames = new[] { name } }; }
        public static Font CreateDynamicFontFromOSFont(string[] names, int size) { return new Font(names.Length > 0 ? names[0] : "") { fontSize = size, fontNames = names }; }
        public static string[] GetOSInstalledFontNames() { return new[] { "Arial" }; }
        public static int GetMaxVertsForString(string s) { return s.Length * 4 + 4; }
        static long Key(char c, int size, FontStyle style) { return ((long)c << 24) | ((long)(size & 0xFFFF) << 8) | (long)(int)style; }
        public bool HasCharacter(char c) { return !char.IsControl(c) || c == ' '; }
        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null) return;
            bool added = false;
            foreach (char c in characters) added |= m_Requested.Add(Key(c, size == 0 ? fontSize : size, style));
            if (added && m_Requested.Count > 4096) { m_Requested.Clear(); foreach (char c in characters) m_Requested.Add(Key(c, size == 0 ? fontSize : size, style)); Action<Font> r = textureRebuilt; if (r != null) r(this); }
        }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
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
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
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
        public static int allCamerasCount { get { return allCameras.Length; } }
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; }
        public bool hdr { get { return allowHDR; } set { allowHDR = value; } }
        public float[] layerCullDistances { get; set; } = new float[32];
        float m_Aspect = -1;
        public float aspect { get { return m_Aspect > 0 ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1; } set { m_Aspect = value; } }
        public void ResetAspect() { m_Aspect = -1; }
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
        public void ResetProjectionMatrix() { }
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
        public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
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
        public void RenderWithShader(Shader s, string tag) { Render(); }
        public void SetReplacementShader(Shader s, string tag) { }
        public void ResetReplacementShader() { }
        public void CopyFrom(Camera o)
        {
            fieldOfView = o.fieldOfView; nearClipPlane = o.nearClipPlane; farClipPlane = o.farClipPlane; orthographic = o.orthographic; orthographicSize = o.orthographicSize;
            depth = o.depth; clearFlags = o.clearFlags; backgroundColor = o.backgroundColor; cullingMask = o.cullingMask; targetTexture = o.targetTexture; rect = o.rect;
            transform.position = o.transform.position; transform.rotation = o.transform.rotation;
        }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
    public partial class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1;
        public float range { get; set; } = 10;
        public float spotAngle { get; set; } = 30;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1;
        public int cullingMask { get; set; } = -1;
        public LightRenderMode renderMode { get; set; }
    }

    public partial class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        bool m_Instanced;
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1, 1, 0, 0);
        public Vector4 lightmapTilingOffset { get { return lightmapScaleOffset; } set { lightmapScaleOffset = value; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool useLightProbes { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Material sharedMaterial { get { return m_Shared.Length > 0 ? m_Shared[0] : null; } set { m_Shared = new[] { value }; m_Instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_Shared.Clone(); } set { m_Shared = value ?? new Material[0]; m_Instanced = false; } }
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; m_Instanced = true; } }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; m_Instanced = true; } }
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Shared.Length; i++) if (m_Shared[i] != null) { Material m = new Material(m_Shared[i]); m.name = m_Shared[i].name + " (Instance)"; m_Shared[i] = m; }
        }
        MaterialPropertyBlock m_Block;
        public void SetPropertyBlock(MaterialPropertyBlock b) { m_Block = b; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); }
    }
    public partial class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
        public override Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                if (f == null || f.sharedMesh == null) return base.bounds;
                Bounds lb = f.sharedMesh.bounds, b = new Bounds(transform.TransformPoint(lb.min), Vector3.zero);
                Vector3 mn = lb.min, mx = lb.max;
                for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
                return b;
            }
        }
    }
    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; }
        public Transform rootBone { get; set; }
    }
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
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public override Bounds bounds { get { if (sprite == null) return base.bounds; Bounds b = sprite.bounds; return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale)); } }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = new RaycastHit(); return false; }
    }
    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix; Vector3 e = size * 0.5f;
                Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
                for (int i = 0; i < 8; i++) b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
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
    public partial class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
    public partial class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }
    public partial class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2; }
    public partial class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public void AddForce(Vector3 f) { velocity += f / mass * Time.fixedDeltaTime; }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
    }

    public partial struct LayerMask
    {
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask m) { return m.m_Mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { m_Mask = i }; }
        public static int NameToLayer(string n) { switch (n) { case "Default": return 0; case "TransparentFX": return 1; case "Ignore Raycast": return 2; case "Water": return 4; case "UI": return 5; default: return -1; } }
        public static string LayerToName(int l) { switch (l) { case 0: return "Default"; case 1: return "TransparentFX"; case 2: return "Ignore Raycast"; case 4: return "Water"; case 5: return "UI"; default: return ""; } }
        public static int GetMask(params string[] names) { int m = 0; foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1, IgnoreRaycastLayer = 1 << 2;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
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
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(new Ray(origin, dir), maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] a = RaycastAll(ray, maxDistance, layerMask);
            hit = a.Length > 0 ? a[0] : new RaycastHit();
            return a.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, dir), out hit, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 dir, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(new Ray(origin, dir), out h, maxDistance, layerMask); }
    }
}
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
