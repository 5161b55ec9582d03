// Stand-in for Unity's Time (simulated), Application, Screen, Debug and Handheld.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, fixedTimeD;
        internal static bool inFixedStep;
        static float delta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get { return (float)(inFixedStep ? fixedTimeD : timeD); } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }

        internal static void Advance()
        {
            // Every frame moves on exactly 1/60 s times timeScale, where Unity uses the measured
            // frame time.
            delta = Engine.FRAME * timeScale;
            timeD += delta;
        }

        internal static void ResetState()
        {
            timeD = fixedTimeD = 0;
            delta = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at Android, unlike Unity, which reports the running platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, where Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Debug
    {
        static string Line(object message) { return (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " | "); }

        public static void Log(object message) { Console.WriteLine(Line(message)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Line(message)); }
        public static void LogException(Exception e)
        {
            string at = "";
            if (e.StackTrace != null)
            {
                string first = e.StackTrace.Split('\n')[0].Trim();
                at = " (" + first + ")";
            }
            Console.WriteLine("Exception: " + e.GetType().FullName + ": " + Line(e.Message) + at);
        }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
