/*
 * Drives Spark.Tweening tweens by calling TweenManager.Update with explicit time deltas, so every
 * step moves time by an exact amount. Callbacks are recorded into a list, which lets the tests
 * check their order. A Lua script drives the same tween type through the registered SLua binding.
 * DOTweenAnimation is stepped instead through HostLoop frames. Each test kills all tweens in
 * finally, because the managers hold tweens across tests.
 */
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using Spark.Tweening;
using UnityEngine;
using SLua;
using Xunit;
using SparkTween = Spark.Tweening.Tween;

// Spark.Tweening as the client's scripts drive it, and DOTweenAnimation on an object.
public class TweenTests
{
    /// <summary>
    /// Hooks all six lifecycle callbacks so that each appends its own name to the log.
    /// </summary>
    static SparkTween Logged(List<string> log)
    {
        SparkTween t = new SparkTween();
        t.OnStart(() => log.Add("start")).OnPlay(() => log.Add("play")).OnPause(() => log.Add("pause"))
            .OnStepComplete(() => log.Add("step")).OnComplete(() => log.Add("complete")).OnKill(() => log.Add("kill"));
        return t;
    }

    [Fact]
    public void TweenWaitsItsDelayLoopsAndReportsTime()
    {
        var log = new List<string>();
        int updates = 0;
        SparkTween t = Logged(log);
        t.duration = 1;
        // Delay 0.5 s, then 2 loops of 1 s each, with linear easing.
        t.SetDelay(0.5f).SetLoops(2).SetEase(Spark.Tweening.Ease.Linear).OnUpdate(() => updates++);
        try
        {
            // Time 0.25 is still inside the delay, so nothing fires and elapsed stays 0.
            TweenManager.Update(0.25f, 0.25f);
            Assert.Empty(log);
            Assert.Equal(0f, t.Elapsed());

            // Total time 0.75 is 0.25 s past the delay, so start and play fire. Duration() counts
            // both loops (2); Duration(false) gives one loop (1).
            TweenManager.Update(0.5f, 0.5f);
            Assert.Equal(new[] { "start", "play" }, log);
            Assert.Equal(0.25f, t.Elapsed(), 3);
            Assert.Equal(2f, t.Duration());
            Assert.Equal(1f, t.Duration(false));
            Assert.Equal(2, t.Loops());

            // Elapsed 1.25 completes the first loop, firing "step"; Elapsed(false) is 0.25 into
            // the second loop.
            TweenManager.Update(1f, 1f);
            Assert.Equal(new[] { "start", "play", "step" }, log);
            Assert.Equal(1.25f, t.Elapsed(), 3);
            Assert.Equal(0.25f, t.Elapsed(false), 3);

            t.Pause();
            // While paused, the update does not advance the tween.
            TweenManager.Update(1f, 1f);
            Assert.Equal(1.25f, t.Elapsed(), 3);
            Assert.Equal("pause", log[^1]);

            t.Play();
            // Elapsed would reach 2.25 but stops at 2. The second step fires, then complete, then
            // kill, which comes from auto-kill. OnUpdate ran 3 times: the three updates that
            // advanced the tween, leaving out the one inside the delay and the one while paused.
            TweenManager.Update(1f, 1f);
            Assert.Equal(new[] { "start", "play", "step", "pause", "play", "step", "complete", "kill" }, log);
            Assert.Equal(2f, t.Elapsed(), 3);
            Assert.Equal(1f, t.Elapsed(false), 3);
            Assert.Equal(3, updates);
            Assert.False(t.IsActive());
        }
        finally
        {
            TweenManager.KillAll();
        }
    }

