// Stand-in for Unity (UI part, Image/RawImage/Sprites.DataUtility): not the engine; enough for the client's scripts to run.
using System;
using UnityEngine.Sprites;

namespace UnityEngine.Sprites
{
    public static partial class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            var tex = sprite == null ? null : sprite.texture;
            if (tex == null || tex.width == 0 || tex.height == 0) return new Vector4(0, 0, 1, 1);
            Rect r = sprite.rect;
            return new Vector4(r.xMin / tex.width, r.yMin / tex.height, r.xMax / tex.width, r.yMax / tex.height);
        }

        public static Vector4 GetInnerUV(Sprite sprite)
        {
            var tex = sprite == null ? null : sprite.texture;
            if (tex == null || tex.width == 0 || tex.height == 0) return new Vector4(0, 0, 1, 1);
            Rect r = sprite.rect;
            Vector4 b = sprite.border;
            return new Vector4((r.xMin + b.x) / tex.width, (r.yMin + b.y) / tex.height, (r.xMax - b.z) / tex.width, (r.yMax - b.w) / tex.height);
        }
    }
}

namespace UnityEngine.UI
{
    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private string m_Sprite_id;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [Range(0, 1)] [SerializeField] private float m_FillAmount = 1.0f;
        [SerializeField] private int m_FillOrigin;

