/*
 * Central static hub for the running app: a MonoBehaviour calls InitEngine once, then forwards
 * each Unity callback to a Fire method that raises the matching event. Every Fire method passes
 * exceptions from handlers to MyExpception.HandleException and rethrows only when it returns
 * false. InitEngine subscribes OnUpdate to UpdateEvent, which advances frame time, tasks and
 * tweens and copies trace flags from Config into Log each frame. FireOnGUI draws in three layers:
 * OnGUIEvent, then the built-in loading background and version label, then OnGUIEvent2 on top. The
 * class also wraps stored preferences and persistent-data paths.
 */
using System.IO;
using UnityEngine;

[SLua.CustomLuaClass]
public static class App
{
    /// <summary>
    /// Null until InitEngine runs; other code reaches the host GameObject through it, for example
    /// to find child objects.
    /// </summary>
    public static MonoBehaviour main;
    public static Config config;

    /// <summary>
    /// Incremented before any handler runs, so it counts frames even when a handler throws.
    /// </summary>
    public static int UpdateCount = 0;
    public static int FixedUpdateCount = 0;
    public static GUISkin skin;

    static string _asset_path;
    static ShadowStyle _loading_style, _health_style;
    static Texture2D _loading_tex, _logo_tex;
    static Rect _ver_rc;

    /// <summary>
    /// Must run before any Fire method, because handlers use config and skin. Config has to sit on
    /// the same GameObject as main: GetComponent returns null otherwise, and config.Init then
    /// throws. skin is assigned before InitSkin scales it, and OnUpdate is subscribed last.
    /// </summary>
    internal static void InitEngine(MonoBehaviour main, GUISkin skin)
    {
        Log.LogInfo("InitEngine");
        App.main = main;
        config = main.GetComponent<Config>();
        config.Init();
        App.skin = skin;

        MonoBehaviour.DontDestroyOnLoad(main.gameObject);

        Application.targetFrameRate = 60;
        Application.RegisterLogCallback(MyExpception.OnLogCallback);
        Task.ExceptionHandler = MyExpception.HandleException;
        Screen.sleepTimeout = -1;
        AppTime.Update();
        InitSkin();
        InitEventHandlers();
    }

    public static event System.Action PrepUpdateEvent;
    public static event System.Action UpdateEvent;
    public static event System.Action LateUpdateEvent;
    public static event System.Action FixedUpdateEvent;
    public static event System.Action OnGUIEvent;
    public static event System.Action OnGUIEvent2;
    public static event System.Action<bool> OnApplicationFocusEvent;
    public static event System.Action<bool> OnApplicationPauseEvent;
    public static event System.Action OnApplicationQuitEvent;

    /// <summary>
    /// PrepUpdateEvent handlers run before UpdateEvent ones. If one of them throws, the rest of
    /// that frame's update is skipped, including OnUpdate. A rethrow uses throw; so the original
    /// stack is kept.
    /// </summary>
    internal static void FireUpdate()
    {
        try
        {
            ++UpdateCount;
            if (PrepUpdateEvent != null)
            {
                PrepUpdateEvent();
            }
            if (UpdateEvent != null)
            {
                UpdateEvent();
            }
        }
        catch (System.Exception ex)
        {
            if (!MyExpception.HandleException(ex))
                throw;
        }
    }

    internal static void FireLateUpdate()
    {
        try
        {
            if (LateUpdateEvent != null)
            {
                LateUpdateEvent();
            }
        }
        catch (System.Exception ex)
        {
            if (!MyExpception.HandleException(ex))
                throw;
        }
    }

    internal static void FireFixedUpdate()
    {
        try
        {
            ++FixedUpdateCount;
            if (FixedUpdateEvent != null)
            {
                FixedUpdateEvent();
            }
        }
        catch (System.Exception ex)
        {
            if (!MyExpception.HandleException(ex))
                throw;
        }
    }

