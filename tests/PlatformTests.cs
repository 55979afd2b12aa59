// Tests of the platform stand-ins as the client joins them (ads, download dialog; purchases: ClientTests), Lang, LocalConfig and the loading panel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// An empty component, so App.main has a host object for the ads code.
/// </summary>
public class PlatformTestHost : MonoBehaviour { }

public class PlatformTests : IDisposable
{
    /// <summary>
    /// A fresh folder for each instance, passed to HostLoop.Init and deleted in Dispose after
    /// console input, res_url and the host loop have been reset.
    /// </summary>
    readonly string _dir;
    readonly List<string> _logs = new List<string>();

    public PlatformTests()
    {
        _dir = Path.Combine(Path.GetTempPath(), "h7_platform_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        HostLoop.Init(_dir);
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        EasySDK.EasyTools.Input = Console.In;
        LocalConfig.res_url = null;
        HostLoop.Init(_dir);
        Directory.Delete(_dir, true);
    }

    void OnLog(string msg, string stack, LogType type) { _logs.Add(msg); }

    /// <summary>
    /// Hides any banner left from an earlier test before returning the shared manager.
    /// </summary>
    UnityAdManager StartAds()
    {
        var main = new GameObject("Main");
        App.main = main.AddComponent<PlatformTestHost>();
        Advertisement.Initialize("", false);
        Advertisement.Banner.Hide();
        return UnityAdManager.Instance;
    }

    [Fact]
    public void Ad_Show_CallsSuccessOnALaterFrame()
    {
        UnityAdManager ads = StartAds();
        int suc = 0, fail = 0, skip = 0;
        // Before InitAd the placement is not ready, so Show calls the failure callback at once.
        ads.Show("video", () => ++suc, () => ++fail, () => ++skip);
        Assert.Equal(1, fail);

        ads.InitAd("1234567");
        Assert.True(ads.IsReady("video"));
        // Once ready, success is not delivered during Show but two frames later. onSuc is null
        // afterwards.
        ads.Show("video", () => ++suc, () => ++fail, () => ++skip);
        Assert.Equal(0, suc);
        HostLoop.RunFrame();
        HostLoop.RunFrame();
        Assert.Equal(1, suc);
        Assert.Equal(1, fail);
        Assert.Equal(0, skip);
        Assert.Null(ads.onSuc);
    }

    [Fact]
    public void Ad_BannerAskedBeforeReady_IsShownOnceReady()
    {
        UnityAdManager ads = StartAds();
        // A banner asked for before the ads are ready is held back. Ten frames after InitAd it is
        // shown with the requested placement and position.
        ads.ShowBannerWhenReady("banner", (int)BannerPosition.TOP_CENTER);
        HostLoop.Run(10);
        Assert.Null(Advertisement.Banner.ShownPlacement);

        ads.InitAd("1234567");
        HostLoop.Run(10);
        Assert.Equal("banner", Advertisement.Banner.ShownPlacement);
        Assert.Equal(BannerPosition.TOP_CENTER, Advertisement.Banner.Position);

        ads.HideBanner();
        Assert.Null(Advertisement.Banner.ShownPlacement);
    }

    [Fact]
    public void DownloadDialog_CancelAsksAgain_OkOpensUrlAndQuits()
    {
        string lang = BuilderConfig.lang_id;
        TextWriter out0 = Console.Out;
        var printed = new StringWriter();
        try
        {
            BuilderConfig.lang_id = "en";
            Assert.True(LocalLang.Load());
            Config.res_url = "file:///res/";
            Application.OpenedURLs.Clear();
            // Scripted console answers: "cancel" brings the dialog back, and "ok" opens the
            // download URL built from res_url, "bin/game-kl-" and the version, then asks the host
            // loop to quit.
            EasySDK.EasyTools.Input = new StringReader("cancel\nok\n");
            Console.SetOut(printed);

            new GameLoaderControl().ShowDownload("1.2.0");

            string text = printed.ToString();
            // Splitting on the title and subtracting one counts how often the dialog was printed,
            // which must be twice.
            Assert.Equal(2, text.Split("[dialog] New version").Length - 1);
            Assert.Contains("[ok] Download   [cancel] Exit", text);
            Assert.Equal(new[] { "file:///res/bin/game-kl-1.2.0.apk" }, Application.OpenedURLs);
            Assert.True(HostLoop.QuitRequested);
        }
        finally
        {
            Console.SetOut(out0);
            BuilderConfig.lang_id = lang;
            Config.res_url = null;
        }
    }

    [Fact]
    public void Lang_Rules()
    {
        // The first load covers a CRLF line, an escaped "\n" turned into a real newline, a skipped
        // comment, a line with no separator, and an empty value. The second load merges into the
        // first: h7_a is replaced, h7_e is added and the others stay.
        Lang.LoadString("h7_a=Hello {0}, you have {1}\r\nh7_b=Line1\\nLine2\n# h7_c=comment\nno separator\nh7_d=");
        Lang.LoadString("h7_a=Hi {0} ({1})\nh7_e=x");
        Assert.Equal("Hi Ann (3)", Lang.GetString("h7_a", "Ann", 3));
        Assert.Equal("Line1\nLine2", Lang.GetString("h7_b"));
        Assert.Equal("", Lang.GetString("h7_d"));
        // An unknown id comes back as "{id}", with or without format arguments.
        Assert.Equal("{h7_missing}", Lang.GetString("h7_missing"));
        Assert.Equal("{h7_missing}", Lang.GetString("h7_missing", 1));
        Assert.True(Lang.Contains("h7_e"));
        Assert.False(Lang.Contains("h7_c"));
        Assert.False(Lang.Contains(null));
        Assert.Equal(new List<string> { "h7_a", "h7_b", "h7_d", "h7_e" }, Lang.FilterId("h7_"));
        Assert.Equal('中', Lang.FirstChar("中文"));
        // An empty string gives '\0' rather than throwing.
        Assert.Equal('\0', Lang.FirstChar(""));
    }

    /// <summary>
    /// The cases cover "零" for skipped digits (105, 1010, 10010, 100010000) and a leading "十" with
    /// no "一" for 10 to 19 but "一十" after "零". int.MinValue has no positive int counterpart, yet
    /// the full magnitude 2147483648 is expected.
    /// </summary>
    [Theory]
    [InlineData(0, "零")]
    [InlineData(7, "七")]
    [InlineData(10, "十")]
    [InlineData(15, "十五")]
    [InlineData(20, "二十")]
    [InlineData(105, "一百零五")]
    [InlineData(1010, "一千零一十")]
    [InlineData(10010, "一万零一十")]
    [InlineData(100000, "十万")]
    [InlineData(100010000, "一亿零一万")]
    [InlineData(-12, "负十二")]
    [InlineData(int.MinValue, "负二十一亿四千七百四十八万三千六百四十八")]
    public void Lang_ChineseNum(int n, string text)
    {
        Assert.Equal(text, Lang.ChineseNum(n));
    }

    [Fact]
    public void LocalConfig_Load_ReadsResUrlFromPersistentFolder()
    {
        string file = Path.Combine(Application.persistentDataPath, "local_config.txt");
        File.WriteAllText(file, "# local\nres_url = file:///data/res/\nother=1\n");
        LocalConfig.Load();
        Assert.Equal("file:///data/res/", LocalConfig.res_url);
        Assert.True(LocalConfig.use_local_res_url);

        File.WriteAllText(file, "res_url=http://localhost/res/\n");
        LocalConfig.Load();
        Assert.False(LocalConfig.use_local_res_url);

        File.Delete(file);
        LocalConfig.Load();
        Assert.Null(LocalConfig.res_url);
    }

    [Fact]
    public void SetGray_GraysTheTree_AndSetGrayFalseUndoesIt()
    {
        var root = new GameObject("root");
        var child = new GameObject("child");
        child.transform.SetParent(root.transform, false);
        var img = root.AddComponent<UnityEngine.UI.Image>();
        var txt = child.AddComponent<UnityEngine.UI.Text>();
        img.color = new Color(1, 0, 0, 0.5f);
        txt.color = Color.white;

        // Gray keeps alpha and uses weights 0.299, 0.587, 0.114: red (1, 0, 0) becomes 0.299.
        // White grays to white, so the Text assert holds whether or not Text is grayed. Unity's
        // Color == compares within a tolerance, which allows for float error in the computed
        // colors.
        root.SetGray(true);
        Assert.True(new Color(0.299f, 0.299f, 0.299f, 0.5f) == img.color);
        Assert.True(Color.white == txt.color);
        // The pure color is added on top of the gray: 0.299 + 0.5 = 0.799 in green.
        root.SetGrayAddPureColor(new Color(0, 0.5f, 0, 0));
        Assert.True(new Color(0.299f, 0.799f, 0.299f, 0.5f) == img.color);
        root.SetGray(false);
        // Turning gray off restores the exact original color.
        Assert.Equal(new Color(1, 0, 0, 0.5f), img.color);
    }

    [Fact]
    public void BigLoading_DrawsTitleProgressAndError()
    {
        // The other overlays are turned off so the recorded items come from the loading panel
        // alone. FireOnGUI is private and is invoked by reflection to run one GUI pass.
        App.skin = new GUISkin();
        App.DrawBigLoadingEnabled = false;
        App.DrawVersionEnabled = false;
        var fire = typeof(App).GetMethod("FireOnGUI", BindingFlags.NonPublic | BindingFlags.Static);
        var ctl = new BigLoadingControl();
        try
        {
            ctl.ShowBigLoading("h7 title");
            ctl.SetProgress(new FixedProgress(25, 200), null);
            ctl.SetErrorTitle("h7 error");
            GUIRecord.BeginFrame();
            fire.Invoke(null, null);
            Assert.Contains("label: h7 title", GUIRecord.Items);
            // 25 of 200 is 12.5%, which is shown as "12%".
            Assert.Contains("label: 12%", GUIRecord.Items);
            Assert.Contains("label: h7 error", GUIRecord.Items);
            Assert.Contains(GUIRecord.Items, i => i.StartsWith("texture: ") && i.Contains("bg_loading"));

            // A formatter replaces the percentage with its own text built from the current and
            // maximum values.
            ctl.SetProgress(new FixedProgress(1, 4), (cur, max) => cur + " of " + max);
            GUIRecord.BeginFrame();
            fire.Invoke(null, null);
            Assert.Contains("label: 1 of 4", GUIRecord.Items);

            ctl.HideBigLoading();
            GUIRecord.BeginFrame();
            fire.Invoke(null, null);
            Assert.DoesNotContain("label: h7 title", GUIRecord.Items);
            Assert.DoesNotContain("label: 1 of 4", GUIRecord.Items);
        }
        finally
        {
            ctl.HideBigLoading();
            App.DrawBigLoadingEnabled = true;
            App.DrawVersionEnabled = true;
            App.skin = null;
        }
    }

    /// <summary>
    /// Reports fixed loaded and total values, so the percentage is known in advance.
    /// </summary>
    class FixedProgress : IProgress
    {
        readonly float _cur, _max;
        public FixedProgress(float cur, float max) { _cur = cur; _max = max; }
        public float GetLoaded() { return _cur; }
        public float GetTotal() { return _max; }
    }
}
