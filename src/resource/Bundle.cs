/*
 * Loads a group of download items and reports when all of them have finished, by polling rather
 * than by events from the items. A bundle not finished at construction goes into a static list,
 * and UpdateLoading, called each frame from outside, runs CheckDone on every listed bundle until
 * it completes and leaves the list. Subclasses choose the items in CollectAllItems, add dependency
 * items in ParseDepends, react in OnLoadDone and produce the result in OnBuild, which Build calls
 * only after checking completion and errors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace resource
{
    /// <summary>
    /// A load of one main file and the files it depends on. With has_depends the main item is a
    /// bundle whose text asset "deps" holds key=value lines (UIBundle2: atlas=a,b / texs=c /
    /// names=main,item); ParseDepends adds the items they name once the main item is done.
    /// When every item is done, OnLoadDone runs (only without errors) and OnLoaded fires once.
    /// </summary>
    public abstract class BaseBundle
    {
        protected string _config;
        protected bool _is_fastest;
        // true: Build 不等依赖加载完 (UIBundle2 先构建, 依赖到齐后再 reload)
        protected bool _always_build;
        protected DownloadItem _item;
        protected Dictionary<string, DownloadItem> _dep_items = new Dictionary<string, DownloadItem>();
        protected Dictionary<string, string> _deps = new Dictionary<string, string>();

        List<DownloadItem> _items = new List<DownloadItem>();
        bool _has_depends;
        bool _deps_parsed;
        bool _is_done;
        string _error;
        Action<BaseBundle> _on_loaded;

        // 加载中的包, 由 DownloadManager 的循环每帧检查
        static List<BaseBundle> s_loading = new List<BaseBundle>();

        protected BaseBundle(string config, bool is_fastest, bool has_depends)
        {
            _config = config;
            _is_fastest = is_fastest;
            _has_depends = has_depends;
            // CollectAllItems is virtual and runs inside the base constructor, so an override sees
            // the subclass's field initializers but nothing set in the subclass constructor body.
            // A false result only records _error; the bundle still goes on loading, and HasError
            // then makes Build return null.
            if (!CollectAllItems())
                _error = "CollectAllItems failed, config:" + config;
            // 同步加载的项在构造时已完成, 此时即可完成
            if (!CheckDone())
                s_loading.Add(this);
        }

        public string Config { get { return _config; } }

        /// <summary>
        /// Reading IsDone can itself finish the bundle, running OnLoadDone and the OnLoaded
        /// handlers before the getter returns.
        /// </summary>
        public bool IsDone { get { return _is_done || CheckDone(); } }

        public bool HasError
        {
            get
            {
                if (_error != null)
                    return true;
                // An error on any item counts, dependency items included, so one failed dependency
                // makes Build return null.
                foreach (var item in _items)
                {
                    if (item.HasError)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Set while loading: the handler runs once when the bundle is done. Set when already
        /// done: it runs at once. Either way it is then cleared.
        /// </summary>
        public Action<BaseBundle> OnLoaded
        {
            get { return _on_loaded; }
            set
            {
                // Assignment replaces any handler still waiting, so callers who want several
                // handlers must combine the delegates themselves.
                _on_loaded = value;
                if (_is_done)
                    FireLoaded();
            }
        }

        public static void UpdateLoading()
        {
            // Walking backwards lets CheckDone remove the current bundle without skipping the
            // others; the bound check covers handlers that remove several entries, and bundles
            // added during the walk land past i and wait for the next call.
            for (int i = s_loading.Count - 1; i >= 0; i--)
            {
                // 回调中可能有新的包加入或完成
                if (i < s_loading.Count)
                    s_loading[i].CheckDone();
            }
        }

        // 收集下载项, 默认只有主项; 返回 false: 无法加载
        protected virtual bool CollectAllItems()
        {
            // Bundles built with has_depends never finish while _item is null, so an override must
            // set it.
            _item = AddDownload(_config);
            return true;
        }

        protected DownloadItem AddDownload(string name)
        {
            var item = DownloadManager.GetDownload(name, _is_fastest);
            _items.Add(item);
            return item;
        }

        protected void AddDependItem(string name, string rel_pathname)
        {
            // Keyed by name only, so a second request under the same name is ignored even with a
            // different path.
            if (_dep_items.ContainsKey(name))
                return;
            _dep_items.Add(name, AddDownload(rel_pathname));
        }

        // 由 _deps 加入依赖项
        protected virtual void ParseDepends()
        {
        }

        // 所有项加载完成且无错误
        protected virtual void OnLoadDone()
        {
        }

        protected abstract Object OnBuild();

        public Object Build()
        {
            // With _always_build the build may use items that are still loading; errors among the
            // items still block it.
            if (!_always_build && !IsDone)
            {
                Log.LogError("Build, not done, config:{0}", _config);
                return null;
            }
            if (HasError)
            {
                Log.LogError("Build, has error, config:{0}", _config);
                return null;
            }
            return OnBuild();
        }

        public void Speedup()
        {
            // The flag also covers dependency items that ParseDepends adds later through
            // AddDownload.
            _is_fastest = true;
            foreach (var item in _items)
                item.SpeedUp();
        }

        public void CollectResUse(ResUseInfo info)
        {
            foreach (var item in _items)
                item.CollectResUse(info);
        }

        bool CheckDone()
        {
            if (_is_done)
                return true;
            if (_has_depends && !_deps_parsed)
            {
                if (_item == null || !_item.IsDone)
                    return false;
                // Set before parsing so the deps are read once, even when the main item failed or
                // is not an asset bundle; in that case _deps stays empty but ParseDepends still
                // runs.
                _deps_parsed = true;
                if (!_item.HasError && _item.IsAssetBundle)
                {
                    var ta = _item.LoadObj("deps") as TextAsset;
                    if (ta != null)
                        TextParser.ParseIni(ta.text, _deps);
                }
                ParseDepends();
            }
            // Items that ParseDepends just added are already in _items, so this waits for them as
            // well.
            foreach (var item in _items)
            {
                if (!item.IsDone)
                    return false;
            }

            // Marked done and removed before any callback, so a handler that reads IsDone or sets
            // OnLoaded sees the bundle finished and, in the latter case, runs at once.
            _is_done = true;
            s_loading.Remove(this);
            if (!HasError)
            {
                try {
                    OnLoadDone();
                } catch (Exception ex) {
                    // An exception here is only logged: HasError does not change and OnLoaded
                    // still fires.
                    Log.LogError("OnLoadDone error! config:{0}, error:{1}", _config, ex.Message);
                }
            }
            FireLoaded();
            return true;
        }

        void FireLoaded()
        {
            var cb = _on_loaded;
            // Cleared before the call so each handler runs at most once.
            _on_loaded = null;
            if (cb != null)
            {
                // Each handler gets its own try, so one that throws does not stop the rest.
                foreach (Action<BaseBundle> one in cb.GetInvocationList())
                {
                    try {
                        one(this);
                    } catch (Exception ex) {
                        Log.LogError("OnLoaded error! config:{0}, error:{1}", _config, ex.Message);
                    }
                }
            }
        }
    }

    // prefab/*.ab: 主对象是 GameObject
    public class PrefabBundle : BaseBundle
    {
        public PrefabBundle(string config, bool is_fastest) : base(config, is_fastest, true)
        {
        }

        // 与 GenResVersion 的 "prefab/go_<id>.ab" 命名一致
        public static string GetResName(string res_id)
        {
            // For example res_id "12" gives "prefab/go_12.ab".
            return "prefab/go_" + res_id + ".ab";
        }

        // 包中的 prefab 本身 (不是副本)
        public GameObject Prefab
        {
            get { return _item == null ? null : _item.MainObj as GameObject; }
        }

        protected override Object OnBuild()
        {
            var prefab = Prefab;
            // Each Build makes a new copy; the prefab held by the bundle stays untouched.
            return prefab == null ? null : Object.Instantiate(prefab);
        }
    }

    // sound/ac_<id>.ab: 主对象是 AudioClip
    public class AudioBundle : BaseBundle
    {
        /// <summary>
        /// No dependencies: only the main item is loaded and no "deps" asset is read.
        /// </summary>
        public AudioBundle(string config, bool is_fastest) : base(config, is_fastest, false)
        {
        }

        public static string GetResName(int sound_id)
        {
            // For example sound_id 7 gives "sound/ac_7.ab".
            return "sound/ac_" + sound_id + ".ab";
        }

        public AudioClip Clip
        {
            get { return _item == null ? null : _item.MainObj as AudioClip; }
        }

        protected override Object OnBuild()
        {
            // Returns the loaded clip itself, not a copy, so every Build gives the same object.
            return Clip;
        }
    }
}
