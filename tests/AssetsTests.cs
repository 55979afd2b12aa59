using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using resource;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The assets API game code calls once the shared load has installed Loader (Spark.Assets, Loader,
// ResPack, DynTexture, DownloadHelper), on files listed in the file list as the shared load leaves them.
public class AssetsTests : IDisposable
{
    /// <summary>
    /// Unique per test instance, so no test sees another's files; the persistent folder passed to
    /// HostLoop.Init is the same for every test.
    /// </summary>
    readonly string _dir;

    public AssetsTests()
    {
        _dir = Path.Combine(Path.GetTempPath(), "assets_" + Guid.NewGuid().ToString("N"));
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "assets_persist"));
        BundleManager.Init();
        DownloadManager.Init();
        Spark.Assets.SetLoader(new Loader());
    }

    public void Dispose()
    {
        // The task list is a private static field reached by reflection, so it outlives each test
        // instance; its tasks are stopped from a copy, the list is emptied and downloads cancelled
        // before another test runs frames.
        var tasks = (List<Task>)typeof(Task).GetField("_tasks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        foreach (Task t in tasks.ToArray()) t.Stop();
        tasks.Clear();
        DownloadManager.CancelAll();
        FileManager.SetFilelist(new FileList(), false);
        Spark.Assets.SetLoader(null);
        // Directory.Delete throws an IOException, or its subclass DirectoryNotFoundException, for
        // a folder that is gone or a file still open; that failure only leaves the folder behind.
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }

    /// <summary>
    /// Arguments come in name and content pairs, so an odd count reads past the end of the array;
    /// Zip("main.png", Png(8, 4)) gives one entry holding the decoded PNG.
    /// </summary>
    static byte[] Zip(params string[] name_and_data)
    {
        var ms = new MemoryStream();
        // leaveOpen keeps the memory stream usable after the archive is disposed, which is when
        // the archive writes its central directory, so ToArray runs only after the using block.
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            for (int i = 0; i < name_and_data.Length; i += 2)
            {
                // Entries named .png, .wav or .bytes carry base64 text and are decoded to binary;
                // others, such as main.prefab or deps.txt, are stored as UTF-8.
                byte[] data = name_and_data[i].EndsWith(".png") || name_and_data[i].EndsWith(".wav") || name_and_data[i].EndsWith(".bytes")
                    ? Convert.FromBase64String(name_and_data[i + 1]) : Encoding.UTF8.GetBytes(name_and_data[i + 1]);
                using (var s = zip.CreateEntry(name_and_data[i]).Open()) s.Write(data, 0, data.Length);
            }
        }
        return ms.ToArray();
    }

    static string Png(int w, int h) { return Convert.ToBase64String(new Texture2D(w, h).EncodeToPNG()); }

    // A mono 16-bit wav of the given samples at 8000 Hz.
    static string Wav(int samples)
    {
        var ms = new MemoryStream();
        var bw = new BinaryWriter(ms);
        // RIFF size counts the 36 header bytes after this field plus the data: for 800 samples, 36
        // + 1600 = 1636.
        bw.Write(Encoding.ASCII.GetBytes("RIFF")); bw.Write(36 + samples * 2); bw.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        // fmt chunk of 16 bytes: PCM format 1, one channel, 8000 samples per second, 16000 bytes
        // per second (8000 × 2), 2-byte blocks, 16 bits per sample.
        bw.Write(16); bw.Write((short)1); bw.Write((short)1); bw.Write(8000); bw.Write(16000); bw.Write((short)2); bw.Write((short)16);
        // All samples are zero, two bytes each, so 800 samples last 800 / 8000 = 0.1 s.
        bw.Write(Encoding.ASCII.GetBytes("data")); bw.Write(samples * 2); bw.Write(new byte[samples * 2]);
        bw.Flush();
        return Convert.ToBase64String(ms.ToArray());
    }

    // Writes the files and installs their list (file:/// base) as the shared load does; missing: listed, not written.
    Dictionary<string, int> Install(Dictionary<string, byte[]> files, params string[] missing)
    {
        string root = Path.Combine(_dir, "res");
        var sb = new StringBuilder();
        var sizes = new Dictionary<string, int>();
        foreach (var kv in files)
        {
            string path = Path.Combine(root, kv.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A name in missing still gets its directory, its list line and its size, but no file,
            // so its load fails when the path is opened.
            if (!missing.Contains(kv.Key)) File.WriteAllBytes(path, kv.Value);
            sb.Append(FileListUtils.FormatLine(kv.Key, "1", kv.Value.Length));
            sizes[kv.Key] = kv.Value.Length;
        }
        var fl = new FileList();
        // Parse works step by step through the returned enumerator; draining it finishes the list
        // before it is installed.
        var e = fl.Parse("file:///" + root + "/", sb.ToString(), null);
        while (e.MoveNext()) { }
        FileManager.SetFilelist(fl, false);
        CacheManager.InitCache();
        return sizes;
    }

    // Frames as the client runs them: the tasks (download loop, waits), then the engine's frame.
    static void Frames(Func<bool> until)
    {
        // Returns quietly after 1000 rounds, so a condition that never holds shows up as a failing
        // assertion after the call, not a hang.
        for (int i = 0; i < 1000 && !until(); i++)
        {
            Task.UpdateAll(0);
            HostLoop.RunFrame();
            // Gives worker-thread reads, such as WWW fetches, time to finish between rounds.
            Thread.Sleep(2);
        }
    }

    /// <summary>
    /// Counts OnLoaded calls so a test can check that a finished pack reports loaded exactly once.
    /// </summary>
    class CountingPack : ResPack
    {
        public int loaded;
        public CountingPack() : base(false) { }
        protected override void OnLoaded() { loaded++; }
    }

    [Fact]
    public void ImagesSpritesPrefabsUIBundleAudio_PackAndWaitsReportDone()
    {
        var sizes = Install(new Dictionary<string, byte[]>
        {
            { "icons/t7pic.ab", Zip("main.png", Png(40, 20)) },
            { "icons/t7tex.ab", Zip("main.png", Png(8, 4)) },
            { "icons/t7dyn.ab", Zip("main.png", Png(12, 6)) },
            { "atlas/t7atl.ab", ResourceTests.AtlasBundle(("a", 32, 16), ("b", 8, 8)) },
            { "data/ui/ui_t7.ab", Zip("deps.txt", "atlas=t7atl\ntexs=t7tex\n", "main.prefab", "GameObject panel\n  GameObject label\n") },
            { "data/ui/ui_t7now.ab", Zip("main.prefab", "GameObject panel\n  GameObject now\n") },
            { "prefab/go_t7box.ab", Zip("main.prefab", "GameObject box\n  active false\n") },
            { "sound/ac_7.ab", Zip("main.wav", Wav(800)) },
            { "data/t7.txt", Encoding.UTF8.GetBytes("hello t7") },
        });

        // Images and atlas sprites, loaded at once.
        var raw = new GameObject("raw").AddComponent<RawImage>();
        Spark.Assets.SetImage(raw.gameObject, "t7pic");
        Assert.Equal((40, 20), (raw.texture.width, raw.texture.height));
        var img = new GameObject("img").AddComponent<Image>();
        Spark.Assets.SetImage(img.gameObject, "t7pic");
        Assert.Equal(new Rect(0, 0, 40, 20), img.sprite.rect);
        // With sprite a at 32 × 16 and b at 8 × 8, b is expected at x 32, y 0, just right of a.
        Assert.Equal(new Rect(32, 0, 8, 8), Spark.Assets.LoadSprite("t7atl", "b").rect);
        var plain = new GameObject("plain");
        Spark.Assets.SetSprite(plain, "t7atl", "a");
        Assert.Equal(new Rect(0, 0, 32, 16), plain.GetComponent<SpriteRenderer>().sprite.rect);

        // Prefabs and audio by callback; a name with no prefab falls back to its UI bundle.
        var loader = new Loader();
        GameObject prefab = null, copy = null, fallback = null, ui = null;
        AudioClip clip = null;
        loader.LoadPrefab("go_t7box", go => prefab = go);
        loader.GetObject("go_t7box", go => copy = go);
        loader.LoadAudio(7, c => clip = c);
        // No frames run before these checks, so each callback has already been called when its
        // load call returns; the prefab is shared, while GetObject hands out a separate copy.
        Assert.Same(loader.LoadPrefab("go_t7box"), prefab);
        Assert.NotNull(copy);
        Assert.NotSame(prefab, copy);
        Assert.Equal(800, clip.samples);
        // 800 samples at the 8000 Hz written by Wav give 0.1 s, compared to four decimal places.
        Assert.Equal(0.1f, clip.length, 4);

        // A UI bundle that nothing has loaded yet, built at once.
        Assert.Equal("now", loader.GetBundleObj("ui_t7now").transform.GetChild(0).name);

        // A UI bundle loaded over frames, with its atlas and texture dependencies; a pack and the waits.
        loader.GetBundleObj("ui_t7", go => ui = go);
        var pack = new CountingPack();
        // "t7none" is not in the file list and is dropped; AddAudio(7) adds sound/ac_7.ab after
        // the rest.
        pack.AddItems("go_t7box", "ui_t7", "data/t7.txt", "t7none");
        pack.AddAudio(7);
        Assert.Equal(new[] { "go_t7box", "ui_t7", "data/t7.txt", "sound/ac_7.ab" }, pack.GetNames());
        // go_t7box and ui_t7 count as bundles; the text file and the audio file are the items, as
        // the sizes summed by GetLoaded below show.
        Assert.Equal((2, 2), (pack.AllItems.Count, pack.AllBundles.Count));
        int waited = 0, bundle_waited = 0;
        DownloadHelper.WaitPack(pack, () => waited++);
        // The values passed to this callback are summed; after the frames the sum is expected to
        // be 5.
        DownloadHelper.WaitBundle(pack.AllBundles[0], (b, p) => bundle_waited += (int)p, 5);
        Assert.False(pack.IsDone);
        var dyn = new DynTexture();
        int dyn_fired = 0;
        dyn.AddListener(() => dyn_fired++);
        dyn.Load("t7dyn", false);
        Assert.Null(dyn.Texture);
        // An image by its http url (a head picture), over loopback.
        File.WriteAllBytes(Path.Combine(_dir, "head.png"), Convert.FromBase64String(Png(5, 7)));
        // The server serves _dir itself, so head.png is fetched by http and not through the file
        // list.
        var server = new LoopbackServer(_dir);
        var head = new DynTexture(server.Url + "head.png");
        Frames(() => ui != null && waited > 0 && bundle_waited > 0 && dyn_fired > 0 && head.IsDone);
        server.Dispose();
        Assert.Equal((5, 7), (head.Texture.width, head.Texture.height));

        // The built UI object takes its bundle's name, not the name of the prefab's root panel.
        Assert.Equal("ui_t7", ui.name);
        Assert.Equal("label", ui.transform.GetChild(0).name);
        // deps.txt names atlas t7atl and texture t7tex, so loading ui_t7 registered both with the
        // UI resource pool.
        Assert.Equal(new[] { "a", "b" }, mygui2.UIResPool.GetAtlasInfo("t7atl").GetAllSpriteNames());
        Assert.Equal(8, mygui2.UIResPool.instance.TextureFromId(null, "t7tex").width);
        loader.GetObject("t7", go => fallback = go);
        // No frames run after the call, so the fallback callback ran at once with the ui_t7 object
        // that is already loaded.
        Assert.Equal("ui_t7", fallback.name);
        Assert.True(fallback.activeSelf);

        Assert.True(pack.IsDone);
        // The wait callback and OnLoaded each ran once, although Frames may keep polling after the
        // pack is done.
        Assert.Equal((1, 1, 5), (waited, pack.loaded, bundle_waited));
        Assert.Equal("hello t7", pack.GetItem("t7").Text);
        Assert.False(DownloadHelper.HasError(pack.AllItems));
        Assert.Equal(sizes["data/t7.txt"] + sizes["sound/ac_7.ab"], DownloadHelper.GetLoaded(pack.AllItems));
        // Loaded equals total, so every byte of both items was counted.
        Assert.Equal(DownloadHelper.GetLoaded(pack.AllItems), DownloadHelper.GetTotal(pack.AllItems));
        Assert.True(dyn.IsDone);
        Assert.Equal(12, dyn.Texture.width);
        Assert.Equal(1, dyn_fired);
        dyn.Load("t7dyn", false);   // the same id again: the listeners hear it once more
        Assert.Equal(2, dyn_fired);
    }

    [Fact]
    public void Pack_WithAFailedItem_IsDoneWithItsError_DynTextureKeepsOnlyTheLatestId()
    {
        Install(new Dictionary<string, byte[]>
        {
            { "icons/t7one.ab", Zip("main.png", Png(16, 16)) },
            { "icons/t7two.ab", Zip("main.png", Png(24, 12)) },
            { "data/t7ok.txt", Encoding.UTF8.GetBytes("ok") },
            { "data/t7gone.txt", Encoding.UTF8.GetBytes("gone") },
        }, "data/t7gone.txt");

        var pack = new ResPack(false);
        pack.AddItems("data/t7ok.txt", "data/t7gone.txt");
        int waited = 0;
        DownloadHelper.WaitPack(pack, () => waited++);

        var dyn = new DynTexture("t7one");
        // With t7two loading as well, the first id's bundle is fetched below so the frames can
        // wait for both.
        dyn.Load("t7two", false);   // replaces the first load before it is done
        Assert.Null(dyn.Texture);
        int fired = 0;
        dyn.AddListener(() => fired++);
        var first = BundleManager.GetBundle<SingleBundle>("t7one");
        // Waiting on first too lets the replaced load finish before the checks, so a late call
        // from it would be counted.
        Frames(() => waited > 0 && dyn.IsDone && first.IsDone);

        Assert.Equal(1, waited);
        Assert.True(pack.IsDone);
        Assert.Equal("data/t7gone.txt", DownloadHelper.GetErrorItem(pack.AllItems).RelPathname);
        Assert.StartsWith("Couldn't open file", DownloadHelper.GetErrorItem(pack.AllItems).Error);
        // The failed item does not keep the other item from finishing with its text.
        Assert.Equal("ok", DownloadHelper.FindItem(pack.AllItems, "t7ok").Text);
        Assert.Equal(1, fired);
        // Though t7one finished too, the listener ran once and the texture is the 24 × 12 one of
        // the latest id.
        Assert.Equal((24, 12), (dyn.Texture.width, dyn.Texture.height));
    }

    [Fact]
    public void LoadCallbacks_EachCallerHeard_EvenAfterOneThrows()
    {
        Install(new Dictionary<string, byte[]>
        {
            { "data/t7cb.txt", Encoding.UTF8.GetBytes("cb") },
            { "icons/t7cb.ab", Zip("main.png", Png(4, 4)) },
            { "data/ui/ui_t7cb.ab", Zip("main.prefab", "GameObject panel\n") },
        });
        var item = DownloadManager.GetDownload("data/t7cb.txt");   // not fastest: loaded over frames
        int heard = 0, first = 0, second = 0;
        // This first callback throws; the second, set after it, must still be called.
        item.SetCallback(i => throw new InvalidOperationException("t7cb"));
        item.SetCallback(i => heard++);
        var single = BundleManager.GetBundle<SingleBundle>("t7cb");
        // Two callers wait on the same unfinished bundle; each must be called exactly once.
        BundleManager.GetBundle<SingleBundle>("t7cb", b => first++);
        BundleManager.GetBundle<SingleBundle>("t7cb", b => second++);
        var loader = new Loader();
        GameObject ui1 = null, ui2 = null;
        // Both requests for the same UI bundle come before it is built; the frames wait for the
        // second, and the first must be answered as well.
        loader.GetBundleObj("ui_t7cb", go => ui1 = go);
        loader.GetBundleObj("ui_t7cb", go => ui2 = go);
        Assert.False(item.IsDone || single.IsDone);
        Frames(() => item.IsDone && single.IsDone && ui2 != null);
        Assert.Equal((1, 1, 1), (heard, first, second));
        Assert.NotNull(ui1);
    }

    [Fact]
    public void Downloads_DestroyedHttpItemReplaced_CancelUnloadsTheBundleBeingMade()
    {
        Install(new Dictionary<string, byte[]> { { "icons/t7cancel.ab", Zip("main.png", Png(4, 4)) } });
        var server = new LoopbackServer(_dir);
        // t7gone.png is never written; the request is cancelled before any frame runs.
        var gone = DownloadManager.GetDownload(server.Url + "t7gone.png");
        DownloadManager.CancelAll();
        var again = DownloadManager.GetDownload(server.Url + "t7gone.png");
        // After CancelAll the same URL yields a new item, not the cancelled one, and it is not
        // marked destroyed.
        Assert.NotSame(gone, again);
        Assert.False(again.HasDestroy);
        DownloadManager.CancelAll();
        server.Dispose();

        // Counts AssetBundle objects alive now, so the check after cancelling is relative to this
        // count.
        int bundles = Resources.FindObjectsOfTypeAll(typeof(AssetBundle)).Length;
        var item = DownloadManager.GetDownload("icons/t7cancel.ab");   // the bundle is made over frames
        // Stops once the file is read but the bundle is still being made, so CancelAll lands
        // mid-build.
        Frames(() => item.HasLoadFile);
        Assert.False(item.IsDone);
        DownloadManager.CancelAll();
        // Only engine frames run here; the task list is not updated.
        for (int i = 0; i < 100; i++) { HostLoop.RunFrame(); Thread.Sleep(2); }
        // The count is back where it was, so the bundle being made was unloaded.
        Assert.Equal(bundles, Resources.FindObjectsOfTypeAll(typeof(AssetBundle)).Length);
    }
}
