// Stand-in for Unity (UI part, Graphic/VertexHelper): not the engine; enough for the client's scripts to run.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector4 tangent;
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public partial class VertexHelper : IDisposable
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();
        private readonly List<Color32> m_Colors = new List<Color32>();
        private readonly List<Vector2> m_Uv0S = new List<Vector2>();
        private readonly List<Vector2> m_Uv1S = new List<Vector2>();
        private readonly List<Vector3> m_Normals = new List<Vector3>();
        private readonly List<Vector4> m_Tangents = new List<Vector4>();
        private readonly List<int> m_Indices = new List<int>();
        private static readonly Vector4 s_DefaultTangent = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
        private static readonly Vector3 s_DefaultNormal = Vector3.back;

        public void Clear()
        {
            m_Positions.Clear(); m_Colors.Clear(); m_Uv0S.Clear(); m_Uv1S.Clear();
            m_Normals.Clear(); m_Tangents.Clear(); m_Indices.Clear();
        }

        public int currentVertCount { get { return m_Positions.Count; } }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            if (m_Positions.Count >= 65000)
                throw new ArgumentException("Mesh can not have more than 65000 vertices");
            mesh.vertices = m_Positions.ToArray();
            mesh.colors32 = m_Colors.ToArray();
            mesh.uv = m_Uv0S.ToArray();
            mesh.uv2 = m_Uv1S.ToArray();
            mesh.normals = m_Normals.ToArray();
            mesh.tangents = m_Tangents.ToArray();
            mesh.triangles = m_Indices.ToArray();
            mesh.RecalculateBounds();
        }

        public void Dispose() { Clear(); }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            m_Positions.Add(position);
            m_Colors.Add(color);
            m_Uv0S.Add(uv0);
            m_Uv1S.Add(uv1);
            m_Normals.Add(normal);
            m_Tangents.Add(tangent);
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { AddVert(position, color, uv0, Vector2.zero, s_DefaultNormal, s_DefaultTangent); }
        public void AddVert(UIVertex v) { AddVert(v.position, v.color, v.uv0, v.uv1, v.normal, v.tangent); }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2);
        }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int startIndex = currentVertCount;
            for (int i = 0; i < 4; i++) AddVert(verts[i]);
            AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public abstract partial class Graphic : UIBehaviour
    {
        protected static Material s_DefaultUI = null;
        protected static Texture2D s_WhiteTexture { get { return Texture2D.whiteTexture; } }
        [NonSerialized] private static readonly VertexHelper s_VertexHelper = new VertexHelper();

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [NonSerialized] private RectTransform m_RectTransform;
        [NonSerialized] private CanvasRenderer m_CanvasRenderer;
        [NonSerialized] private Canvas m_Canvas;
        [NonSerialized] private Mesh m_Mesh;
        [NonSerialized] private bool m_VertsDirty;
        [NonSerialized] private bool m_MaterialDirty;

        public static Material defaultGraphicMaterial
        {
            get { if (s_DefaultUI == null) s_DefaultUI = Canvas.GetDefaultCanvasMaterial(); return s_DefaultUI; }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
        }

        public RectTransform rectTransform
        {
            get { if (m_RectTransform == null) m_RectTransform = transform as RectTransform; return m_RectTransform; }
        }

        public Canvas canvas
        {
            get { if (m_Canvas == null) m_Canvas = gameObject.GetComponentInParent<Canvas>(); return m_Canvas; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }

        public virtual Material materialForRendering { get { return material; } }

        public virtual Texture mainTexture { get { return s_WhiteTexture; } }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// Empty in this stub, so nothing is queued for layout; Unity marks the layout for rebuild
        /// through LayoutRebuilder.
        /// </summary>
        public virtual void SetLayoutDirty() { }

        /// <summary>
        /// Rebuilds at once when active, whereas Unity only registers the graphic with
        /// CanvasUpdateRegistry and rebuilds it before the canvas renders; an inactive graphic
        /// keeps the dirty flag until a later call while active, such as the SetAllDirty in
        /// OnEnable.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
            m_VertsDirty = true;
            if (IsActive()) Rebuild(CanvasUpdate.PreRender);
        }

        public virtual void SetMaterialDirty()
        {
            m_MaterialDirty = true;
            if (IsActive()) Rebuild(CanvasUpdate.PreRender);
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) { UpdateGeometry(); m_VertsDirty = false; }
            if (m_MaterialDirty) { UpdateMaterial(); m_MaterialDirty = false; }
        }

        protected virtual void UpdateMaterial()
        {
            canvasRenderer.materialCount = 1;
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }

        protected virtual void UpdateGeometry()
        {
            var r = rectTransform;
            if (r != null && r.rect.width >= 0 && r.rect.height >= 0)
                OnPopulateMesh(s_VertexHelper);
            else
                s_VertexHelper.Clear();
            foreach (var c in GetComponents<Component>())
            {
                var mod = c as IMeshModifier;
                // Disabled behaviours are skipped here, whereas Unity calls ModifyMesh on every
                // IMeshModifier and leaves the active check to the modifier, as its BaseMeshEffect
                // does.
                if (mod != null && (!(c is Behaviour) || ((Behaviour)c).enabled)) mod.ModifyMesh(s_VertexHelper);
            }
            // Each graphic keeps its own mesh in this stub, while Unity shares one static worker
            // mesh among all graphics.
            if (m_Mesh == null) m_Mesh = new Mesh { name = "Shared UI Mesh", hideFlags = HideFlags.HideAndDontSave };
            s_VertexHelper.FillMesh(m_Mesh);
            canvasRenderer.SetMesh(m_Mesh);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public Rect GetPixelAdjustedRect()
        {
            // Nothing is rasterised, so there are no pixels to snap to, even on a pixel-perfect canvas.
            return rectTransform.rect;
        }

        /// <summary>
        /// Sets the alpha at once and ignores duration and ignoreTimeScale, unlike Unity, which
        /// tweens the alpha over the duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Canvas = null;
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            if (m_CanvasRenderer != null) m_CanvasRenderer.Clear();
            base.OnDisable();
        }

        protected override void OnTransformParentChanged() { m_Canvas = null; SetAllDirty(); }
        protected override void OnDidApplyAnimationProperties() { SetAllDirty(); }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
        /// <summary>
        /// Returns the material unchanged, so no stencil material is made for masking as Unity's
        /// MaskableGraphic does.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
        public override Material materialForRendering { get { return GetModifiedMaterial(material); } }
    }
}
