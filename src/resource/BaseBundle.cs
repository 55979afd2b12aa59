/*
 * Loads one listed file per DownloadItem, from local storage or over HTTP, and when it is an asset
 * bundle turns the bytes into an AssetBundle registered with AssetBundleManager. The work is an
 * iterator, LoadingProc, that the constructor starts and UpdateLoading advances one step per call,
 * so a load spreads across frames; the LoadingConfig from FileManager picks sync or async file
 * reading and bundle creation. SetDone only marks completion; the queued callbacks run later,
 * once, from EndLoading. Accessors then hand out the result as text, raw or decompressed bytes, a
 * texture, or bundle objects, and some of them consume the raw bytes or unload the bundle's file
 * data.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using UnityEngine;
using resource;

namespace resource
{
    /// <summary>
    /// Asset name and type for a preload setting; the code here reads only whether one is present,
    /// in the dumps, and SpeedUp clears it.
    /// </summary>
    public class PreloadInfo
    {
        public string name;
        public Type type;
    }

    public class LoadingConfig
    {
        // 是 *.ab 格式的文件
        public bool is_ab;

        // 是否需要解压
        public bool is_compress;

        // 是远程文件地址(http)
        public bool is_remote;

        // 文件使用的url
        public string url;

        // 支持LoadFromFile
        public bool support_file_sync;

        // 使用LoadFromFile加载, 必须是 support_file_sync 为true才有效
        public bool load_file_sync;

        // true: 需要异步加载assetbundle
        public bool load_ab_async;

        // 预加载设置 (含name, type)
        public PreloadInfo preload;
    }


    /// <summary>
    /// Each item made from a FileInfo gets a unique _id, which is passed with the path to every
    /// AssetBundleManager call it makes.
    /// </summary>
    public class DownloadItem : IProgress, IDump
    {
        // 业务层自由使用
        public object data;
        public GetPreloadInfos GetPreloadInfos;

        FileInfo _info;
        LoadingConfig _cfg;
        int _frame_create;
        bool _has_destroy;

        // DumpFile 时不输出多次
        int _id;
        /// <summary>
        /// Set once the file bytes are in memory, before any bundle creation; DownloadManager uses
        /// it to stop counting a remote item against the remote cap.
        /// </summary>
        bool _has_load_file;

        /// <summary>
        /// Holds the LoadingProc iterator; set to null once loading is done or by ClearAll.
        /// </summary>
        IEnumerator _load_fn;
        int _bytes_loaded = 0;
        int _bytes_total = 0;
        int _frame_loaded = 0;
        bool _is_done;
        bool _is_lost;
        string _error;
        AssetBundleInfo _ab;
        /// <summary>
        /// True after the bundle's file data was unloaded with false, so UnloadAssetbundle acts at
        /// most once per loaded bundle; reset when a bundle is assigned.
        /// </summary>
        bool _has_unload_false;
        string _loaded_text;
        byte[] _loaded_bytes;
        byte[] _decoded_bytes;
        Texture2D _dynamic_added_tex;
        bool _has_init_main_go;
        ItemLoadedCallback _callback;
        /// <summary>
        /// 几个正交的特性:
        ///  1) 由上层调用的SpeedUp
        /// </summary>
        bool _is_speedup = false;
        /// <summary>
        /// Handles of the request in flight, kept so SpeedUp can raise their priority and ClearAll
        /// can dispose or unload them.
        /// </summary>
        WWWLoaderEx _tmp_loader;
        AssetBundleCreateRequest _tmp_abcr;
        AssetBundleRequest _tmp_abr;
        /// <summary>
        /// Source of _id: starts at 1 and rises by one per item built by the FileInfo constructor;
        /// the lost-item constructor leaves _id at 0.
        /// </summary>
        static int s_next_id = 1;


        // 大部分不会发生, 文件被删除了!?
        public DownloadItem(string name)
        {
            // The item is done with an error from birth and has no config or file info; the
            // null-guarded accessors return null or false for it.
            SetDone("lost! name=" + name);
            _is_lost = true;
        }

        // 正常情况会调用这个构造函数
        public DownloadItem(FileInfo info, bool is_fastest)
        {
            _info = info;
            _cfg = FileManager.GetLoadConfig(info, is_fastest);
            _frame_create = Time.frameCount;
            _id = s_next_id++;

            _has_load_file = false;
            // The first MoveNext runs LoadingProc up to its first yield: for a sync file read with
            // sync bundle creation that is the whole load, so the item can already be done when
            // the constructor returns; in every case the sync or async file branch is already
            // chosen here.
            _load_fn = LoadingProc();
            _load_fn.MoveNext();
        }

        ~DownloadItem()
        {
        }


        public bool HasDestroy
        {
            get { return _has_destroy; }
        }

        public FileInfo info
        {
            get { return _info; }
        }

        public bool IsRemote
        {
            get { return _cfg.is_remote; }
        }

        public void Dump(StringBuilder sb, string sp)
        {
            sb.AppendFormat("{0}DownloadItem", sp);
            if (_info != null) sb.AppendFormat(", rel_pathname:{0}", _info.rel_pathname);
            // The three digits after async mean: 1 if the file is not read synchronously, 1 if the
            // bundle is created asynchronously, 1 if a preload is set; e.g. async:110 for an async
            // download with async bundle creation and no preload.
            if (_cfg != null) sb.AppendFormat(", is_ab:{0}, async:{1}{2}{3}", _cfg.is_ab, _cfg.load_file_sync ? 0 : 1, _cfg.load_ab_async ? 1 : 0,
                _cfg.preload==null? 0: 1);
            sb.AppendFormat(", is_done:{0}", _is_done);
            // Counted in frames, from construction to SetDone.
            if (_is_done) sb.AppendFormat(", time_load:{0}", _frame_loaded - _frame_create);
            if (_error != null) sb.AppendFormat(", error:{0}", _error);
            sb.Append("\n");
        }

        /// <summary>
        /// 不要修改此接口, 是给 DownloadManager.CancelAll 用的
        /// </summary>
        public void ClearAll()
        {
            // Lost items have no config, so for them only the flags and references below are
            // reset.
            if (_cfg != null)
            {
                // A load still running is stopped: its download is freed, and a bundle that its
                // creation still makes is unloaded.
                if (!_is_done)
                {
                    if (_tmp_loader != null)
                        _tmp_loader.Dispose();
                    AssetBundleCreateRequest req = _tmp_abcr;
                    if (req != null)
                    {
                        // The lambda captures the local req rather than the field, so it still
                        // finds the request after _tmp_abcr is cleared.
                        Action<AsyncOperation> unload = op => { if (req.assetBundle != null) req.assetBundle.Unload(true); };
                        if (req.isDone)
                            unload(req);
                        else
                            req.completed += unload;
                    }
                }
                if (_ab != null)
                {
                    AssetBundleManager.Unload(_info.rel_pathname, _id, true);
                    _ab = null;
                }

                _loaded_text = null;
                _loaded_bytes = null;
                if (_info.is_dynamic_added)
                {
                    AssetDestroyer.Destroy(_dynamic_added_tex);
                    _dynamic_added_tex = null;
                }
            }
            
            // From now on HasDestroy is true, and DownloadManager.GetDownload builds a fresh item
            // for the same name instead of returning this one.
            _has_destroy = true;
            _cfg = null;
            _info = null;
            _load_fn = null;
            _callback = null;
        }

        public void UpdateLoading()
        {
            if (!_is_done)
            {
                // One iterator step per call; DownloadManager decides each frame whether this item
                // gets its step. Dropping the iterator when done releases the buffers it still
                // references.
                _load_fn.MoveNext();
                if (_is_done)
                    _load_fn = null;
            }
        }

        internal void EndLoading()
        {
            // The temporary handles only matter while loading, so they are dropped before the
            // callbacks run.
            _tmp_loader = null;
            _tmp_abcr = null;
            _tmp_abr = null;
            if (_callback != null)
            {
                // Each callback runs on its own, so one that throws does not keep the others from hearing.
                foreach (ItemLoadedCallback cb in _callback.GetInvocationList())
                {
                    try {
                        cb(this);
                    } catch (Exception ex) {
                        Log.LogError("_SetComplete, callback error! name:{0}, error:{1}", RelPathname, ex.Message);
                    }
                }
                // Cleared so each callback fires once; a later SetCallback runs its callback at
                // once because the item is done.
                _callback = null;
            }
        }

        public void SpeedUp()
        {
            // A second call does nothing, including not moving the item in the loading list again.
            if (_is_speedup)
                return;
            _is_speedup = true;

            if (_cfg != null)
            {
                // Only flags that later steps still read have an effect: load_ab_async is checked
                // after the file arrives, so a speed-up before then makes the bundle load
                // synchronously, while the file branch was chosen at construction.
                if (_cfg.support_file_sync)
                    _cfg.load_file_sync = true;

                _cfg.load_ab_async = false;
                _cfg.preload = null;
            }

            // 通知系统调清优先级
            SetPriority(_tmp_loader, _tmp_abcr, _tmp_abr);
            // Moves the item to the front of the loading list so it is stepped before the
            // per-frame caps run out.
            DownloadManager.Speedup(this);
        }

        /// <summary>
        /// null是没有原地初始化加载对象
        /// </summary>
        void SetPriority(WWWLoaderEx loader, AssetBundleCreateRequest abrq, AssetBundleRequest abr)
        {
            // Each handle is optional and a null one is skipped; speed-up maps to High thread
            // priority and priority 1, otherwise to Normal and 0.
            if (loader != null)
                loader.Priority = _is_speedup ? ThreadPriority.High : ThreadPriority.Normal;

            if (abrq != null)
                abrq.priority = _is_speedup ? 1 : 0;

            if (abr != null)
                abr.priority = _is_speedup ? 1 : 0;
        }

        // _tmp_loader, _tmp_abcr, _tmp_abr:
        // 仅在SetDone前有效, 在外部使用时小心判 null

        // 文件已经加载
        public bool HasLoadFile { get { return _has_load_file; } }


        /// <summary>
        /// 加载数据, 按照平台和选项情况会分不同的加载过程
        /// </summary>
        IEnumerator LoadingProc()
        {
            LoadingConfig cfg = _cfg;
            byte[] bytes = null;
            _bytes_loaded = 0;
            _bytes_total = info.size;

            // A sync read finishes inside the constructor's first step without yielding.
            if (cfg.load_file_sync)
            {
                // 同步
                bytes = FileManager.ReadAllBytes(cfg.url, info.rel_pathname, true);
            }
            else
            {
                // 异步
                yield return null; // 让之前所有的异步下载都优先启动
                WWWLoaderEx loader;

                // Retries only while CacheManager.ReportCacheError returns true and the list gives
                // a non-null download url; cfg is the same object as _cfg, so Url and the dumps
                // then show the retried address.
                do
                {
                    _bytes_loaded = 0;  // 仅仅本次有效
                    _bytes_total = info.size; // info.size 可动态变化

                    // Each attempt builds a new loader from cfg.url, which the loop condition may
                    // have replaced.
                    loader = new WWWLoaderEx(cfg.url, info.size);
                    SetPriority(_tmp_loader = loader, null, null);
                    while (!loader.IsDone)
                    {
                        // Refreshes the progress that GetLoaded reports, once per step.
                        _bytes_loaded = (int)loader.GetLoaded();
                        yield return null;
                    }

                    if (!loader.HasError)
                        break;

                    // 请求重新下载 (较旧版本缓存出错)
                    loader.Dispose();
                    // The retry fetches from the list's own (server) url, not the cached copy that failed.
                } while (CacheManager.ReportCacheError(info) && (cfg.url = info.GetDownloadUrl()) != null);

                // Success leaves the loop through break, so only the failure path, after retries
                // give up, ends here.
                if (loader.HasError)
                {
                    SetDone(loader.Error);
                    yield break;
                }

                bytes = loader.Bytes;
                loader.Dispose();
            }

            CacheManager.UpdateToCache(info.rel_pathname, bytes); // 其实sync与否无所谓了, 因为是on_HttpDone处理
            // From here loaded and total both equal the real byte count, e.g. 2048 of 2048 even if
            // the listed size differed; ProcessDone adds this total to DownloadManager.totalSize.
            _bytes_loaded = _bytes_total = bytes.Length;
            _has_load_file = true;

            // 处理AB类型
            if (cfg.is_ab)
            {
                // A bundle already registered for this path is reused, and no new bundle is
                // created from the bytes.
                AssetBundleInfo ab = AssetBundleManager.Reuse(info.rel_pathname, _id);
                if (ab == null)
                {
                    // Decompression happens only when creating a new bundle, after the raw bytes
                    // went to the cache.
                    if (cfg.is_compress)
                        bytes = ZipUtils.Decompress2(bytes);

                    AssetBundle ab_tmp = null;

                    if (cfg.load_ab_async)
                    {
                        // 另外: 可以再调优化: LoadFromMemoryAsync 内存拷贝至C++端是同步的
                        AssetBundleCreateRequest req = AssetBundle.LoadFromMemoryAsync(bytes);
                        if (req == null)
                        {
                            SetDone("call AssetBundle.CreateFromMemory failed.");
                            yield break;
                        }

                        SetPriority(null, _tmp_abcr = req, null);
                        // Waits across frames; meanwhile SpeedUp can raise this request's priority
                        // through _tmp_abcr.
                        while (!req.isDone)
                        {
                            yield return null;
                        }
                        ab_tmp = req.assetBundle;
                    }
                    else
                    {
                        ab_tmp = AssetBundle.LoadFromMemory(bytes);
                    }

                    if (ab_tmp != null)
                    {
                        ab = AssetBundleManager.Add(info.rel_pathname, _id, ab_tmp);
                    }
                }

                // Covers both a missing reused bundle whose creation failed and a null result from
                // LoadFromMemory or the request.
                if (ab == null)
                {
                    SetDone("ab is null.");
                    yield break;
                }
                _ab = ab;
                _has_unload_false = false;
                // For paths not ending in .ab this takes the main object right away, which unloads
                // the bundle's file data; .ab bundles stay whole until an accessor reads them.
                TryFreeAssetBundle();
            }
            else
            {
                // Non-bundle files keep their raw bytes for Text, Bytes, DecodedBytes or
                // DynamicTexture.
                _loaded_bytes = bytes;
            }

            SetDone(null);
        }

        /// <summary>
        /// Marks completion with an optional error (null means success) and stamps the frame used
        /// for the load time; callbacks wait for EndLoading.
        /// </summary>
        private void SetDone(string error)
        {
            if (error != null)
            {
                Log.LogError("Set Done, error:{0}, rel_pathname:{1}", error, RelPathname);
            }

            _is_done = true;
            _error = error;
            _frame_loaded = Time.frameCount;
        }

        public void SetCallback(ItemLoadedCallback cb)
        {
            // An item that is already done, such as a lost one or one loaded in its constructor,
            // runs the callback now on the caller's stack and does not store it.
            if (IsDone)
            {
                cb(this);
                return;
            }

            _callback += cb;
        }

        private void TryFreeAssetBundle()
        {
            if (!_info.rel_pathname.EndsWith(".ab"))
            {
                UnityEngine.Object obj = MainObj;
            }
        }

     
        public override string ToString()
        {
            string str = string.Format("DownloadItem, name:{0}, is_done:{1}", _info==null ? null : _info.rel_pathname, _is_done);
            // Uses the same three-digit code as Dump, shown here under sync.
            if (_cfg != null) str += string.Format(", load_time:{0}, sync:{1}{2}{3}, _is_speedup:{4}, ab:{5}, url:{6}",
                _frame_loaded - _frame_create, _cfg.load_file_sync ? 0 : 1, _cfg.load_ab_async ? 1 : 0, _cfg.preload==null ? 0 : 1, _is_speedup, _ab!=null && _ab.HasAB, _cfg.url);
            return str;
        }

        public float GetLoaded()
        {
            return _bytes_loaded;
        }
        public float GetTotal()
        {
            return _bytes_total;
        }

        public string BaseName { get { return _info == null ? null : _info.basename; } }
        public string RelPathname { get { return _info == null ? null : _info.rel_pathname; } }
        public string Url { get { return _cfg == null ? null : _cfg.url; } }
        public bool IsDone { get { return _is_done; } }
        public bool IsLost { get { return _is_lost; } }
        public bool HasError { get { return _error != null; } }
        public string Error { get { return _error; } }
        public bool IsDynamicAdded { get { return _info.is_dynamic_added; } }

        public bool IsAssetBundle
        {
            get { return _cfg != null && _cfg.is_ab; }
        }


        /// <summary>
        /// 释放assetbundle的MemoryFile
        /// 参考: http://docs.unity3d.com/ScriptReference/AssetBundle.html
        /// </summary>
        public void UnloadAssetbundle()
        {
            // The flag limits the unload to one call per bundle; reading MainObj or AllObjs
            // triggers it.
            if (_ab != null && !_has_unload_false)
            {
                _has_unload_false = true;
                if (_info != null)
                    AssetBundleManager.Unload(_info.rel_pathname, _id, false);
            }
        }

        public Texture2D DynamicTexture
        {
            get {
                // Built once from the raw bytes of a dynamically added file; LoadImage replaces
                // the 2x2 size. The raw bytes are then dropped, so Text and Bytes return null
                // afterwards, and once Text has consumed them no texture can be built.
                if (_dynamic_added_tex == null && _loaded_bytes != null && _info.is_dynamic_added)
                {
                    _dynamic_added_tex = new Texture2D(2, 2);
                    _dynamic_added_tex.LoadImage(_loaded_bytes);
                    _loaded_bytes = null;
                }
                return _dynamic_added_tex;
            }
        }

        public UnityEngine.Object MainObj
        {
            get
            {
                if (_ab == null)
                    return null;

                UnityEngine.Object obj = _ab.MainObj;
                // The object is taken before UnloadAssetbundle runs, so it is fetched while the
                // bundle is still fully loaded.
                UnloadAssetbundle();
                return obj;
            }
        }

        public UnityEngine.Object LoadedMainObj
        {
            // Unlike MainObj this does not unload, and it needs _ab to be set.
            get { return _ab.LoadedMainObj; }
        }

        /// <summary>
        /// 初始化对象树
        /// </summary>
        /// true: 初始化, false: 已经初始化过了
        public bool InitMainGo(uint clear_mask)
        {
            // The flag is set before the main object is checked, so a failed attempt is not
            // retried and later calls return false.
            if (_has_init_main_go)
                return false;

            _has_init_main_go = true;

            GameObject main_go = LoadedMainObj as GameObject;
            if (main_go == null)
            {
                Log.LogError("InitMainGo, no main_go, name:{0}", BaseName);
                return false;
            }

            // The object is left inactive; a clear_mask of 0 skips the clearing.
            main_go.SetActive(false);
            if (clear_mask != 0)
            {
                GameObjectUtils.ClearByMask(main_go, clear_mask);
            }

            return true;
        }

        public UnityEngine.Object[] AllObjs
        {
            get
            {
                UnityEngine.Object[] objs = this._ab.AllObjs;
                this.UnloadAssetbundle();
                return objs;
            }
        }

        public UnityEngine.Object LoadObj(string name)
        {
            return this._ab.LoadObj(name);
        }

        public string Text
        {
            get
            {
                // Decoded once as UTF-8, then the raw bytes are released, so Bytes returns null
                // after the first Text read.
                if (_loaded_text == null && _loaded_bytes != null)
                {
                    _loaded_text = Encoding.UTF8.GetString(_loaded_bytes);
                    _loaded_bytes = null;
                }
                return _loaded_text;
            }
        }

        public byte[] Bytes { get { return _loaded_bytes; } }

        public byte[] DecodedBytes
        {
            get
            {
                if (_decoded_bytes == null)
                {
                    // Cached after the first call; a null result is computed again on the next
                    // call.
                    _decoded_bytes = ZipUtils.DecompressFast(_loaded_bytes);
                }
                return _decoded_bytes;
            }
        }

        public void CollectResUse(ResUseInfo info)
        {
            if (_ab != null)
                _ab.CollectResUse(info);
        }
    }

} // namespace resource
