/*
 * Runs the app-wide bootstrap and per-frame housekeeping. Init starts the resource managers, time
 * utilities and the FPS counter, then hooks the App frame, GUI, pause and quit events. Each update
 * runs an asset unload and GC pass at most once per 180 seconds, advances time and FPS, and saves
 * player prefs. Each GUI pass draws a version and FPS label. The class also picks a path and
 * version by id from a range-keyed config, and handles preview versions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class BaseApp
{
	public static FpsEx fps;
	static GUIStyle _ver_style;
	static string _fps_prefix;

	public static event System.Action OnAppFocusPauseEvent;

	public static bool DrawVersionEnabled = true;
	public static bool is_app_pause = false;
	public static bool need_load_font = false;
	public static string font_name = null;
	static float _time_next_gc = 0f;
	public static int VersionBottomSpace = 0;

	/// <summary>
	/// fps is created before InitEventHandlers attaches OnUpdate and OnGUI, and both of those read
	/// it, so the handlers must stay last.
	/// </summary>
	internal static void Init()
	{
		Log.LogGameState("BaseApp.Init");
		if(Log.EnableGameState)
		{
			MySystemInfo.DumpAllInfo();
		}
		resource.DownloadManager.Init();
		resource.BundleManager.Init();
		TimeUtils.Init();
		fps = new FpsEx(150);
		InitEventHandlers();
		InitSkin();
	}

	/// <summary>
	/// Sets need_load_font and a language-specific font name, such as "font_ko" for lang_id "ko".
	/// Nothing in this class reads either value.
	/// </summary>
	static void InitSkin()
	{
		InitFont(App.skin.font, false);
		need_load_font = true;
		font_name = "font_" + BuilderConfig.lang_id;
	}

	/// <summary>
	/// With is_load false only the UI pool default changes. With true the font is also stored into
	/// App.skin.
	/// </summary>
	public static void InitFont(Font font, bool is_load)
	{
		Log.LogGameState("InitFont, font:{0}", font);
		mygui2.UIResPool.SetDefaultFont(font);
		if(is_load)
		{
			App.skin.font = font;
		}
	}

	static bool IsSupportChinese(Font font)
	{
		if(BuilderConfig.lang_id == "th")
			return false;
		if(BuilderConfig.lang_id == "vi")
			return false;
		if(BuilderConfig.lang_id == "ko" || BuilderConfig.lang_id == "ja")
			return false;

		CharacterInfo info;
		string str = LocalLang.GetLang("quit_game_relogin");
		if(str == null || font == null)
		{
			Log.LogError("IsSupportChinese, false! font:{0}, str:{1}", font, str);
			return false;
		}
		font.RequestCharactersInTexture(str);
		foreach(char ch in str)
		{
			if(!font.GetCharacterInfo(ch, out info) || info.width <= 0f)
				return false;
		}
		return true;
	}

	/// <summary>
	/// _time_next_gc starts at 0, so the first frame with Time.time above 0 triggers a pass.
	/// UnloadUnusedAndGC pushes the deadline forward before its first yield.
	/// </summary>
	public static void CheckGC()
	{
		if(Time.time > _time_next_gc)
		{
			Task.Run(UnloadUnusedAndGC());
		}
	}

	/// <summary>
	/// Sets the next deadline 180 seconds after the start: a pass beginning at 100s allows the next
	/// one after 280s. It logs memory, forces a managed GC, and waits across frames for
	/// UnloadUnusedAssets. It then logs memory again and the elapsed seconds.
	/// </summary>
	public static IEnumerator UnloadUnusedAndGC()
	{
		float time_start = Time.time;
		int interval = 180;
		_time_next_gc = time_start + interval;

		StringBuilder sb = new StringBuilder();
		sb.Append("UnloadUnusedAndGC");
		sb.Append(GetMemoryInfo(", mem1:"));
		System.GC.Collect();
		{
			AsyncOperation op = Resources.UnloadUnusedAssets();
			while(!op.isDone)
				yield return null;
		}
		sb.Append(GetMemoryInfo(", mem2:"));
		sb.AppendFormat(", time:{0}", Time.time - time_start);
		Log.LogInfo(sb.ToString());
	}

	/// <summary>
	/// Resets the same deadline as the coroutine, but does not wait for the unload operation and
	/// logs nothing.
	/// </summary>
	public static void UnloadUnusedAndGC_Fast()
	{
		float now = Time.time;
		int interval = 180;
		_time_next_gc = now + interval;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Every figure is whole MiB by integer division, so 1.9 MiB shows as 1. The output looks like
	/// "prefix12,80/120": managed heap, Unity allocated, Unity reserved.
	/// </summary>
	public static string GetMemoryInfo(string prefix)
	{
		int mb = 1024 * 1024;
		return string.Format("{0}{1},{2}/{3}",
			prefix,
			System.GC.GetTotalMemory(false) / mb,
			UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory() / mb,
			UnityEngine.Profiling.Profiler.GetTotalReservedMemory() / mb);
	}

	static void InitEventHandlers()
	{
		App.PrepUpdateEvent += OnPrepUpdate;
		App.UpdateEvent += OnUpdate;
		App.LateUpdateEvent += OnLateUpdate;
		App.OnGUIEvent += OnGUI;
		App.OnApplicationPauseEvent += OnAppPause;
		App.OnApplicationQuitEvent += OnAppQuit;
	}

	static void OnPrepUpdate()
	{
	}

	static void OnUpdate()
	{
		CheckGC();
		TimeUtils.UpdateFrame();
		fps.Update();
		MyPlayerPrefs.Save();
	}

	static void OnLateUpdate()
	{
		AssetDestroyer.Update();
		resource.AssetBundleManager.Update();
	}

	static void OnGUI()
	{
		DrawVersion();
	}

	/// <summary>
	/// The event carries no argument, so listeners read is_app_pause, which is set before they run.
	/// </summary>
	static void OnAppPause(bool pause)
	{
		Log.LogInfo("OnAppPause, pause=" + pause);
		is_app_pause = pause;
		if(OnAppFocusPauseEvent != null)
		{
			OnAppFocusPauseEvent();
		}
	}

	/// <summary>
	/// Downloads are cancelled and bundles cleared before one last AssetDestroyer pump and prefs
	/// save.
	/// </summary>
	static void OnAppQuit()
	{
		Log.LogInfo("OnAppQuit");
		resource.DownloadManager.CancelAll();
		resource.AssetBundleManager.Clear();
		AssetDestroyer.Update();
		MyPlayerPrefs.Save();
	}

	static void DrawVersion()
	{
		// When disabled, a fully transparent 10x10 box is drawn instead of the label.
		if(!DrawVersionEnabled)
		{
			Color c = GUI.color;
			GUI.color = Color.clear;
			GUI.Box(new Rect(0, 0, 10, 10), "");
			GUI.color = c;
			return;
		}

		// Style and prefix are built lazily on the first draw and then reused.
		if(_ver_style == null)
		{
			_ver_style = new GUIStyle(App.skin.label);
			_ver_style.alignment = TextAnchor.LowerLeft;
		}
		if(_fps_prefix == null)
		{
			_fps_prefix = BuilderConfig.GetVersionAndLianYun() + ", fps:";
		}
		string text = _fps_prefix + fps.Fps;
		// The label fills the screen anchored lower-left, so a larger VersionBottomSpace lifts the
		// text by its GUI-scaled amount.
		int bottom = GUIScale.Scale(VersionBottomSpace);
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height - bottom), text, _ver_style);
	}

	public static string GetPlatform_ResIp()
	{
		return "";
	}

	/// <summary>
	/// Keys are "default", a single id "N", or an inclusive range "A-B". The first entry in
	/// enumeration order that covers id wins; keys that fail to parse are ignored. The value is
	/// "path,code_ver[,res_ver]". For example, id 15 with "10-20" = "p,3,7" gives p, 3, 7. Without
	/// a third token res_ver becomes "0".
	/// </summary>
	public static bool ParseConfig(Dictionary<string, string> dict, int id, out string out_path, out string out_code_ver, out string out_res_ver)
	{
		out_res_ver = null;
		out_path = out_code_ver = null;
		string default_val = null;
		string tgt_val = null;
		foreach(var pair in dict)
		{
			string key = pair.Key;
			string val = pair.Value;
			if(key == "default")
			{
				default_val = val;
			}
			else
			{
				string beg_id, end_id;
				int index = key.IndexOf('-');
				if(index >= 0)
				{
					beg_id = key.Substring(0, index);
					end_id = key.Substring(index + 1);
				}
				else
				{
					beg_id = end_id = key;
				}
				int beg, end;
				if(int.TryParse(beg_id, out beg) && int.TryParse(end_id, out end)
					&& beg <= id && id <= end)
				{
					tgt_val = val;
					break;
				}
			}
		}

		string text = tgt_val != null ? tgt_val : default_val;
		// No match and no default returns false with every out value null.
		if(text == null)
			return false;

		string[] toks = text.Split(',');
		// With fewer than two tokens it returns false and the outs stay null.
		if(toks.Length < 2)
			return false;

		out_path = toks[0];
		out_code_ver = toks[1];
		if(toks.Length > 2)
			out_res_ver = toks[2];
		else
			out_res_ver = "0";
		return true;
	}

	/// <summary>
	/// Stored by reflection in the App.config field "preview_version", defaulting to 0. The setter
	/// saves the config at once.
	/// </summary>
	public static int PreviewVersion
	{
		get { return ReflectionUtils2.GetFieldValue<int>(App.config, "preview_version", 0); }
		set
		{
			ReflectionUtils2.SetFieldValue(App.config, "preview_version", value);
			App.config.SaveConfig();
		}
	}

	public static bool IsPreview { get { return PreviewVersion > 0; } }

	/// <summary>
	/// cur_pv 0 means no preview, so never out. Otherwise file_pv 0 is out, and a newer file is
	/// out: cur 3 with file 5 gives true, with file 3 gives false.
	/// </summary>
	public static bool IsOutOfPreview(int cur_pv, int file_pv)
	{
		if(cur_pv == 0)
			return false;
		if(file_pv == 0)
			return true;
		return file_pv > cur_pv;
	}
}
