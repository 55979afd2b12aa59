// Stand-in for Unity (UI part, Canvas/CanvasRenderer/RectTransformUtility): not the engine; enough for the client's scripts to run.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed partial class Canvas : Behaviour
    {
        private static Material s_DefaultMaterial;

        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public float referencePixelsPerUnit = 100f;

        public static Material GetDefaultCanvasMaterial()
        {
            // Builds one material from Shader.Find("UI/Default") on the first call and reuses it
            // afterwards; Unity's call returns its own built-in default UI material instead.
            if (s_DefaultMaterial == null) s_DefaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
            return s_DefaultMaterial;
        }
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        /// <summary>
        /// Alpha and interactable are only stored here, while Unity's CanvasGroup also fades the
        /// graphics under it and stops their input.
        /// </summary>
        [SerializeField] private float m_Alpha = 1f;
        public bool interactable = true;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    public sealed partial class CanvasRenderer : Component
    {
        /// <summary>
        /// Color, mesh, materials and texture are only stored, and nothing is drawn, while Unity's
        /// CanvasRenderer passes them to the UI renderer.
        /// </summary>
        private Color m_Color = Color.white;
        [NonSerialized] private Mesh m_Mesh;
        [NonSerialized] private Material[] m_Materials = new Material[0];
        [NonSerialized] private Texture m_Texture;
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }

        public void SetMesh(Mesh mesh) { m_Mesh = mesh; }
        public void Clear() { m_Mesh = null; }

        public int materialCount
        {
            get { return m_Materials.Length; }
            set { Array.Resize(ref m_Materials, Math.Max(0, value)); }
        }

        public void SetMaterial(Material material, int index)
        {
            if (index >= m_Materials.Length) materialCount = index + 1;
            m_Materials[index] = material;
        }
        public void SetTexture(Texture texture) { m_Texture = texture; }
    }

    public static partial class RectTransformUtility
    {
        private static readonly Vector3[] s_Corners = new Vector3[4];

        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            Vector3 pos = screenPos;
            pos.z -= 100f;
            return new Ray(pos, Vector3.forward);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            var ray = ScreenPointToRay(cam, screenPoint);
            rect.GetWorldCorners(s_Corners);
            Vector3 normal = Vector3.Cross(s_Corners[1] - s_Corners[0], s_Corners[3] - s_Corners[0]);
            if (normal.sqrMagnitude < 1e-12f) normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float dist = Vector3.Dot(s_Corners[0] - ray.origin, normal) / denom;
            if (dist < 0f) return false;
            worldPoint = ray.origin + ray.direction * dist;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint)) return false;
            localPoint = rect.worldToLocalMatrix.MultiplyPoint3x4(worldPoint);
            return true;
        }

        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var rects = child.GetComponentsInChildren<RectTransform>(false);
            if (rects.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            var toLocal = root.worldToLocalMatrix;
            foreach (var rt in rects)
            {
                rt.GetWorldCorners(s_Corners);
                for (int j = 0; j < 4; j++)
                {
                    Vector3 v = toLocal.MultiplyPoint3x4(s_Corners[j]);
                    vMin = Vector3.Min(v, vMin);
                    vMax = Vector3.Max(v, vMax);
                }
            }
            var b = new Bounds(vMin, Vector3.zero);
            b.Encapsulate(vMax);
            return b;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster : UnityEngine.EventSystems.BaseRaycaster
    {
        public override Camera eventCamera
        {
            get
            {
                var c = GetComponent<Canvas>();
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }
    }
}
