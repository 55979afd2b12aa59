using System;
using System.Collections.Generic;

// Values held weakly: a value collected, or a Unity object destroyed, is gone from the dictionary.
public class WeakDictionary<K, V> where V : class
{
    readonly Dictionary<K, WeakReference<V>> _dict = new Dictionary<K, WeakReference<V>>();

    static bool IsAlive(WeakReference<V> r, out V v)
    {
        if (!r.TryGetTarget(out v))
        {
            return false;
        }
        UnityEngine.Object uo = v as UnityEngine.Object;
        return ReferenceEquals(uo, null) || uo != null;
    }

    public V Get(K key)
    {
        WeakReference<V> r;
        V v;
        if (!_dict.TryGetValue(key, out r))
        {
            return null;
        }
        if (IsAlive(r, out v))
        {
            return v;
        }
        _dict.Remove(key);
        return null;
    }

    public void Add(K key, V value)
    {
        _dict[key] = new WeakReference<V>(value);
    }

    public void Remove(K key)
    {
        _dict.Remove(key);
    }

    public List<V> GetAllValues()
    {
        List<V> list = new List<V>();
        List<K> dead = new List<K>();
        foreach (KeyValuePair<K, WeakReference<V>> kv in _dict)
        {
            V v;
            if (IsAlive(kv.Value, out v))
            {
                list.Add(v);
            }
            else
            {
                dead.Add(kv.Key);
            }
        }
        foreach (K k in dead)
        {
            _dict.Remove(k);
        }
        return list;
    }
}

// The last `max_size` items added, oldest first.
public class MaxSizeList<T>
{
    readonly int _max_size;
    readonly List<T> _list = new List<T>();

    public MaxSizeList(int max_size)
    {
        _max_size = max_size;
    }

    public List<T> List
    {
        get { return _list; }
    }

    public void Add(T item)
    {
        _list.Add(item);
        if (_list.Count > _max_size)
        {
            _list.RemoveRange(0, _list.Count - _max_size);
        }
    }

    public void Clear()
    {
        _list.Clear();
    }
}

// At most `capacity` entries; adding past it drops the least recently used (added or got).
public class ManagedCache<K, V>
{
    readonly int _capacity;
    readonly Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> _dict = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>();
    readonly LinkedList<KeyValuePair<K, V>> _order = new LinkedList<KeyValuePair<K, V>>(); // most recent first

    public ManagedCache(int capacity)
    {
        _capacity = capacity;
    }

    public V Get(K key)
    {
        LinkedListNode<KeyValuePair<K, V>> node;
        if (!_dict.TryGetValue(key, out node))
        {
            return default(V);
        }
        _order.Remove(node);
        _order.AddFirst(node);
        return node.Value.Value;
    }

    public void Add(K key, V value)
    {
        LinkedListNode<KeyValuePair<K, V>> node;
        if (_dict.TryGetValue(key, out node))
        {
            _order.Remove(node);
        }
        _dict[key] = _order.AddFirst(new KeyValuePair<K, V>(key, value));
        while (_order.Count > _capacity)
        {
            _dict.Remove(_order.Last.Value.Key);
            _order.RemoveLast();
        }
    }

    // Most recently used first.
    public List<V> GetAllValues()
    {
        List<V> list = new List<V>(_order.Count);
        foreach (KeyValuePair<K, V> kv in _order)
        {
            list.Add(kv.Value);
        }
        return list;
    }

    public void Clear()
    {
        _dict.Clear();
        _order.Clear();
    }
}

// Slots in use: Find gives the first free run of a length, Set marks or frees a run.
public class FlagArray
{
    readonly bool[] _flags;

    public FlagArray(int size)
    {
        _flags = new bool[size];
    }

    // The start of the first run of `count` free slots, or -1.
    public int Find(int count)
    {
        int run = 0;
        for (int i = 0; i < _flags.Length; ++i)
        {
            run = _flags[i] ? 0 : run + 1;
            if (run >= count)
            {
                return i - count + 1;
            }
        }
        return -1;
    }

    public void Set(int start, int count, bool used)
    {
        for (int i = start; i < start + count; ++i)
        {
            _flags[i] = used;
        }
    }
}

// Named blobs gathered for one load (the dll and its symbols).
public class DataFile
{
    readonly Dictionary<string, byte[]> _datas = new Dictionary<string, byte[]>();

    public void AddData(string name, byte[] data)
    {
        _datas[name] = data;
    }

    // null when absent.
    public byte[] GetData2(string name)
    {
        byte[] data;
        return _datas.TryGetValue(name, out data) ? data : null;
    }
}
