using System;
using UnityEngine;

// The client's log: every line goes through Unity's Debug; game-state tracing only while enabled.
public static class Log
{
    public static bool EnableGameState = false;
    public static bool EnableNetLog = false;
    public static bool EnableUI = false;

    static string Format(string fmt, object[] args)
    {
        return (args == null || args.Length == 0) ? fmt : string.Format(fmt, args);
    }

    public static void LogInfo(string fmt, params object[] args)
    {
        Debug.Log(Format(fmt, args));
    }

    public static void LogWarning(string fmt, params object[] args)
    {
        Debug.LogWarning(Format(fmt, args));
    }

    public static void LogError(string fmt, params object[] args)
    {
        Debug.LogError(Format(fmt, args));
    }

    public static void LogGameState(string fmt, params object[] args)
    {
        if (EnableGameState)
        {
            Debug.Log(Format(fmt, args));
        }
    }
}

public static class MyExpception
{
    public static int ErrorCount;
    public static string LastError;

    // Logs the exception and reports it handled, so the frame goes on.
    public static bool HandleException(Exception ex)
    {
        Log.LogError("HandleException: {0}", ex);
        return true;
    }

    // Hooked to Application.RegisterLogCallback: counts errors and exceptions, keeping the last one with its stack.
    public static void OnLogCallback(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
        {
            ++ErrorCount;
            LastError = string.IsNullOrEmpty(stackTrace) ? condition : condition + "\n" + stackTrace;
        }
    }
}
