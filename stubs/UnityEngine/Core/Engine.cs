// Stand-in for Unity's Time, Screen, Application and Debug: a fixed 1/60 s clock and log lines on EngineHost.Output.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        internal static float s_Time, s_FixedTime;
        internal static int s_FrameCount;

        public static float deltaTime { get { return Step; } }
        public static float fixedDeltaTime { get { return Step; } }
        public static float realtimeSinceStartup { get { return s_Time; } }
        public static int frameCount { get { return s_FrameCount; } }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Application
    {
        internal static bool s_QuitRequested;

        public static bool isPlaying { get { return true; } }
        public static void Quit() { s_QuitRequested = true; }

        // There are no scenes in the stand-in: every level is one that is not in the build.
        public static void LoadLevelAdditive(string name)
        {
            Debug.LogError("Level '" + name + "' is not in the build: the stand-in has no scenes to load.");
        }
    }

    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            EngineHost.Output.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("[Log] ", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }

        public static void LogException(Exception exception, Object context)
        {
            Write("[Exception] ", exception.GetType().Name + ": " + exception.Message);
            // The stack, without the frames of the stand-in's reflection call.
            foreach (string line in (exception.StackTrace ?? "").Split('\n'))
                if (line.Trim().Length > 0 && !line.Contains("InvokeStub_") && !line.Contains("System.Reflection.") && !line.Contains("System.RuntimeMethodHandle"))
                    EngineHost.Output.WriteLine(line.TrimEnd('\r'));
        }
    }
}
