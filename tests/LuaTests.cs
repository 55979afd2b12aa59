/*
 * Runs Lua the way the client starts its Main script: source text is registered as named chunks,
 * SparkLua.Run is given progress, bound and done callbacks, shared assets are marked loaded, and
 * Task.UpdateAll steps the start-up. Each test gets a fresh host folder and a closed Lua state,
 * and every Unity log message is captured so that Lua print output and errors can be read back
 * from _log. Dispose kills pending tweens, closes Lua again and restores App.DrawVersionEnabled,
 * which one script changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using SLua;
using Spark;
using Spark.Tweening;
using UnityEngine;
using Xunit;

// The Lua API as a "Main" script of the shared data reaches it, started by SparkLua as GameLauncher does.
public class LuaTests : IDisposable
{
    /// <summary>
    /// Each entry reads "type: text", so print output appears as "Log: ..." and script errors as
    /// "Error: ...".
    /// </summary>
    readonly List<string> _log = new List<string>();
    readonly bool _draw_version = App.DrawVersionEnabled;

    public LuaTests()
    {
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "lua_tests"));
        SparkLua.Close();
        Application.logMessageReceived += (text, stack, type) => _log.Add(type + ": " + text);
    }

    public void Dispose()
    {
        TweenManager.KillAll();
        SparkLua.Close();
        App.DrawVersionEnabled = _draw_version;
    }

    // Runs Main as the client does and returns what happened: progress, bound, done.
    List<string> RunMain(string main)
    {
        var seen = new List<string>();
        // With the "Game" package path, "Main" resolves to data/lua/Game/Main.lua.gz, while
        // require('util.fmt') finds data/lua/util/fmt.lua.gz from the base path.
        SparkLua.AddPackagePath("Game");
        SparkLua.AddLua("data/lua/Game/Main.lua.gz", Encoding.UTF8.GetBytes(main));
        SparkLua.AddLua("data/lua/util/fmt.lua.gz", Encoding.UTF8.GetBytes("return { join = function(t) return table.concat(t, ';') end }"));
        SparkLua.Run("Main", p => seen.Add("p" + p), () => seen.Add("bound"), () => seen.Add("done"));
        // The shared assets are marked after Run because Main waits for them, as the last test in
        // this class shows. Up to three updates then carry start-up through to done.
        LoadDataState.SetLoaded(LoadDataState.ShareAssets);
        for (int i = 0; i < 3 && !seen.Contains("done"); i++) { Task.UpdateAll(0); }
        return seen;
    }

    string Printed(string prefix)
    {
        // Returns the first captured print line starting with the prefix, or null.
        return _log.Find(s => s.StartsWith("Log: " + prefix));
    }

    [Fact]
    public void MainReachesTheBindingsAndAWrongCallIsACatchableLuaError()
    {
        Lang.LoadString("lua_test_pair={0}+{1}");
        List<string> seen = RunMain(@"
local fmt = require('util.fmt')
local r = {}
local function put(k, v) r[#r + 1] = k .. '=' .. tostring(v) end
put('path', App.GetPersistentPath())
App.DrawVersionEnabled = false
put('drawversion', App.DrawVersionEnabled)
local loader = BaseMM.base_loader
put('loader', rawequal(loader, BaseMM.base_loader) and type(loader.StartPrivate))
put('lang', Lang.GetString('lua_test_pair', 1, 'b'))
put('english', Spark.Language.English)
put('ad', type(UnityAdManager.Instance.IsReady))
put('types', type(Joystick) .. type(GuiSceneBaseRoom) .. type(DOTweenAnimation))
local t = Spark.Tweening.TweenerCore()
put('chain', t:SetDelay(0.5) == t and t:SetLoops(3) == t and t:From() == t)
put('loops', t:Loops())
local ok, err = pcall(function() t:SetDelay('soon') end)
put('wrong', tostring(ok) .. ':' .. err)
ok, err = pcall(function() Spark.Language.English = 1 end)
put('readonly', ok)
ok, err = pcall(Lang.ChineseNum, {})
put('table', ok)
print('lua ' .. fmt.join(r))
");
        // The progress values match 100·k/12 truncated for k = 1 to 12 (2/12 gives 16.67, logged
        // as 16), and bound comes before done.
        Assert.Equal(new[] { "p8", "p16", "p25", "p33", "p41", "p50", "p58", "p66", "p75", "p83", "p91", "p100", "bound", "done" }, seen);
        string line = Printed("lua ");
        Assert.NotNull(line);
        // fmt.join joins with ';', so each index matches the order of the put calls in the script.
        string[] r = line.Substring("Log: lua ".Length).Split(';');
        Assert.Equal("path=" + App.GetPersistentPath(), r[0]);
        Assert.Equal("drawversion=false", r[1]);
        Assert.False(App.DrawVersionEnabled);
        Assert.Equal("loader=function", r[2]);
        Assert.Equal("lang=1+b", r[3]);
        // Enum members reach Lua as their integer values.
        Assert.Equal("english=" + (int)Spark.Language.English, r[4]);
        Assert.Equal("ad=function", r[5]);
        Assert.Equal("types=tabletabletable", r[6]);
        Assert.Equal("chain=true", r[7]);
        Assert.Equal("loops=3", r[8]);
        // The error names the chunk and the script line of the bad call, counted from the empty
        // line that opens the verbatim string, so adding lines above that call changes the
        // expected text.
        Assert.Equal("wrong=false:data/lua/Game/Main.lua.gz:17: arg 2 expects Single, got string", r[9]);
        Assert.Equal("readonly=false", r[10]);
        Assert.Equal("table=false", r[11]);
    }

    [Fact]
    public void InstanceMembersAndLuaCallbacksCrossBothWays()
    {
        // Main is run first so that LuaSvr has a started state for DoString.
        RunMain("print('lua main')");
        Assert.NotNull(Printed("lua main"));
        Joystick joy = new GameObject("joy").AddComponent<Joystick>();
        DG.Tweening.DOTweenAnimation anim = new GameObject("anim").AddComponent<DG.Tweening.DOTweenAnimation>();
        GameObject go = new GameObject("target");
        // The extra arguments arrive as the chunk's "...", and "=lua" names the chunk. joy is
        // passed twice to check that one C# object maps to the same Lua value. On delegate
        // members, { '+=', f } adds a handler and { '-=', f } removes one, so adding ended twice
        // and removing it once leaves one call.
        string err = LuaSvr.DoString(@"
local joy, anim, joy2, go = ...
anim.targetGO = go
joy.Radius = 7
joy.OnStart = function() J6_started = (J6_started or 0) + joy.Radius end
joy.OnDrag = function(d) J6_drag = d end
local function ended() J6_end = (J6_end or 0) + 1 end
joy.OnEnd = { '+=', ended }
joy.OnEnd = { '+=', ended }
joy.OnEnd = { '-=', ended }
anim.duration = 2.5
anim.loops = anim.loops + 1
Spark.Tweening.Tween():SetDelay(0.5):OnComplete(function() print('lua timer') end)
Spark.Tweening.Tween():SetDelay(0.5):OnComplete(function() error('lua boom') end)
print('lua same ' .. tostring(rawequal(joy, joy2)) .. ' ' .. tostring(rawequal(anim.targetGO, go)))
", "=lua", joy, anim, joy, go);
        Assert.Null(err);
        Assert.Equal(7f, joy.Radius);
        Assert.Equal(2.5f, anim.duration);
        Assert.Equal(2, anim.loops);
        Assert.Same(go, anim.targetGO);
        Assert.NotNull(Printed("lua same true true"));

        joy.OnStart();
        joy.OnDrag(0.5f);
        // Lua values come back as double for numbers computed from floats and as long for integer
        // counts.
        Assert.Equal(7.0, LuaSvr.Eval("J6_started"));
        Assert.Equal(0.5, LuaSvr.Eval("J6_drag"));
        joy.OnEnd();
        Assert.Equal(1L, LuaSvr.Eval("J6_end"));

        // Advancing tweens by one second passes both 0.5 s delays. The error raised in one
        // callback is logged as an Error, and the other callback still prints.
        TweenManager.Update(1f, 1f);
        Assert.NotNull(Printed("lua timer"));
        Assert.Contains(_log, s => s.StartsWith("Error: ") && s.Contains("lua boom"));
    }

    [Fact]
    public void MainWaitsForTheSharedDataAndAMissingModuleIsLogged()
    {
        var seen = new List<string>();
        // Shared-asset state is process-wide and earlier tests mark it loaded, so the entry is
        // removed through the private set to make Run wait again.
        var states = (HashSet<string>)typeof(LoadDataState).GetField("_load_data_state", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        lock (states) { states.Remove(LoadDataState.ShareAssets); }
        SparkLua.Run("Missing", null, () => seen.Add("bound"), () => seen.Add("done"));
        Task.UpdateAll(0);
        Assert.Empty(seen);
        LoadDataState.SetLoaded(LoadDataState.ShareAssets);
        Task.UpdateAll(0);
        // Nothing happens until the assets are loaded. Then bound fires, but done never does
        // because the chunk for "Missing" cannot be found, and the error names the path that was
        // looked up.
        Assert.Equal(new[] { "bound" }, seen);
        Assert.Contains(_log, s => s.StartsWith("Error: ") && s.Contains("no chunk 'data/lua/Missing.lua.gz'"));
    }
}
