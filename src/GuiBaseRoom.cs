/*
 * Renders a room camera into a RenderTexture shown on a RawImage, or in scene-camera mode lets the
 * camera draw straight to screen. Each LateUpdate sizes the texture to the image rect, clamped to
 * the screen and rounded down to multiples of 4. It recreates the texture on a size change, binds
 * the camera to it, then calls the OnLateUpdate hook. HitTest maps pointer positions from image
 * space into texture pixels and raycasts through the camera. GuiSceneBaseRoom parents a loaded
 * scene whose child camera becomes the room camera.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[SLua.CustomLuaClass]
public abstract class GuiBaseRoom : CustomRoom
{
    // camera
    Camera _camera;
    public Camera RoomCamera { get { return _camera; } }
    // image
    RenderTexture _rt;
    /// <summary>
    /// Size the current texture was created for, compared each frame against the image's computed
    /// size.
    /// </summary>
    int _rt_want_width;
    int _rt_want_height;
    RawImage _img;

    /// <summary>
    /// Filled by HitTest(Vector2) and returned by GetLastHit.
    /// </summary>
    RaycastHit _hit;

    bool _is_scene_camera = false;

    public void SetImage(RawImage img)
    {
        _img = img;
    }
    /// <summary>
    /// With remain_rt true the caller takes the texture and the room forgets it, so ReleaseTexture
    /// will no longer destroy it. With false the room keeps it and null is returned.
    /// </summary>
    public RenderTexture UnsetImage(bool remain_rt)
    {
        _img = null;
        RenderTexture rt = null;
        if(remain_rt)
        {
            rt = _rt;
            _rt = null;
        }
        return rt;
    }

    // 直接使用场景相机, 不再使用RoomCamera
    public bool IsSceneCamera
    {
        get { return _is_scene_camera; }
        // Only takes effect before InitCamera assigns a camera; afterwards it logs an error and is
        // ignored.
        set
        {
            if(_camera == null)
            {
                _is_scene_camera = value;
            }
            else
            {
                Log.LogError("set_IsSceneCamera, 相机已经初始化, 无法修改!");
            }
        }
    }

    /// <summary>
    /// Any previous texture is released first. The camera starts disabled with no target and
    /// LateUpdate enables it once a texture exists; scene-camera mode enables it at once. The
    /// default mask -1 leaves clear flags, background, far plane and mask as they were, while any
    /// mask of 0 or more sets a transparent background and a far plane of 30.
    /// </summary>
    protected void InitCamera(Camera c, int cullingMask = -1)
    {
        ClearCamera();
        _camera = c;
        _camera.enabled = false;
        _camera.targetTexture = null;

        if(_is_scene_camera)
        {
            _camera.enabled = true;
        }
        if(cullingMask>=0)
        {
            _camera.clearFlags = CameraClearFlags.SolidColor;
            _camera.backgroundColor = Color.clear;
            _camera.farClipPlane = 30f;
            _camera.cullingMask = cullingMask;
        }

        if(_camera.GetComponent<RoomConfig>()==null)
        {
            AddDefaultRoomConfig(c);
        }
    }
    protected void ClearCamera()
    {
        ReleaseTexture();
        _camera = null;
    }

    void CreateTexture(int width, int height)
    {
        ReleaseTexture();

        _rt_want_width = width;
        _rt_want_height = height;
        _rt = Create("gui_room", width, height, true, 0.75f,false);
    }
    /// <summary>
    /// The camera is detached before the texture is destroyed.
    /// </summary>
    void ReleaseTexture()
    {
        DisableTexture();
        if(_rt!=null)
        {
            Destroy(_rt);
            _rt = null;
        }
    }
    /// <summary>
    /// Switching target disables the camera first, then re-enables it. The texture is re-created
    /// here after DisableTexture released it.
    /// </summary>
    void EnableTexture()
    {
        if(_camera)
        {
            if(_camera.targetTexture!=_rt)
            {
                _camera.targetTexture = _rt;
                _camera.enabled = false;
            }
            if(!_camera.enabled)
            {
                _camera.enabled = true;
            }
        }
        if(_rt && !_rt.IsCreated())
        {
            _rt.Create();
        }
    }
    /// <summary>
    /// Release frees the GPU memory but keeps the object, so EnableTexture can re-create it at the
    /// same size.
    /// </summary>
    void DisableTexture()
    {
        if(_camera)
        {
            _camera.enabled = false;
            _camera.targetTexture = null;
        }
        if(_rt!=null && _rt.IsCreated())
        {
            _rt.Release();
        }
    }

    protected virtual void OnDisable()
    {
        DisableTexture();
    }
    /// <summary>
    /// Rebinds the current texture, possibly null, to the image.
    /// </summary>
    protected virtual void OnEnable()
    {
        if(_img)
        {
            _img.texture = _rt;
        }
    }

    public virtual void Destroy()
    {
        ClearCamera();
        Destroy(gameObject);
    }

    /// <summary>
    /// Each early exit disables the texture so the camera stops rendering while the image is hidden
    /// or empty.
    /// </summary>
    void LateUpdate()
    {
        // 直接使用scene camera时, 直接使用Camera,不需要其它处理
        if(_is_scene_camera) { return; }

        if(_camera==null || _img==null || !_img.IsActive())
        {
            DisableTexture();
            return;
        }
        
        int width, height;
        CalclateRenderTextureSize(_img, out width, out height);
        if(width<=0 || height<=0)
        {
            DisableTexture();
            return;
        }


        bool bRtChanged = false;
        if(_rt==null || _rt_want_width!=width || _rt_want_height!=height)
        {
            CreateTexture(width,height);
            if(_img)
            {
                _img.texture = _rt;
            }
            bRtChanged = true;
        }

        EnableTexture();

        OnLateUpdate(bRtChanged);
    }

    /// <summary>
    /// Rect 803.7x450 on a 1920x1080 screen gives 800x448. Negative sizes clamp to 0, which makes
    /// LateUpdate disable rendering.
    /// </summary>
    static void CalclateRenderTextureSize(RawImage img, out int width, out int height)
    {
        width = height = 0;

        Rect rect = img.GetComponent<RectTransform>().rect;
        width = Mathf.Clamp((int)rect.width, 0, Screen.width);
        height = Mathf.Clamp((int)rect.height, 0, Screen.height);

        width = width / 4 * 4;
        height = height / 4 *  4;
    }

    protected virtual void OnLateUpdate(bool size_changed)
    {
    }

    public RaycastHit GetLastHit()
    {
        return _hit;
    }

    /// <summary>
    /// spos is in the camera's pixel space, and the ray length is limited to farClipPlane.
    /// </summary>
    public GameObject HitTest(Vector2 spos, int layer_mask)
    {
        if(_camera!=null && Physics.Raycast(_camera.ScreenPointToRay(new Vector3(spos.x,spos.y,0)), out _hit, _camera.farClipPlane, layer_mask))
        {
            return _hit.transform.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Scene-camera mode uses the screen position directly. Otherwise the point is converted to
    /// image-local space and then to texture pixels. For example, rect (-200,-100,400,200) with a
    /// 400x200 texture maps local (0,0) to (200,100).
    /// </summary>
    public GameObject HitTest(PointerEventData eventData, int layer_mask)
    {
        if(_is_scene_camera)
        {
            return HitTest(eventData.position,layer_mask);
        }

        if(_img!=null && _img.IsActive() && _rt!=null)
        {
            Vector2 vec;
            if(RectTransformUtility.ScreenPointToLocalPointInRectangle(_img.rectTransform, eventData.position, eventData.pressEventCamera, out vec))
            {
                Rect rc1 = _img.rectTransform.rect;
                Rect rc2 = new Rect(0, 0, _rt.width, _rt.height);
                Vector2 pos = ConvertPos(vec, rc1, rc2);
                return HitTest(pos,layer_mask);
            }
        }
        return null;
    }

    /// <summary>
    /// The reverse mapping from camera pixels to image-local coordinates. It uses the size computed
    /// from the image rather than _rt's size.
    /// </summary>
    public Vector2 WorldToImageLocalPos(Vector3 pos)
    {
        if(_img!=null && _img.IsActive())
        {
            int width, height;
            CalclateRenderTextureSize(_img, out width, out height);

            Rect rc1 = _img.rectTransform.rect;
            Rect rc2 = new Rect(0, 0, width, height);
            return ConvertPos(_camera.WorldToScreenPoint(pos), rc2, rc1);
        }

        Log.LogError("WorldToImageLocalPos, invisible! _img:{0}, active:{1}", _img, _img != null? _img.IsActive() : false);
        return Vector2.zero;
    }

    /// <summary>
    /// Linear map of pos1 from rc1 into rc2, used in both directions by the callers above.
    /// </summary>
    public static Vector2 ConvertPos(Vector2 pos1, Rect rc1, Rect rc2)
    {
        float x2 = rc2.xMin + (pos1.x - rc1.xMin) / rc1.width * rc2.width;
        float y2 = rc2.yMin + (pos1.y - rc1.yMin) / rc1.height * rc2.height;
        return new Vector2(x2,y2);
    }

#region 渲染纹理

	/// <summary>
	/// Returns null when render textures are unsupported. With pow_of_two, a non-power size is
	/// halved and then rounded up: 800 becomes 400, then 512.
	/// </summary>
	public static RenderTexture Create(string name, int width, int height, bool truecolor, float scale, bool pow_of_two)
	{
		if(!SystemInfo.supportsRenderTextures)
		{
			return null;
		}

		// 分辨率一半
		if(pow_of_two)
		{
            if(!Mathf.IsPowerOfTwo(width))
            {
                width = Mathf.NextPowerOfTwo(width/2);
            }
            if(!Mathf.IsPowerOfTwo(height))
            {
                height = Mathf.NextPowerOfTwo(height/2);
            }
		}
        
		int depth = GetSupportedDepth();
		RenderTextureFormat format = GetSupportedFormat(truecolor);
        
		return new RenderTexture(width, height, depth, format)
		{
			name = name,
			autoGenerateMips = false
		};
	}

	static int GetSupportedDepth()
	{
		return 8;
	}

	/// <summary>
	/// Checks ARGB32 when truecolor is set, then ARGB4444, then ARGB32, and finally falls back to
	/// Default.
	/// </summary>
	static RenderTextureFormat GetSupportedFormat(bool truecolor)
	{
		// Try truecolor first (we need an alpha channel)
		if (truecolor && SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32))
		{
			return RenderTextureFormat.ARGB32;
		}

		// If truecolor isn't supported, try 16-bit
		RenderTextureFormat[] formats = new RenderTextureFormat[] { RenderTextureFormat.ARGB4444, RenderTextureFormat.ARGB32 };

		foreach (RenderTextureFormat format in formats)
		{
			if (SystemInfo.SupportsRenderTextureFormat(format))
			{
				return format;
			}
		}

		return RenderTextureFormat.Default;
	}

    protected class ViewPosInfo
    {
        public Vector3 view_pos;
        public Vector3? rotate;
        public Vector3 offset;
        public bool look_at_camera;

        /// <summary>
        /// view_pos x and y are viewport coordinates and z is the distance from the camera.
        /// offset_y is a world-space vertical shift.
        /// </summary>
        public void Set(Vector3 view_pos, float distance, Vector3? rotate, float offset_y, bool look_at_camera)
        {
            this.view_pos = new Vector3(view_pos.x, view_pos.y, distance);
            this.rotate = rotate;
            this.offset = new Vector3(0, offset_y, 0);
            this.look_at_camera = look_at_camera;
        }
    }
    /// <summary>
    /// An explicit rotation is applied first, and look_at_camera then overrides it. The position is
    /// the viewport point in world space plus offset.
    /// </summary>
    protected void SetViewPos(GameObject go, ViewPosInfo info)
    {
        if(info.rotate.HasValue)
            go.transform.localEulerAngles = info.rotate.Value;
        if(info.look_at_camera)
            go.transform.LookAt(_camera.transform);
        go.transform.position = _camera.ViewportToWorldPoint(info.view_pos) + info.offset;
    }
#endregion
}

[SLua.CustomLuaClass]
public class GuiSceneBaseRoom : GuiBaseRoom
{
    string _res_name;
    Task _load_task;
    GameObject _scene;
    /// <summary>
    /// Separate from the base class's private camera; GetSceneCamera returns this one.
    /// </summary>
    Camera _camera;

    public event System.Action OnRoomLoadEvent;

    void Awake()
    {
        _load_task = new Task(true);
    }

    /// <summary>
    /// Stops loading, clears the scene and drops subscribers before the base class destroys the
    /// object.
    /// </summary>
    public override void Destroy()
    {
        _load_task.Stop();
        ClearScene();
        OnRoomLoadEvent = null;

        base.Destroy();
    }

    public GameObject GetSceneRoot()
    {
        return _scene;
    }
    public Camera GetSceneCamera()
    {
        return _camera;
    }

    /// <summary>
    /// True while the load task runs and no scene has been set yet.
    /// </summary>
    public bool IsLoading { get { return _load_task.IsRunning && _scene==null; } }

    /// <summary>
    /// name is a Transform.Find path relative to the scene root, such as "a/b".
    /// </summary>
    public GameObject FindObject(string name)
    {
        if(_scene == null) { return null; }

        Transform tr = _scene.transform.Find(name);
        return (tr!=null? tr.gameObject : null);
    }

    /// <summary>
    /// Parents without keeping world position. The first child Camera becomes the room camera with
    /// the default mask, and the load event fires last.
    /// </summary>
    public virtual void InitScene(GameObject go)
    {
        ClearScene();

        _scene = go;
        go.transform.SetParent(transform,false);
        go.SetActive(true);

        _camera = go.GetComponentInChildren<Camera>();
        InitCamera(_camera);

        if(OnRoomLoadEvent != null)
        {
            OnRoomLoadEvent();
        }
    }
    protected void ClearScene()
    {
        if(_camera != null)
        {
            _camera = null;
            ClearCamera();
        }
        if(_scene != null)
        {
            // Detached first because Destroy takes effect only at the end of the frame, so the old
            // scene leaves this room's hierarchy at once.
            _scene.transform.parent = null;
            Destroy(_scene);
        }
    }
}