        protected Image() { }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                m_Sprite_id = value == null ? null : value.name;
                SetAllDirty();
            }
        }

        private Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } }

        public Type type { get { return m_Type; } set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); } }

        public override Texture mainTexture
        {
            get
            {
                var s = activeSprite;
                if (s != null) return s.texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return s_WhiteTexture;
            }
        }

        public bool hasBorder { get { var s = activeSprite; return s != null && s.border.sqrMagnitude > 0f; } }

        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = activeSprite != null ? activeSprite.pixelsPerUnit : 100;
                float referencePixelsPerUnit = canvas != null ? canvas.referencePixelsPerUnit : 100;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (activeSprite == null)
            {
                base.OnPopulateMesh(toFill);
                return;
            }
            switch (type)
            {
                case Type.Sliced:
                    // A borderless sliced image keeps m_PreserveAspect here, whereas Unity draws
                    // it as a simple sprite with aspect preservation off.
                    if (hasBorder) GenerateSlicedSprite(toFill); else GenerateSimpleSprite(toFill, m_PreserveAspect);
                    break;
                case Type.Filled:
                    GenerateFilledSprite(toFill, m_PreserveAspect);
                    break;
                // Tiled images land here too, so they are stretched as one quad instead of
                // repeated as Unity tiles them.
                default:
                    GenerateSimpleSprite(toFill, m_PreserveAspect);
                    break;
            }
        }

        private void GenerateSimpleSprite(VertexHelper vh, bool lPreserveAspect)
        {
            Vector4 v = GetDrawingDimensions(lPreserveAspect);
            Vector4 uv = DataUtility.GetOuterUV(activeSprite);
            vh.Clear();
            AddQuad(vh, new Vector2(v.x, v.y), new Vector2(v.z, v.w), color, new Vector2(uv.x, uv.y), new Vector2(uv.z, uv.w));
        }

        private void GenerateSlicedSprite(VertexHelper toFill)
        {
            Vector4 outer = DataUtility.GetOuterUV(activeSprite);
            Vector4 inner = DataUtility.GetInnerUV(activeSprite);
            Vector4 border = activeSprite.border;
            Rect rect = GetPixelAdjustedRect();
            Vector4 b = GetAdjustedBorders(border / pixelsPerUnit, rect);
            var xs = new float[] { rect.x, rect.x + b.x, rect.x + rect.width - b.z, rect.x + rect.width };
            var ys = new float[] { rect.y, rect.y + b.y, rect.y + rect.height - b.w, rect.y + rect.height };
            var us = new float[] { outer.x, inner.x, inner.z, outer.z };
            var vs = new float[] { outer.y, inner.y, inner.w, outer.w };
            toFill.Clear();
            for (int x = 0; x < 3; ++x)
                for (int y = 0; y < 3; ++y)
                {
                    if (!m_FillCenter && x == 1 && y == 1) continue;
                    AddQuad(toFill, new Vector2(xs[x], ys[y]), new Vector2(xs[x + 1], ys[y + 1]), color,
                        new Vector2(us[x], vs[y]), new Vector2(us[x + 1], vs[y + 1]));
                }
        }

        // Horizontal and vertical fills cut the quad and its UVs; radial fills are drawn whole while fillAmount is above zero.
        private void GenerateFilledSprite(VertexHelper toFill, bool preserveAspect)
        {
            toFill.Clear();
            if (m_FillAmount < 0.001f) return;
            Vector4 v = GetDrawingDimensions(preserveAspect);
            Vector4 o = DataUtility.GetOuterUV(activeSprite);
            float tx0 = o.x, ty0 = o.y, tx1 = o.z, ty1 = o.w;
            if (m_FillMethod == FillMethod.Horizontal)
            {
                float fill = (tx1 - tx0) * m_FillAmount;
                if (m_FillOrigin == 1) { v.x = v.z - (v.z - v.x) * m_FillAmount; tx0 = tx1 - fill; }
                else { v.z = v.x + (v.z - v.x) * m_FillAmount; tx1 = tx0 + fill; }
            }
            else if (m_FillMethod == FillMethod.Vertical)
            {
                float fill = (ty1 - ty0) * m_FillAmount;
                if (m_FillOrigin == 1) { v.y = v.w - (v.w - v.y) * m_FillAmount; ty0 = ty1 - fill; }
                else { v.w = v.y + (v.w - v.y) * m_FillAmount; ty1 = ty0 + fill; }
            }
            AddQuad(toFill, new Vector2(v.x, v.y), new Vector2(v.z, v.w), color, new Vector2(tx0, ty0), new Vector2(tx1, ty1));
        }

        private static void AddQuad(VertexHelper vh, Vector2 posMin, Vector2 posMax, Color32 color, Vector2 uvMin, Vector2 uvMax)
        {
            int i = vh.currentVertCount;
            vh.AddVert(new Vector3(posMin.x, posMin.y, 0), color, new Vector2(uvMin.x, uvMin.y));
            vh.AddVert(new Vector3(posMin.x, posMax.y, 0), color, new Vector2(uvMin.x, uvMax.y));
            vh.AddVert(new Vector3(posMax.x, posMax.y, 0), color, new Vector2(uvMax.x, uvMax.y));
            vh.AddVert(new Vector3(posMax.x, posMin.y, 0), color, new Vector2(uvMax.x, uvMin.y));
            vh.AddTriangle(i, i + 1, i + 2);
            vh.AddTriangle(i + 2, i + 3, i);
        }

        private Vector4 GetAdjustedBorders(Vector4 border, Rect adjustedRect)
        {
            Rect original = rectTransform.rect;
            if (original.width != 0) { float s = adjustedRect.width / original.width; border.x *= s; border.z *= s; }
            if (original.height != 0) { float s = adjustedRect.height / original.height; border.y *= s; border.w *= s; }
            float cx = border.x + border.z, cy = border.y + border.w;
            if (adjustedRect.width < cx && cx != 0) { float s = adjustedRect.width / cx; border.x *= s; border.z *= s; }
            if (adjustedRect.height < cy && cy != 0) { float s = adjustedRect.height / cy; border.y *= s; border.w *= s; }
            return border;
        }

        /// <summary>
        /// Sprite padding is not taken off the rect here, unlike Unity, which insets the drawn quad
        /// by the sprite's padding.
        /// </summary>
        private Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
        {
            Vector2 size = activeSprite.rect.size;
            Rect r = GetPixelAdjustedRect();
            if (shouldPreserveAspect && size.x > 0 && size.y > 0 && r.width > 0 && r.height > 0)
            {
                float spriteRatio = size.x / size.y;
                float rectRatio = r.width / r.height;
                if (spriteRatio > rectRatio)
                {
                    float oldHeight = r.height;
                    r.height = r.width / spriteRatio;
                    r.y += (oldHeight - r.height) * rectTransform.pivot.y;
                }
                else
                {
                    float oldWidth = r.width;
                    r.width = r.height * spriteRatio;
                    r.x += (oldWidth - r.width) * rectTransform.pivot.x;
                }
            }
            return new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
        }
    }

    public partial class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage() { }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return s_WhiteTexture;
            }
        }

        public Texture texture
        {
            get { return m_Texture; }
            set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); }
        }

        /// <summary>
        /// The UV rect is used as given; Unity multiplies it by the texture's width times
        /// texelSize.x and its height times texelSize.y.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 c = color;
            Rect uv = m_UVRect;
            vh.AddVert(new Vector3(v.x, v.y), c, new Vector2(uv.xMin, uv.yMin));
            vh.AddVert(new Vector3(v.x, v.w), c, new Vector2(uv.xMin, uv.yMax));
            vh.AddVert(new Vector3(v.z, v.w), c, new Vector2(uv.xMax, uv.yMax));
            vh.AddVert(new Vector3(v.z, v.y), c, new Vector2(uv.xMax, uv.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }
}