    internal static void FireOnGUI()
    {
        try
        {
            // Assigned on every OnGUI pass so each handler draws with the app skin.
            GUI.skin = skin;
            if (OnGUIEvent != null)
            {
                OnGUIEvent();
            }
            // Drawn between the two events, so OnGUIEvent content sits under the loading screen
            // and OnGUIEvent2 content, such as the load-error dialog, sits above it.
            DrawSystemUI();
            if (OnGUIEvent2 != null)
            {
                OnGUIEvent2();
            }
        }
        catch (System.Exception ex)
        {
            if (!MyExpception.HandleException(ex))
                throw;
        }
    }

    internal static void FireOnApplicationPause(bool pause)
    {
        try
        {
            if (OnApplicationPauseEvent != null)
            {
                OnApplicationPauseEvent(pause);
            }
        }
        catch (System.Exception ex)
        {
            if (!MyExpception.HandleException(ex))
                throw;
        }
    }

    internal static void FireOnApplicationQuit()
    {
        try
        {
            if (OnApplicationQuitEvent != null)
            {
                OnApplicationQuitEvent();
            }
        }
        catch (System.Exception ex)
        {
            if (!MyExpception.HandleException(ex))
                throw;
        }
    }

    static void InitEventHandlers()
    {
        UpdateEvent += OnUpdate;
        OnApplicationQuitEvent += OnAppQuit;
    }

    static void OnUpdate()
    {
        FrameTime.StartFrame(Application.targetFrameRate);
        AppTime.Update();
        // Task.UpdateAll takes whole milliseconds: a Time.time of 12.3456 s becomes 12345, because
        // the cast truncates.
        Task.UpdateAll((int)(Time.time * 1000));
        Spark.Tweening.TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        UpdateConfig();
    }

    static void OnAppQuit()
    {
        config.SaveConfig();
        MyPlayerPrefs.Save();
    }

    /// <summary>
    /// Runs every frame, so changing a trace flag on Config takes effect in Log on the next update.
    /// </summary>
    static void UpdateConfig()
    {
        Config cfg = config;
        Log.EnableGameState = cfg.trace_game_state;
        Log.EnableNetLog = cfg.trace_net;
        Log.EnableUI = cfg.trace_ui;
        WWWLoader.EnableInfo = cfg.trace_www;
    }

    static float[] speedList = { 0.125f, 0.25f, 0.5f, 1f, 1.5f, 2f, 3f, 4f, 5f };
    static int currentSpeedIndex = 3; // 1 is the default Time.timeScale

    /// <summary>
    /// Both pairs use one store under fixed keys, and the argument goes to GetString together with
    /// the key. InitLangConfig calls LoadLangConfig(null) and treats a null or empty result as
    /// nothing saved.
    /// </summary>
    public static string LoadAreaConfig(string area_id)
    {
        return MyPlayerPrefs.GetString("area_id", area_id);
    }
    public static void SaveAreaConfig(string area_id)
    {
        MyPlayerPrefs.SetString("area_id", area_id);
    }

    public static string LoadLangConfig(string lang_id)
    {
        return MyPlayerPrefs.GetString("lang_id", lang_id);
    }
    public static void SaveLangCofnig(string lang_id)
    {
        MyPlayerPrefs.SetString("lang_id", lang_id);
    }

    public static string GetDeviceLocationId()
    {
        return "";
    }
    public static string GetDeviceLangId()
    {
        return "";
    }
    public static void SetSdkLocation(string sdk_location_id)
    {
    }
    public static void SetSdkLangId(string sdk_lang_id)
    {
    }

