/*
 * Reads whole files as text and names the engine's persistent data folder as writable.
 */
using System.IO;
using UnityEngine;

public static class ArchFileHandler
{
    public static string ReadFile(string path)
    {
        return File.ReadAllText(path);
    }

    public static string GetWritablePath()
    {
        return Application.persistentDataPath;
    }
}
