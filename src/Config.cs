/*
 * Holds startup and tracing settings for the game and builds resource URLs from the static
 * res_url. Init keeps the inspector values in the editor, and outside the editor it overwrites
 * them with fixed release values. The URL members simply concatenate strings, so res_url must be
 * set first and must end with a slash. LoadConfig and SaveConfig pass this instance to
 * MyPlayerPrefs under the key "config".
 */
using System.Collections.Generic;
using UnityEngine;

public class Config : MonoBehaviour
{
    public static string res_url;
    

    public string _area_id = "";
    public string _ly_name = "kl";
    public string _ly_id = "";
    public string _device_location_id = "CN";
    public string _device_lang_id = "zh";
    public string _local_version;
    public bool _use_last_loc_lang = true;
    /// <summary>
    /// 是否检测游戏语言是否支持
    /// </summary>
    public bool _check_lang_support = false;

    /// <summary>
    /// 强制使用本地res_url，默认的打包程序使用强制使用online
    /// </summary>
    public bool _use_local_res_url = true;

    /// <summary>
    /// 强制使用本地base-res_url和dll，默认的打包程序使用强制使用online
    /// </summary>
    public bool _use_local_dll_base = true;

    /// <summary>
    /// 强制使用本地plugin-res_url和dll，默认的打包程序使用强制使用online
    /// </summary>
    public bool _use_local_dll_plugin = true;

    /// <summary>
    /// 贴图质量，unity或bundle内部设置 0新 1中 2old
    /// 为兼容老手机内存等问题，使用低质量0~3，3没有任何额外资源
    /// </summary>
    public int tex_quality = 1;

    /// <summary>
    /// 追踪游戏状态切换
    /// </summary>
	public bool trace_game_state = false;

    /// <summary>
    /// 追踪网络情况
    /// </summary>
    public bool trace_net = false;

    /// <summary>
    /// 追踪游戏通信收发包的详细内容
    /// </summary>
    public bool trace_bin_sndrcv = false;

    /// <summary>
    /// 追踪游戏通信收发包，编解密详细过程
    /// </summary>
    public bool trace_encdec_detail = false;

    /// <summary>
    /// 追踪WWW加载bundle
    /// </summary>
    public bool trace_www = false;

    /// <summary>
    /// 追踪ui各个状态事件
    /// </summary>
    public bool trace_ui = false;

    /// <summary>
    /// 追踪ui-res创建，可能影响游戏性能
    /// </summary>
    public bool trace_ui_create = false;

    /// <summary>
    /// 预览版本号，0表示非预览
    /// </summary>
    public int preview_version = 0;

    /// <summary>
    /// In the editor only the language id is passed to BuilderConfig, and every other field keeps
    /// its inspector value.
    /// </summary>
    public void Init()
    {
        if (Application.isEditor)
        {
            BuilderConfig.lang_id = _device_lang_id;
        }
        else
        {
            // Outside the editor, location, language and local version are cleared, the language
            // check is enabled, and local resource and dll use are turned off.
            _ly_name = null;
            _device_location_id = null;
            _device_lang_id = null;
            _local_version = null;
            _use_last_loc_lang = true;
            /// <summary>
            /// 是否检测游戏语言是否支持
            /// </summary>
            _check_lang_support = true;

            /// <summary>
            /// 默认的打包程序使用强制使用online
            /// </summary>
            _use_local_res_url = false;

            /// <summary>
            /// 默认的打包程序使用强制使用online
            /// </summary>
            _use_local_dll_base = false;

            /// <summary>
            /// 默认的打包程序使用强制使用online
            /// </summary>
            _use_local_dll_plugin = false;

            /// <summary>
            /// 贴图质量，unity或bundle内部设置 0新 1中 2old
            /// </summary>
            tex_quality = 1;

            // Every trace flag is reset first, so that only game-state and network tracing end up
            // on, whatever was saved or set before.
            SetAllTraceOff();
            /// <summary>
            /// 追踪游戏状态切换
            /// </summary>
            this.trace_game_state = true;
            this.trace_net = true;
        }
    }

    public void SetAllTraceOff()
    {
        this.trace_game_state = false;
        this.trace_net = false;
        this.trace_bin_sndrcv = false;
        this.trace_encdec_detail = false;
        this.trace_www = false;
        this.trace_ui = false;
        this.trace_ui_create = false;
    }

    public static string ShareAssetbundlesUrl
    {
        get
        {
            // For example, with res_url "X/" and os_name "ios" this yields
            // "X/share_assetbundles/ios/".
            return $"{res_url}{ShareAssetPath}/{BuilderConfig.os_name}/";
        }
    }

    /// <summary>
    /// This builds the same pattern as ShareAssetbundlesUrl, but with a caller-given folder instead
    /// of the shared one.
    /// </summary>
    public static string PrivateAssetbundlesUrl(string path_name)
    {
        return $"{res_url}{path_name}/{BuilderConfig.os_name}/";
    }

    public static string ShareAssetPath
    {
        get
        {
            return "share_assetbundles";
        }
    }

    public static string ServerVersionConfigUrl
    {
        get
        {
            return $"{res_url}config.txt";
        }
    }

    public static Dictionary<string, string> cfgs = new Dictionary<string, string>();

    /// <summary>
    /// This copies stored values into this instance's fields, so calling it after Init can replace
    /// the release values Init set.
    /// </summary>
    public void LoadConfig()
    {
        Log.LogGameState("Config.LoadConfig");
        MyPlayerPrefs.LoadObject("config", this);
    }

    public void SaveConfig()
    {
        Log.LogGameState("Config.SaveConfig");
        MyPlayerPrefs.SaveObject("config", this);
    }
}
