// Stand-in for the Unity engine's Debug and Application: logs go to the console and to
// Application.logMessageReceived; the host sets persistentDataPath.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        static void Write(LogType type, object message, string stackTrace = "")
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "persistent");

        /// <summary>
        /// Fixed here, while Unity reads it from the player settings.
        /// </summary>
        public static string version = "1.0";

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static void OpenURL(string url)
        {
            // Only logs the address, while Unity opens it.
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            // Only sends OnApplicationQuit, while Unity also shuts the player down.
            Engine.Quit();
        }
    }
}
