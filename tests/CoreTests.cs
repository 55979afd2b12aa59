// Tests of the client's core services: ini/url parsing, the Task scheduler, caches, prefs, zip, naming.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Groups the text parsing and file naming checks; apart from the static BuilderConfig.lang_id,
/// which one test changes and restores, they touch no shared state.
/// </summary>
public class CoreTextTests
{
    [Fact]
    public void ParseIni_SectionsCommentsAndSeparator()
    {
        // The input starts with a byte order mark and mixes CRLF and LF line ends, three comment
        // markers, a blank line, a line with no '=' and two sections. The expected keys show that
        // section lines prefix later keys as "[section]key", that the value is split at the first
        // '=' only ("dll=3&flist=7" keeps its own '='), and that values are trimmed. With the
        // default separator "key : x" holds no '=' and is skipped, so only three entries remain.
        string text = "\uFEFFtop = 1\r\n# c1\n; c2\n// c3\n\nno separator\n[version]\n" +
                      "share_assetbundles/android=dll=3&flist=7\n[other]\nkey : x\nkey= y \n";
        var d = TextParser.ParseIni(text);
        Assert.Equal("1", d["top"]);
        Assert.Equal("dll=3&flist=7", d["[version]share_assetbundles/android"]);
        Assert.Equal("y", d["[other]key"]);
        Assert.Equal(3, d.Count);

        // The third argument replaces the separator, and the split is still at the first one, so
        // "b=2:3" gives key "b=2" and value "3".
        var colon = TextParser.ParseIni("a:1\nb=2:3\n", null, ':');
        Assert.Equal("1", colon["a"]);
        Assert.Equal("3", colon["b=2"]);

        // A given dictionary is filled in place and returned. A repeated key keeps its last value,
        // entries not in the text ("keep") stay, and a final line with no newline is still read.
        var given = new Dictionary<string, string> { { "keep", "k" }, { "a", "old" } };
        Assert.Same(given, TextParser.ParseIni("a=new\na=newer", given));
        Assert.Equal("newer", given["a"]);
        Assert.Equal("k", given["keep"]);
    }

    [Fact]
    public void RemoteIniFile_ReadsTheOsEntryOfTheVersionSection()
    {
        // The key is built from BuilderConfig.os_name, so the entry matches on whatever OS the
        // build reports. Its value is read as '&'-joined pairs, which gives dll 3 and flist 7, and
        // an absent name gives null.
        var cfg = TextParser.ParseIni("[version]\nshare_assetbundles/" + BuilderConfig.os_name + "=dll=3&flist=7\n");
        var remote = new RemoteIniFile();
        remote.Load(Config.ShareAssetPath, cfg);
        Assert.Equal("3", remote.GetDllVer());
        Assert.Equal("7", remote.GetFlistVer());
        Assert.Null(remote.GetValue("missing"));
    }

