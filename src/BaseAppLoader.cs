/*
 * Runs the startup resource pipeline as coroutines. InitCache reads a file list bundled in
 * streaming assets. UpdateShareAssets fetches or reuses the shared file list, registers it with
 * FileManager and CacheManager, downloads files the cache lacks, and loads and parses shared data.
 * UpdatePrivateAssets repeats these steps for a second, per-directory list. The coroutines pass
 * results through static fields such as _loaded_filelist, _filelist_error and CheckResHasError, so
 * LoadFileList and CheckLostRes must be awaited before those fields are read. Raw data goes to a
 * ParseDataThread, and LoadDataState records which named groups have been queued to completion.
 */
using SLua;
using Spark;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using resource;

public static class BaseAppLoader
{
    public static bool use_new_filelist = false;
    /// <summary>
    /// Set from Config.ShareAssetPath by UpdateShareAssets; UpdatePrivateAssets compares its
    /// dir_name against it to skip loading the shared directory twice.
    /// </summary>
    public static string share_dir = null;
    public static RemoteIniFile remote_version_info1 = null;
    /// <summary>
    /// The first private directory that reached the list-loading step; a later UpdatePrivateAssets
    /// with a different name sets IsNeedRestart instead of loading.
    /// </summary>
    public static string private_dir = null;
    /// <summary>
    /// Replaced by each UpdatePrivateAssets call that passes the directory and same-dir checks.
    /// </summary>
    public static RemoteIniFile remote_version_info2 = null;
    /// <summary>
    /// Output of LoadFileList: the list text, or null when the download failed.
    /// </summary>
    static string _loaded_filelist = null;
    /// <summary>
    /// Detail text of the last failed list download, read by UpdateShareAssets for its error title.
    /// </summary>
    static string _filelist_error = null;

    /// <summary>
    /// Created on first use by LoadAndParseDatas and shared by every later call.
    /// </summary>
    public static ParseDataThread _parse_thread = null;
    /// <summary>
    /// Reset and set by CheckLostRes; both update coroutines stop right after it when true.
    /// </summary>
    public static bool CheckResHasError;
    /// <summary>
    /// Remote list version recorded only after a private load fully succeeded; later calls compare
    /// against it instead of reloading.
    /// </summary>
    static string _private_filelist_version_num = null;


    /// <summary>
    /// Looks for a non-empty local list for the configured texture quality, then for the other
    /// quality, and hands what it finds to CacheManager as an extra list.
    /// </summary>
    internal static IEnumerator InitCache()
    {
        string local_ver = BuilderConfig.local_version;
        string basepath = GetLocalAssetsPath();
        Log.LogInfo("InitCache, local_version:{0}, basepath:{1}", local_ver, basepath);

        int tex_quality = App.config.tex_quality;
        string fname = FileList.GetFilename(tex_quality);
        string url = basepath + fname;

        byte[] fdata = null;
        Dictionary<string, resource.FileInfo> file_dict = null;

        if (FileManager.IsFileExist(url, fname))
        {
            fdata = FileManager.ReadAllBytes(url, fname, false);
            Log.LogGameState("try-load, fname:{0}, url:{1}, bytes:{2}", fname, url, fdata != null ? fdata.Length : 0);
            if(fdata != null)
            {
                string text = Encoding.UTF8.GetString(fdata);
                // Lists are parsed against basepath, so their entries resolve inside local_assets.
                file_dict = FileListUtils.ParseFilelist(basepath, text, null);
            }
        }

        //如果本地texture质量不能与filelist所需的质量不匹配
        //则使用filelist本身所配置的texture质量
        int fl_quality = tex_quality;
        // An empty dictionary counts as a miss, the same as no file or unreadable bytes.
        if (file_dict == null || file_dict.Count == 0)
        {
            // Switches between qualities 1 and 2: a tex_quality of 2 makes the fallback ask for
            // the quality-1 list.
            fl_quality = 3 - fl_quality;
            fname = FileList.GetFilename(fl_quality);
            url = basepath + fname;

            if (FileManager.IsFileExist(url, fname))
            {
                fdata = FileManager.ReadAllBytes(url, fname, false);
                Log.LogGameState("try-load, fname:{0}, url:{1}, bytes:{2}", fname, url, fdata != null ? fdata.Length : 0);
                if (fdata != null)
                {
                    string text = Encoding.UTF8.GetString(fdata);
                    file_dict = FileListUtils.ParseFilelist(basepath, text, null);
                }
            }
        }

        // The texture quality only follows the fallback when a non-empty list was actually read,
        // and is stored in App.config so FileList.SetQuality asks for the list that was read.
        // Otherwise the configured value is kept.
        if (file_dict != null && file_dict.Count > 0)
        {
            tex_quality = fl_quality;
            App.config.tex_quality = tex_quality;
            Log.LogGameState("load local filelist, fname:{0}, count:{1}, tex_quality:{2}", fname, file_dict.Count, tex_quality);
        }

        // The cache is initialised even when neither list was found; a non-null but empty
        // dictionary from the first attempt is still passed on.
        CacheManager.InitCache();
        if(file_dict != null)
        {
            CacheManager.SetExtraFilelist(file_dict);
        }
        Log.LogGameState("InitCache, done!");
        // All work happens before the first resume, so the coroutine ends on its first step.
        yield break;
    }

