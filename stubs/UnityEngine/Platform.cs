// Stands in for the Unity engine: input, platform, time, logging and player prefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static int pendingTouches;

        public static Touch[] touches { get; private set; } = new Touch[0];

        /// <summary>True in the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>The host's finger: a touch that begins in the next frame.</summary>
        public static void Touch() => pendingTouches++;

        internal static void Press(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
            touches = Enumerable.Repeat(new Touch { phase = TouchPhase.Began }, pendingTouches).ToArray();
            pendingTouches = 0;
        }

        internal static void Reset()
        {
            pressed = new HashSet<KeyCode>();
            down = new HashSet<KeyCode>();
            touches = new Touch[0];
            pendingTouches = 0;
        }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>A desktop player unless the host sets another.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        /// <summary>Writes the player prefs, as Unity does when the player quits, then ends the host's loop.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.quitRequested = true;
        }

        /// <summary>
        /// Only prints the address, unlike Unity, which opens it in the default browser or app.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Opening URL: " + url);
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
    }

    /// <summary>Kept in a file so they outlast a launch; the host sets the file's path.</summary>
    public static class PlayerPrefs
    {
        public static string filePath = "player.prefs";
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value.ToString();
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        public static void Save() => File.WriteAllLines(filePath, values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (!File.Exists(filePath))
                return;
            foreach (string[] pair in File.ReadAllLines(filePath).Select(l => l.Split('\t')).Where(p => p.Length == 2))
                values[Unescape(pair[0])] = Unescape(pair[1]);
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
    }
}
