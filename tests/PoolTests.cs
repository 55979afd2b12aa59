// Tests of the object pools: PoolMgr/Pool/Element with go.Return(), and GameObjectCache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Pool;
using UnityEngine;
using Xunit;

public class PoolTests : IDisposable
{
    readonly List<string> _errors = new List<string>();
    /// <summary>
    /// Caches that already exist are noted so Dispose destroys only the ones this test created.
    /// </summary>
    readonly List<GameObjectCache> _caches_before = GameObjectCache.GetAllCaches().ToList();

    public PoolTests()
    {
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "pool_tests"));
        Application.logMessageReceivedThreaded += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceivedThreaded -= OnLog;
        foreach (var cache in GameObjectCache.GetAllCaches().Except(_caches_before).ToArray()) cache.Destroy();
    }

    void OnLog(string text, string stack, LogType type)
    {
        if (type == LogType.Error) _errors.Add(text);
    }

    [Fact]
    public void Pool_BorrowReturnAndRefuseAForeignObject()
    {
        var seed = new GameObject("bullet");
        Pool pool = PoolMgr.Instance.NewPool("bullet", seed);
        // Asking again for an existing key returns the same pool and ignores the new seed.
        Assert.Same(pool, PoolMgr.Instance.NewPool("bullet", new GameObject("other")));
        Assert.Same(pool, PoolMgr.Instance.GetPool("bullet"));
        // Creates two hidden children under the container, each with an Element keyed by the pool
        // name and parked at 10000 on every axis.
        pool.AddObjectImmediately(2);
        var first = pool.GameObjectList[0];
        Assert.Equal(2, pool.Container.transform.childCount);
        Assert.False(first.activeSelf);
        Assert.Equal("bullet", first.GetComponent<Element>().Key);
        Assert.Equal(new Vector3(10000, 10000, 10000), first.transform.position);

        var borrowed = new List<GameObject>();
        var returned = new List<GameObject>();
        pool.onBorrowedElement = go => borrowed.Add(go);
        pool.onReturnedElement = go => returned.Add(go);
        // Borrow takes the front of the list, activates it and removes it from the list.
        var a = pool.Borrow();
        Assert.Same(first, a);
        Assert.True(a.activeSelf);
        Assert.Single(pool.GameObjectList);

        // The game moves the object about; go.Return() puts it back under the pool, hidden, at the end.
        a.transform.SetParent(null);
        // The returned object goes to the end of the list, so it is borrowed after the older
        // stock.
        a.Return();
        Assert.Same(pool.Container.transform, a.transform.parent);
        Assert.False(a.activeSelf);
        Assert.Same(a, pool.GameObjectList[1]);
        Assert.Equal(new[] { a }, returned);

        // Borrowing past the stock makes a new element from the seed.
        pool.Borrow();
        pool.Borrow();
        var made = pool.Borrow();
        Assert.Equal(3, pool.Container.transform.childCount);
        Assert.Equal("bullet", made.GetComponent<Element>().Key);
        Assert.Equal(4, borrowed.Count);
        Assert.Empty(pool.GameObjectList);

        // An object of another pool is refused; one of no pool is ignored.
        Pool shells = PoolMgr.Instance.NewPool("shell", seed);
        // The shell comes from another pool built from the same seed, so only its Element key
        // tells the pools apart.
        var shell = shells.Borrow();
        pool.Return(shell);
        Assert.Empty(pool.GameObjectList);
        Assert.True(shell.activeSelf);
        Assert.Contains("试图回收不属于该对象池的物体", _errors);
        // Passing an object with no Element to pool.Return logs a second error, while go.Return()
        // on such an object does nothing and logs nothing.
        pool.Return(new GameObject("plain"));
        Assert.Equal(2, _errors.Count);
        new GameObject("plain2").Return();
        Assert.Equal(2, _errors.Count);
        shell.Return();
        Assert.Same(shell, shells.GameObjectList[0]);
        Assert.Single(returned);
    }

    [Fact]
    public void Pool_FillsOverFramesWithTheRemainderLast_RefusesZeroPerFrame()
    {
        Pool pool = PoolMgr.Instance.NewPool("fx", new GameObject("fx"));
        // Five objects at two per frame: the first two are added at once, then 4, then the
        // remainder of 1 makes 5, and later frames add nothing.
        pool.AddObjectContinuously(5, 2);
        var counts = new List<int> { pool.GameObjectList.Count };
        for (int i = 0; i < 3; i++)
        {
            HostLoop.RunFrame();
            counts.Add(pool.GameObjectList.Count);
        }
        Assert.Equal(new[] { 2, 4, 5, 5 }, counts);

        pool.AddObjectContinuously(4, 4);
        HostLoop.RunFrame();
        Assert.Equal(9, pool.GameObjectList.Count);

        // A per-frame count of 0 is refused with an error, and nothing is added.
        pool.AddObjectContinuously(3, 0);
        HostLoop.RunFrame();
        Assert.Equal(9, pool.GameObjectList.Count);
        Assert.Equal(new[] { "每帧加载数量不能为0" }, _errors);
    }

    [Fact]
    public void Pool_BorrowSkipsDestroyedElements_ClearPoolsDropsEveryPool()
    {
        Pool pool = PoolMgr.Instance.NewPool("coin", new GameObject("coin"));
        pool.AddObjectImmediately(2);
        var second = pool.GameObjectList[1];
        // Borrow skips the destroyed element and drops it from the list.
        UnityEngine.Object.DestroyImmediate(pool.GameObjectList[0]);
        Assert.Same(second, pool.Borrow());
        Assert.Empty(pool.GameObjectList);

        var container = pool.Container;
        // The container is destroyed by the end of the frame, and GetPool on a key that no longer
        // exists returns null and logs an error.
        PoolMgr.Instance.ClearPools();
        HostLoop.RunFrame();
        Assert.True(container == null);
        Assert.True(second == null);        // borrowed ones too: they stay under the pool
        Assert.Null(PoolMgr.Instance.GetPool("coin"));
        Assert.Equal(new[] { "不存在对应键的对象池coin" }, _errors);
    }

    [Fact]
    public void Cache_LimitsByNameAndCountNewestFirst()
    {
        // The arguments give 3 objects in total and 2 per name, and with inactive: true the
        // objects sit under an inactive holder: activeSelf stays true while activeInHierarchy is
        // false.
        var cache = new GameObjectCache("ui", 3, 2, inactive: true);
        var destroyed = new List<GameObject>();
        cache.OnDestroyEvent += go => destroyed.Add(go);
        GameObject a1 = new GameObject("a1"), a2 = new GameObject("a2"), a3 = new GameObject("a3");
        a1.transform.localPosition = new Vector3(1, 2, 3);
        cache.Add("a", a1);
        cache.Add("a", a2);
        // The third "a" is over the per-name limit of 2, so it is destroyed immediately and
        // reported through OnDestroyEvent.
        cache.Add("a", a3);
        Assert.Equal(2, cache.FindSameNum("a"));
        Assert.True(a3 == null);            // past the same-name limit: destroyed at once
        Assert.Same(a3, destroyed.Single());
        Assert.Equal("ui", a1.transform.parent.name);
        Assert.Equal(new Vector3(-999, -998, -997), a1.transform.position);
        Assert.True(a1.activeSelf);
        Assert.False(a1.activeInHierarchy);

        // Get returns the newest object of a name, here a2 and not a1.
        Assert.Same(a2, cache.Get("a"));
        cache.Add("a", a2);
        var b = new GameObject("b");
        cache.Add("b", b);
        // Counters: adds a1, a2, a3 (refused), a2, b and c make 6. Three gets, the last of which
        // finds nothing, give GetCount 3 and MissCount 1.
        cache.Add("c", new GameObject("c"));  // four items: the oldest (a1) goes
        Assert.Equal(3, cache.CurCount);
        Assert.Same(a1, destroyed[1]);
        Assert.Same(a2, cache.Get("a"));
        Assert.Null(cache.Get("a"));
        Assert.False(cache.HasCache("a"));
        Assert.True(cache.HasCache("b"));
        Assert.Equal(6, cache.AddCount);
        Assert.Equal(3, cache.GetCount);
        Assert.Equal(1, cache.MissCount);
        // Unlike the refused a3, an object trimmed for the total limit is destroyed only at the
        // end of the frame.
        Assert.True(a1 != null);             // trimmed objects go at the end of the frame
        HostLoop.RunFrame();
        Assert.True(a1 == null);
        Assert.True(a2 != null && b != null);
    }

    [Fact]
    public void Cache_RefusesInvalidObjects_ClearAllEmptiesEveryCache_DestroyUnregisters()
    {
        var cache = new GameObjectCache("fx", 4);
        var other = new GameObjectCache("snd", 4);
        var gone = new GameObject("gone");
        UnityEngine.Object.DestroyImmediate(gone);
        // Destroyed or null objects are refused with an error and do not count as adds.
        cache.Add("x", gone);
        cache.Add("x", null);
        Assert.Equal(0, cache.AddCount);
        Assert.Equal(new[] { "Add, go invalid!, name:x", "Add, go invalid!, name:x" }, _errors);

        var kept = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            kept.Add(new GameObject("x" + i));
            cache.Add("x", kept[i]);            // max_same 0: no same-name limit
        }
        other.Add("y", new GameObject("y"));
        Assert.Equal(3, cache.FindSameNum("x"));
        // Without the inactive option, cached objects stay active in the hierarchy.
        Assert.True(kept[0].activeInHierarchy);

        // Clears every registered cache at once, and the objects are destroyed by the end of the
        // next frame.
        GameObjectCache.ClearAllCaches();
        Assert.Equal(0, cache.CurCount);
        Assert.Equal(0, other.CurCount);
        HostLoop.RunFrame();
        Assert.True(kept.All(go => go == null));

        // Destroy removes the cache from the registry, and other caches stay listed.
        cache.Destroy();
        Assert.DoesNotContain(cache, GameObjectCache.GetAllCaches());
        Assert.Contains(other, GameObjectCache.GetAllCaches());
    }
}
