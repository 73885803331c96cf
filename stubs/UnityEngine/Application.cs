// Stand-in for the Unity engine: Application, Screen, Debug and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Platform, isEditor and the screen size are fixed here, and Quit only sets quitRequested,
    /// unlike Unity, where Quit closes the player.
    /// </summary>
    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        internal static bool quitRequested;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static string dataPath => Engine.RootPath;
        public static void Quit() => quitRequested = true;
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message)
        {
            if (unityLogger.logEnabled)
            {
                Console.Out.WriteLine(message);
            }
        }

        // Errors and exceptions are shown even when the game turned logging off: here they are
        // the only sign of a fault.
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => ReportException(exception);

        internal static void ReportException(Exception e) => Console.Error.WriteLine("Exception: " + e);

        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "UI", 5 }, { "FX", 8 }
        };

        public static int NameToLayer(string layerName) => layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1;
    }
}
