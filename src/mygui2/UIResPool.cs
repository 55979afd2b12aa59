/*
 * Loads UI atlases and icon textures from downloaded items and resolves sprite, texture, font and
 * text ids for UI components. UIResPack sends each loaded item to UIResPool's static registries
 * according to its path prefix. Each atlas becomes an AtlasInfoEx, which reads a binary layout,
 * keeps the textures and creates sprites on demand. It holds only a weak reference to its download
 * item, so the entry is dropped on lookup once that item is gone. The UIResPool singleton
 * implements IResourceLoader so components can reload through it, and it maps chat face ids to
 * sprites, stepping multi-frame faces over time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace	mygui2
{
	/// <summary>
	/// Refreshes a Text from a handler at a fixed interval. Init must run before the first Update.
	/// With _time_next at 0, the first Update refreshes at once and later ones every time_wait
	/// seconds.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public	class	DynTextBehaviour : MonoBehaviour
	{
		private	Text				_text;
		private	GetDynTextHandler	_handler;
		private	object				_data;
		private	float				_time_wait;
		private	float				_time_next;

		public	void	Init(GetDynTextHandler handler, object data, float time_wait)
		{
			_text		=	GetComponent<Text>();
			_handler	=	handler;
			_data		=	data;
			_time_wait	=	time_wait;
			_time_next	=	0;
		}

        // Update is called once per frame
        private	void	Update()
        {
			if(Time.time < this._time_next)
				return;
			_time_next	=	Time.time + _time_wait;
			_text.text	=	this._handler(this._text, this._data);
        }
    }

	public	class	AtlasInfoEx
	{
		private	string				_name;
		private	bool				_is_q2;
		private	AtlasInfo			_info;
		private	Texture2D[]			_texs;
		/// <summary>
		/// Decides validity: once the download item is collected, GetAtlasInfo discards this entry.
		/// </summary>
		private	WeakReference		_item_ref;

		/// <summary>
		/// Cache of created sprites by name, null results included.
		/// </summary>
		private	Dictionary<string, Sprite>	_sprites;

		private static Vector2 s_pivot = new Vector2(0.5f, 0.5f);
        private static float s_ppu = 100f;

		/// <summary>
		/// Throws if called before Load or after Unload, because _item_ref is null then.
		/// </summary>
		public	bool	IsValid		{ get { return _item_ref.IsAlive; } }
		public	bool	IsValidItem(resource.DownloadItem item)
		{
			return	_item_ref.Target == item;
		}

		public	void	CollectResUse(resource.ResUseInfo info)
		{
			foreach(var v in _texs)
				info.AddObj(v);
		}

		public	void	Load(string name, resource.DownloadItem item)
		{
			// The "info" asset holds the binary atlas layout; textures are loaded as "tex_0"
			// onward, one for each of NumTex.
			var	buffer			=	(item.LoadObj("info") as TextAsset).bytes;
			var stream			=	new MemoryStream(buffer, false);
			var	br				=	new BinaryReader(stream);

			this._name			=	name;
			// Paths containing "-q2" get half the pixels per unit, 50 instead of 100, so their
			// sprites come out twice as large in world units.
			this._is_q2			=	item.RelPathname.Contains("-q2");
			this._info			=	new AtlasInfo();
			this._info.Read(br);
			this._texs			=	new Texture2D[this._info.NumTex];
			for(int i = 0; i < _texs.Length; i++)
				Assert.AssertTrue((this._texs[i] = item.LoadObj("tex_" + i) as Texture2D) != null, null);
			this._item_ref		=	new WeakReference(item);
			this._sprites		=	new Dictionary<string, Sprite>();
			// The bundle is unloaded once its objects are pulled out; the textures and info stay
			// referenced here.
			item.UnloadAssetbundle();
		}

		public	void	Unload()
		{
			this._info		=	null;
			this._texs		=	null;
			this._item_ref	=	null;
			this._sprites	=	null;
		}

		public	Sprite	GetSprite(string name)
		{
			Sprite sp;
			// A failed lookup is cached as null too, so a missing sprite is logged once and later
			// calls return null without retrying.
			if(!this._sprites.TryGetValue(name, out sp))
			{
				sp			=	CreateSprite(this._info, name, this._texs, this._is_q2);
				if(sp != null)
				{
					sp.name	=	name;
					// These sprites are created at run time, so the flags keep UnloadUnusedAssets
					// from freeing them and keep them from being saved.
					sp.hideFlags	=	HideFlags.DontUnloadUnusedAsset | HideFlags.DontSave;
				}
				else
				{
					Log.LogError("GetSprite, cant find sprite:{0} in atlas:{1}, cur ui:{2}", name, this._name, resource.UIBundle2.CurrentBundleConfig);
				}
				this._sprites.Add(name, sp);
			}
			return	sp;
		}

		public	bool	HasSprite(string name)
		{
			return	this._info.Get(name) != null;
		}

		public	string[]	GetAllSpriteNames()
		{
			return	this._info.GetAllNames();
		}

		public	string	Dump()
		{
			return	this._info.Dump();
		}

		private	static Sprite CreateSprite(AtlasInfo info, string name, Texture2D[] texs, bool is_q2)
		{
			var si		=	info.Get(name);
			if(si != null)
			{
				if(si.tex_idx >= texs.Length)
					Log.LogError("CreateSprite, name:{0}, tex_idx:{1}, tex_count:{2}, info:{3}", name, si.tex_idx, texs.Length, info.Dump());
				var tex	=	texs[si.tex_idx];
				try
				{
					var ppu        =   is_q2 ? (s_ppu / 2f) : s_ppu;
					Vector2 pivot	=	si.pivot;
					Rect rect		=	si.rect;
					// The pivot is stored in pixels and turned into a fraction of the rect: pivot
					// (16, 8) in a 32 by 16 rect gives (0.5, 0.5). The stored border supplies the
					// sprite's 9-slice borders.
					return	Sprite.Create(tex, si.rect, new Vector2(pivot.x / rect.width, pivot.y / rect.height), ppu, 0, SpriteMeshType.FullRect, si.border);
				}
				catch(Exception ex)
				{
					Log.LogError("CreateSprite failed, info:{0}, err:{1}", info, ex.Message);
				}
			}
			return	null;
		}
	}

	public	class	UIResPack : ResPack
	{
		public	UIResPack(bool is_fastest)		: base(is_fastest)
		{
		}

		/// <summary>
		/// Items under "atlas/" become atlases and items under "icons/" become loose textures;
		/// other paths are ignored.
		/// </summary>
		protected override void OnLoaded()
		{
			foreach(var v in _items)
			{
				var name = v.RelPathname;
				if (name.StartsWith("atlas/"))
				{
					UIResPool.AddAtlas(v);
				}
				else if (name.StartsWith("icons/"))
				{
					UIResPool.AddTexture(v);
				}
			}
		}
	}

	public	class UIResPool : IResourceLoader
	{
		/// <summary>
		/// Textures are held weakly by lower-case base name, atlases and fonts strongly.
		/// </summary>
		private static	WeakDictionary<string, Texture>		_texs		=	new WeakDictionary<string, Texture>();
		private	static	Dictionary<string, AtlasInfoEx>		_atlas		=	new Dictionary<string, AtlasInfoEx>();
		private static	Dictionary<string, Font>			_fonts		=	new Dictionary<string, Font>();

		public	static	Font								_def_font	=	null;

		public	static	void				CollectResUse(resource.ResUseMap map)
		{
			resource.ResUseInfo info = map.GetOrCreate("UIResPool.texs");
			foreach(var v in _texs.GetAllValues())
				info.AddObj(v);
			info = map.GetOrCreate("UIResPool.atlas");
			foreach(var v in _atlas.Values)
				v.CollectResUse(info);
			info = map.GetOrCreate("UIResPool.font");
			foreach(var v in _fonts.Values)
				info.AddObj(v);
		}

		public	static	void				DumpAtlas(string name)
		{
			var	info	=	GetAtlasInfo(name);
			if(info == null)
			{
				Log.LogError("DumpAtlas, cant find:{0}", name);
				return;
			}
			Log.LogInfo("DumpAtlas, name:{0}, info:{1}", name, info.Dump());
		}

		public	static	void				AddAtlas(resource.DownloadItem item)
		{
			if(item.HasError)
				return;
			// Keys are lower-cased, so lookups such as SpriteFromId only match atlas names already
			// in lower case.
			var lower_name	=	item.BaseName.ToLower();
			var info        =   GetAtlasInfo(lower_name);
			// An atlas that is still registered and alive is kept; a second load is logged only
			// when it comes from a different download item.
			if(info != null)
			{
				if(!info.IsValidItem(item))
				{
					Log.LogError("AddAtlas, item 重复加载, item2:{0}", item);
				}
				return;
			}
			info		=	new AtlasInfoEx();
			info.Load(lower_name, item);
			_atlas[lower_name]	=	info;
		}
		public	static	AtlasInfoEx			GetAtlasInfo(string atlas_name)
		{
			AtlasInfoEx info;
			// Expired entries are removed and released here, so a stale atlas is reported as
			// missing.
			if(_atlas.TryGetValue(atlas_name, out info))
			{
				if(!info.IsValid)
				{
					_atlas.Remove(atlas_name);
					info.Unload();
					info	=	null;
				}
			}
			return	info;
		}

		public	static	void		AddTexture(resource.DownloadItem item)
		{
			if(item.HasError)
				return;
			try
			{
				var lower_name      =   item.BaseName.ToLower();
				var tex	            =   item.MainObj as Texture2D;
				_texs.Add(lower_name, tex);
			}
			catch(Exception)
			{
                Log.LogError("[REPORT]AddTexture, exception! item:{0}", item);
			}
		}

		public	static	void		SetDefaultFont(Font font)
		{
			_def_font    =   font;
		}

		public	bool		HasSprite(string atlas_name, string sprite_name)
		{
			var info = GetAtlasInfo(atlas_name);
			if(info == null)
				return	false;
			return info.HasSprite(sprite_name);
		}

		private	void	OnLoadFailed(string msg, Component comp, string id)
		{
			if(id != null)
				msg	=	string.Format("{0}, id:{1}", msg, id);
			if(comp != null)
				msg	=	string.Format("{0}, ui:{1}, path:{2}", msg, resource.UIBundle2.CurrentBundleConfig, comp.gameObject.GetPath());
			Log.LogError(msg);
		}

		/// <summary>
		/// id must be "atlas/sprite" with exactly one slash: "common/white" splits into atlas
		/// common and sprite white.
		/// </summary>
		public	Sprite		SpriteFromId(Component comp, string id)
		{
			if(string.IsNullOrEmpty(id))	return null;
			var arr	=	id.Split('/');
			if(arr.Length != 2)
			{
				Log.LogError("SpriteFromId, 格式错误, id:{0}", id);
				return	null;
			}
			var atlas		=	arr[0];
			var sprite_name	=	arr[1];
			var info = GetAtlasInfo(atlas);
			if(info == null)
			{
				OnLoadFailed("SpriteFromId, 图集不存在!", comp, id);
				return	null;
			}
			var sp	=	info.GetSprite(sprite_name);
			if(sp == null)
			{
				return	null;
			}
			return	sp;
		}

		public	Texture		TextureFromId(Component comp, string id)
		{
			if(string.IsNullOrEmpty(id))	return null;
			var tex =	_texs.Get(id);
			if(tex == null)
			{
				OnLoadFailed("TextureFromId, 贴图不存在", comp, id);
			}
			return	tex;
		}

		public	Font		FontFromId(Component comp, string id)
		{
			Font font;
			// A null or unknown id falls back to the default font, which may itself be null.
			if(id == null || !_fonts.TryGetValue(id, out font))
			{
				font	=	_def_font;
			}
			return	font;
		}

		public	string		LangFromId(Component comp, string id)
		{
			// The id "__clear" returns null instead of a text lookup.
			if(id == "__clear")
				return	null;
			return	Lang.GetString(id);
		}

		private	static	List<Component>		s_comp_list = new List<Component>();

		public	static	UIResPool	instance
		{
			get
			{
				if(_instance == null)
					_instance		=	new UIResPool();
				return	_instance;
			}
		}
		private	static UIResPool _instance;

		/// <summary>
		/// Fills the shared list with every component, inactive ones included, and lets each
		/// IResourceOwner reload through the singleton. Clearing afterwards keeps the static list
		/// from holding on to components.
		/// </summary>
		public	void	ReloadResource(GameObject go)
		{
			go.GetComponentsInChildren<Component>(true, s_comp_list);
			foreach(var comp in s_comp_list)
			{
				var owner	=	comp as IResourceOwner;
				if(owner != null)
					owner.LoadResource(instance);
			}
			s_comp_list.Clear();
		}

		public	void	ReloadFonts(GameObject go)
		{
			go.GetComponentsInChildren<Component>(true, s_comp_list);
			foreach(var c in s_comp_list)
			{
				var t	=	c as Text;
				if(t != null)
				{
					// Every Text under go, inactive ones included, gets the default font.
					t.font	=	_def_font;
				}
			}
			s_comp_list.Clear();
		}

		// 图文表情
		private	Dictionary<int, int>	_anim_lens_info;
		private	Dictionary<int, int>	_anim_nums_info;

		private UIResPool()
		{
		}

		// 获取动画表情长度(注意, 第几帧是从0开始的.)
		private int GetAnimLen(int face_id)
		{
			// Built once from the chatface atlas. A missing atlas returns 0 without caching, so
			// later calls try again.
			if(_anim_lens_info == null)
			{
				var info = GetAtlasInfo("chatface");
				if(info == null)
				{
					Log.LogError("GetAnimLen cant find atlas: chatface!");
					return 0;
				}
				_anim_lens_info		=	new Dictionary<int, int>();
				var sprites		=	info.GetAllSpriteNames();
				Array.Sort(sprites);
				int cur_id = -1;
				// Only names of the 15-character form chatface-NNN_FF are read, with the id at
				// characters 9 to 11 and the frame at 13 to 14. Scanning the sorted names
				// backwards meets each id's highest frame first, so chatface-007_03 records id 7
				// with length 4.
				for(int i = sprites.Length - 1; i >= 0; i--)
				{
					var s = sprites[i];
					if(s.Length != 15)
						continue;
                    var id          =   int.Parse(s.Substring(9, 3));
                    if (id != cur_id)
                    {
						var len     =   int.Parse(s.Substring(13, 2)) + 1;
						_anim_lens_info.Add(id, len);
                        cur_id = id;
                    }
				}
			}
			int ret = 0;
			_anim_lens_info.TryGetValue(face_id, out ret);
			return ret;
		}

		public int GetCharNum(int face_id)
		{
			if(_anim_nums_info == null)
			{
				_anim_nums_info			=	new Dictionary<int, int>();
			}
			int num;
			// Derives how many character widths a face covers from frame 0's aspect ratio: a 96 by
			// 32 sprite gives 3 and a missing sprite 0. Every result, zero included, is cached.
			if(!_anim_nums_info.TryGetValue(face_id, out num))
			{
				var	sp	=	SpriteFromId(null, GetSpriteId(face_id, 0));
				if(sp == null)
				{
					num	=	0;
				}
				else
				{
					num		=	Mathf.RoundToInt(sp.rect.width / sp.rect.height);
				}
				_anim_nums_info.Add(face_id, num);
			}
			return	num;
		}

		public Sprite GetSprite(int face_id, float time_start)
		{
			var frame = 0;
			if(HasAnim(face_id))
			{
				var len = GetAnimLen(face_id);
				if(len == 0)
					return	null;
				// Frames advance five per second and wrap: 1.3 s after time_start with 4 frames
				// gives 6 % 4 = 2.
				frame	=	(int)((Time.time - time_start) * 5) % len;
			}
			var resid		=	GetSpriteId(face_id, frame);
			return	SpriteFromId(null, resid);
		}

		private	string	GetSpriteId(int face_id, int frame)
		{
			// Ids up to 500 use the chatface atlas with a frame number, others a static icon in
			// common: face 7, frame 2 becomes "chatface/chatface-007_02".
			if(HasAnim(face_id))
				return	string.Format("chatface/chatface-{0:d3}_{1:d2}", face_id, frame);
			else
				return	string.Format("common/icon-{0:d3}", face_id);
		}

		public	Sprite	GetUnderLineSprite(bool has_anim)
		{
			// The underline comes from the same atlas as the face it goes with.
			if(has_anim)
				return	SpriteFromId(null, "chatface/white");
			else
				return	SpriteFromId(null, "common/white");
		}
        
		public bool HasAnim(int face_id)
		{
			return	face_id <= 500;
		}
	}
}
