using System;
using System.Diagnostics;

/// <summary>
/// Looks for known game-hacking tools among the running processes (by process name) each time it
/// is asked.
/// </summary>
public static class ArchHackProcessDetector
{
    private static readonly string[] toolNames = { "gameguardian", "cheatengine", "gamecih", "gamekiller", "xmodgames", "luckypatcher", "artmoney", "speedhack" };

    public static string popupMessage
    {
        get { return LocalizationDB.Dynamic("허용되지 않은 프로그램이 실행 중입니다.\\n프로그램을 종료한 후 다시 실행해주세요."); }
    }

    /// <summary>
    /// True when a tool runs; path is its executable (or its process name when that is unreadable).
    /// </summary>
    public static bool check(out string path)
    {
        foreach (var process in Process.GetProcesses())
        {
            string name;
            try
            {
                name = process.ProcessName.ToLowerInvariant();
            }
            catch (InvalidOperationException)
            {
                continue;
            }

            if (Array.Exists(toolNames, x => name.StartsWith(x, StringComparison.Ordinal)))
            {
                try
                {
                    path = process.MainModule.FileName;
                }
                catch (Exception)
                {
                    path = process.ProcessName;
                }
                return true;
            }
        }

        path = string.Empty;
        return false;
    }
}
