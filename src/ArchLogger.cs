/*
 * Sends log calls to the engine console: Log, Warning and Error always write, while Debug and
 * DebugHighlight write only in debug builds, DebugHighlight wrapped in yellow rich-text color
 * tags; exceptions go to the Valvador logger instead.
 */
using System;

public static class ArchLogger
{
    private static string Format(string format, object[] args)
    {
        // Skips string.Format when no arguments are given, so a message with literal braces such
        // as "{x}" logs as written instead of throwing a FormatException.
        return args == null || args.Length == 0 ? format : string.Format(format, args);
    }

    public static void Log(string format, params object[] args)
    {
        UnityEngine.Debug.Log(Format(format, args));
    }

    public static void Debug(string format, params object[] args)
    {
        if (UnityEngine.Debug.isDebugBuild)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }
    }

    public static void DebugHighlight(string format, params object[] args)
    {
        if (UnityEngine.Debug.isDebugBuild)
        {
            UnityEngine.Debug.Log("<color=yellow>" + Format(format, args) + "</color>");
        }
    }

    public static void Warning(string format, params object[] args)
    {
        UnityEngine.Debug.LogWarning(Format(format, args));
    }

    public static void Error(string format, params object[] args)
    {
        UnityEngine.Debug.LogError(Format(format, args));
    }

    public static void Exception(Exception exception)
    {
        Valvador.Log.Logger.Error(exception);
    }

    public static void LogTrace(string className, string method, string message)
    {
        UnityEngine.Debug.Log(string.Format("[{0}.{1}] {2}", className, method, message));
    }
}
