// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run; not a rebuild.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    /// <summary>A press made through EngineHost reads as down during the next frame only.</summary>
    public static class Input
    {
        internal static readonly HashSet<int> pendingMouse = new HashSet<int>();
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<int> mouse = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) => mouse.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void BeginFrame()
        {
            EndFrame();
            mouse.UnionWith(pendingMouse);
            keys.UnionWith(pendingKeys);
            pendingMouse.Clear();
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            mouse.Clear();
            keys.Clear();
        }
    }

    /// <summary>
    /// Stored in the file the GAME_PREFS environment variable names (one "type key value" line each, tab
    /// separated, escaped), written on every change and on Save; in memory only when it is unset.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _data;
        static Dictionary<string, object> Data => _data ??= Load();
        static string FilePath => Environment.GetEnvironmentVariable("GAME_PREFS") is string p && p.Length > 0 ? p : null;

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void DeleteAll() { Data.Clear(); Save(); }

        /// <summary>
        /// Every change is written to the file at once, unlike Unity, which holds changes in memory
        /// until Save or the app quits.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }

        public static void Save()
        {
            var path = FilePath;
            if (path == null) return;
            var text = new StringBuilder();
            foreach (var p in Data)
            {
                string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
                string value = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path + ".tmp", text.ToString());
            File.Move(path + ".tmp", path, true);
        }

        /// <summary>Reads the file again (EngineHost.Reset), or starts empty.</summary>
        internal static void Reload() => _data = Load();

        static Dictionary<string, object> Load()
        {
            var data = new Dictionary<string, object>();
            var path = FilePath;
            if (path == null || !File.Exists(path)) return data;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "int" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) data[key] = i;
                else if (parts[0] == "float" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) data[key] = f;
                else if (parts[0] == "string") data[key] = value;
            }
            return data;
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Prints "[Type] message" to the console and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, "");
        public static void LogError(object message) => Write(LogType.Error, message, new System.Diagnostics.StackTrace(1, true).ToString());
        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        /// <summary>
        /// Empty here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine("[" + type + "] " + text);
            if (type == LogType.Exception) Console.Out.WriteLine(stackTrace);
            Application.Raise(text, stackTrace, type);
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>A desktop player, so the Android and iOS branches are not taken.</summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// A fixed value here, unlike Unity, which returns the bundle identifier set in the player
        /// settings.
        /// </summary>
        public static string identifier => "com.example.game";
        /// <summary>
        /// Only prints the URL, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived == null) return;
            foreach (LogCallback handler in logMessageReceived.GetInvocationList())
                try { handler(condition, stackTrace, type); }
                catch (Exception) { }
        }
    }
}

namespace AOT
{
    /// <summary>Placeholder so `using AOT;` compiles; the game declares its own MonoPInvokeCallbackAttribute.</summary>
    internal static class Placeholder { }
}