    static string GetLocalAssetsPath()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "local_assets/");
        if (!path.Contains("://")) { path = "file:///" + path; }
        return path;
    }

    /// <summary>
    /// Stores "0" as the local version under the same dir-filename key that LoadFileList uses. The
    /// next LoadFileList then downloads again unless the remote version is also "0".
    /// </summary>
    static void SetFileListDirty(string dir_name)
    {
        string fname = FileList.Filename;
        string key = dir_name + "-" + fname;
        AppLoader.local_version_info.SetFlistVer(key, "0");
    }

    //加载filelist文件, 会查找本地
    static IEnumerator LoadFileList(RemoteIniFile remote_vi, string dir_name, bool raise_error)
    {
        // Clearing both outputs first means a caller that reads them after an early exit sees
        // null, not a previous call's result.
        _loaded_filelist = null;
        _filelist_error = null;

        string fname = FileList.Filename;
        LocalIniFile local_vi = AppLoader.local_version_info;
        string local_filelist_name = dir_name + "-" + fname;
        Log.LogInfo("LoadFileList, local_filelist_name: " + local_filelist_name);

        // The local copy lives in the cache asset folder under dir_name-filename, and its version
        // is kept in local_version_info under that same key.
        string local_filelist_pathname = Path.Combine(CacheManager.GetAssetPath(), local_filelist_name);
        string remote_version_num = remote_vi.GetFlistVer();
        string local_version_num = local_vi.GetFlistVer(local_filelist_name);

        if (Application.isEditor)
        {
            Log.LogGameState("编辑器模式, 重新下载 filelist");
            // In the editor the cached copy is never reused, so the list is downloaded on every
            // run.
            local_version_num = null;
        }

        Log.LogInfo("LoadFileList, dir:{0}, fname:{1}, local_version:{2}, remote_version:{3}", dir_name, fname, local_version_num, remote_version_num);

        string filelist_text = null;

        // The local copy is reused only when the file exists, a local version is recorded and it
        // equals the remote one; a missing local version always forces a download.
        if(File.Exists(local_filelist_pathname) && local_version_num != null && local_version_num == remote_version_num)
        {
            Log.LogInfo("Load local filelist, pathname:{0}", local_filelist_pathname);
            filelist_text = File.ReadAllText(local_filelist_pathname);
        }
        else
        {
            string base_url = Config.PrivateAssetbundlesUrl(dir_name);
            // The remote version goes into the URL, so a new version yields a different request.
            string url = WWWLoaderEx.GetVersionedUrl(base_url, fname, remote_version_num);

            string resip = BaseApp.GetPlatform_ResIp();
            Log.LogInfo("Load remote filelist, url:{0}", url);
            var loader = new WWWLoaderEx(url, 0, resip);
            while (!loader.IsDone)
            {
                yield return null;
            }

            // raise_error only decides whether the failure is logged; _filelist_error is filled
            // and _loaded_filelist stays null either way, and callers treat that null as failure.
            if (loader.HasError)
            {
                if (raise_error)
                {
                    Log.LogError("Can not load filelist, url:{0}, error:{1}", url, loader.Error);
                }

                _filelist_error = loader.DetailError;
                loader.Dispose();
                yield break;
            }

            Log.LogInfo("Load complete, save filelist & version, pathname:{0}", local_filelist_pathname);
            filelist_text = DecompressFilelist(loader);
            loader.Dispose();

            // The version is recorded only after the text is saved, so the key never points at a
            // file holding an older list.
            File.WriteAllText(local_filelist_pathname, filelist_text);
            local_vi.SetFlistVer(local_filelist_name, remote_version_num);
        }

        _loaded_filelist = filelist_text;
    }

    /// <summary>
    /// Guesses the format from at most the first 1024 bytes. Any byte below 32 or above 126, other
    /// than CR or LF, marks the data as compressed. Text starting "a.ab,12\n" passes through, while
    /// a buffer starting with 0x1F is decompressed. Tabs and non-ASCII UTF-8 also count as binary,
    /// and an empty buffer gives an empty string.
    /// </summary>
    static string DecompressFilelist(WWWLoaderEx loader)
    {
        byte[] bytes = loader.Bytes;

        bool binary = false;
        int len = Mathf.Min(1024, bytes.Length);
        for (var i = 0; i < len; ++i)
        {
            byte ch = bytes[i];
            if (ch == (byte)'\r' || ch == (byte)'\n') { continue; }
            if (ch < 32 || ch > 126) { binary = true; break; }
        }

        if (binary)
        {
            bytes = ZipUtils.Decompress2(bytes);
        }

        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Requests each named download with a shared callback. Asset bundles go straight to
    /// parse_asset, and other items are queued with their bytes on _parse_thread for parse_data.
    /// Once all downloads are done, the state name is queued with null data.
    /// </summary>
    public static IEnumerator LoadAndParseDatas(List<string> names, ParseDataHandler parse_data, ParseAssetHandler parse_asset, string state)
    {
        Log.LogGameState("LoadAndParseDatas, state:{0}, names:{1}", state, StringUtils.FormatList(names));
        if(_parse_thread == null)
        {
            _parse_thread = new ParseDataThread();
        }
        ItemLoadedCallback on_loaded = delegate (DownloadItem item)
        {
            if (item.IsAssetBundle)
            {
                Log.LogGameState("parse item:" + item.BaseName);
                parse_asset(item);
            }
            else
            {
                // The item's relative path name becomes the name argument that parse_data
                // receives.
                _parse_thread.Add(item.RelPathname, item.Bytes, parse_data);
            }
        };

        List<DownloadItem> items = new List<DownloadItem>();
        foreach (string name in names)
        {
            DownloadItem item = DownloadManager.GetDownload(name, true);
            item.SetCallback(on_loaded);
            items.Add(item);
        }

        // Callbacks may have fired during download; this loop only waits until every item reports
        // done.
        while (!DownloadHelper.IsAllDone(items)) { yield return 100; }

        // The marker is queued after every data item, so if the thread handles entries in the
        // order added, the state is marked loaded only after those items.
        _parse_thread.Add(state, null, _SetParseState);
    }

    /// <summary>
    /// Matches the parse handler signature so it can travel through the parse queue; name carries
    /// the state string and data is null.
    /// </summary>
    static void _SetParseState(string name, byte[] data)
    {
        LoadDataState.SetLoaded(name);
    }

    /// <summary>
    /// Downloads the files CacheManager reports as missing for the numeric version, showing byte
    /// progress on the big loading screen. Errors set CheckResHasError and the error title, but the
    /// loop keeps waiting until the loader is done.
    /// </summary>
    static IEnumerator CheckLostRes(string res_ver, uint res_ver2)
    {
        CheckResHasError = false;
        Log.LogInfo("CheckLostRes, res_ver:{0}=>{1}", res_ver, res_ver2);

        List<resource.FileInfo> losted_files = CacheManager.GetLostedFiles(res_ver2);
        CacheLoader cache_loader = new resource.CacheLoader();
        cache_loader.Init(losted_files);

        // The loader runs as its own task while this coroutine only polls it.
        Task.Run(cache_loader.Load2Cache());

        ProgressFormater format = delegate(float cur, float max)
        {
            // Bytes become megabytes: cur 5242880 and max 10485760 give "5.00/10.00M (50.00%)";
            // for lang_id "cn1" the unit is 兆.
            cur = cur / 1024 / 1024;
            max = max / 1024 / 1024;
            float progress = cur * 100 / max;
            if (BuilderConfig.lang_id == "cn1")
            {
                return string.Format("{0:N2}/{1:N2}兆 ({2:N2}%)", cur, max, progress);
            }
            else
            {
                return string.Format("{0:N2}/{1:N2}M ({2:N2}%)", cur, max, progress);
            }
        };
        BaseMM.big_loading.SetProgress(cache_loader, format);

        while (!cache_loader.IsDone)
        {
            yield return null;
            if (cache_loader.HasError)
            {
                BaseMM.big_loading.SetErrorTitle(cache_loader.LastError);
                CheckResHasError = true;
            }
        }

        // Detaches the loader from the progress display once it is done.
        BaseMM.big_loading.SetProgress(null, null);
        Log.LogGameState("CheckLostRes Done, size:{0:N0}, max:{1:N0}", Caching.spaceOccupied, Caching.maximumAvailableDiskSpace);
    }

    /// <summary>
    /// Loads, parses and registers the shared file list, fetches missing files, then loads shared
    /// data; InitSharedAssetsOK becomes true only when every step got through.
    /// </summary>
    internal static IEnumerator UpdateShareAssets(string res_ver)
    {
        uint res_ver2 = FileListUtils.ParseVer(res_ver);

        Log.LogInfo("UpdateShareAssets, res_ver:{0}=>{1}", res_ver, res_ver2);
        // Each early exit below leaves this false, which is what _StartBase checks.
        InitSharedAssetsOK = false;

        share_dir = Config.ShareAssetPath;
        remote_version_info1 = AppLoader.remote_version_info1;

        Log.LogInfo("use_new_filelist:{0}, share_dir:{1}", use_new_filelist, share_dir);
        BaseMM.big_loading.SetLoadingTitle(LocalLang.GetLang("stat_load_filelist"));

        //>>>1, load filelist
        yield return Task.Call(LoadFileList(remote_version_info1, share_dir, true));
        if (_loaded_filelist == null)
        {
            BaseMM.big_loading.SetErrorTitle("File list loading failed! " + _filelist_error);
            yield break;
        }
        Log.LogInfo("parse filelist, share_dir:{0}", share_dir);
        resource.FileList flist = new resource.FileList();
        var content_url = Config.PrivateAssetbundlesUrl(share_dir);
        yield return Task.Call(flist.Parse(content_url, _loaded_filelist, null));

        Log.LogInfo("ParseFileList, share_dir:{0}, has_eror:{1}, count:{2}", share_dir, flist.HasError, flist.Count);
        if (flist.HasError || flist.Count == 0)
        {
            BaseMM.big_loading.SetErrorTitle("parse filelist failed! has_error:" + flist.HasError + ", count:" + flist.Count);
            // Marking the list dirty makes the next run download it again instead of reusing the
            // cached copy that failed to parse.
            SetFileListDirty(share_dir);
            yield break;
        }
        // This entry is dropped before the list is handed to FileManager and CacheManager.
        flist.Remove("share_data/plugins/GameBase.dll.gz");
        _share_filelist = flist;

        FileManager.SetFilelist(flist, false);
        CacheManager.BuildCacheList(flist.rel_pathname_map);

        // The font is loaded before the lost-resource check; a missing font is logged there but
        // does not stop this method.
        if (BaseApp.need_load_font)
        {
            yield return Task.Call(LoadFont());
        }

        BaseMM.big_loading.SetLoadingTitle(LocalLang.GetLang("stat_check_res_update"));
        yield return Task.Call(CheckLostRes(res_ver, res_ver2));
        if (CheckResHasError)   { yield break; }


        //>>> 2. 加载共享数据
        BaseMM.big_loading.SetLoadingTitle(LocalLang.GetLang("stat_load_share_datas"));
        List<string> share_data_names = GetShareDataNames();
        // Groups the shared data under LoadDataState.ShareAssets, which waiters can poll with
        // WaitData.
        yield return Task.Call(LoadAndParseDatas(share_data_names, ParseShareData, ParseShareAsset, LoadDataState.ShareAssets));

        yield return Task.Call(LoadEditorAssets("share_assetbundles"));

        InitSharedAssetsOK = true;
    }

    public static bool InitPrivateAssetsOK { get; private set; } = false;
    public static bool IsNeedRestart { get; private set; } = false;

    /// <summary>
    /// Loads a per-directory list after the shared one. It sets IsNeedRestart when the directory or
    /// its list version differs from one already loaded, and InitPrivateAssetsOK only on success or
    /// when there is nothing new to load.
    /// </summary>
    internal static IEnumerator UpdatePrivateAssets(string dir_name, string res_ver)
    {
        InitPrivateAssetsOK = false;
        IsNeedRestart = false;

        uint res_ver2 = FileListUtils.ParseVer(res_ver);
        int pv = BaseApp.PreviewVersion;

        BaseMM.big_loading.SetLoadingTitle(Lang.GetString("loading_get_private_filelist"));
        Log.LogInfo("UpdatePrivateAssets, dir_name:{0}, res_ver:{1}=>{2}, pv:{3}", dir_name, res_ver, res_ver2, pv);

        // Once a private directory has been chosen, switching to another one within the same run
        // needs a restart.
        if(private_dir != null && private_dir != dir_name)
        {
            Log.LogError("dir changed! need restart");
            IsNeedRestart = true;
            yield break;
        }

        // The shared directory is already loaded, so this counts as success without any work.
        if (dir_name == share_dir)
        {
            Log.LogInfo("is same dir, pass");
            InitPrivateAssetsOK = true;
            yield break;
        }

        RemoteIniFile remote_vi = remote_version_info2 = new RemoteIniFile();
        remote_vi.Load(dir_name, Config.cfgs);
        string remote_version_num = remote_vi.GetFlistVer();

        // After one successful private load, a later call never reloads: an equal remote version
        // reports OK, a different one asks for a restart.
        if(_private_filelist_version_num != null)
        {
            if(_private_filelist_version_num != remote_version_num)
            {
                IsNeedRestart = true;
            }
            else
            {
                InitPrivateAssetsOK = true;
            }
            yield break;
        }

        // Set before loading, so even a failed attempt locks this directory for the run.
        private_dir = dir_name;
        //>>>1, load filelist
        yield return Task.Call(LoadFileList(remote_vi, dir_name, false));
        if (_loaded_filelist != null)
        {
            resource.FileList flist = new resource.FileList();
            var filelist_url = Config.PrivateAssetbundlesUrl(private_dir);
            yield return Task.Call(flist.Parse(filelist_url, _loaded_filelist, null));

            Log.LogGameState("ParseFileList, private_dir:{0}, has_eror:{1}, count:{2}", private_dir, flist.HasError, flist.Count);
            if (flist.HasError || flist.Count == 0)
            {
                BaseMM.big_loading.SetErrorTitle("parse filelist failed! has_error:" + flist.HasError + ", count:" + flist.Count);
                // Forces a fresh download of this directory's list on the next attempt.
                SetFileListDirty(dir_name);
                yield break;
            }

            // Tags every entry with BaseApp.PreviewVersion before the list is registered.
            flist.SetAllPv(BaseApp.PreviewVersion);

            FileManager.SetFilelist(flist, true);
            CacheManager.BuildCacheList(flist.rel_pathname_map);
            // Expired assets are removed only on the private path, after the new cache list is
            // built.
            CacheManager.RemoveExpiredAssets();

            BaseMM.big_loading.SetLoadingTitle(Lang.GetString("loading_check_update"));
            yield return Task.Call(CheckLostRes(res_ver, res_ver2));
            if (CheckResHasError) { yield break; }

            yield return Task.Call(LoadEditorAssets(dir_name));

            InitPrivateAssetsOK = true;
            // Recorded only after success, so a failed attempt leaves this null and the next call
            // tries again.
            _private_filelist_version_num = remote_version_num;
        }
    }

    static IEnumerator LoadEditorAssets(string folder = "share_assetbundles")
    {
        yield return null;
    }

    /// <summary>
    /// Registers every .lua file under data/lua/ by its path relative to private_path, with slashes
    /// normalised and ".gz" appended. For example, D:/p/data/lua/a.lua becomes data/lua/a.lua.gz.
    /// Unlike ParseShareData, the bytes are passed as read, without decompression.
    /// </summary>
    static void LoadEditorLua(string private_path)
    {
        List<string> list = findAllFiles(private_path + "data/lua/", ".lua");
        foreach (string file in list)
        {
            string rel_path = file.Replace(private_path, "").Replace("\\", "/") + ".gz";
            SparkLua.AddLua(rel_path, File.ReadAllBytes(file));
        }
    }

    /// <summary>
    /// For lang_id "cn" it reads lang.txt; any other id x reads lang--lx.txt, for example "en"
    /// gives lang--len.txt.
    /// </summary>
    static void LoadEditorLang(string private_path)
    {
        string url = private_path + "data/lang/";
        string lang_id = BuilderConfig.lang_id;
        if(lang_id == "cn")
        {
            url = url + "lang.txt";
        }
        else
        {
            url = url + "lang--l" + lang_id + ".txt";
        }
        Lang.LoadString(File.ReadAllText(url));
    }

    /// <summary>
    /// Recursive and depth-first: a folder's own matches come before those of its subfolders, and
    /// the extension test is case-sensitive.
    /// </summary>
    static List<string> findAllFiles(string folder, string ext)
    {
        List<string> flist = new List<string>();
        foreach (var file in Directory.GetFiles(folder))
        {
            if (file.EndsWith(ext)) { flist.Add(file); }
        }
        foreach (var file in Directory.GetDirectories(folder))
        {
            flist.AddRange(findAllFiles(file, ext));
        }
        return flist;
    }

    /// <summary>
    /// Waits for the font bundle. If its main object is not a Font, it logs and returns without
    /// failing the caller.
    /// </summary>
    static IEnumerator LoadFont()
    {
        //>>>載入字體
        string font_name = BaseApp.font_name + ".ab";

        Log.LogGameState("Load font, name:{0}", font_name);
        DownloadItem www = DownloadManager.GetDownload(font_name, false);
        while (!www.IsDone)
        {
            yield return null;
        }

        Font font = www.MainObj as Font;
        if (font == null)
        {
            Log.LogError("Cant load font!");
            yield break;
        }
        BaseApp.InitFont(font, true);
        // Keeping the item in a static field holds a reference to the loaded font bundle.
        _font_www = www;
    }
    internal static bool InitSharedAssetsOK { get; private set; }
    static DownloadItem _font_www = null;
    static FileList _share_filelist = null;

    /// <summary>
    /// Reads the list that UpdateShareAssets has just registered with FileManager. Under packs/, a
    /// "shaders" entry adds the fixed name packs/shaders.sdr and an "emoji" entry adds its own
    /// path. Under data/, only lang, ui and lua entries are taken. Packs come first, so their names
    /// are requested first.
    /// </summary>
    static List<string> GetShareDataNames()
    {
        List<string> names = new List<string>();
        FileList flist = resource.FileManager.GetFileList();

        foreach (resource.FileInfo info in flist.FindFiles("packs/"))
        {
            if (info.basename == "shaders")
            {
                names.Add("packs/shaders.sdr");
            }
            else if(info.basename == "emoji")
            {
                names.Add(info.rel_pathname);
            }
        }

        foreach (resource.FileInfo info in flist.FindFiles("data/"))
        {
            if (info.rel_pathname.StartsWith("data/lang/"))
            {
                names.Add(info.rel_pathname);
            }
            else if (info.rel_pathname.StartsWith("data/ui/"))
            {
                names.Add(info.rel_pathname);
            }
            else if (info.rel_pathname.StartsWith("data/lua/"))
            {
                names.Add(info.rel_pathname);
            }
        }

        return names;
    }

    /// <summary>
    /// Only the bundle whose base name is shaders is handled here; other asset bundles are
    /// downloaded but not processed.
    /// </summary>
    static void ParseShareAsset(DownloadItem item)
    {
        if (item.BaseName == "shaders")
        {
            ShaderManager.AddShaders(item);
        }
    }

    /// <summary>
    /// Called through _parse_thread with the relative path and raw bytes. Any name containing "lua"
    /// has its bytes decompressed into SparkLua. Other names are decompressed as UTF-8 text and
    /// routed by prefix: data/lang/game_ui is ignored, data/lang/lang goes to Lang,
    /// share_data/config/adatation to the aspect config, and anything else is logged as unknown.
    /// </summary>
    static void ParseShareData(string name, byte[] data)
    {
        // The test looks anywhere in the name, so data/lua/x.lua.gz takes this branch, and so
        // would any other name containing "lua".
        if (name.Contains("lua"))
        {
            SparkLua.AddLua(name, ZipUtils.Decompress2(data));
            return;
        }

        string text = ZipUtils.Decompress2(data, Encoding.UTF8);
        if (!name.StartsWith("data/lang/game_ui"))
        {
            if (name.StartsWith("data/lang/lang"))
            {
                Lang.LoadString(text);
                return;
            }
            else if (name.StartsWith("share_data/config/adatation"))
            {
                GameObjectUtils.ParseAspectConfig(text);
                return;
            }
            else
            {
                Log.LogError("ParseShareData, unknown:{0}", name);
            }
        }
    }

}

/// <summary>
/// A set of state names that have finished loading. It is guarded by a lock on the set itself,
/// since SetLoaded can run from the parse queue while coroutines poll IsLoaded.
/// </summary>
public static class LoadDataState
{
    public const string ShareAssets = "ShareAssets";
    static HashSet<string> _load_data_state = new HashSet<string>();

    public static bool IsLoaded(string state)
    {
        lock (_load_data_state)
        {
            return _load_data_state.Contains(state);
        }
    }

    public static void SetLoaded(string state)
    {
        Log.LogGameState("SetLoaded, state:{0}", state);
        lock (_load_data_state)
        {
            if (!_load_data_state.Contains(state))
            {
                _load_data_state.Add(state);
            }
        }
    }

    /// <summary>
    /// Returns at once, without logging, when the state is already loaded; otherwise it polls once
    /// per step until SetLoaded adds it.
    /// </summary>
    public static IEnumerator WaitData(string state)
    {
        if (!IsLoaded(state))
        {
            Log.LogGameState("WaitData, state:{0}", state);
            while (!IsLoaded(state))
            {
                yield return null;
            }
            Log.LogGameState("WaitData, done, state:{0}", state);
        }
    }
}
