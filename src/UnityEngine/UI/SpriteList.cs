/*
 * Renders a horizontal row of sprites, such as the digits of a number, as one UI graphic. The
 * SetSpriteList overloads turn a number or a string into sprite names built from an atlas and a
 * prefix. They load those sprites and pass them to the list overload. That overload stores the
 * list, takes the texture from the first sprite, computes the row's natural size and resizes the
 * RectTransform to it. OnPopulateMesh then scales that layout to the pixel-adjusted rect and emits
 * one quad per sprite, while CollectExtraResources exposes the loaded sprites to copies of the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using System.Collections.Generic;
using System;

namespace    UnityEngine.UI
{
    [AddComponentMenu("UI/Extend/Sprite List"),ExecuteInEditMode]
    [SLua.CustomLuaClassAttribute]
    public class SpriteList : MaskableGraphic, IResourceOwner, IPropertiesOwner, IExtraResourceOwner
    {
        public  Sprite[] sprite_arr;
        /// <summary>
        /// Current row, set only through SetSpriteList(List&lt;Sprite&gt;); while it is null the
        /// mesh is left empty.
        /// </summary>
        List<Sprite> _sprite_list;
        Texture _main_tex;

        public override Texture mainTexture
        {
            get
            {
                return _main_tex;
            }
        }

        [Range(0, 1)]
        public float alpha = 1.0f;

        public  float       gap;
        public  string      atlas;
        public  string      prefix;
        /// <summary>
        /// Natural size of the row in sprite pixels: the widths summed plus the gaps, and the
        /// tallest height. Mesh layout scales against it.
        /// </summary>
        private	Vector2     _total_size;

        /// <summary>
        /// Uses the serialized atlas and prefix fields.
        /// </summary>
        public	void		SetSpriteList( int num)
        {
            SetSpriteList(this.atlas, this.prefix, num);
        }
        public	void		SetSpriteList(string num)
        {
            SetSpriteList(this.atlas, this.prefix, num);
        }
        public	void		SetSpriteList(string _atlas, string _prefix, string num)
        {
            // Each character becomes one sprite: with prefix "num_" the string "12" loads "num_1"
            // then "num_2". An empty string gives an empty row.
            var list	=	new List<Sprite>();
            for(int i = 0; i < num.Length; i++)
                list.Add(Spark.Assets.LoadSprite(_atlas, _prefix + num[i]));
            SetSpriteList(list);
        }

        public	void		SetSpriteList(string _atlas, string _prefix, int num)
        {
            var list	=	new List<Sprite>();

            var digits	=	new List<int>();
            var len	=	0;
            // Digits come out least significant first and are read back in reverse. For example,
            // 305 is stored as 5,0,3 and loaded as 3,0,5. 0 still gives one digit, a negative
            // number none.
            while(num > 0 || (num == 0 && len == 0))
            {
                digits.Add(num % 10);
                num	/=	10;
                len++;
            }
            for(int i = len - 1; i >= 0; i--)
            {
                list.Add(Spark.Assets.LoadSprite(_atlas, _prefix + digits[i]));
            }
            SetSpriteList(list);
        }

        public	void		SetSpriteList(List<Sprite> list)
        {
            _sprite_list    =   list;
            // The whole row renders with this texture, so every sprite must be on the same atlas
            // page. An empty row has none.
            _main_tex       =   list.Count > 0 ? list[0].texture : null;
            // Widths 20 and 30 with heights 24 and 28 and gap 2 give a size of 52 by 28.
            _total_size     =   Vector2.zero;
            var cnt         =   _sprite_list.Count;
            for(int i = 0; i < cnt; i++)
            {
                var v           =   _sprite_list[i].rect.size;
                _total_size.x	+=	v.x;
                _total_size.y	=	Mathf.Max(_total_size.y, v.y);
            }
            if(cnt > 0)
                _total_size.x	+=	(cnt - 1) * this.gap;
            // Sizing the rect to the natural size means the scale in OnPopulateMesh stays 1 unless
            // something else resizes the rect later.
            rectTransform.SetSize(this._total_size);
            // Marks layout, vertices and material dirty so the new texture and mesh are rebuilt.
            this.SetAllDirty();
        }

        #pragma     warning disable CS0114
        /// <summary>
        /// Pushes the serialized alpha to the canvas renderer after an animation changes it, so
        /// alpha can be animated apart from color.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            canvasRenderer.SetAlpha(this.alpha);
        }
        #pragma     warning restore CS0114

        protected override void		OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            if(this._sprite_list == null)
                return;
            var p   =   GetPixelAdjustedRect();
            // Scale factors map natural pixels onto the current rect: if the rect is 104 wide for
            // a 52-wide row, every sprite is drawn at twice its width.
            var v   =   new Vector2(p.width / this._total_size.x, p.height / this._total_size.y);
            var x   =   p.xMin;
            var h   =   p.height;

            var cnt	=	this._sprite_list.Count;
            for(var i = 0; i < cnt; i++)
            {
                var sprite  =   this._sprite_list[i];
                var outer   =   DataUtility.GetOuterUV(sprite);
                var size    =   sprite.rect.size;
                size.x      *=  v.x;
                size.y      *=  v.y;

                // Each sprite is centered vertically within the rect height.
                var y       =   p.yMin + (h - size.y) / 2f;
                var vert    =   new Vector4(x, y, x + size.x, y + size.y);

                // Corners go bottom-left, top-left, top-right, bottom-right with matching outer
                // UVs, the order AddUIVertexQuad turns into two triangles.
                UIVertex[] uivs = new UIVertex[4];
                uivs[0].position	=	new Vector3(vert.x, vert.y);
                uivs[0].color		=	color;
                uivs[0].uv0			=	new Vector2(outer.x, outer.y);
                uivs[1].position	=	new Vector3(vert.x, vert.w);
                uivs[1].color		=	color;
                uivs[1].uv0			=	new Vector2(outer.x, outer.w);
                uivs[2].position	=	new Vector3(vert.z, vert.w);
                uivs[2].color		=	color;
                uivs[2].uv0			=	new Vector2(outer.z, outer.w);
                uivs[3].position	=	new Vector3(vert.z, vert.y);
                uivs[3].color		=	color;
                uivs[3].uv0			=	new Vector2(outer.z, outer.y);
                toFill.AddUIVertexQuad(uivs);

                // The next sprite starts after this one plus gap, which is added in unscaled
                // units.
                x			        =	vert.z + this.gap;
            }
        }

        public void	ClearResource(IResourceSaver saver)
        {
            // sprite_arr is dropped only when the saver asks for clearing.
            if(saver.IsDoClear)
                this.sprite_arr	    =	null;
        }
        public void	LoadResource(IResourceLoader loader)
        {
        }
        // The sprites are loaded at run time, so a copy of the object keeps them referenced.
        public void	CollectExtraResources(List<object> list)
        {
            if(this._sprite_list != null)
                list.AddRange(this._sprite_list);
        }
        public void	SaveProperties(Dictionary<string, object> ht)
        {
            // gap is the only persisted property; LoadProperties expects this key to hold a boxed
            // float, and the dictionary indexer throws if the key is absent.
            ht.Add("gap",			this.gap);
        }
        public void LoadProperties(Dictionary<string, object> ht)
        {
            this.gap				=	(float)ht["gap"];
        }
    }
}
