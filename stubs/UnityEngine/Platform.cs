// Stand-ins for Unity's Debug (to standard error), Screen, Handheld, SystemInfo and QualitySettings.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Handheld
    {
        // How many times the phone would have vibrated (read by the host and the tests).
        public static int VibrateCount;

        public static void Vibrate()
        {
            VibrateCount++;
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 2048; } }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
    }
}
