/*
 * Runs the startup sequence as a coroutine on its own Task. It loads local settings, preferences
 * and the server's ini config into Config.cfgs, chooses the language, and checks the app version
 * against that config. It then optionally enables the Reporter object, reads the version files,
 * and constructs and starts BaseMain. A failed version check shows a download dialog and stops
 * there, leaving its message in App.BigLoadingMessage for the loading screen. DownLoadGameBaseDll
 * is a separate path that finds or fetches a compressed GameBase assembly, loads it and starts its
 * BaseMain type through _StartGameBase; MM holds the shared instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using UnityEngine;
using EasySDK;

public class GameLoaderControl
{
    private Task _task = new Task(true);

    public void StartGame()
    {
        // Each yield return Task.Call(...) below waits for the nested coroutine, which
        // CheckDownloads relies on when it reads CheckVersionError.
        _task.Start(DoStart());
    }

    /// <summary>
    /// Null means the check passed; otherwise it holds the localized mismatch message that
    /// CheckDownloads shows as the loading status.
    /// </summary>
    public string CheckVersionError { get; private set; }

    void SetLoadingStatus(string msg)
    {
        App.BigLoadingMessage = msg;
    }

    IEnumerator DoStart()
    {
        // LoadConfig ends early without an error when the download fails, and the sequence still
        // continues with whatever Config.cfgs already held.
        yield return Task.Call(LoadConfig());
        Log.LogInfo("LoadConfig Completed!");

        yield return Task.Call(CheckDownloads());
    }

    IEnumerator CheckDownloads()
    {
        yield return Task.Call(CheckVersion());
        if (CheckVersionError != null)
        {
            Log.LogInfo("Need force update!");
            SetLoadingStatus(CheckVersionError);
            yield break;
        }

        CheckReporter();

        yield return Task.Call(LoadIniFiles());

        // Reached only after the version check passes; a failure in LoadIniFiles does not stop it.
        BaseMain main = new BaseMain();
        main.Start();
    }

    /// <summary>
    /// The first key found wins: ly_name_id, then GetVersionAndLianYun(), then "&lt;app
    /// id&gt;-&lt;os name&gt;". The value is parsed by TextParser.ParseUrl into version, title,
    /// desc and url fields. Any result other than IsMajorMinorEqual, whether the remote version is
    /// older or newer, forces the download dialog. A matching key without a version skips the
    /// check. The oldest_version fallback is consulted only when none of the three keys exists.
    /// </summary>
    IEnumerator CheckVersion()
    {
        CheckVersionError = null;
        VersionNum my = new VersionNum(BuilderConfig.local_version);
        Dictionary<string, string> cfgs = Config.cfgs;

        string cfg_key = BuilderConfig.GetAppId() + "-" + BuilderConfig.os_name;
        string ver_val;
        if (cfgs.TryGetValue(BuilderConfig.ly_name_id, out ver_val)
            || cfgs.TryGetValue(BuilderConfig.GetVersionAndLianYun(), out ver_val)
            || cfgs.TryGetValue(cfg_key, out ver_val))
        {
            Dictionary<string, string> dict = TextParser.ParseUrl(ver_val, null);
            string ver_str, title, desc, url;
            dict.TryGetValue("version", out ver_str);
            dict.TryGetValue("title", out title);
            dict.TryGetValue("desc", out desc);
            dict.TryGetValue("url", out url);
            if (!string.IsNullOrEmpty(ver_str))
            {
                VersionNum remote_version_num = new VersionNum(ver_str);

                if (!my.IsMajorMinorEqual(remote_version_num))
                {
                    CheckVersionError = string.Format(LocalLang.GetLang("err_version_imcompare"),
                        my, remote_version_num);
                    ShowDownload(ver_str, url, title, desc);

                    yield break;
                }
            }
        }
        else
        {
            string oldest_version = ConfigFileUtils.GetOldestVersion(cfgs, "oldest_version");
            if (!string.IsNullOrEmpty(oldest_version))
            {
                VersionNum oldest = new VersionNum(oldest_version);
                if (my.IsMajorMinorLess(oldest))
                {
                    // From here the dialog offers default_version's build while the message still
                    // reports oldest, since oldest was built before this reassignment.
                    oldest_version = ConfigFileUtils.GetOldestVersion(cfgs, "default_version");

                    CheckVersionError = string.Format(LocalLang.GetLang("err_version_imcompare"),
                         my, oldest);

                    ShowDownload(oldest_version);
                }
            }
        }
    }

    void CheckReporter()
    {
        Dictionary<string, string> cfgs = Config.cfgs;
        string value = "false";
        // Only the exact string "true" enables it; a missing child named Reporter is ignored.
        if (cfgs.TryGetValue("Reporter", out value) && value == "true")
        {
            Transform t = App.main.transform.Find("Reporter");
            if (t != null)
            {
                t.gameObject.SetActive(true);
            }
        }
    }

    public void ShowDownload(string ver, string url = null, string title=null, string desc=null)
    {
        // Without a url, the build comes from res_url under bin/ by GetAppBinName. A relative
        // "./x.apk" becomes res_url + "bin/x.apk", since Substring(1) keeps the slash.
        if(url == null)
        {
            url = Config.res_url + "bin/" + BuilderConfig.GetAppBinName(ver);
        }
        else if( url.StartsWith("./"))
        {
            url = Config.res_url + "bin" + url.Substring(1);
        }

        if(title == null)
        {
            title = LocalLang.GetLang("txt_new_app_title");
        }
        if(desc == null)
        {
            desc = LocalLang.GetLang("txt_new_app_desc");
        }

        string btn_ok = LocalLang.GetLang("btn_download");
        string btn_cancel = LocalLang.GetLang("btn_exit");
        Log.LogInfo("GameLoaderControl call ShowDialog");
        EasySDK.EasyTools.ShowDialog(true, title, desc, btn_ok, btn_cancel, (string result) =>
        {
            // "ok" opens the url and quits. Any other result shows the same dialog again with the
            // resolved url, so startup never continues past a forced update.
            if(result == "ok")
            {
                Application.OpenURL(url);
                Application.Quit ();
            }
            else
            {
                ShowDownload(ver, url, title, desc);
            }
        });
    }

    IEnumerator LoadIniFiles()
    {
        Log.LogInfo("load and init local and remote versions!");
        string local_save_path = App.GetLocalSavePath();
        LocalIniFile local_vi = AppLoader.local_version_info = new LocalIniFile();
        string local_vi_path = Path.Combine(local_save_path, "version.txt");
        Log.LogInfo("load local version:{0}", local_vi_path);
        // A load failure ends the coroutine before the remote file is read.
        // AppLoader.local_version_info is left set to the new object that failed to load.
        try
        {
            local_vi.Load(local_vi_path);
        }
        catch (Exception ex)
        {
            Log.LogInfo("load local version info failed, " + ex.Message);
            yield break;
        }

        RemoteIniFile remote_vi = AppLoader.remote_version_info1 = new RemoteIniFile();

        remote_vi.Load(Config.ShareAssetPath, Config.cfgs);

        foreach (KeyValuePair<string, string> pair in remote_vi._dict)
        {
            Log.LogInfo(pair.Key + " remote version " + pair.Value);
        }

        yield break;
    }

    /// <summary>
    /// Type.GetType("BaseMain") finds the type when it is in the calling assembly or mscorlib, and
    /// then the assembly work is skipped. Otherwise the bytes come from the first source that
    /// applies, in this order. First, GameBase.dll plus an optional .mdb in the working directory,
    /// in the editor with _use_local_dll_base. Next, an uncompressed copy in the save path while
    /// the profiler is enabled. Next, the cached .gz when its recorded version equals the remote
    /// one. Last, a download of the versioned URL.
    /// </summary>
    IEnumerator DownLoadGameBaseDll()
    {
        Log.LogInfo("Start DownLoad gamebase dll!");
        string dat_fname = "GameBase.dll.gz";
        string base_type_name = "BaseMain";
        Type base_type = Type.GetType(base_type_name);
        LocalIniFile local_vi = AppLoader.local_version_info;
        RemoteIniFile remote_vi = AppLoader.remote_version_info1;
        string local_save_path = App.GetLocalSavePath();

        if (base_type == null)
        {
            string dll_name = "GameBase.dll";
            string symbol_name = dll_name + ".mdb";
            DataFile df = new DataFile();
            Action writeback_callback = null;
            string store_dll_ver = null;

            bool done = false;
            if (!done && Application.isEditor && App.config._use_local_dll_base)
            {
                if (File.Exists(dll_name))
                {
                    Log.LogGameState("load editor dll: {0}", dll_name);
                    byte[] bytes;
                    bytes = File.ReadAllBytes(dll_name);
                    df.AddData(dll_name, bytes);
                    if (File.Exists(symbol_name))
                    {
                        Log.LogGameState("load editor symbol: {0}", symbol_name);
                        bytes = File.ReadAllBytes(symbol_name);
                        df.AddData(symbol_name, bytes);
                    }
                    done = true;
                }
            }
            if (!done && UnityEngine.Profiling.Profiler.enabled)
            {
                string fname = Path.Combine(App.GetLocalSavePath(), dll_name);
                if (File.Exists(fname))
                {
                    Log.LogGameState("load local-profile dll: {0}", fname);
                    byte[] bytes = File.ReadAllBytes(fname);
                    df.AddData(dll_name, bytes);
                    done = true;
                }
            }

            if (!done)
            {
                byte[] bytes = null;
                string remote_version_num = remote_vi.GetDllVer();
                string local_version_num = local_vi.GetDllVer();
                string local_dat_fname = Path.Combine(local_save_path, dat_fname);
                Log.LogInfo("use www, remote_version:{0}, local_version:{1}, dat_fname:{2}",
                    remote_version_num, local_version_num, dat_fname);
                // The cache is used only after a version has been recorded, since a null local
                // version never passes this test.
                if (File.Exists(local_dat_fname)
                    && local_version_num != null && local_version_num == remote_version_num)
                {
                    Log.LogInfo("load local dat:{0}", local_dat_fname);
                    bytes = File.ReadAllBytes(local_dat_fname);
                }
                else
                {
                    string url = Config.ShareAssetbundlesUrl;
                    string rel_pathname = "share_data/plugins/" + dat_fname;
                    string real_path = WWWLoader.GetVersionedUrl(url, rel_pathname, remote_version_num);
                    WWWLoader www = new WWWLoader(real_path);
                    Log.LogInfo("load remote dat:{0}", real_path);
                    while (!www.IsDone)
                    {
                        yield return null;
                    }
                    if (www.HasError)
                    {
                        SetLoadingStatus("load www failed:" + rel_pathname);
                        www.Dispose();
                        yield break;
                    }
                    bytes = www.Bytes;
                    www.Dispose();
                    {
                        // The data is saved as downloaded; bytes is replaced by its decompressed form below.
                        byte[] dat_bytes = bytes;
                        // Deferred until the assembly loads and its type is found, so a download
                        // that fails to load is neither cached nor recorded.
                        writeback_callback = delegate
                        {
                            Log.LogInfo("save lcoal dat, fname:{0}", local_dat_fname);
                            ZipUtils.DecompressFast(dat_bytes);
                            File.WriteAllBytes(local_dat_fname, dat_bytes);
                            local_vi.SetDllVer(remote_version_num);
                        };
                    }
                }
                try
                {
                    // Decompression runs in two stages: DecompressFast on the whole file, then
                    // Decompress on its result. If either fails, a status is shown and the
                    // coroutine stops.
                    bytes = ZipUtils.DecompressFast(bytes);
                    df.AddData(dll_name, ZipUtils.Decompress(bytes));
                }
                catch (Exception)
                {
                    SetLoadingStatus("Decompress GameBase Failed!");
                    yield break;
                }
                store_dll_ver = remote_version_num;
                done = true;
            }

            Log.LogInfo("load assembly");
            SetLoadingStatus(LocalLang.GetLang("stat_init_gamebase"));
            try
            {
                // Writes "0" before loading, and only a successful load writes store_dll_ver back,
                // so a failed load leaves "0" recorded. Editor and profiler loads leave
                // store_dll_ver null, so "0" stays after them too.
                local_vi.SetDllVer("0");
            }
            catch (Exception ex)
            {
                Log.LogInfo("down load gameball dll has excetion: " + ex.Message);
                yield break;
            }

            Assembly asm = null;
            try
            {
                byte[] dll_data = df.GetData2(dll_name);
                byte[] symbol_data = df.GetData2(symbol_name);
                asm = Assembly.Load(dll_data, symbol_data);
                base_type = asm.GetType(base_type_name);
            }
            catch (Exception ex)
            {
                Log.LogError(ex.Message);
            }
            // Covers both a thrown load error and an assembly without the type; the recorded
            // version and the writeback stay untouched.
            if (base_type == null)
            {
                SetLoadingStatus("Cant load type:" + base_type_name);
                Log.LogInfo("Cant load type:" + base_type_name);
                yield break;
            }
            if (store_dll_ver != null)
            {
                local_vi.SetDllVer(store_dll_ver);
            }
            if (writeback_callback != null)
            {
                writeback_callback();
                writeback_callback = null;
            }
        }

        yield return Task.Call(_StartGameBase(base_type));
    }


    IEnumerator LoadConfig()
    {
        // LocalConfig loads first because use_local_res_url is read next. Prefs load before
        // InitLangConfig reads the saved language.
        LocalConfig.Load();
        MyPlayerPrefs.Load(Path.Combine(App.GetPersistentPath(), "prefs.ini"));
        if (LocalConfig.use_local_res_url)
        {
            Config.res_url = LocalConfig.res_url;
        }

        string url = Config.ServerVersionConfigUrl;
        Log.LogInfo("cfg_url:{0}", url);
        url = WWWLoader.GetVersionedUrl(url);
        WWWLoader loader = new WWWLoader(url);
        Log.LogInfo("load config, url:{0}", url);
        while (!loader.IsDone)
        {
            yield return null;
        }
        // On failure, the language setup and LocalLang.Load are skipped.
        if (loader.HasError)
        {
            Log.LogInfo("cant load config_str: " + loader.Error);
            loader.Dispose();
            yield break;
        }
        else
        {
            Config.cfgs = TextParser.ParseIni(loader.Text, null);
            Log.LogInfo("_LoadPlatformConfig, count:{0}, text:\n{1}", Config.cfgs.Count, loader.Text);
            loader.Dispose();
        }

        InitLangConfig();
        LocalLang.Load();
    }
    /// <summary>
    /// The build's lang_id comes first, is replaced by the saved one when _use_last_loc_lang is
    /// set, and is then checked against the area's "&lt;area&gt;-langs" list. With the list "zh,en"
    /// and lang "fr", the result is "zh". Split always returns at least one element, so an empty
    /// list value selects the empty string unless lang_id is already empty.
    /// </summary>
    void InitLangConfig()
    {
        string lang_id=BuilderConfig.lang_id, lang_ids, area_id;
        if (App.config._use_last_loc_lang)
        {
            // 1. if store last input, setup this as last input
            string last_lang_id = App.LoadLangConfig(null);
            if (!string.IsNullOrEmpty(last_lang_id))
            {
                if (last_lang_id != lang_id)
                {
                    lang_id = last_lang_id;
                    Log.LogInfo("  load last config, last_lang_id:{0}", last_lang_id);
                }
            }
        }
        area_id = BuilderConfig.area_id;
        string key = area_id + "-langs";
        if (Config.cfgs.TryGetValue(key, out lang_ids))
        {
            string[] list = lang_ids.Split(new char[] { ',' });
            if (list.Length > 0)
            {
                if (Array.IndexOf(list, lang_id) < 0)
                {
                    // 2. if currect area has some langs, but donot have my lang, default use first
                    Log.LogError("  platform-config not support lang:{0}", lang_id);
                    lang_id = list[0];
                }
            }
        }
        Log.LogInfo("_InitLangConfig, area_id:{0}, langs:{1}, lang_id:{2}=>{3}",
                    area_id, lang_ids, BuilderConfig.lang_id, lang_id);
        BuilderConfig.lang_id = lang_id;
    }

    IEnumerator _StartGameBase(Type base_type)
    {
        // Waits one frame first. If the type does not implement IGamePlugin, the as cast gives
        // null, and the resulting NullReferenceException is logged like any construction error.
        yield return null;
        try
        {
            (Activator.CreateInstance(base_type) as IGamePlugin).Start();
        }
        catch(Exception ex)
        {
            Log.LogError(ex.ToString());
        }
    }
}

public class MM {
    /// <summary>
    /// One shared loader, created by the static initializer before MM is first used.
    /// </summary>
    public static GameLoaderControl game_loader = new GameLoaderControl();
}
