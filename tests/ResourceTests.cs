/*
 * Tests the resource layer against real files under a fresh temp folder, driving loaders on the
 * test thread instead of a running game. The constructor makes the folder, initialises the host
 * loop with a shared persistent folder and creates the cache's asset folder. Dispose resets the
 * global file list and asset loader and deletes the folder. The helpers build zip bundles in
 * memory, write them to disk and install a parsed file list, and Drain runs coroutines to the end.
 * The tests cover file list lines, the path split, the cache's lost/cached split, bundles with
 * dependencies, sprite numbers, prefab loading and room lighting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using resource;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using FileInfo = resource.FileInfo;

// The resource layer's rules: file list lines, the path split, the cache's lost/cached split,
// bundles with their dependencies, and the sprite number.
public class ResourceTests : IDisposable
{
    /// <summary>
    /// Per-instance temp folder; xUnit creates a new instance for each test, so each test writes
    /// into its own folder.
    /// </summary>
    readonly string _dir;

    public ResourceTests()
    {
        // The "N" GUID format is 32 hex digits with no dashes, which gives every instance a
        // distinct folder name.
        _dir = Path.Combine(Path.GetTempPath(), "restest_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        // App keeps the first asset path of the process, so the persistent folder is not removed.
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "restest_persist"));
        // Makes sure the cache's asset folder exists before a test writes cached files into it.
        Directory.CreateDirectory(CacheManager.GetAssetPath());
    }

    public void Dispose()
    {
        // Global file list and loader state outlive the test instance, so both are reset here for
        // the next test.
        FileManager.SetFilelist(new FileList(), false);
        Spark.Assets.SetLoader(null);
        // Only IOException is swallowed, for example from a file still held open; any other
        // exception still fails the test.
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }

    /// <summary>
    /// Steps the coroutine on this thread and recurses depth-first into any nested IEnumerator it
    /// yields. Any other yielded value, such as null or a wait object, is skipped without waiting.
    /// </summary>
    static void Drain(IEnumerator e)
    {
        while (e.MoveNext())
        {
            if (e.Current is IEnumerator inner) Drain(inner);
        }
    }

    static byte[] Zip(Dictionary<string, byte[]> entries)
    {
        var ms = new MemoryStream();
        // leaveOpen is true so the MemoryStream stays usable after the archive is disposed.
        // Disposing the archive writes the central directory, so ToArray has to come after this
        // block.
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            foreach (var kv in entries)
            {
                // In Create mode ZipArchive allows only one open entry at a time, so each entry
                // stream is disposed before the next is created.
                using (var s = zip.CreateEntry(kv.Key).Open()) s.Write(kv.Value, 0, kv.Value.Length);
            }
        }
        return ms.ToArray();
    }

    // An atlas bundle: "info" in the AtlasInfo layout and one texture "tex_0".
    internal static byte[] AtlasBundle(params (string name, float w, float h)[] sprites)
    {
        var ms = new MemoryStream();
        var bw = new BinaryWriter(ms);
        // The layout is an int 1, the sprite count, and then, for each sprite, its length-prefixed
        // name, an int 0, x, y, width, height, half the width and height, and four zero floats.
        bw.Write(1);
        bw.Write(sprites.Length);
        float x = 0;
        foreach (var s in sprites)
        {
            bw.Write(s.name); bw.Write(0);
            bw.Write(x); bw.Write(0f); bw.Write(s.w); bw.Write(s.h);
            bw.Write(s.w / 2); bw.Write(s.h / 2);
            bw.Write(0f); bw.Write(0f); bw.Write(0f); bw.Write(0f);
            // Sprites sit side by side along x. For ("a",32,16),("b",8,8), a is at x 0 and b at x
            // 32, which the UI test checks as a's rect (0,0,32,16).
            x += s.w;
        }
        // BinaryWriter may buffer, so it is flushed before the stream's bytes are read.
        bw.Flush();
        // The texture is a blank 256x64 PNG. That width holds the ten digit sprites of the
        // SpriteList test, whose widths total 10+11+…+19 = 145.
        var png = new Texture2D(256, 64).EncodeToPNG();
        return Zip(new Dictionary<string, byte[]> { { "info.bytes", ms.ToArray() }, { "tex_0.png", png } });
    }

    // Writes the files under _dir/res and installs their file list, as the shared load does.
    void InstallFiles(Dictionary<string, byte[]> files, params string[] unlisted)
    {
        // The list opens with a '#' line, and the HasError assert below requires the parse to
        // accept it.
        var sb = new StringBuilder("# test list\n");
        foreach (var kv in files)
        {
            string path = Path.Combine(_dir, "res", kv.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, kv.Value);
            // Names in unlisted are still written to disk but get no line, so they exist as files
            // unknown to the list.
            if (!unlisted.Contains(kv.Key))
                sb.Append(FileListUtils.FormatLine(kv.Key, "1", kv.Value.Length));
        }
        var fl = new FileList();
        Drain(fl.Parse("file:///" + Path.Combine(_dir, "res").Replace('\\', '/') + "/", sb.ToString(), null));
        Assert.False(fl.HasError);
        FileManager.SetFilelist(fl, false);
        // The cache is initialised only after the new list is installed.
        CacheManager.InitCache();
    }

    [Fact]
    public void PathSplit_FeedsTheFileListMaps()
    {
        var a = new FileInfo { rel_pathname = "atlas/common--q2.ab" };
        // The "--" separates the basename from the fmts part.
        Assert.Equal(("common", "q2", ".ab"), (a.basename, a.fmts, a.ext));
        var l = new FileInfo { rel_pathname = "data/lang/lang--len.txt.gz" };
        // Only the last extension goes to ext, so ".txt" stays in the basename and ".gz" is the
        // ext.
        Assert.Equal(("lang.txt", "len", ".gz"), (l.basename, l.fmts, l.ext));
        var s = new FileInfo { rel_pathname = "packs/shaders.sdr" };
        // A name with no "--" has null fmts.
        Assert.Equal(("shaders", (string)null, ".sdr"), (s.basename, s.fmts, s.ext));

        var fl = new FileList();
        Drain(fl.Parse("http://127.0.0.1:1/share/", "atlas/common--q2.ab,7,10\npacks/shaders.sdr,7,20\n", null));
        Assert.Equal(2, fl.Count);
        // A .ab entry is found by its path without the fmts part, by its bare basename, and by its
        // basename plus extension.
        foreach (var name in new[] { "atlas/common.ab", "common", "common.ab" })
            Assert.Equal("atlas/common--q2.ab", fl.GetFileInfo(name).rel_pathname);
        Assert.Null(fl.GetFileInfo("shaders"));   // short names only for .ab/.gz
        // The download URL is the list's base URL followed by the relative path.
        Assert.Equal("http://127.0.0.1:1/share/packs/shaders.sdr", fl.GetFileInfo("shaders.sdr").GetDownloadUrl());
    }

    [Fact]
    public void FilelistLines_RoundTrip_LaterLineWins_BadLineFails()
    {
        string text = FileListUtils.FormatLine("icons/a.ab", "abc", 12) + FileListUtils.FormatLine("icons/b.ab", "x", 3)
            + FileListUtils.FormatLine("icons/a.ab", "0", 0);
        var map = FileListUtils.ParseFilelist("file:///tmp/", text, null);
        Assert.Equal(2, map.Count);
        Assert.Equal(("x", 3), (map["icons/b.ab"].version_str, map["icons/b.ab"].size));
        Assert.Equal("0", map["icons/a.ab"].version_str);   // InvalidCache's appended line overrides

        // A fourth field is the resource version, parsed by ParseVer.
        var remote = FileListUtils.ParseFilelist("http://h/", "icons/b.ab,x,3,1.02\n", null)["icons/b.ab"];
        Assert.Equal(FileListUtils.ParseVer("1.02"), remote.res_ver);
        // The local entry has no fourth field yet still matches, so the match does not depend on
        // res_ver. A different size or version string each breaks it.
        Assert.True(remote.IsVersionMatch(map["icons/b.ab"]));
        Assert.False(remote.IsVersionMatch(new FileInfo { rel_pathname = "icons/b.ab", version_str = "x", size = 4 }));
        Assert.False(remote.IsVersionMatch(new FileInfo { rel_pathname = "icons/b.ab", version_str = "y", size = 3 }));

        // Too few fields or a non-numeric size makes the whole parse return null, not just skip
        // the line.
        Assert.Null(FileListUtils.ParseFilelist("http://h/", "icons/b.ab,x\n", null));
        Assert.Null(FileListUtils.ParseFilelist("http://h/", "icons/b.ab,x,big\n", null));
        // Versions compare part by part as numbers, so 1.10 ranks above 1.9.
        Assert.True(FileListUtils.ParseVer("1.10") > FileListUtils.ParseVer("1.9"));
        Assert.Equal(0u, FileListUtils.ParseVer("0"));
    }

    [Fact]
    public void Cache_SplitsLostAndCached_ByVersionAndResVer()
    {
        string local = CacheManager.GetLocalFilelistName();
        // The local list gives c.ab a later line with version "0" and size 0, the same
        // invalidation line as above.
        File.WriteAllText(local, FileListUtils.FormatLine("t6/a.ab", "1", 3) + FileListUtils.FormatLine("t6/b.ab", "1", 3)
            + FileListUtils.FormatLine("t6/c.ab", "1", 3) + FileListUtils.FormatLine("t6/c.ab", "0", 0));
        try
        {
            CacheManager.InitCache();
            var remote = FileListUtils.ParseFilelist("http://127.0.0.1:1/r/",
                "t6/a.ab,1,3\nt6/b.ab,2,3\nt6/c.ab,1,3\nt6/d.ab,1,3,1.05\n", null);
            // Each remote entry is checked against the local list. a matches, so it is cached. b's
            // version differs and c was invalidated, so both are lost. d has no local line at all.
            CacheManager.BuildCacheList(remote);
            Assert.True(CacheManager.IsCached("t6/a.ab"));
            Assert.True(CacheManager.IsLosted("t6/b.ab"));
            Assert.True(CacheManager.IsLosted("t6/c.ab"));   // invalidated by the version-0 line
            // With a limit of 1.02, d (res ver 1.05) is left out. A limit of 0 returns all three
            // lost files, d included.
            Assert.Equal(new[] { "t6/b.ab", "t6/c.ab" },
                CacheManager.GetLostedFiles(FileListUtils.ParseVer("1.02")).Select(f => f.rel_pathname).OrderBy(n => n));
            Assert.Equal(3, CacheManager.GetLostedFiles(0).Count);

            // The data length is checked against the remote size of 3, so 2 bytes are rejected
            // with the error text set.
            Assert.False(CacheManager.UpdateToCache("t6/d.ab", new byte[2]));   // size mismatch
            Assert.Contains("size not match", CacheManager.UpdateToCache_Error);
            Assert.True(CacheManager.UpdateToCache("t6/d.ab", new byte[3]));
            Assert.True(CacheManager.IsCached("t6/d.ab"));
            Assert.StartsWith("file:///", CacheManager.GetCachedUrl("t6/d.ab"));

            // The local list is rewritten to keep only entries matching the remote: a, plus d,
            // which was just cached.
            CacheManager.RemoveExpiredAssets();   // b and c no longer match the remote list
            var left = FileListUtils.ParseFilelist("file:///", File.ReadAllText(local), null);
            Assert.Equal(new[] { "t6/a.ab", "t6/d.ab" }, left.Keys.OrderBy(n => n));
        }
        finally
        {
            // Cleanup runs in finally because the persistent folder is shared and not removed
            // between tests.
            File.Delete(local);
            File.Delete(Path.Combine(CacheManager.GetAssetPath(), "t6/d.ab"));
        }
    }

    [Fact]
    public void UIBundle_LoadsAtlasDependency_AndFiresOnLoadedOnce()
    {
        // The UI bundle's deps.txt names its atlas with an "atlas=" line. The UI bundle lives
        // under data/ui and the atlas under atlas/.
        InstallFiles(new Dictionary<string, byte[]>
        {
            { "data/ui/ui_t6.ab", Zip(new Dictionary<string, byte[]> { { "deps.txt", Encoding.UTF8.GetBytes("atlas=t6atlas\n") } }) },
            { "atlas/t6atlas.ab", AtlasBundle(("a", 32, 16), ("b", 8, 8)) },
        });
        // With true, loading completes inside the constructor, so the atlas is already registered
        // on the next lines.
        var bundle = new UIBundle2("ui_t6", true);
        Assert.True(bundle.IsDone);
        Assert.False(bundle.HasError);
        var info = mygui2.UIResPool.GetAtlasInfo("t6atlas");
        Assert.NotNull(info);
        Assert.Equal(new[] { "a", "b" }, info.GetAllSpriteNames());
        var sp = info.GetSprite("a");
        Assert.Equal(new Rect(0, 0, 32, 16), sp.rect);

        int fired = 0;
        // OnLoaded is assigned after loading finished, yet the next UpdateLoading still fires it
        // exactly once.
        bundle.OnLoaded = b => fired++;
        BaseBundle.UpdateLoading();
        Assert.True(bundle.IsDone);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void UIBundle_Async_WaitsForDependencies_ThenFiresOnLoadedOnce()
    {
        InstallFiles(new Dictionary<string, byte[]>
        {
            { "data/ui/ui_t6async.ab", Zip(new Dictionary<string, byte[]> { { "deps.txt", Encoding.UTF8.GetBytes("atlas=t6async\n") } }) },
            { "atlas/t6async.ab", AtlasBundle(("c", 4, 4)) },
        });
        // With false, the bundle is not done after construction and completes only as frames
        // advance.
        var bundle = new UIBundle2("ui_t6async", false);
        Assert.False(bundle.IsDone);
        int fired = 0;
        bool atlas_at_fire = false;
        // Records whether the atlas was registered by the time OnLoaded ran, so the dependency
        // must finish first.
        bundle.OnLoaded = b => { fired++; atlas_at_fire = mygui2.UIResPool.GetAtlasInfo("t6async") != null; };
        // What DownloadManager's loop does each frame: advance the items, then the bundles.
        for (int frame = 0; frame < 500 && fired == 0; frame++)
        {
            foreach (var item in DownloadManager.DebugGetAllDownloads())
                if (!item.IsDone && !item.HasDestroy) item.UpdateLoading();   // a cancelled item is out of the loading list
            BaseBundle.UpdateLoading();
            HostLoop.RunFrame();
            System.Threading.Thread.Sleep(2);
        }
        // One more update after the callback shows it does not fire a second time.
        BaseBundle.UpdateLoading();
        Assert.True(bundle.IsDone);
        Assert.False(bundle.HasError);
        Assert.Equal(1, fired);
        Assert.True(atlas_at_fire);
    }

    [Fact]
    public void Bundle_MissingDependency_IsDoneWithError_NoBuild()
    {
        // The listed dependency t6none has no file and no list line.
        InstallFiles(new Dictionary<string, byte[]>
        {
            { "data/ui/ui_t6miss.ab", Zip(new Dictionary<string, byte[]> { { "deps.txt", Encoding.UTF8.GetBytes("atlas=t6none\n") } }) },
        });
        var bundle = new UIBundle2("ui_t6miss", true);
        int fired = 0;
        bundle.OnLoaded = b => fired++;
        // A failed load still ends as done and fires OnLoaded once. Build then returns null, and
        // no atlas is registered.
        BaseBundle.UpdateLoading();
        Assert.True(bundle.IsDone);
        Assert.True(bundle.HasError);
        Assert.Equal(1, fired);
        Assert.Null(bundle.Build());
        Assert.Null(mygui2.UIResPool.GetAtlasInfo("t6none"));
    }

    [Fact]
    public void UIBundle_ReleasedAfterItsNames_KeepsThem_OthersAreNull()
    {
        InstallFiles(new Dictionary<string, byte[]>
        {
            { "data/ui/ui_t6names.ab", Zip(new Dictionary<string, byte[]> { { "deps.txt", Encoding.UTF8.GetBytes("names=item\n") },
                { "main.prefab", Encoding.UTF8.GetBytes("GameObject panel\n") }, { "item.prefab", Encoding.UTF8.GetBytes("GameObject item\n") } }) },
        });
        var bundle = new UIBundle2("ui_t6names", true);
        Assert.True(bundle.IsDone);
        DownloadManager.idleCount = 5;   // the loads are idle: the released bundle file is unloaded now
        AssetBundleManager.Update();
        // A named prefab can still be built after the bundle file was unloaded. Main, which was
        // not kept, yields null.
        Assert.Equal("item", bundle.BuildByName("item").name);
        Assert.Null(bundle.Prefab);   // main was not among the names
        Assert.Null(bundle.Build());
        Assert.Null(UIBundle2.CurrentBundleConfig);
    }

    [Fact]
    public void SpriteList_DrawsOneSpritePerDigit_IncludingZero()
    {
        // Ten sprites n0 to n9, each 10+i wide and 20 high.
        var digits = Enumerable.Range(0, 10).Select(i => ("n" + i, 10f + i, 20f)).ToArray();
        InstallFiles(new Dictionary<string, byte[]> { { "atlas/t6digits.ab", AtlasBundle(digits) } });
        BundleManager.Init();
        Spark.Assets.SetLoader(new Loader());

        var go = new GameObject("num", typeof(RectTransform));
        var sl = go.AddComponent<SpriteList>();
        sl.gap = 2;
        // The value 0 still draws one sprite, n0, and the row takes its 10x20 size.
        sl.SetSpriteList("t6digits", "n", 0);
        var refs = new List<object>();
        sl.CollectExtraResources(refs);
        Assert.Equal(new[] { "n0" }, refs.Select(o => ((Sprite)o).name));
        Assert.Equal(new Vector2(10, 20), sl.rectTransform.rect.size);

        sl.SetSpriteList("t6digits", "n", 305);
        refs.Clear();
        sl.CollectExtraResources(refs);
        Assert.Equal(new[] { "n3", "n0", "n5" }, refs.Select(o => ((Sprite)o).name));
        // 305 draws n3, n0, n5 with widths 13, 10 and 15, plus two gaps of 2 between three
        // sprites, for 42 in all.
        Assert.Equal(13 + 10 + 15 + 2 * 2, sl.rectTransform.rect.width, 3);

        var copy = go.CreateCopy();   // the copy keeps the run-time sprites referenced
        Assert.NotNull(copy.GetComponent<ObjRefBehaviour>());
        sl.SetSpriteList("t6digits", "n", -5);   // no digits: an empty row
        Assert.Equal(Vector2.zero, sl.rectTransform.rect.size);
        // An empty string also gives an empty row.
        sl.SetSpriteList("t6digits", "n", "");
        Assert.Equal(Vector2.zero, sl.rectTransform.rect.size);
    }
    [Fact]
    public void Loader_Prefab_SyncCopyAndDelayedChild()
    {
        InstallFiles(new Dictionary<string, byte[]>
        {
            { "prefab/go_t6box.ab", Zip(new Dictionary<string, byte[]> { { "main.prefab", Encoding.UTF8.GetBytes("GameObject box\n  active false\n") } }) },
        });
        BundleManager.Init();
        var loader = new Loader();
        var prefab = loader.LoadPrefab("go_t6box");
        Assert.NotNull(prefab);
        // The prefab's text says "active false", yet the loaded prefab is active.
        Assert.True(prefab.activeSelf);
        // GetObject returns a copy, not the prefab itself. A missing bundle gives null.
        var copy = loader.GetObject("go_t6box");
        Assert.NotSame(prefab, copy);
        Assert.Null(loader.LoadPrefab("go_t6none"));

        var parent = new GameObject("parent");
        DownloadHelper.DelayAddGameObject(parent, "t6box");   // "prefab/go_<id>.ab", already loaded
        Assert.Equal(1, parent.transform.childCount);
        // The delayed child is added active, although its source prefab text was inactive.
        Assert.True(parent.transform.GetChild(0).gameObject.activeSelf);
    }

    /// <summary>
    /// Exposes the protected default room configuration to the test.
    /// </summary>
    class ResTestRoom : CustomRoom
    {
        public void AddConfig(Camera c) { AddDefaultRoomConfig(c); }
    }

    /// <summary>
    /// Captures the ambient light and the light count during the camera's pre-render, that is,
    /// while the room's config is in effect.
    /// </summary>
    class RenderProbe : MonoBehaviour
    {
        public Color ambient;
        public int lights;
        void OnPreRender()
        {
            ambient = RenderSettings.ambientLight;
            lights = UnityEngine.Object.FindObjectsOfType<Light>().Length;
        }
    }

    [Fact]
    public void RoomConfig_AppliesLightOnlyWhileItsCameraRenders()
    {
        var room = CustomRoom.CreateRoom<ResTestRoom>("room");
        var cam = room.AddGameObject("cam").AddComponent<Camera>();
        room.AddConfig(cam);
        var probe = cam.gameObject.AddComponent<RenderProbe>();
        var before = RenderSettings.ambientLight;
        int lights = UnityEngine.Object.FindObjectsOfType<Light>().Length;
        cam.Render();
        // During the render, ambient is (255,223,230) and one extra light exists. Afterwards both
        // are back to their earlier values.
        Assert.Equal((Color)new Color32(255, 223, 230, 255), probe.ambient);
        Assert.Equal(lights + 1, probe.lights);
        Assert.Equal(before, RenderSettings.ambientLight);
        Assert.Equal(lights, UnityEngine.Object.FindObjectsOfType<Light>().Length);
    }
}
