using System;
using System.Diagnostics;
using UnityEngine;

// The frame's times, taken once per frame so they can be read from any thread.
public static class AppTime
{
    public static float time;
    public static float realtime;
    public static int frame;

    public static void Update()
    {
        time = Time.time;
        realtime = Time.realtimeSinceStartup;
        frame = Time.frameCount;
    }
}

// The frame's real-time budget: long jobs yield once this frame has run over it.
public static class FrameTime
{
    static readonly Stopwatch _watch = Stopwatch.StartNew();
    static double _start_ms = double.MinValue;
    static double _budget_ms = 1000.0 / 30;

    // target_rate: frames per second; 0 or less (no target) counts as 30.
    public static void StartFrame(int target_rate)
    {
        _budget_ms = 1000.0 / (target_rate > 0 ? target_rate : 30);
        _start_ms = _watch.Elapsed.TotalMilliseconds;
    }

    public static bool IsFrameTimeout
    {
        get { return _watch.Elapsed.TotalMilliseconds - _start_ms > _budget_ms; }
    }
}

public static class TimeUtils
{
    public static DateTime StartTime;
    public static DateTime Now;

    public static void Init()
    {
        StartTime = Now = DateTime.Now;
    }

    public static void UpdateFrame()
    {
        Now = DateTime.Now;
    }

    public static string ToDateTimeStr(DateTime t)
    {
        return t.ToString("yyyy-MM-dd HH:mm:ss");
    }
}

// Frames per second over the last `frames` frames, in real time.
public class FpsEx
{
    readonly float[] _times;
    int _count;
    int _next;

    public FpsEx(int frames)
    {
        _times = new float[Math.Max(2, frames)];
    }

    public int Fps { get; private set; }

    public void Update()
    {
        float now = Time.realtimeSinceStartup;
        _times[_next] = now;
        _next = (_next + 1) % _times.Length;
        if (_count < _times.Length)
        {
            ++_count;
        }
        if (_count < 2)
        {
            return;
        }
        float oldest = _times[(_next - _count + _times.Length) % _times.Length];
        float span = now - oldest;
        Fps = span > 0 ? (int)Math.Round((_count - 1) / span) : 0;
    }
}
