// Purchases, quality, screens, diagnostics, resource version list, scene load, settings, app pause.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Core.Purchaser;
using SLua;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// An empty component that serves as App.main and as a host for coroutines.
/// </summary>
public class ClientTestHost : MonoBehaviour { }

public class ClientTests : IDisposable
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder, prefs file and
    /// log list.
    /// </summary>
    readonly string _dir = Path.Combine(Path.GetTempPath(), "t4_client_" + Guid.NewGuid().ToString("N"));
    readonly List<string> _logs = new List<string>();

    public ClientTests()
    {
        Directory.CreateDirectory(_dir);
        HostLoop.Init(_dir);
        MyPlayerPrefs.Load(Path.Combine(_dir, "prefs.ini"));
        Application.logMessageReceived += OnLog;
    }

    /// <summary>
    /// Dispose restores the download limits to 10 remote and 30 local because SetDefaultQuality
    /// changes them.
    /// </summary>
    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        MyPlayerPrefs.Load(Path.Combine(_dir, "none.ini"));
        App.config = null;
        App.main = null;
        App.skin = null;
        Config.cfgs.Clear();
        SetStatic(typeof(QualityUtils), "_is_low_mem", null);
        resource.DownloadManager.maxLoadingRemote = 10;
        resource.DownloadManager.maxLoadingLocal = 30;
        HostLoop.Init(_dir);
        Directory.Delete(_dir, true);
    }

    void OnLog(string msg, string stack, LogType type) { lock (_logs) _logs.Add(msg); }
    static void SetStatic(Type t, string name, object v) { t.GetField(name, Any).SetValue(null, v); }
    /// <summary>
    /// Invokes a parameterless method by name, of any visibility; pass a null target for a static
    /// method.
    /// </summary>
    static object Call(object target, Type t, string name) { return t.GetMethod(name, Any).Invoke(target, null); }

    static void ResetPurchaser()
    {
        // Clearing the singleton and the store fields makes Purchaser.Instance build a fresh,
        // uninitialised purchaser.
        foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider", "instance" }) SetStatic(typeof(Purchaser), f, null);
    }

    /// <summary>
    /// Builds a "Main" object holding the host and a Config, and installs them as App.main and
    /// App.config.
    /// </summary>
    Config NewConfig()
    {
        var go = new GameObject("Main");
        App.main = go.AddComponent<ClientTestHost>();
        return App.config = go.AddComponent<Config>();
    }

    // ---- purchases
    [Fact]
    public void PurchaserFromLuaTables_AnswersUnpaid()
    {
        ResetPurchaser();
        LuaSvr.Open();
        try
        {
            var paid = new List<string>();
            Purchaser p = Purchaser.Instance;
            p.OnPurchaserSuc = id => paid.Add(id);
            // Before InitializePurchasing, a purchase only logs that the purchaser is not
            // initialized.
            p.BuyProductID("gold");
            Assert.Contains("BuyProductID FAIL. Not initialized.", _logs);
            p.InitializePurchasing((LuaTable)LuaSvr.Eval("{'gold', 1001}"), (LuaTable)LuaSvr.Eval("{'vip'}"), "pubkey");
            Assert.Contains("OnInitialized: PASS", _logs);
            // A known id still fails, with PurchasingUnavailable, on this host; an id from neither
            // table fails in BuyProductID itself.
            p.BuyProductID("1001");
            Assert.Contains(_logs, l => l.StartsWith("OnPurchaseFailed: FAIL. Product: '1001'") && l.Contains("PurchasingUnavailable"));
            p.BuyProductID("nothing");
            Assert.Contains(_logs, l => l.StartsWith("BuyProductID: FAIL."));
            p.RestorePurchases();
            Assert.Contains(_logs, l => l.StartsWith("RestorePurchases FAIL. Not supported on this platform."));
            Assert.Empty(paid);
            // Only a test's own delivery reaches ProcessPurchase.
            Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.DeliverForTest("vip"));
            // An id that was never registered is logged as unrecognized and never reaches
            // OnPurchaserSuc, so paid holds only "vip".
            UnityPurchasing.DeliverForTest("stolen");
            Assert.Equal(new[] { "vip" }, paid);
            Assert.Contains(_logs, l => l.Contains("Unrecognized product: 'stolen'"));
        }
        finally
        {
            ResetPurchaser();
            LuaSvr.Close();
        }
    }

    // ---- quality
    [Theory]
    [InlineData(true, 7, 3, 2, 5)]
    [InlineData(false, 0, 1, 1, 10)]
    public void SetDefaultQuality(bool low_mem, int saved, int level, int tex, int loads)
    {
        // Row one, low memory with saved level 7, gives level 3, texture quality 2 and 5 loads.
        // Row two, normal memory with saved level 0, gives level 1, texture quality 1 and 10
        // loads.
        Config cfg = NewConfig();
        cfg.trace_ui = true;
        SetStatic(typeof(QualityUtils), "_is_low_mem", low_mem);
        // Starting from level 4 makes the call log the incorrect-level message and set
        // QualitySettings to level 1.
        QualitySettings.SetQualityLevel(4);
        MyPlayerPrefs.SetInt("quality_level", saved);
        BaseMM.quality.SetDefaultQuality();
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Contains("当前质量级别不正确!", _logs);
        Assert.Equal(level, BaseMM.quality.QualityLevel);
        Assert.Equal(level, MyPlayerPrefs.GetInt("quality_level", -1));
        Assert.Equal(tex, cfg.tex_quality);
        // With no saved config, the defaults overwrite trace_ui even though it was set just
        // before.
        Assert.False(cfg.trace_ui);
        Assert.Equal(loads, resource.DownloadManager.maxLoadingRemote);
        Assert.Equal(loads, resource.DownloadManager.maxLoadingLocal);
    }

    [Fact]
    public void Quality_SavedConfigWinsOverTheDefaults()
    {
        Config cfg = NewConfig();
        cfg.tex_quality = 3;
        cfg.trace_ui = true;
        cfg.SaveConfig();
        MyPlayerPrefs.Save();
        // Saving and reloading the prefs file makes SetDefaultQuality find values written to disk,
        // not values left in memory.
        MyPlayerPrefs.Load(Path.Combine(_dir, "prefs.ini"));
        SetStatic(typeof(QualityUtils), "_is_low_mem", true);
        BaseMM.quality.SetDefaultQuality();
        Assert.Equal(3, cfg.tex_quality);
        Assert.True(cfg.trace_ui);
    }

    // ---- screens
    [Fact]
    public void VersionLabels_ReconnectButtonCallsBack()
    {
        // FireOnGUI is private and is invoked to draw one frame of App's GUI into GUIRecord.
        MethodInfo fire = typeof(App).GetMethod("FireOnGUI", Any);
        string lang = BuilderConfig.lang_id, ver = BuilderConfig.GetVersionAndLianYun();
        App.skin = new GUISkin();
        // Turning the big loading screen off leaves only the version label, the error label and
        // the button.
        App.DrawBigLoadingEnabled = false;
        try
        {
            BuilderConfig.lang_id = "cn";
            Assert.True(LocalLang.Load());
            int clicks = 0;
            AppLoader.ShowLoadError(() => ++clicks);
            GUIRecord.BeginFrame();
            fire.Invoke(null, null);
            string button = "button: " + LocalLang.GetLang("btn_reconect");
            Assert.Equal(new[] { "label: " + ver, "label: " + LocalLang.GetLang("err_network"), button }, GUIRecord.Items);
            GUIRecord.Click = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // The first frame clicks the button and the second redraws; the callback runs once and
            // the button is gone.
            for (int i = 0; i < 2; i++)
            {
                GUIRecord.BeginFrame();
                fire.Invoke(null, null);
            }
            Assert.Equal(1, clicks);
            Assert.DoesNotContain(button, GUIRecord.Items);

            // Two updates 50 ms apart give the counter an Fps value, which DrawVersion appends to
            // the version label.
            BaseApp.fps = new FpsEx(150);
            BaseApp.fps.Update();
            System.Threading.Thread.Sleep(50);
            BaseApp.fps.Update();
            GUIRecord.BeginFrame();
            Call(null, typeof(BaseApp), "DrawVersion");
            Assert.Equal(new[] { "label: " + ver + ", fps:" + BaseApp.fps.Fps }, GUIRecord.Items);
            BaseApp.DrawVersionEnabled = false;
            GUIRecord.BeginFrame();
            Call(null, typeof(BaseApp), "DrawVersion");
            Assert.Empty(GUIRecord.Items);
        }
        finally
        {
            BuilderConfig.lang_id = lang;
            BaseApp.DrawVersionEnabled = true;
            App.DrawBigLoadingEnabled = true;
        }
    }

    [Theory]
    [InlineData("true", true)]
    [InlineData("True", false)]
    public void ReporterShownWhenConfigSaysSo(string value, bool shown)
    {
        // Only the exact string "true" shows the reporter; "True" leaves it hidden.
        NewConfig();
        var reporter = new GameObject("Reporter");
        reporter.transform.SetParent(App.main.transform, false);
        reporter.AddComponent<Reporter>();
        reporter.AddComponent<ReporterGUI>();
        reporter.SetActive(false);
        Config.cfgs["Reporter"] = value;
        Call(new GameLoaderControl(), typeof(GameLoaderControl), "CheckReporter");
        // One frame lets CheckReporter's change take effect, then the logged line is drawn by
        // ReporterGUI in the next frame.
        HostLoop.RunFrame();
        Debug.Log("t4 reporter line");
        HostLoop.RunFrame();
        Assert.Equal(shown, GUIRecord.Items.Contains("label: t4 reporter line"));
    }

    // ---- diagnostics
    [Fact]
    public void DumpsWithRealFigures()
    {
        var sb = new StringBuilder();
        MySystemInfo.GetAllInfo(sb);
        string all = sb.ToString();
        Assert.Contains("\n  persistentDataPath:" + _dir + "\n", all);
        Assert.Contains("\n  GetQualityLevel:" + QualitySettings.GetQualityLevel() + "\n", all);
        Assert.Contains("\n  OpenGL-ver:0.0 " + SystemInfo.graphicsDeviceVersion + "\n", all);

        long m = 1024 * 1024;
        // The first four characters are skipped and the rest splits into three numbers. The first
        // is at most managed memory plus 4 MB, the second is within 16 MB of the working set, and
        // the second is at most the third.
        string[] v = MySystemInfo.GetMemoryStr().Substring(4).Split(',', '/');
        Assert.InRange(long.Parse(v[0]), 0, GC.GetTotalMemory(false) / m + 4);
        Assert.InRange(long.Parse(v[1]), Environment.WorkingSet / m - 16, Environment.WorkingSet / m + 16);
        Assert.True(long.Parse(v[1]) <= long.Parse(v[2]));

        // A fresh filelist and managers, then a request for audio bundle 7, so the dump lists it
        // as sound/ac_7.ab.
        resource.FileManager.SetFilelist(new resource.FileList(), false);
        resource.DownloadManager.Init();
        resource.BundleManager.Init();
        resource.BundleManager.GetBundle<resource.AudioBundle>(resource.AudioBundle.GetResName(7));
        MySystemInfo.DumpResInfo();
        string res = _logs.Find(l => l.StartsWith("DumpResInfo:"));
        Assert.Contains("\n    AudioBundle:\n      sound/ac_7.ab\n", res);
        Assert.Contains("\n  DumpItems:\n", res);
    }

    [Fact]
    public void GC_RunsAtMostOnceIn180Seconds_LogsMemoryBeforeAndAfter()
    {
        FieldInfo next = typeof(BaseApp).GetField("_time_next_gc", Any);
        // A next-GC time of 0 makes the first CheckGC run; each run pushes the time 180 s ahead,
        // so five checks log only once.
        next.SetValue(null, 0f);
        HostLoop.RunFrame();
        float start = Time.time;
        for (int i = 0; i < 5; i++)
        {
            BaseApp.CheckGC();
            Task.UpdateAll(0);
            HostLoop.RunFrame();
        }
        List<string> gc = _logs.FindAll(l => l.StartsWith("UnloadUnusedAndGC, mem1:"));
        Assert.Single(gc);
        Assert.Matches(@"^UnloadUnusedAndGC, mem1:\d+,\d+/\d+, mem2:\d+,\d+/\d+, time:", gc[0]);
        Assert.InRange((float)next.GetValue(null), start + 180, Time.time + 180);
    }

    [Fact]
    public void Lightmaps_VisibleEntriesApplied_RenderersOffset()
    {
        // Entry a takes two lightmap slots and entry b takes one.
        var a = new resource.LightmapEntry("t4_a", 2);
        var b = new resource.LightmapEntry("t4_b", 1);
        try
        {
            Assert.True(a.Create(true) && b.Create(true));
            var tex = new Texture2D[3];
            for (int i = 0; i < 3; i++)
            {
                var bhv = new GameObject("lm" + i).AddComponent<resource.LightmapDataBehaviour>();
                bhv.lightmapColor = tex[i] = new Texture2D(4, 4);
                if (i < 2) a.SetData(i, bhv); else b.SetData(0, bhv);
            }
            // With only b visible, the array ends at b's slot and a's slots hold no texture.
            b.SetVisible(true);
            LightmapData[] maps = LightmapSettings.lightmaps;
            Assert.Equal(b.DataStart + 1, maps.Length);
            Assert.Same(tex[2], maps[b.DataStart].lightmapColor);
            Assert.Null(maps[a.DataStart].lightmapColor);
            a.SetVisible(true);
            b.SetVisible(false);
            Assert.Equal(a.DataStart + 2, LightmapSettings.lightmaps.Length);
            Assert.Same(tex[1], LightmapSettings.lightmaps[a.DataStart + 1].lightmapColor);
            a.Destroy();   // a visible entry leaves the lightmaps, and comes back hidden
            Assert.Empty(LightmapSettings.lightmaps);
            Assert.True(a.Create(true));
            a.SetVisible(true);
            Assert.Same(tex[1], LightmapSettings.lightmaps[a.DataStart + 1].lightmapColor);

            var mr = new GameObject("mesh").AddComponent<MeshRenderer>();
            mr.lightmapIndex = 1;
            // The renderer's lightmap index is offset by the entry's DataStart, so index 1 becomes
            // DataStart + 1.
            b.SetLightmapProps(mr.gameObject);
            Assert.Equal(b.DataStart + 1, mr.lightmapIndex);
        }
        finally
        {
            a.Destroy();
            b.Destroy();
        }
    }

    [Theory]
    [InlineData("Diffuse", "Mobile/Diffuse")]
    [InlineData("Particles/Alpha Blended", "Mobile/Particles/Alpha Blended")]
    [InlineData("Particles/Additive", "Particles/Additive")]
    [InlineData("Transparent/ZTest (Double Side)", null)]
    public void ShaderNames_MappedThenFound(string name, string found)
    {
        // The first two names map to mobile shaders, the third is kept as it is, and the last
        // finds none.
        Assert.Equal(found, resource.ShaderManager.Find(name)?.name);
        // The logged lost name differs from the one requested, which shows the name is mapped
        // before the lookup fails.
        Assert.Equal(found == null, _logs.Contains("Lost shader name:Transparent/Cutout/Diffuse (Double Side)"));
    }

    // ---- resource version list: the bundle folder where GenResVersion looks, under the working folder
    [Fact]
    public void GenAll_ListsEachKindsNames()
    {
        string cwd = Environment.CurrentDirectory, res = Path.Combine(_dir, GenResVersion.res_path);
        foreach (string f in new[] { "atlas/ui--len.ab", "atlas/ui.ab", "atlas/a.txt", "icons/item.ab", "prefab/go_1001.ab",
            "prefab/tree.ab", "scenes/town.xml", "sound/ac_7.ab", "animat/hero_run.mesh", "animat/hero_idle.mesh",
            "animat/plain.mesh", "animat/boss_hit.mesh" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(res, f)));
            File.WriteAllText(Path.Combine(res, f), "");
        }
        try
        {
            // GenAll resolves res_path against the working folder, which is restored in finally
            // even if it throws.
            Environment.CurrentDirectory = _dir;
            GenResVersion.GenAll();
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
        }
        string[] lines = File.ReadAllLines(Path.Combine(res, "../res_ver_0.txt"));
        Assert.StartsWith("#Auto generated by GenResVersion.cs", lines[0]);
        // Suffixes after "--" and "_" prefixes are stripped, so ui--len.ab and ui.ab give one
        // "ui", go_1001 gives 1001 and ac_7 gives 7. a.txt and animat/plain.mesh give no line, and
        // animat names are cut at the underscore and sorted.
        Assert.Equal(new[] { "atlas: ui", "icons: item", "prefab: 1001", "prefab: tree", "scenes: town",
            "sound: 7", "animat: boss", "animat: hero" }, lines[1..]);
    }

    // ---- scene load
    [Fact]
    public void LoadScene_ProgressThenActivation()
    {
        var host = new GameObject("host").AddComponent<ClientTestHost>();
        // The host survives the scene load, while "left" is destroyed by it, which ends the frame
        // loop early.
        UnityEngine.Object.DontDestroyOnLoad(host.gameObject);
        var left = new GameObject("left");
        var loader = new SceneLoader("t4_scene");
        host.StartCoroutine(loader.LoadScene());
        var seen = new List<float>();
        for (int i = 0; i < 8 && left != null; i++)
        {
            seen.Add(loader.GetLoaded());
            HostLoop.RunFrame();
        }
        Assert.Equal("t4_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(left == null && host != null);
        // Reported progress stays between 0 and 0.89, never goes down, and rises above zero at
        // least once.
        Assert.All(seen, p => Assert.InRange(p, 0f, 0.89f));
        Assert.Equal(seen.OrderBy(p => p), seen);
        Assert.Contains(seen, p => p > 0f);
    }

    // ---- settings (values kept in prefs.ini: CoreTests)
    [Fact]
    public void AppConfigRangesParsed()
    {
        // Keys are a single id, an "a-b" range, or default; "x-9" is not a valid range. 19 gives
        // tens,2,5, and 5 falls to default with res "0" because the value has no third part.
        var cfg = new Dictionary<string, string> { { "default", "base,1" }, { "x-9", "bad,0" }, { "10-19", "tens,2,5" }, { "21", "one" } };
        string p, code, res;
        Assert.True(BaseApp.ParseConfig(cfg, 19, out p, out code, out res));
        Assert.Equal(("tens", "2", "5"), (p, code, res));
        Assert.True(BaseApp.ParseConfig(cfg, 5, out p, out code, out res));
        Assert.Equal(("base", "1", "0"), (p, code, res));
        // Id 21 matches its own entry, which has no code, so the call fails instead of falling
        // back to default.
        Assert.False(BaseApp.ParseConfig(cfg, 21, out p, out code, out res));
        cfg.Remove("default");
        Assert.False(BaseApp.ParseConfig(cfg, 5, out p, out code, out res));
    }

    [Fact]
    public void ConfigFileUtils_MatchFilledPartByPart_FromDefault()
    {
        string os = BuilderConfig.os_name, ly = BuilderConfig.ly_name, ver, path;
        // Values are "&"-joined key=value parts. For id 6 the ly-os key wins over the plain os
        // key, giving 7 rather than 3, and ids 7 and 8 fall back to default.
        var cfg = new Dictionary<string, string> { { "default", "base,9" }, { "1-5", "path=low&" + os + "=2" },
            { "6", "path=six&" + os + "=3&" + ly + "-" + os + "=7" }, { "7", "ios=4" }, { "8", "broken" } };
        Assert.True(ConfigFileUtils.ParseConfig(5, cfg, out ver, out path));
        Assert.Equal(("low", "2"), (path, ver));
        Assert.True(ConfigFileUtils.ParseConfig(6, cfg, out ver, out path));
        Assert.Equal(("six", "7"), (path, ver));
        foreach (int id in new[] { 7, 8 })
        {
            Assert.True(ConfigFileUtils.ParseConfig(id, cfg, out ver, out path));
            Assert.Equal(("base", "9"), (path, ver));
        }
        cfg.Remove("default");
        Assert.False(ConfigFileUtils.ParseConfig(7, cfg, out ver, out path));
        // A match that comes before the default still falls back to it.
        cfg = new Dictionary<string, string> { { "7", "ios=4" }, { "default", "base,9" } };
        Assert.True(ConfigFileUtils.ParseConfig(7, cfg, out ver, out path));
        Assert.Equal(("base", "9"), (path, ver));
    }

    [Fact]
    public void VersionNum_PartsAndOrder_PreviewRules()
    {
        var v = new VersionNum("1.2.3.4");
        // Parse replaces parts from the left: "5" sets the first part, "x" becomes 0, and parts
        // not given keep their values.
        v.Parse("5.x");
        Assert.Equal("5.0.3.4", v.ToString());
        Assert.True(new VersionNum("2.9").IsMajorMinorLess(new VersionNum("3.0")));
        Assert.False(new VersionNum("3.0").IsMajorMinorLess(new VersionNum("2.9")));
        Assert.False(new VersionNum("3.2.9").IsMajorMinorLess(new VersionNum("3.2.0")));
        Assert.True(new VersionNum("3.2.9").IsMajorMinorEqual(new VersionNum("3.2.0")));
        Assert.True(new VersionNum("3.2.1").IsRevisionLess(new VersionNum("3.2.2")));

        // The assertions pin the rule: 0,5 and 3,3 are not out of preview, while 3,0 and 3,4 are.
        Assert.False(BaseApp.IsOutOfPreview(0, 5));
        Assert.True(BaseApp.IsOutOfPreview(3, 0));
        Assert.True(BaseApp.IsOutOfPreview(3, 4));
        Assert.False(BaseApp.IsOutOfPreview(3, 3));
    }

    [Fact]
    public void AppPause_HostMessageReachesBaseApp()
    {
        string[] events = { "PrepUpdateEvent", "UpdateEvent", "LateUpdateEvent", "OnGUIEvent", "OnApplicationPauseEvent", "OnApplicationQuitEvent" };
        // The six App event fields are saved and restored in finally, because InitEventHandlers
        // and the new launcher change them.
        object[] saved = events.Select(e => typeof(App).GetField(e, Any).GetValue(null)).ToArray();
        // Clearing the pause event leaves a single subscription after InitEventHandlers.
        SetStatic(typeof(App), "OnApplicationPauseEvent", null);
        Call(null, typeof(BaseApp), "InitEventHandlers");
        new GameObject("Main").AddComponent<GameLauncher>();
        int calls = 0;
        Action listener = () => calls++;
        BaseApp.OnAppFocusPauseEvent += listener;
        try
        {
            HostLoop.Pause(true);
            Assert.True(BaseApp.is_app_pause);
            HostLoop.Pause(false);
            Assert.False(BaseApp.is_app_pause);
            // Both the pause and the resume raise OnAppFocusPauseEvent, so the listener counts two
            // calls.
            Assert.Equal(2, calls);
        }
        finally
        {
            BaseApp.OnAppFocusPauseEvent -= listener;
            for (int i = 0; i < events.Length; i++) SetStatic(typeof(App), events[i], saved[i]);
        }
    }
}
