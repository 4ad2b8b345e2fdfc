// Stand-in for the engine's application, logging, device, screen, input and time services.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string _persistentDataPath;
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null) _persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
        }
        /// <summary>
        /// The version is fixed here and isEditor is always false, while Unity gives the version
        /// from the Player Settings and isEditor is true inside the Editor.
        /// </summary>
        public static string version => "1.3.3";
        public static bool isEditor => false;
        public static bool quitRequested;
        public static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// Quit only sets quitRequested and OpenURL only records and logs the address, while in
        /// Unity these close the player and open the address.
        /// </summary>
        public static void Quit() => quitRequested = true;
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.Error.WriteLine("[phone] OpenURL " + url);
        }

        internal static void ResetAll(string path)
        {
            _persistentDataPath = path;
            if (path != null) Directory.CreateDirectory(path);
            logMessageReceived = null;
            quitRequested = false;
            openedUrls.Clear();
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler == null) return;
            try { handler(condition, stackTrace, type); }
            catch (Exception e)
            {
                e = e is System.Reflection.TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Hosting.Host.exceptionCount++;
                Hosting.Host.exceptions.Add(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
                Console.Error.WriteLine("Exception in a log handler: " + e);
            }
        }
    }

    public static class Debug
    {
        static void Write(string condition, string stackTrace, LogType type)
        {
            Console.Error.WriteLine("[" + type + "] " + condition + (string.IsNullOrEmpty(stackTrace) ? "" : "\n" + stackTrace));
            Application.Raise(condition, stackTrace, type);
        }
        public static void Log(object message) => Write(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogWarning(object message) => Write(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogError(object message) => Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error);
        public static void LogException(Exception exception) =>
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed values, while Unity reports those of the device it runs on.
        /// </summary>
        public static string deviceName => "Stand-in Phone";
        public static string deviceModel => "StandIn Model 1";
        public static string deviceUniqueIdentifier => "standin-device-0001";
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time => (float)Engine.time;
    }
}
