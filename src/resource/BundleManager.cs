/*
 * Hands out BaseBundle objects from one ManagedCache per bundle kind, keyed by the config string,
 * and creates a bundle when its cache has none. Init must run first, because every other member
 * reads the caches dictionary it builds. Bundles are looked up by their type's name unless a
 * type_name is given, so each bundle type must match one of the seven registered keys. The class
 * also gathers resource use and dump text across all caches, keeps shared download items in a
 * list, and can empty every cache.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using resource;

namespace resource {
    public class BundleManager
    {
        static Dictionary<string, ManagedCache<string, BaseBundle>> caches;

        public static void Init()
        {
            bool is_low_mem = QualityUtils.IsLowMem;
            caches = new Dictionary<string, ManagedCache<string, BaseBundle>>();
            // On low-memory devices each cache gets a smaller constructor argument, for example 10
            // instead of 20 for PrefabBundle.
            caches["AnimatBundle"] = new ManagedCache<string, BaseBundle>(is_low_mem ? 5 : 10);
            caches["PrefabBundle"] = new ManagedCache<string, BaseBundle>(is_low_mem ? 10 : 20);
            caches["ScenePrefabBundle"] = new ManagedCache<string, BaseBundle>(is_low_mem ? 10 : 20);
            caches["AnimClipBundle"] = new ManagedCache<string, BaseBundle>(is_low_mem ? 25 : 50);
            caches["AudioBundle"] = new ManagedCache<string, BaseBundle>(is_low_mem ? 10 : 20);
            caches["SingleBundle"] = new ManagedCache<string, BaseBundle>(is_low_mem ? 10 : 20);
            caches["UIBundle2"] = new ManagedCache<string, BaseBundle>(is_low_mem ? 8 : 10);
        }

        public static void CollectResUse(ResUseMap map)
        {
            foreach (var kv in caches)
            {
                // Each cache reports under its own entry, for example
                // "BundleManager.cache(AudioBundle)".
                string name = string.Format("BundleManager.cache({0})", kv.Key);
                ResUseInfo info = map.GetOrCreate(name);
                var items = kv.Value.GetAllValues();
                foreach (BaseBundle bundle in items)
                {
                    bundle.CollectResUse(info);
                }
            }
        }

        public static BaseBundle GetBundle(string config, bool is_fastest, Type type, string type_name = null)
        {
            if (type_name == null)
            {
                type_name = type.Name;
            }
            // The Dictionary indexer throws KeyNotFoundException for a type name that Init did not
            // register.
            ManagedCache<string, BaseBundle> cache = caches[type_name];

            BaseBundle bundle = cache.Get(config);
            if (bundle == null)
            {
                // The bundle type needs a constructor taking (string, bool). The new bundle is
                // cached under config, so later calls with the same config share it.
                bundle = Activator.CreateInstance(type, new object[] { config, is_fastest }) as BaseBundle;
                cache.Add(config, bundle);
            }
            else if (is_fastest)
            {
                // An existing bundle requested with is_fastest is told to speed up rather than
                // being created again.
                bundle.Speedup();
            }
            return bundle;
        }

        public static T GetBundle<T>(string config, bool is_fastest = false) where T : BaseBundle
        {
            return GetBundle(config, is_fastest, typeof(T)) as T;
        }

        public static T GetBundle<T>(string config, Action<T> callback)  where T : BaseBundle
        {
            // This overload always asks for the fastest load.
            T bundle = GetBundle(config, true, typeof(T)) as T;
            if (bundle.IsDone)
            {
                if (callback != null)
                {
                    callback(bundle);
                }
            }
            else
            {
                // The bundle is not done yet, so the callback runs from OnLoaded and receives the
                // captured bundle.
                bundle.OnLoaded += (BaseBundle b) =>
                {
                    if (callback != null)
                    {
                        callback(bundle);
                    }
                };
            }
            return bundle;
        }

        /// <summary>
        /// Created on first use. Items are only ever added, so the list keeps a reference to each
        /// shared item.
        /// </summary>
        static List<DownloadItem> _share_items;
        public static void AddShareItem(DownloadItem item)
        {
            if (_share_items == null)
            {
                _share_items = new List<DownloadItem>();
            }
            _share_items.Add(item);
        }

        public static void DumpBundles(StringBuilder sb, string prefix)
        {
            sb.AppendFormat("{0}DumpBundles\n", prefix);
            foreach (KeyValuePair<string, ManagedCache<string, BaseBundle>> kv in caches)
            {
                sb.AppendFormat("{0}  {1}:\n", prefix, kv.Key);
                var items = kv.Value.GetAllValues();
                foreach (BaseBundle bundle in items)
                {
                    sb.AppendFormat("{0}    {1}\n", prefix, bundle.Config);
                }
            }
        }

        public static void TestSceneBundleMemory()
        {
            // Runs the coroutine below, which waits for MySystemInfo.UnloadAndGC and then logs the
            // managed heap size and Profiler.usedHeapSize.
            Task.Run(_TestSceneBundleMemory());
        }

        static IEnumerator _TestSceneBundleMemory()
        {
            yield return Task.Call(MySystemInfo.UnloadAndGC());
            long gc = GC.GetTotalMemory(false);
            long heap = Profiler.usedHeapSize;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("_TestSceneBundleMemory, init, gc:{0:N0}, heap:{1:N0}", gc, heap); sb.AppendLine();
            Log.LogInfo(sb.ToString());
        }

        public static void ClearCache(bool clearScene)
        {
            foreach (KeyValuePair<string, ManagedCache<string, BaseBundle>> kv in caches)
            {
                // Empties each cache but keeps the caches themselves, so GetBundle still works
                // afterwards.
                kv.Value.Clear();
            }

            if (clearScene)
            {
                ClearHiddenSceneBundles();
            }
        }

        public static void ClearHiddenSceneBundles()
        {
        }
    }
}
