// Stand-in for the engine's application, log, input and host-facing parts: plain versions with only
// the members the game calls. HostLog is the stand-in's own: what a stand-in shows on the screen
// (a URL opened, a sound, a banner...) goes there for the console host to print.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        Polish,
        Unknown
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool quitRequested { get; internal set; }

        /// <summary>The machine's culture: LANG=pl_PL.UTF-8 gives Polish.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "pl": return SystemLanguage.Polish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url)
        {
            HostLog.Add("open URL " + url);
        }

        /// <summary>Saves the settings and asks the host to end the program.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            quitRequested = true;
            HostLog.Add("quit");
        }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message + string.Empty, string.Empty, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Application.Log(message + string.Empty, string.Empty, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Application.Log(message + string.Empty, string.Empty, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public static class HostLog
    {
        private static readonly List<string> lines = new List<string>();

        public static void Add(string line)
        {
            lines.Add(line);
        }

        /// <summary>The lines added since the last drain.</summary>
        public static string[] Drain()
        {
            string[] drained = lines.ToArray();
            lines.Clear();
            return drained;
        }
    }
}
