// Stand-in for NGUI's NGUIDebug: the on-screen debug log, kept as its last lines.
using System.Collections.Generic;

public static class NGUIDebug
{
    public static readonly List<string> lines = new List<string>();

    public static void LogString(string text)
    {
        if (lines.Count > 20) lines.RemoveAt(0);
        lines.Add(text);
    }
}
