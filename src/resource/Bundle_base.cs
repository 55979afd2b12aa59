/*
 * Two bundle types built on the base bundle classes. SingleBundle registers its config as its only
 * download and returns that item's main object when built. UIBundle2 reads comma-separated "atlas"
 * and "texs" lists from _deps and registers each entry as a dependency. Once loading finishes, it
 * hands those items to UIResPool, preloads any objects named under "names", and then re-applies
 * pooled images to objects that were instantiated early. Building instantiates "main" or reuses it
 * from a static GameObjectCache, which is created on the first AddToCache call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using mygui2;
using Object = UnityEngine.Object;

namespace resource
{
    // 单文件
    public class SingleBundle : BaseBundle
    {
        /// <summary>
        /// Assigned in CollectAllItems; OnBuild reads it, so collection has to run first.
        /// </summary>
        public DownloadItem item;
        public SingleBundle(string config, bool is_fastest) : base(config, is_fastest, false)
        {
        }

        /// <summary>
        /// Registers the config path itself as the one download and always reports success.
        /// </summary>
        protected override bool CollectAllItems()
        {
            item = AddDownload(_config);
            return true;
        }

        protected override Object OnBuild()
        {
            return item.MainObj;
        }
    }

    /// <summary>
    /// 归属ui的资源包, _always_build = true
    /// 1. 可以单个构建, 剩余的依赖ab包由构建的单个负责卸载
    /// 2. 归属的ui, 可以单个或整体加载
    /// 3. 归属的ui, 可以单个或整体释放
    /// 4. 所有归属ui可以分开build, 也可以build一次, 这个由上级来控制
    /// </summary>
    public class UIBundle2 : PrefabBundle
    {
        /// <summary>
        /// Static, so it is shared by every UIBundle2; it is non-null only while OnBuild runs
        /// BuildByName("main").
        /// </summary>
        public static string CurrentBundleConfig { get; private set; }

        public UIBundle2(string config, bool is_fastest)
            : base(config, is_fastest)
        {
            _always_build = true; // 构建完后要加载游戏物件
        }

        /// <summary>
        /// Filled only when the matching key exists in _deps; otherwise it stays null, which
        /// OnLoadDone checks for.
        /// </summary>
        string[] _dep_atlas;
        string[] _dep_texs;
        /// <summary>
        /// Objects built before IsDone was true; the list is created on first use and replayed,
        /// then emptied, in OnLoadDone.
        /// </summary>
        List<GameObject> gameObjects;

        /// <summary>
        /// 加载依赖
        /// </summary>
        protected override void ParseDepends()
        {
            ParseAndAddDeps("atlas", ref _dep_atlas, "atlas/");
            ParseAndAddDeps("texs", ref _dep_texs, "icons/");
        }

        /// <summary>
        /// Splits the value on commas and registers each name under the given path, e.g. key
        /// "atlas" with value "a,b" adds "atlas/a.ab" and "atlas/b.ab"; arr is replaced only when
        /// the key is present.
        /// </summary>
        void ParseAndAddDeps(string key, ref string[] arr, string prefix)
        {
            string value;
            if (_deps.TryGetValue(key, out value))
            {
                arr = value.Split(',');
                foreach (var name in arr)
                {
                    AddDependItem(name, prefix + name + ".ab");
                }
            }
        }

        /// <summary>
        /// 资源都加载完了, 将其加载到资源池中
        /// </summary>
        protected override void OnLoadDone()
        {
            if (_dep_atlas != null)
            {
                foreach (var name in _dep_atlas)
                {
                    // Looks up the same name that ParseAndAddDeps passed to AddDependItem; atlases
                    // and textures enter the pool before pending objects are reloaded below.
                    var item = _dep_items[name];
                    UIResPool.AddAtlas(item);
                }
            }
            if (_dep_texs != null)
            {
                foreach (var name in _dep_texs)
                {
                    var item = _dep_items[name];
                    UIResPool.AddTexture(item);
                }
            }

            // 解析精确的对象名列表
            base.OnLoadDone();
            // Objects listed under "names" are loaded up front, and the asset bundle is unloaded
            // only when this list exists.
            string names;
            if (_deps.TryGetValue("names", out names))
            {
                var arr = names.Split(',');
                foreach (var name in arr)
                {
                    _item.LoadObj(name);
                }
                _item.UnloadAssetbundle();
            }

            // 载入延迟reload的物体
            if (gameObjects != null)
            {
                // Now that the pool holds this bundle's atlases and textures, objects queued by
                // DelayReload get their images swapped; clearing the list means each one is
                // reloaded once.
                for (int i = 0; i < gameObjects.Count; i++)
                {
                    var go = gameObjects[i];
                    ReloadResource(go);
                }
                gameObjects.Clear();
            }
        }

        protected override Object OnBuild()
        {
            CurrentBundleConfig = _config;
            var go = BuildByName("main");
            if (go != null)
                go.name = _config;
            CurrentBundleConfig = null;
            return go;
        }

        #region 单个构建

        /// <summary>
        /// Returns null only when the named object cannot be loaded. Cached instances skip LoadObj
        /// and Instantiate, but both kinds are renamed and reloaded the same way.
        /// </summary>
        public GameObject BuildByName(string name)
        {
            // 先找是否有未清除的缓存
            var go = GetFromCache(_config, name);
            if (go == null)
            {
                var item_obj = _item.LoadObj(name);
                if (item_obj == null)
                {
                    Log.LogError("BuildByName, cant load! config:{0}, name:{1}", _config, name);
                    return null;
                }
                go = Object.Instantiate(item_obj) as GameObject; // 实例化
            }
            // Cached objects carry the cache key as their name (see AddToCache), so this restores
            // the plain name.
            go.name = name;

            // 根据资源池的情况, 看直接reload还是推后reload
            if (IsDone)
            {
                ReloadResource(go);
            }
            else
            {
                DelayReload(go);
            }
            return go;
        }

        /// <summary>
        /// 将物件中的图片资源替换成资源池中有的图集
        /// </summary>
        void ReloadResource(GameObject go)
        {
            UIResPool.instance.ReloadResource(go);
        }

        /// <summary>
        /// 将在构建时没有的资源先加入列表
        /// </summary>
        /// <param name="go"></param>
        void DelayReload(GameObject go)
        {
            if (gameObjects == null)
            {
                gameObjects = new List<GameObject>();
            }
            gameObjects.Add(go);
        }

        #endregion

        #region 缓存: 构建的物体不释放, 留着下次用

        const string CACHE_KEY_PREFIX = "ui_cache_";

        static GameObjectCache _cache;

        /// <summary>
        /// For example, config "bag" and name "main" give "ui_cache_bag/main".
        /// </summary>
        static string GetCacheKey(string config, string name)
        {
            return (CACHE_KEY_PREFIX + config + "/" + name);
        }

        static bool IsCacheKey(string key)
        {
            return (key != null && key.StartsWith(CACHE_KEY_PREFIX));
        }

        /// <summary>
        /// 加入缓存
        /// </summary>
        public static void AddToCache(string config, string name, GameObject go)
        {
            if (_cache == null)
            {
                // Created once with fixed settings, and OnDestroy is subscribed to its destroy
                // event.
                _cache = new GameObjectCache("UIBundle", 5, 1, 10, 1, true, true);
                _cache.OnDestroyEvent += OnDestroy;
            }

            var cache_key = GetCacheKey(config, name);
            // The object is renamed to its key while cached; BuildByName renames it back when it
            // is reused.
            go.name = cache_key;
            _cache.Add(cache_key, go);
        }

        // 从缓存中获取
        static GameObject GetFromCache(string config, string name)
        {
            // Null until the first AddToCache, so nothing can be found before then.
            if (_cache == null)
            {
                return null;
            }
            var cache_key = GetCacheKey(config, name);
            return _cache.Get(cache_key);
        }

        /// <summary>
        /// Runs the OnDestroy hook before Destroy, the same hook the cache calls.
        /// </summary>
        public static void Unload(GameObject go)
        {
            if (go != null)
            {
                OnDestroy(go);
                GameObject.Destroy(go);
            }
        }

#pragma warning disable IDE0060 // 删除未使用的参数
        static void OnDestroy(GameObject go)
#pragma warning restore IDE0060 // 删除未使用的参数
        {
        }

        /// <summary>
        /// For example, "ui_shop" gives "shop" and "ui_cache_bag/main" gives "cache_bag/main";
        /// names without the "ui_" prefix give null.
        /// </summary>
        static string GetItemCreator(GameObject go)
        {
            var name = go.name;
            if (name.StartsWith("ui_"))
            {
                return name.Substring(3);
            }
            return null;
        }

        #endregion
    }
}