    [Fact]
    public void LocalIniFile_SaveIniReadsBack()
    {
        // The Guid gives each run its own file, and the finally block removes it even when an
        // assert fails.
        string path = Path.Combine(Path.GetTempPath(), "h5_version_" + Guid.NewGuid() + ".txt");
        try
        {
            var vi = new LocalIniFile();
            // Loading a path that does not exist yet yields no versions rather than an error.
            vi.Load(path);
            Assert.Null(vi.GetDllVer());
            vi.SetDllVer("12");
            vi.SetFlistVer("filelist.txt", "34");
            // A fresh instance reads back what the setters stored, so the setters persist to the
            // file without a separate save call. The flist version is kept per file name.
            var vi2 = new LocalIniFile();
            vi2.Load(path);
            Assert.Equal("12", vi2.GetDllVer());
            Assert.Equal("34", vi2.GetFlistVer("filelist.txt"));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void ParseUrl_IntoNewOrGivenDict()
    {
        // Pairs are split on '&' and then at the first '=', so the url keeps its "?x=1". "flag"
        // has no '=' and "=v" has an empty key, so both are dropped. " T " is trimmed, which
        // leaves three entries.
        var d = TextParser.ParseUrl("version=1.2.0&url=http://h/a?x=1&flag&=v&title= T ");
        Assert.Equal("1.2.0", d["version"]);
        Assert.Equal("http://h/a?x=1", d["url"]);
        Assert.Equal("T", d["title"]);
        Assert.Equal(3, d.Count);
        Assert.Null(d.GetString("flag"));

        // As with ParseIni, a given dictionary is updated in place: "a" is overwritten, "b" is
        // added and "keep" stays. A null string gives an empty result instead of throwing.
        var given = new Dictionary<string, string> { { "a", "0" }, { "keep", "k" } };
        Assert.Same(given, TextParser.ParseUrl("a=1&b=2", given));
        Assert.Equal("1", given["a"]);
        Assert.Equal("2", given["b"]);
        Assert.Equal("k", given["keep"]);
        Assert.Empty(TextParser.ParseUrl(null));
    }

    [Fact]
    public void ConfigFileUtils_OldestVersionOfThisOs()
    {
        // The value lists one version per OS as url-style pairs, and only the pair for the current
        // OS is returned. An absent key gives null.
        var d = new Dictionary<string, string> { { "oldest", "ios=0.9&" + BuilderConfig.os_name + "=1.1" } };
        Assert.Equal("1.1", ConfigFileUtils.GetOldestVersion(d, "oldest"));
        Assert.Null(ConfigFileUtils.GetOldestVersion(d, "absent"));
    }

    [Fact]
    public void LangFileNames_FollowTheFilelistNaming()
    {
        // lang_id is process-wide, so it is saved and restored in the finally block to keep other
        // tests on their own language.
        string saved = BuilderConfig.lang_id;
        try
        {
            // With "cn" names are unchanged; with "en" a "--l" + lang_id suffix is added, for
            // example "local_lang" becomes "local_lang--len". FileList.GetFilename(1) must follow
            // the same naming under both languages.
            BuilderConfig.lang_id = "cn";
            Assert.Equal("local_lang", BuilderConfig.GetFnameWithLang("local_lang"));
            Assert.Equal(BuilderConfig.GetFnameWithLang("filelist") + ".txt", resource.FileList.GetFilename(1));
            BuilderConfig.lang_id = "en";
            Assert.Equal("local_lang--len", BuilderConfig.GetFnameWithLang("local_lang"));
            Assert.Equal(BuilderConfig.GetFnameWithLang("filelist") + ".txt", resource.FileList.GetFilename(1));
        }
        finally
        {
            BuilderConfig.lang_id = saved;
        }
    }

    [Fact]
    public void VersionedUrl_OnlyForHttp()
    {
        Assert.Equal("http://h/d/f.txt?v=7", WWWLoader.GetVersionedUrl("http://h/d/", "f.txt", "7"));
        Assert.Equal("file:///d/f.txt", WWWLoaderEx.GetVersionedUrl("file:///d/", "f.txt", "7"));
        Assert.Equal("http://h/f.txt", WWWLoader.GetVersionedUrl("http://h/", "f.txt", null));
        Assert.StartsWith("http://h/c.txt?a=1&v=", WWWLoader.GetVersionedUrl("http://h/c.txt?a=1"));
        Assert.Equal("file:///c.txt", WWWLoader.GetVersionedUrl("file:///c.txt"));
    }
}

public class CoreLoaderTests
{
    [Fact]
    public void WWWLoaderEx_SizeMismatchAndHttpErrors_OverLoopback()
    {
        // A fresh folder holding one 5-byte file is served over a local HTTP server, so the loader
        // runs against real HTTP responses.
        string root = Path.Combine(Path.GetTempPath(), "core_http_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        File.WriteAllBytes(Path.Combine(root, "f.ab"), new byte[5]);
        var http = new LoopbackServer(root);
        string url = http.Url;
        try
        {
            // The loaders start at construction, and the second argument is the expected size: 5
            // matches the file and 6 does not. The file "g.ab" is never written, so that request
            // fails.
            var ok = new WWWLoaderEx(url + "f.ab", 5);
            var bad = new WWWLoaderEx(url + "f.ab", 6, "");
            var missing = new WWWLoaderEx(url + "g.ab", 0);
            // Polls for at most 500 × 10 ms = 5 s, so a server that never answers makes the
            // asserts fail instead of hanging the run.
            for (int i = 0; i < 500 && !(ok.IsDone && bad.IsDone && missing.IsDone); i++) Thread.Sleep(10);
            Assert.False(ok.HasError);
            Assert.Equal(5, ok.Bytes.Length);
            Assert.Equal(5f, ok.GetLoaded());
            Assert.True(bad.HasError);
            // A wrong size counts as an error even though the HTTP request succeeded, and the
            // detail names the URL.
            Assert.Contains("size mismatch", bad.DetailError);
            Assert.Contains(url + "f.ab", bad.DetailError);
            Assert.Contains("404", missing.Error);
            // Dispose releases the downloaded bytes, and Bytes reads null afterwards.
            ok.Dispose();
            Assert.Null(ok.Bytes);
        }
        finally
        {
            http.Dispose();
        }
    }
}

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose afterwards, so _log starts empty
/// every time and the static Task.ExceptionHandler is put back after tests that replace it.
/// </summary>
public class CoreTaskTests : IDisposable
{
    readonly List<string> _log = new List<string>();
    readonly Func<Exception, bool> _saved_handler = Task.ExceptionHandler;

    public void Dispose()
    {
        Task.ExceptionHandler = _saved_handler;
    }

    /// <summary>
    /// SetLeave attaches its callback to the routine that is running at that moment. Passing leave
    /// as false lets a test run this routine with no leave callback.
    /// </summary>
    IEnumerator Inner(bool leave)
    {
        _log.Add("inner1");
        if (leave)
        {
            Task.SetLeave(() => _log.Add("inner-leave"));
        }
        yield return null;
        _log.Add("inner2");
    }

    /// <summary>
    /// Registers its leave callback before doing any work, then waits on Inner through Task.Call.
    /// The later yield of 100 is not interpreted here; the test expects the routine to continue on
    /// the next UpdateAll(0).
    /// </summary>
    IEnumerator Outer()
    {
        Task.SetLeave(() => _log.Add("outer-leave"));
        _log.Add("outer1");
        yield return Task.Call(Inner(true));
        _log.Add("outer2");
        yield return 100;
        _log.Add("outer3");
    }

    [Fact]
    public void Call_RunsTheNestedRoutineFromTheNextStepToItsEnd_LeaveOnEachEnd()
    {
        // Task.Run does not step the routine, so nothing is logged before the first UpdateAll. The
        // next asserts follow one step per update. Update 1 runs outer1 up to the Call. Update 2
        // starts the nested routine (inner1). Update 3 finishes Inner, runs inner-leave, and
        // resumes Outer in the same update up to its yield of 100. Update 4 runs outer3 and then
        // outer-leave.
        Task t = Task.Run(Outer());
        Assert.True(t.IsRunning);
        Assert.Empty(_log);
        Task.UpdateAll(0);
        Assert.Equal(new[] { "outer1" }, _log);
        Task.UpdateAll(0);
        Assert.Equal(new[] { "outer1", "inner1" }, _log);
        Task.UpdateAll(0);
        Assert.Equal(new[] { "outer1", "inner1", "inner2", "inner-leave", "outer2" }, _log);
        Task.UpdateAll(0);
        Assert.Equal("outer-leave", _log[_log.Count - 1]);
        Assert.Equal("outer3", _log[_log.Count - 2]);
        Assert.False(t.IsRunning);
        // With no routine running, SetLeave throws instead of attaching the callback anywhere.
        Assert.Throws<InvalidOperationException>(() => Task.SetLeave(() => { }));
    }

    [Fact]
    public void Stop_RunsLeaves_StartRestartsOrIsRefused()
    {
        // Given true, a second Start while the task runs stops the current routines at once,
        // running their leave callbacks innermost first (inner-leave, then outer-leave). The new
        // routine then starts on the next update, not during Start.
        var t = new Task(true);
        t.Start(Outer());
        Task.UpdateAll(0);
        Task.UpdateAll(0);
        t.Start(Inner(false));
        Assert.Equal(new[] { "outer1", "inner1", "inner-leave", "outer-leave" }, _log);
        Task.UpdateAll(0);
        Assert.Equal("inner1", _log[_log.Count - 1]);
        t.Stop();
        Assert.False(t.IsRunning);

        _log.Clear();
        // Given false, Start is refused while a routine is still running, so only the first
        // routine's step is logged.
        var once = new Task(false);
        once.Start(Inner(false));
        once.Start(Outer());
        Task.UpdateAll(0);
        Assert.Equal(new[] { "inner1" }, _log);
        once.Stop();
    }

    /// <summary>
    /// The first step registers the leave callback and the second step throws, so the test can
    /// check that leave still runs on failure.
    /// </summary>
    IEnumerator Throws()
    {
        Task.SetLeave(() => _log.Add("leave"));
        yield return null;
        throw new InvalidDataException("boom");
    }

    [Fact]
    public void ExceptionHandler_EndsTheTask_UnhandledIsRethrown()
    {
        Exception seen = null;
        // A handler that returns true absorbs the exception: the failing task ends with its leave
        // callback run, and good keeps stepping in the same updates until it logs inner2 and
        // finishes.
        Task.ExceptionHandler = ex => { seen = ex; return true; };
        Task bad = Task.Run(Throws());
        Task good = Task.Run(Inner(false));
        Task.UpdateAll(0);
        Task.UpdateAll(0);
        Assert.IsType<InvalidDataException>(seen);
        Assert.False(bad.IsRunning);
        Assert.Contains("leave", _log);
        Assert.Contains("inner2", _log);

        // A handler that returns false makes UpdateAll rethrow on the throwing step and still end
        // the task. good had already run to its end in the first part.
        Task.ExceptionHandler = ex => false;
        bad = Task.Run(Throws());
        Task.UpdateAll(0);
        Assert.Throws<InvalidDataException>(() => Task.UpdateAll(0));
        Assert.False(bad.IsRunning);
        Assert.False(good.IsRunning);
    }

    [Fact]
    public void CacheLoader_BecomesDoneThroughItsLeaveCallback()
    {
        // With an empty file list there is nothing to load, so one update finishes the routine and
        // its leave callback sets IsDone with no error.
        var loader = new resource.CacheLoader();
        loader.Init(new List<resource.FileInfo>());
        Task.Run(loader.Load2Cache());
        Assert.False(loader.IsDone);
        Task.UpdateAll(0);
        Assert.True(loader.IsDone);
        Assert.False(loader.HasError);
    }

    [Fact]
    public void ParseDataThread_RunsInOrder_StateMarkerLast()
    {
        var order = new List<int>();
        var th = new ParseDataThread();
        for (int i = 0; i < 50; i++)
        {
            // The lock guards order because the callbacks may still be adding to it while the test
            // reads it.
            th.Add("n" + i, new byte[] { (byte)i }, (name, data) => { lock (order) order.Add(data[0]); });
        }
        // The marker is queued last, so once it reports loaded every earlier item has run. The 50
        // values must appear in the order they were added.
        th.Add("h5_state", null, (name, data) => LoadDataState.SetLoaded(name));
        for (int i = 0; i < 500 && !LoadDataState.IsLoaded("h5_state"); i++)
        {
            Thread.Sleep(10);
        }
        Assert.True(LoadDataState.IsLoaded("h5_state"));
        lock (order)
        {
            Assert.Equal(50, order.Count);
            for (int i = 0; i < 50; i++) Assert.Equal(i, order[i]);
        }
    }
}

public class CoreStoreTests
{
    [Fact]
    public void MaxSizeList_DropsTheOldest()
    {
        // With capacity 3, adding 1 to 5 drops the oldest entries first and leaves 3, 4, 5.
        var l = new MaxSizeList<int>(3);
        for (int i = 1; i <= 5; i++) l.Add(i);
        Assert.Equal(new[] { 3, 4, 5 }, l.List);
        l.Clear();
        Assert.Empty(l.List);
    }

    [Fact]
    public void ManagedCache_DropsTheLeastRecentlyUsed()
    {
        // Get counts as a use: after reading "a", adding "c" evicts "b". GetAllValues lists the
        // most recent first. Adding an existing key replaces its value and moves it to the front
        // without evicting anything.
        var c = new ManagedCache<string, string>(2);
        c.Add("a", "A");
        c.Add("b", "B");
        Assert.Equal("A", c.Get("a"));
        c.Add("c", "C");
        Assert.Null(c.Get("b"));
        Assert.Equal(new[] { "C", "A" }, c.GetAllValues());
        c.Add("a", "A2");
        Assert.Equal(new[] { "A2", "C" }, c.GetAllValues());
        c.Clear();
        Assert.Empty(c.GetAllValues());
    }

    [Fact]
    public void LightmapEntry_SlotsFromTheFirstFreeRun()
    {
        // The DataStart comparisons show that all entries draw slots from one shared range, so the
        // finally block releases them to keep later tests from seeing occupied slots.
        var e1 = new resource.LightmapEntry("e1", 3);
        var e2 = new resource.LightmapEntry("e2", 2);
        var e3 = new resource.LightmapEntry("e3", 2);
        var e4 = new resource.LightmapEntry("e4", 2);
        var big = new resource.LightmapEntry("big", 300);
        try
        {
            Assert.True(e1.Create(true));
            Assert.True(e2.Create(true));
            Assert.Equal(e1.DataStart + 3, e2.DataStart);
            int start = e1.DataStart;
            // Freeing e1 leaves a 3-slot hole. e3 needs 2 slots and takes the start of the hole.
            // e4 does not fit the 1 slot left there and goes right after e2.
            e1.Destroy();
            Assert.True(e3.Create(true));
            Assert.Equal(start, e3.DataStart);
            Assert.True(e4.Create(true));
            Assert.Equal(e2.DataStart + 2, e4.DataStart);
            Assert.False(big.Create(false));
        }
        finally
        {
            e1.Destroy(); e2.Destroy(); e3.Destroy(); e4.Destroy();
        }
    }

    [Fact]
    public void MyPlayerPrefs_RoundTrip_WritesOnlyAfterAChange()
    {
        string path = Path.Combine(Path.GetTempPath(), "h5_prefs_" + Guid.NewGuid() + ".ini");
        try
        {
            // A path with no file yet makes GetInt return its default, and a Save with nothing
            // changed must not create the file.
            MyPlayerPrefs.Load(path);
            Assert.Equal(2, MyPlayerPrefs.GetInt("quality_level", 2));
            MyPlayerPrefs.Save();
            Assert.False(File.Exists(path));

            MyPlayerPrefs.SetInt("quality_level", 3);
            MyPlayerPrefs.SetString("lang_id", "en");
            var go = new GameObject("h5_cfg");
            Config cfg = go.AddComponent<Config>();
            cfg.tex_quality = 2;
            cfg.trace_ui = true;
            // This value holds '&', '=' and a space, so it checks that the stored form escapes the
            // characters that the pair syntax uses.
            cfg._ly_name = "a&b=c d";
            App.config = cfg;
            BaseApp.PreviewVersion = 3;   // saves the config
            Assert.True(BaseApp.IsPreview);
            MyPlayerPrefs.Save();
            Assert.True(File.Exists(path));

            // Setting "lang_id" to the value it already holds is not a change, so that Save writes
            // nothing. Setting a different value makes the next Save write again.
            File.Delete(path);
            MyPlayerPrefs.SetString("lang_id", "en");
            MyPlayerPrefs.Save();
            Assert.False(File.Exists(path));
            MyPlayerPrefs.SetString("lang_id", "th");
            MyPlayerPrefs.Save();

            // Reloading from the file shows the values survived: LoadLangConfig returns the stored
            // "th" over its "cn" argument, and a new Config reads back the fields saved earlier.
            MyPlayerPrefs.Load(path);
            Assert.Equal(3, MyPlayerPrefs.GetInt("quality_level", 1));
            Assert.Equal("th", App.LoadLangConfig("cn"));
            Config cfg2 = new GameObject("h5_cfg2").AddComponent<Config>();
            cfg2.LoadConfig();
            Assert.Equal(2, cfg2.tex_quality);
            Assert.True(cfg2.trace_ui);
            Assert.Equal("a&b=c d", cfg2._ly_name);
            App.config = cfg2;
            Assert.Equal(3, BaseApp.PreviewVersion);
        }
        finally
        {
            // Loading a path that does not exist moves MyPlayerPrefs, which is static, off the
            // test file before it is deleted.
            App.config = null;
            MyPlayerPrefs.Load(path + ".none");
            File.Delete(path);
        }
    }

    [Fact]
    public void ZipUtils_GzipAndZlib_HiddenPayloadRefused()
    {
        byte[] plain = Encoding.UTF8.GetBytes("lang=语言\nkey=value");
        var gz = new MemoryStream();
        // Disposing each compressing stream flushes its trailer. MemoryStream.ToArray still works
        // on the closed stream.
        using (var s = new GZipStream(gz, CompressionLevel.Optimal)) s.Write(plain, 0, plain.Length);
        var zl = new MemoryStream();
        using (var s = new ZLibStream(zl, CompressionLevel.Optimal)) s.Write(plain, 0, plain.Length);

        // Decompress2 unpacks gzip, returns a string when given an encoding, and hands back input
        // that is not gzip unchanged. Decompress reads zlib, while DecompressFast refuses gzip
        // with NotSupportedException.
        Assert.Equal(plain, ZipUtils.Decompress2(gz.ToArray()));
        Assert.Equal("lang=语言\nkey=value", ZipUtils.Decompress2(gz.ToArray(), Encoding.UTF8));
        Assert.Equal(plain, ZipUtils.Decompress2(plain));
        Assert.Equal(plain, ZipUtils.Decompress(zl.ToArray()));
        Assert.Throws<NotSupportedException>(() => ZipUtils.DecompressFast(gz.ToArray()));
    }
}
