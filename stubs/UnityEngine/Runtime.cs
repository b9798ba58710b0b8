// Stands in for the Unity engine: time, saved preferences, logging, player settings, screen,
// built-in resources, scene management and the script attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 0.02f;
        static double scaledTime, realTime;

        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)scaledTime; } }
        public static float unscaledTime { get { return (float)realTime; } }
        public static int frameCount { get; private set; }
        internal static double timeAsDouble { get { return scaledTime; } }

        internal static void Reset()
        {
            scaledTime = realTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1;
        }

        internal static void Advance()
        {
            frameCount++;
            // Every frame lasts exactly 0.02 s here, unlike Unity, where deltaTime follows the
            // real frame time.
            unscaledDeltaTime = FrameLength;
            deltaTime = FrameLength * timeScale;
            realTime += FrameLength;
            scaledTime += deltaTime;
        }
    }

    /// <summary>
    /// Kept in a plain key/value file: PLAYERPREFS_FILE, or playerprefs.txt beside the program.
    /// A line is key, type (i or s) and value, tab-separated, with \ \t \n escaped.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;
        static bool dirty;

        internal static void Load()
        {
            values.Clear();
            dirty = false;
            path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]), text = Unescape(parts[2]);
                values[key] = parts[1] == "i" ? int.Parse(text, CultureInfo.InvariantCulture) : (object)text;
            }
        }

        public static void Save()
        {
            if (!dirty || path == null) return;
            var sb = new StringBuilder();
            foreach (var pair in values)
            {
                string type = pair.Value is int ? "i" : "s";
                sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t')
                  .Append(Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            File.WriteAllText(path, sb.ToString());
            dirty = false;
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static void Set(string key, object value) { values[key] = value; dirty = true; }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { dirty |= values.Remove(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// This is always true here, unlike Unity, where it is false in a release build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Application.Log(message, LogType.Log); }
        public static void LogError(object message) { Application.Log(message, LogType.Error); }

        /// <summary>Nothing draws here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static string companyName { get; private set; }
        public static string productName { get; private set; }
        public static string bundleIdentifier { get; private set; }

        /// <summary>Player settings, read at each launch; each can be set by an environment variable.</summary>
        internal static void ReadSettings()
        {
            companyName = Setting("APP_COMPANY_NAME", "LANRIDOR");
            productName = Setting("APP_PRODUCT_NAME", "Diver");
            bundleIdentifier = Setting("APP_BUNDLE_IDENTIFIER", "com.example.diver");
            logMessageReceived = null;
        }

        static string Setting(string variable, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(variable);
            return value ?? fallback;
        }

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) { System.Console.WriteLine("OpenURL: " + url); }

        internal static void LogException(Exception e)
        {
            Log(e.GetType().Name + ": " + e.Message, LogType.Exception, new StackTrace(e, true));
        }

        internal static void Log(object message, LogType type, StackTrace trace = null)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (logMessageReceived == null) return;
            string unityTrace = UnityTrace(trace ?? new StackTrace(true));
            foreach (LogCallback handler in logMessageReceived.GetInvocationList())
            {
                // As in Unity, a handler's exception is reported but stops neither the caller nor the other handlers.
                try { handler(text, unityTrace, type); }
                catch (Exception e) { System.Console.WriteLine("Exception in a log handler: " + e.GetType().Name + ": " + e.Message); }
            }
        }

        /// <summary>A line a frame of the scripts: "Class:Method () (at path/File.cs:line)".</summary>
        static string UnityTrace(StackTrace trace)
        {
            var sb = new StringBuilder();
            foreach (var frame in trace.GetFrames().Where(f => f.GetMethod() != null))
            {
                var method = frame.GetMethod();
                var type = method.DeclaringType;
                if (type == null || type.Assembly == typeof(Application).Assembly || type.Namespace != null && type.Namespace.StartsWith("System")) continue;
                sb.Append(type.FullName.Replace('+', '/')).Append(':').Append(method.Name).Append(" ()");
                if (frame.GetFileName() != null)
                    sb.Append(" (at ").Append(frame.GetFileName().Replace('\\', '/')).Append(':').Append(frame.GetFileLineNumber()).Append(')');
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here, unlike Unity, which gives the real screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Font : Object { }

    public class Sprite : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> builtin = new Dictionary<string, Object>();

        public static Object GetBuiltinResource(Type type, string path)
        {
            // Any path gives a new empty object of the requested type here, unlike Unity, which
            // only returns its own built-in assets.
            if (!builtin.TryGetValue(path, out var res))
                builtin[path] = res = (Object)Activator.CreateInstance(type);
            res.name = path;
            return res;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>
    /// The bounds are dropped here, unlike Unity, which keeps them in the attribute's min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>Scenes are the builders that the host registers, in build order.</summary>
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings { get { return Engine.SceneCount; } }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
    }
}