    [Fact]
    public void BareTweenIsATimerAndKillCompletesOnlyWhenAsked()
    {
        var log = new List<string>();
        // With no duration set, the tween acts as a timer that fires everything at once when its 1
        // s delay ends.
        SparkTween timer = Logged(log).SetDelay(1);
        // With auto-kill off, the tween stays active after it completes.
        SparkTween kept = new SparkTween().SetDelay(5).SetAutoKill(false);
        int keptDone = 0, keptKilled = 0;
        kept.OnComplete(() => keptDone++).OnKill(() => keptKilled++);
        SparkTween dropped = new SparkTween().SetDelay(5).OnComplete(() => keptDone += 10);
        try
        {
            TweenManager.Update(0.6f, 0.6f);
            Assert.Empty(log);
            // Total time 1.2 passes the delay, so the whole lifecycle fires in this single update,
            // with Duration 0.
            TweenManager.Update(0.6f, 0.6f);
            Assert.Equal(new[] { "start", "play", "step", "complete", "kill" }, log);
            Assert.Equal(0f, timer.Duration());

            // Kill(false) does not run OnComplete, so dropped never adds 10.
            dropped.Kill(false);
            Assert.False(dropped.IsActive());
            kept.Complete();
            Assert.Equal(1, keptDone);
            Assert.True(kept.IsActive());
            // Kill(true) on an already completed tween does not run OnComplete again; only OnKill
            // fires, and only once.
            kept.Kill(true);
            Assert.Equal(1, keptDone);
            Assert.Equal(1, keptKilled);
            // Once killed, later updates do not complete the tween.
            TweenManager.Update(10f, 10f);
            Assert.Equal(1, keptDone);
        }
        finally
        {
            TweenManager.KillAll();
        }
    }

    [Fact]
    public void LuaTimerFiresAfterItsDelay()
    {
        LuaSvr.Open();
        try
        {
            // Registers the Tween binding in the Lua state, so that Spark.Tweening.Tween() can be
            // called from the script.
            Lua_Spark_Tweening_Tween.reg(LuaSvr.L);
            string err = LuaSvr.DoString(@"
                log = {}
                local function add(s) log[#log + 1] = s end
                local t = Spark.Tweening.Tween()
                t:SetDelay(0.5):SetLoops(2):OnStart(function() add('start') end):OnStepComplete(function() add('step') end)
                t:OnComplete(function() add(string.format('complete %g/%g', t:Elapsed(), t:Duration())) end)
                t:OnKill(function() add('kill') end)", "=timer");
            Assert.Null(err);
            // 0.3 s is inside the 0.5 s delay, so the log stays empty.
            TweenManager.Update(0.3f, 0.3f);
            Assert.Equal("", LuaSvr.Eval("table.concat(log, ',')"));
            // Passing the delay with zero duration runs both loop steps in the same update;
            // Elapsed and Duration both report 0 before kill.
            TweenManager.Update(0.3f, 0.3f);
            Assert.Equal("start,step,step,complete 0/0,kill", LuaSvr.Eval("table.concat(log, ',')"));
        }
        finally
        {
            TweenManager.KillAll();
            LuaSvr.Close();
        }
    }

    [Fact]
    public void DOTweenAnimationMovesItsTargetToTheEndValue()
    {
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "tween_tests"));
        try
        {
            GameObject go = new GameObject("mover");
            go.transform.position = new Vector3(2, 0, 0);
            DOTweenAnimation anim = go.AddComponent<DOTweenAnimation>();
            anim.target = go.transform;
            anim.animationType = DOTweenAnimation.AnimationType.Move;
            // With isRelative, the end value is added to the start (2, 0, 0), giving a target of
            // (4, 6, 0) and about (3, 3) halfway.
            anim.endValueV3 = new Vector3(2, 6, 0);
            anim.isRelative = true;
            anim.easeType = DG.Tweening.Ease.Linear;
            anim.duration = 1;
            anim.isValid = true;

            float step = HostLoop.FrameStep;
            // Frames in half a second; the (int) cast truncates, so the ranges below allow for
            // being short of the exact midpoint.
            int half = (int)(0.5f / step);
            for (int i = 0; i < half; i++)
                HostLoop.RunFrame();
            Vector3 mid = go.transform.position;
            Assert.InRange(mid.x, 2.5f, 3.5f);
            Assert.InRange(mid.y, 1.5f, 4.5f);
            Assert.NotNull(anim.tween);
            Assert.Single(anim.GetTweens());

            anim.DOPause();
            HostLoop.RunFrame();
            // A paused tween leaves the position unchanged through a frame.
            Assert.Equal(mid, go.transform.position);

            anim.DOPlay();
            // Five frames beyond the remaining half give room to finish.
            for (int i = 0; i < half + 5; i++)
                HostLoop.RunFrame();
            Assert.Equal(4f, go.transform.position.x, 3);
            Assert.Equal(6f, go.transform.position.y, 3);
            // The tween reference is cleared once the tween has finished.
            Assert.Null(anim.tween);
        }
        finally
        {
            DOTween.KillAll();
        }
    }
}