    public static string GetPersistentPath()
    {
        return Application.persistentDataPath;
    }
    /// <summary>
    /// With a null or empty sub_dir it returns persistentDataPath without touching disk. Otherwise
    /// it creates the subdirectory if missing, so "assets/" yields persistentDataPath/assets/ and
    /// the folder exists on return.
    /// </summary>
    public static string GetLocalSavePath(string sub_dir = null)
    {
        string path = Application.persistentDataPath;
        if (!string.IsNullOrEmpty(sub_dir))
        {
            path = Path.Combine(path, sub_dir);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
        return path;
    }
    public static string GetAssetPath()
    {
        // Cached after the first call, so the directory is checked and created only once per run.
        if (_asset_path == null)
        {
            _asset_path = GetLocalSavePath("assets/");
            Log.LogGameState("GetAssetPath, init:{0}", _asset_path);
        }
        return _asset_path;
    }

    public static bool DrawBigLoadingEnabled = true;
    public static float DrawBigLoadingAlpha = 1;
    public static bool DrawVersionEnabled = true;
    public static bool DrawHealthTipsEnabled = false;

    static void InitSkin()
    {
        if (!Application.isEditor)
        {
            GUIUtils.ScaleSkin(skin);
        }
    }

    static void DrawSystemUI()
    {
        if (DrawBigLoadingEnabled)
        {
            // The alpha tint applies only to the loading background and its message; restoring
            // GUI.color keeps the version label and OnGUIEvent2 opaque.
            Color c = GUI.color;
            GUI.color = new Color(1, 1, 1, DrawBigLoadingAlpha);
            DrawBigLoading();
            GUI.color = c;
        }
        if (DrawHealthTipsEnabled)
        {
            DrawHealthTips();
        }
        if (DrawVersionEnabled)
        {
            DrawVersion();
        }
    }

    public static string BigLoadingMessage = null;
    static void DrawBigLoading()
    {
        // Loaded lazily on first draw; while it stays null, the load is retried each frame.
        if (_loading_tex == null)
        {
            _loading_tex = Resources.Load("images/loading/bg_loading", typeof(Texture2D)) as Texture2D;
        }

        // The background is twice as wide as the screen is tall, and it is centred. On a 1920x1080
        // screen sw is 2160 and sx is -120, which crops 120 pixels at each side.
        int sh = Screen.height;
        int sw = sh * 2;
        int sx = (Screen.width - sw) / 2;
        GUI.DrawTexture(new Rect(sx, 0, sw, sh), _loading_tex);

        string msg = BigLoadingMessage;
        if (!string.IsNullOrEmpty(msg))
        {
            if (_loading_style == null)
            {
                _loading_style = new ShadowStyle(Color.white, TextAnchor.LowerCenter,
                    GUIScale.Scale(18), true, Color.black, new Vector2(1, 1));
            }
            // The rect ends 20 scaled pixels above the bottom edge, and the LowerCenter anchor
            // places the message just above that gap.
            Rect rc = new Rect(0, 0, Screen.width, Screen.height - GUIScale.Scale(20));
            _loading_style.Draw(rc, msg);
        }
    }

    /// <summary>
    /// Fades DrawBigLoadingAlpha from from to to over duration seconds of scaled time. The break
    /// comes after the assignment, so the last value is exactly to; fading 1 to 0 over 0.5 s gives
    /// 0.5 after 0.25 s.
    /// </summary>
    public static System.Collections.IEnumerator ChangeBigLoadingAlpha(float from, float to, float duration)
    {
        float time_start = Time.time;
        for (; ; )
        {
            float t = Mathf.Clamp01((Time.time - time_start) / duration);
            App.DrawBigLoadingAlpha = Mathf.Lerp(from, to, t);
            if (t >= 1)
                break;
            yield return null;
        }
    }

    static void DrawHealthTips() {
    }

    /// <summary>
    /// -1 forces the first DrawVersion to measure the text. After that the rect is rebuilt only
    /// when the label font size changes, not when the text or the screen height changes.
    /// </summary>
    static int _ver_fsize = -1;
    static void DrawVersion()
    {
        string ver_txt = BuilderConfig.GetVersionAndLianYun();
        GUIStyle lab_style = skin.label;
        if (_ver_fsize != lab_style.fontSize)
        {
            Vector2 sz_ver = lab_style.CalcSize(new GUIContent(ver_txt));
            _ver_fsize = lab_style.fontSize;
            _ver_rc = new Rect(0, Screen.height - sz_ver.y, sz_ver.x, sz_ver.y);
        }

        GUI.Label(_ver_rc, ver_txt);
    }

    public static string GetHealthGameTip()
    {
        return "抵制不良游戏，拒绝盗版游戏。注意自我保护，谨防受骗上当。适度游戏益脑，沉迷游戏伤身。合理安排时间，享受健康生活。";
    }
}
