/*
 * Runs the client in-process against a local HTTP server that serves a prepared resource folder,
 * then checks which paths were fetched, what landed in the persistent folder and its saved
 * filelist, and what the screen showed. Each test builds a folder with ResFolder, starts a
 * LoopbackServer on it, and calls StartClient. StartClient resets the client's static state by
 * reflection, builds the player scene, swaps the GameLauncher for a LoopbackLauncher that carries
 * the server url, and runs frames until a condition holds. OnLog collects log lines into _log, and
 * _screen keeps every GUI item drawn in any frame. Dispose puts the changed statics back so the
 * next test starts from defaults.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using resource;
using UnityEngine;
using Xunit;
using ResFolder = StartTests.ResFolder;
using FileInfo = resource.FileInfo;

// A resource folder served over http on 127.0.0.1 (a free port): counts each path asked for and the most
// requests served at once; files other than config.txt and the filelists are answered after a short delay.
public sealed class LoopbackServer : IDisposable
{
    /// <summary>
    /// _busy is the number of requests being served right now, and MaxBusy is the highest value it
    /// reached; Asked holds every requested path in arrival order.
    /// </summary>
    readonly System.Net.HttpListener _http = new System.Net.HttpListener();
    readonly string _root;
    int _busy;
    public int MaxBusy;
    public readonly ConcurrentQueue<string> Asked = new ConcurrentQueue<string>();
    public readonly string Url;

    public LoopbackServer(string root)
    {
        _root = root;
        // Binding to port 0 lets the OS pick a free port, which is read and then released so the
        // HttpListener can take the same port.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        _http.Prefixes.Add(Url);
        _http.Start();
        // Each request is served on its own thread, so delayed responses overlap and MaxBusy can
        // rise above one; the empty catch ends the accept loop when Dispose stops the listener and
        // GetContext throws.
        new Thread(() =>
        {
            try
            {
                for (; ; )
                {
                    var ctx = _http.GetContext();
                    new Thread(() => Serve(ctx)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    void Serve(System.Net.HttpListenerContext ctx)
    {
        // The path is unescaped so it compares directly with the relative names the tests assert
        // on, such as "/share_assetbundles/android/icons/i0.ab".
        string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
        Asked.Enqueue(path);
        int busy = Interlocked.Increment(ref _busy);
        // Reading, comparing and writing MaxBusy is not atomic, so concurrent Serve threads do it
        // under one lock.
        lock (Asked) MaxBusy = Math.Max(MaxBusy, busy);
        try
        {
            // The 250 ms delay keeps bundle downloads in flight long enough for overlap to be
            // counted and for partial progress to be drawn over several frames.
            if (!path.EndsWith("config.txt") && !path.Contains("filelist")) Thread.Sleep(250);
            string file = Path.Combine(_root, path.TrimStart('/'));
            if (File.Exists(file))
            {
                byte[] data = File.ReadAllBytes(file);
                ctx.Response.OutputStream.Write(data, 0, data.Length);
            }
            else ctx.Response.StatusCode = 404;
            ctx.Response.Close();
        }
        catch (Exception) { }
        finally { Interlocked.Decrement(ref _busy); }
    }

    /// <summary>
    /// Stopping the listener makes the pending GetContext throw, which ends the accept thread.
    /// </summary>
    public void Dispose() { _http.Stop(); }
}

// The cache of missing files and the private assets: the client started in-process from the scene's
// "Main" object, with Config.res_url set to the loopback server as GameLauncher sets it.
public class CacheTests : IDisposable
{
    // GameLauncher's start with the resource url of the test's server.
    class LoopbackLauncher : EmptyMain
    {
        public string url;
        /// <summary>
        /// Config.res_url is set before base.Start so that everything the launcher starts reads the
        /// server's url.
        /// </summary>
        protected override void Start()
        {
            Config.res_url = url;
            base.Start();
            MM.game_loader.StartGame();
        }
    }

    /// <summary>
    /// _screen keeps each distinct item once, in the order first seen, so a label drawn in one
    /// frame is still there after it disappears.
    /// </summary>
    readonly List<string> _log = new List<string>();
    readonly List<string> _screen = new List<string>();
    /// <summary>
    /// The language and the task exception handler are captured at construction and restored in
    /// Dispose.
    /// </summary>
    readonly string _lang = BuilderConfig.lang_id;
    readonly Func<Exception, bool> _handler = Task.ExceptionHandler;
    /// <summary>
    /// An optional per-test hook that sees every logged text as it arrives, such as the
    /// private-asset test's callback recorder.
    /// </summary>
    Action<string> _on_log;

    void OnLog(string text, string stack, LogType type)
    {
        // _log is also read in Logged, and both sides take the same lock.
        lock (_log) _log.Add(type + ": " + text);
        _on_log?.Invoke(text);
    }

    public void Dispose()
    {
        // Unsubscribing first keeps log lines from the reset out of this instance's list.
        Application.logMessageReceived -= OnLog;
        ResetClient();
        BuilderConfig.lang_id = _lang;
        Task.ExceptionHandler = _handler;
        Config.cfgs = new Dictionary<string, string>();
        FileManager.SetFilelist(new FileList(), false);
        Spark.Assets.SetLoader(null);
        MyPlayerPrefs.Load(Path.Combine(Path.GetTempPath(), "cache_tests_none.ini"));
        App.DrawBigLoadingEnabled = true;
    }

    const BindingFlags Statics = BindingFlags.NonPublic | BindingFlags.Static;

    /// <summary>
    /// GetField returns null for an unknown name, so a misspelt field fails with a
    /// NullReferenceException on SetValue.
    /// </summary>
    static void SetStatic(Type t, string name, object value) { t.GetField(name, Statics).SetValue(null, value); }

    // What a new process would start with: no tasks, no handlers, no cached paths, lists or states.
    static void ResetClient()
    {
        var tasks = (List<Task>)typeof(Task).GetField("_tasks", Statics).GetValue(null);
        // The loop runs over a copy, so it stays valid even if Stop removes a task from the list.
        foreach (Task t in tasks.ToArray()) t.Stop();
        tasks.Clear();
        // Every static delegate field on App and BaseApp is set to null, so handlers left from an
        // earlier start cannot fire again.
        foreach (Type t in new[] { typeof(App), typeof(BaseApp) })
            foreach (FieldInfo f in t.GetFields(Statics))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        SetStatic(typeof(App), "_asset_path", null);
        SetStatic(typeof(CacheManager), "_asset_path", null);
        SetStatic(typeof(BaseAppLoader), "_private_filelist_version_num", null);
        BaseAppLoader.private_dir = null;
        BaseAppLoader.share_dir = null;
        BaseAppLoader.CheckResHasError = false;
        var states = (HashSet<string>)typeof(LoadDataState).GetField("_load_data_state", Statics).GetValue(null);
        lock (states) states.Clear();
        DownloadManager.CancelAll();
        BaseMM.big_loading = new BigLoadingControl();
        BaseMM.base_loader = new BaseLoaderControl();
        App.BigLoadingMessage = null;
        Spark.SparkLua.Close();
    }

    // Lays out the scene as the player does, with the launcher pointed at the server, and runs frames.
    void StartClient(string persistent, string url, Func<bool> until, int max_ms = 20000)
    {
        // Removing the handler before adding it keeps OnLog subscribed at most once, even when one
        // test calls StartClient twice.
        Application.logMessageReceived -= OnLog;
        HostLoop.Init(persistent);
        ResetClient();
        Application.logMessageReceived += OnLog;
        _screen.Clear();
        GameObject main = Player.BuildScene();
        GameLauncher launcher = main.GetComponent<GameLauncher>();
        LoopbackLauncher start = main.AddComponent<LoopbackLauncher>();
        (start.skin, start.url) = (launcher.skin, url);
        UnityEngine.Object.DestroyImmediate(launcher);
        Frames(until, max_ms);
    }

    /// <summary>
    /// Frames returns quietly when max_ms runs out, so callers assert afterwards and include _log
    /// in the failure message.
    /// </summary>
    void Frames(Func<bool> until, int max_ms)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < max_ms)
        {
            HostLoop.RunFrame();
            foreach (string item in GUIRecord.Items)
                if (!_screen.Contains(item)) _screen.Add(item);
            if (until()) return;
            Thread.Sleep(1);
        }
    }

    bool Logged(string text)
    {
        lock (_log) return _log.Any(s => s.Contains(text));
    }

    /// <summary>
    /// The same seed always yields the same bytes, so served and cached copies can be compared byte
    /// for byte.
    /// </summary>
    static byte[] Data(int size, int seed)
    {
        var b = new byte[size]; new System.Random(seed).NextBytes(b); return b;
    }

    static Dictionary<string, FileInfo> SavedList(string persistent)
    {
        return FileListUtils.ParseFilelist("file:///", File.ReadAllText(Path.Combine(persistent, "assets/filelist.txt")), null);
    }

    [Fact]
    public void LostFilesFetchedTenAtOnce_ProgressInMB_NextStartFindsThemCached()
    {
        ResFolder res = ResFolder.Shared("cache", StartTests.Config, "print('cache main ' .. Lang.GetString('hello'))");
        // The twelve icons are 100000 to 100011 bytes, 1200066 bytes in all, which is about 1.14
        // MB of the expected total.
        for (int i = 0; i < 12; i++) res.Add("icons/i" + i + ".ab", Data(100000 + i, i));
        res.WriteFilelist();
        string share = Path.Combine(res.root, "share_assetbundles/android");
        var listed = FileListUtils.ParseFilelist("", File.ReadAllText(Path.Combine(share, "filelist.txt")), null);
        // The font is fetched by its own load before the lost files; the rest go through the cache loader.
        float lost = listed.Values.Where(f => f.rel_pathname != "font_cn.ab").Sum(f => f.size) / 1024f / 1024f;
        string persistent = StartTests.Persistent("cache", null);
        using (var server = new LoopbackServer(res.root))
        {
            StartClient(persistent, server.Url, () => Logged("cache main"));
            Assert.True(Logged("cache main 你好"), string.Join("\n", _log));
            // Twelve or more slow files are fetched at once, so a peak of exactly 10 shows that
            // the loader caps concurrent remote fetches at ten.
            Assert.Equal(10, server.MaxBusy);
            foreach (var f in listed.Keys)
            {
                // Each listed file is requested exactly once and saved unchanged under
                // persistent/assets.
                Assert.Equal(1, server.Asked.Count(p => p == "/share_assetbundles/android/" + f));
                Assert.Equal(File.ReadAllBytes(Path.Combine(share, f)), File.ReadAllBytes(Path.Combine(persistent, "assets", f)));
            }
            var saved = SavedList(persistent);
            Assert.Equal(listed.Keys.OrderBy(k => k), saved.Keys.OrderBy(k => k));
            Assert.All(saved.Values, f => Assert.Equal((listed[f.rel_pathname].version_str, listed[f.rel_pathname].size), (f.version_str, f.size)));

            // Progress labels look like "done/totalM (pct%)". The total must match the lost size
            // formatted with two decimals, and at least one label must show a value strictly
            // between 0.00 and the total.
            var progress = _screen.Select(s => Regex.Match(s, @"^label: (.+)/(.+)M \((.+)%\)$")).Where(m => m.Success).ToList();
            Assert.NotEmpty(progress);
            Assert.All(progress, m => Assert.Equal(string.Format("{0:N2}", lost), m.Groups[2].Value));
            Assert.Contains(progress, m => m.Groups[1].Value != string.Format("{0:N2}", 0f) && m.Groups[1].Value != m.Groups[2].Value);

            // The next start: only config.txt is fetched, and a cached file found broken; the rest come from
            // the persistent folder.
            while (server.Asked.TryDequeue(out _)) { }
            // Clearing the log makes the wait below stop only when the second start prints.
            _log.Clear();
            string font = Path.Combine(persistent, "assets/font_cn.ab");
            // Three bytes give the font the wrong size, so the second start must fetch it again.
            File.WriteAllBytes(font, new byte[3]);
            StartClient(persistent, server.Url, () => Logged("cache main"));
            Assert.True(Logged("cache main 你好"), string.Join("\n", _log));
            // The exact sequence shows that nothing else is fetched: every other file is taken
            // from the persistent folder.
            Assert.Equal(new[] { "/config.txt", "/share_assetbundles/android/font_cn.ab" }, server.Asked.ToArray());
            Assert.Equal(File.ReadAllBytes(Path.Combine(share, "font_cn.ab")), File.ReadAllBytes(font));
            Assert.False(Logged("Cant load font"));
            Assert.Equal(0, CacheManager.GetLostNum());
            Assert.Equal(listed.Count, CacheManager.GetCachedNum());
        }
    }

    [Fact]
    public void ASizeMismatchIsShownAsAnError_TheFileNotCached_MainNotRun()
    {
        ResFolder res = ResFolder.Shared("cache_bad", StartTests.Config, "print('cache main')");
        res.Add("icons/bad.ab", Data(3000, 7));
        res.Add("icons/good.ab", Data(2000, 8));
        res.WriteFilelist();
        string text = File.ReadAllText(Path.Combine(res.root, "share_assetbundles/android/filelist.txt"));
        // The filelist claims 3001 bytes for a 3000-byte file, so the downloaded size cannot
        // match.
        res.WriteFilelist(text.Replace("icons/bad.ab,1,3000", "icons/bad.ab,1,3001"));
        string persistent = StartTests.Persistent("cache_bad", null);
        using (var server = new LoopbackServer(res.root))
        {
            // The wait ends once the error flag is set and no progress label ending in "%)" is
            // drawn; 300 ms more of frames let the error label settle.
            StartClient(persistent, server.Url, () => BaseAppLoader.CheckResHasError && !GUIRecord.Items.Any(s => s.EndsWith("%)")));
            Frames(() => false, 300);
            string error = "size mismatch, expected:3001, loaded:3000, url:" + server.Url + "share_assetbundles/android/icons/bad.ab";
            Assert.True(GUIRecord.Items.Any(s => s.StartsWith("label: ") && s.Contains(error)), string.Join("\n", _log));
            Assert.False(Logged("cache main"));
            // The failed file is neither written nor listed, while the good file next to it is
            // cached with its size.
            Assert.False(File.Exists(Path.Combine(persistent, "assets/icons/bad.ab")));
            var saved = SavedList(persistent);
            Assert.False(saved.ContainsKey("icons/bad.ab"));
            Assert.Equal(2000, saved["icons/good.ab"].size);
            Assert.True(CacheManager.IsLosted("icons/bad.ab"));
        }
    }

    [Fact]
    public void PrivateListMergedAndFetchedThenCallback_SharedAtOnce_OtherDirOrVersionAsksRestart()
    {
        // Each callback prints "private <name>" and then starts the next step, so the steps run
        // strictly in the order share, priv, again, other, changed.
        string main = @"
local L = BaseMM.base_loader
local function step(name, dir, nxt)
  L:StartPrivate(dir, '1.02', function() print('private ' .. name) if nxt then nxt() end end)
end
step('share', 'share_assetbundles', function()
  step('priv', 'priv', function()
    step('again', 'priv', function()
      step('other', 'other', function() step('changed', 'priv', nil) end)
    end)
  end)
end)
";
        // The config line gives the priv/android folder the version flist=1.
        ResFolder res = ResFolder.Shared("private", StartTests.Config + "priv/android=flist=1\n", main);
        string priv = Path.Combine(res.root, "priv/android/");
        Directory.CreateDirectory(priv + "icons");
        File.WriteAllBytes(priv + "icons/p1.ab", Data(500, 1));
        File.WriteAllBytes(priv + "icons/p2.ab", Data(700, 2));
        File.WriteAllText(priv + "filelist.txt", "icons/p1.ab,1,500\nicons/p2.ab,3,700\n");
        string persistent = StartTests.Persistent("private", null), assets = Path.Combine(persistent, "assets/");
        // A file cached by an earlier start that neither list holds any more.
        Directory.CreateDirectory(assets + "old");
        File.WriteAllBytes(assets + "old/gone.ab", new byte[3]);
        File.WriteAllText(assets + "filelist.txt", "old/gone.ab,1,3\n");

        var seen = new Dictionary<string, string>();
        // At every callback the hook records InitPrivateAssetsOK and IsNeedRestart as
        // "ok,restart". At "priv" it also records which files exist and where lookups resolve, and
        // at "other" it changes the folder's version so that "changed" sees a new one.
        _on_log = text =>
        {
            if (!text.StartsWith("private ")) return;
            string name = text.Substring("private ".Length);
            seen[name] = BaseAppLoader.InitPrivateAssetsOK + "," + BaseAppLoader.IsNeedRestart;
            if (name == "priv")
            {
                seen["files"] = string.Join(",", new[] { "icons/p1.ab", "icons/p2.ab", "old/gone.ab" }
                    .Select(f => File.Exists(assets + f) ? f : "-"));
                seen["found"] = FileManager.FindFileInfo("p2").GetDownloadUrl() + " " + (FileManager.FindFileInfo("data/lang/lang.txt.gz") != null);
            }
            if (name == "other") Config.cfgs["[version]priv/android"] = "flist=2";
        };
        using (var server = new LoopbackServer(res.root))
        {
            StartClient(persistent, server.Url, () => seen.ContainsKey("changed"));
            Assert.True(seen.ContainsKey("changed"), string.Join("\n", _log));
            // The shared folder and the first two priv starts report ready with no restart. The
            // other folder and the changed version report not ready and ask for a restart.
            Assert.Equal("True,False", seen["share"]);
            Assert.Equal("True,False", seen["priv"]);
            Assert.Equal("icons/p1.ab,icons/p2.ab,-", seen["files"]);
            Assert.Equal("file:///" + assets + "icons/p2.ab True", seen["found"]);
            Assert.Equal("True,False", seen["again"]);
            Assert.Equal("False,True", seen["other"]);
            Assert.Equal("False,True", seen["changed"]);
            // The private filelist is fetched once even though priv is started twice, and nothing
            // under /other/ is fetched at all.
            Assert.Equal(1, server.Asked.Count(p => p == "/priv/android/filelist.txt"));
            Assert.Equal(0, server.Asked.Count(p => p.StartsWith("/other/")));
            var saved = SavedList(persistent);
            Assert.Equal(("1", "3"), (saved["icons/p1.ab"].version_str, saved["icons/p2.ab"].version_str));
            // Merging drops the stale entry, and the "-" recorded for old/gone.ab earlier shows
            // its file was removed as well.
            Assert.False(saved.ContainsKey("old/gone.ab"));
        }
    }
}
