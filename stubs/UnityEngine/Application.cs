// Stands in for the Unity engine: Application, SystemInfo, Screen and their enums.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum DeviceType
    {
        Handheld = 1,
        Desktop = 3
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Raised for logs made on the frame loop's thread (any thread before the first frame).
        public static event LogCallback logMessageReceived;

        // GAME_DATA_PATH, else <temp>/game-data; made when first asked for.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// These values are fixed, whereas Unity reports the running platform and the app's own
        /// version.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0.0";

        // The language of the current UI culture (English when it names none).
        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(n, out SystemLanguage l) ? l : SystemLanguage.English;
            }
        }

        /// <summary>
        /// Quit and OpenURL only log here, whereas Unity closes the player and opens the URL.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            if (EngineHost.mainThread == 0 || EngineHost.mainThread == Environment.CurrentManagedThreadId)
                logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void ResetEvents()
        {
            logMessageReceived = null;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in Device";
        /// <summary>
        /// Settable here for tests, whereas Unity's deviceType is read-only.
        /// </summary>
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        public static int processorCount => Environment.ProcessorCount;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed, whereas Unity's Screen gives the real display's size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }
}
