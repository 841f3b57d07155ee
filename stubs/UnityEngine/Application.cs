// Stand-in for Unity's UnityEngine (Application, Debug, SystemLanguage): process facts and console logging.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { English, French, Spanish, Russian, Unknown }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Only prints the address, while Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        public static void Quit() => Engine.QuitRequested = true;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (code == "iv") code = Environment.GetEnvironmentVariable("LANG") ?? "en";
                int i = Array.IndexOf(new[] { "en", "fr", "es", "ru" }, code.Length > 2 ? code.Substring(0, 2).ToLowerInvariant() : code);
                return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "heist-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Debug
    {
        // host hook: Log lines are written only while this is true
        public static bool Verbose;

        public static void Log(object message)
        {
            // Log is dropped unless Verbose is set, while Unity always logs it.
            if (Verbose) Console.WriteLine(message ?? "Null");
        }

        public static void LogWarning(object message) => Console.Error.WriteLine(message ?? "Null");
        public static void LogError(object message) => Console.Error.WriteLine(message ?? "Null");
    }
}
