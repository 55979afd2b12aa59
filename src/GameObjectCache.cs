/*
 * Pools GameObjects by string key under per-cache roots, which all sit beneath one shared,
 * scene-persistent node at (-1000, -1000, -1000). Add parks an object at the front of the cache's
 * list, and Get hands back and unlists the newest match. Limits on same-key and total counts
 * destroy objects that do not fit. Each constructed cache registers itself in a static list, so
 * the static helpers can reset or clear all caches at once; Destroy unregisters the cache and
 * destroys its root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectCache
{
    private class Item
    {
        public string name;
        public GameObject go;
    }

    public event Action<GameObject> OnDestroyEvent;

    private string _name;
    private GameObject _root;
    private List<Item> _list;

    private int _max_item;
    private int _max_same;
    private bool _inactive;
    private bool _has_rt;

    // statistic
    private int _miss_count;
    private int _get_count;
    private int _add_count;

    // all root node
    private static GameObject s_root;
    private static List<GameObjectCache> s_all_caches = new List<GameObjectCache>();

    #region logs
    public static bool EnableTrace = false;
    private static MaxSizeList<string> _logs = new MaxSizeList<string>(256);
    #endregion

    // name : cache name
    // max_item : max cache item number
    // max_same : max cache item of the same name
    // inactive : need active root node ?
    // has_rt : has RectTransform attached to root node ?
    public GameObjectCache(string name, int max_item_low, int max_same_low, int max_item_hi, int max_same_hi, bool inactive = false, bool has_rt = false)
    {
        // cur_level is 1 here, so the low limits are the ones stored.
        var cur_level = 1;
        var max_item = (cur_level == 1) ? max_item_low : max_item_hi;
        var max_same = (cur_level == 1) ? max_same_low : max_same_hi;

        _name = name;

        _root = CreateRoot(name);
        _list = new List<Item>();

        _max_item = max_item;
        _max_same = max_same;
        _inactive = inactive;
        _has_rt = has_rt;

        // Objects parked under an inactive root are inactive in the hierarchy while cached.
        if (inactive) {
            _root.SetActive(false);
        }

        if (has_rt) {
            _root.AddComponent<RectTransform>();
        }

        s_all_caches.Add(this);
    }

    // name : cache name
    // max_item : max cache item number
    // max_same : max cache item of the same name
    // inactive : need active root node ?
    // has_rt : has RectTransform attached to root node ?
    public GameObjectCache(string name, int max_item, int max_same = 0, bool inactive = false, bool has_rt = false)
        : this(name, max_item, max_same, max_item, max_same, inactive, has_rt)
    {
    }

    /// <summary>
    /// Unregisters first, then destroys the cached objects, then the root. After this, _root is
    /// gone and the cache cannot hold objects again.
    /// </summary>
    public void Destroy()
    {
        s_all_caches.Remove(this);

        ClearCache();
        UnityEngine.Object.Destroy(_root);
    }

    #region reset

    public void ResetCounter()
    {
        _miss_count = 0;
        _add_count = 0;
        _get_count = 0;
    }

    #endregion

    #region singleton

    // 重置所有计数
    public static void ResetAllCounter()
    {
        foreach (var cache in s_all_caches)
        {
            cache.ResetCounter();
        }
    }

    // 清空所有缓存
    public static void ClearAllCaches()
    {
        foreach (var cache in s_all_caches)
        {
            cache.ClearCache();
        }
    }

    /// <summary>
    /// Returns the live registry, not a copy, so changing it changes which caches the static
    /// helpers reach.
    /// </summary>
    public static List<GameObjectCache> GetAllCaches()
    {
        return s_all_caches;
    }

    #endregion

    #region add obj cache

    public void Add(string name, GameObject go)
    {
        Transform tran = null;
        if (go == null ||
            (tran = go.transform) == null) {
            Log.LogError("Add, go invalid!, name:{0}", name);
            return;
        }

        // Counted before the limits are checked, so additions that are rejected or evicted at once
        // still raise AddCount.
        _add_count++;

        // 限制同名的数量
        if (_max_same > 0) {
            // Example: with _max_same 2 and two entries already named "a", a third "a" is
            // destroyed at once with DestroyImmediate and never cached.
            if (FindSameNum(name) >= _max_same) {
                DestroyGo(go, true);
                return;
            }
        }

        Item item = new Item() {
            go = go,
            name = name
        };

        // Newest items go first, so Get returns the most recently added match and eviction removes
        // the oldest.
        _list.Insert(0, item);

        tran.SetParent(_root.transform, false);

        // 限制总数量
        if (_list.Count > _max_item) {
            item = _list[_list.Count - 1];
            _list.Remove(item);
            DestroyGo(item.go, false);
        }
    }

    // 从缓存里获取
    public GameObject Get(string name)
    {
        _get_count++;

        // Linear scan from the front. The returned object stays parented under this cache's root,
        // so the caller must reparent it. A miss returns null and increments MissCount.
        for (int i = 0, n = _list.Count; i < n; ++i) {
            var item = _list[i];
            if (item.name == name) {
                _list.Remove(item);
                return item.go;
            }
        }

        _miss_count++;

        return null;
    }

    public void ClearCache()
    {
        // Uses deferred Destroy, so the list is emptied now but the objects still exist until the
        // end of the frame.
        for (int i = 0, n = _list.Count; i < n; ++i) {
            var item = _list[i];
            DestroyGo(item.go, false);
        }
        _list.Clear();
    }

    // 查找相同名字的数量
    public int FindSameNum(string name)
    {
        int count = 0;
        for (int i = 0, n = _list.Count; i < n; ++i) {
            if (_list[i].name == name) {
                count++;
            }
        }
        return count;
    }

    // 是否存在缓存
    public bool HasCache(string name)
    {
        bool found = false;
        for (int i = 0, n = _list.Count; i < n; ++i) {
            if (_list[i].name == name) {
                found = true;
                break;
            }
        }

        return found;
    }

    #endregion

    #region properties

    public int MissCount { get { return _miss_count; } }
    public int AddCount { get { return _add_count; } }
    public int GetCount { get { return _get_count; } }
    public int MaxItem { get { return _max_item; } }
    public int MaxSame { get { return _max_same; } }
    public int CurCount { get { return _list.Count; } }
    public string Name { get { return _name; } }

    #endregion


    private void DestroyGo(GameObject go, bool bNow)
    {
        // Unity's bool conversion is false for null and already destroyed objects, so those are
        // skipped without raising OnDestroyEvent. Subscribers are notified before the object is
        // destroyed.
        if (go) {
            if (OnDestroyEvent != null) {
                OnDestroyEvent(go);
            }

            if (bNow) {
                UnityEngine.Object.DestroyImmediate(go);
            } else {
                UnityEngine.Object.Destroy(go);
            }
        }
    }

    private static GameObject CreateRoot(string name)
    {
        // The shared node is created once and marked DontDestroyOnLoad, which also keeps every
        // cache root under it across scene loads.
        if (s_root == null) {
            s_root = new GameObject("Game Object Cache");
            s_root.transform.position = new Vector3(-1000, -1000, -1000);
            UnityEngine.Object.DontDestroyOnLoad(s_root);
        }

        GameObject root = new GameObject(name);
        root.transform.SetParent(s_root.transform, false);
        return root;
    }

    #region logs

    public static List<string> Logs { get { return _logs.List; } }

    public static void ClearLogs()
    {
        _logs.Clear();
    }

    /// <summary>
    /// Conditional on DEBUG, so calls to it are removed from builds without that symbol.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    private void AddCacheMiss(string name)
    {
        var log = string.Format("time:{0:f3}, type:{1}, name:{2}", Time.time, _name, name);
        _logs.Add(log);
    }

    #endregion

    [System.Diagnostics.Conditional("DEBUG")]
    private void Trace(string fmt, params object[] args)
    {
        // Output needs both the DEBUG symbol and EnableTrace.
        if (!EnableTrace) {
            return;
        }
        Log.LogInfo(fmt, args);
    }
}
