// Stand-in for the Unity engine (not the engine): Time, Screen, Application, Debug, Cursor, Gizmos and Random.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        private static double _time;
        private static double _unscaledTime;
        private static float _timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)_time;
        public static float unscaledTime => (float)_unscaledTime;
        public static float realtimeSinceStartup => (float)_unscaledTime;
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => _timeScale;
            set
            {
                if (value < 0f)
                {
                    Debug.LogError("Time.timeScale can't be negative.");
                    return;
                }
                _timeScale = value;
            }
        }

        internal static double TimeExact => _time;
        internal static double UnscaledTimeExact => _unscaledTime;

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * _timeScale;
            _unscaledTime += seconds;
            _time += deltaTime;
            frameCount++;
        }

        internal static void ResetState()
        {
            _time = 0.0;
            _unscaledTime = 0.0;
            _timeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = Math.Max(1, width);
            Screen.height = Math.Max(1, height);
            fullScreen = fullscreen;
        }

        internal static void ResetState()
        {
            SetResolution(1920, 1080, true);
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        private static readonly string _defaultDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "adventure-game");

        private static string _persistentDataPath = _defaultDataPath;

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath => _persistentDataPath;
        public static string version => "0.1.0";
        public static string productName => "adventure-game";
        public static bool isPlaying => true;

        // Stand-in only: the last URL given to OpenURL.
        public static string LastOpenedUrl { get; private set; }

        // Stand-in only: where persistentDataPath points (null restores the default).
        public static void SetPersistentDataPath(string path)
        {
            _persistentDataPath = string.IsNullOrEmpty(path) ? _defaultDataPath : path;
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[Application] OpenURL: " + url);
            LastOpenedUrl = url;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null)
            {
                return;
            }
            foreach (LogCallback handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("[Exception] " + e.GetType().FullName + ": " + e.Message);
                }
            }
        }

        internal static void ResetState()
        {
            logMessageReceived = null;
            LastOpenedUrl = null;
            _persistentDataPath = _defaultDataPath;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, Format(message), "");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, Format(message), "");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, Format(message), "");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);

        private static string Format(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(LogType type, string message, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning:
                    prefix = "[Warning] ";
                    break;
                case LogType.Error:
                case LogType.Assert:
                    prefix = "[Error] ";
                    break;
                case LogType.Exception:
                    prefix = "[Exception] ";
                    break;
                default:
                    prefix = "[Log] ";
                    break;
            }
            Console.Out.WriteLine(prefix + message);
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        // Stand-in only: what the last SetCursor call applied.
        public static Texture2D CurrentTexture { get; private set; }
        public static Vector2 CurrentHotspot { get; private set; }
        public static CursorMode CurrentMode { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            CurrentTexture = texture;
            CurrentHotspot = hotspot;
            CurrentMode = cursorMode;
        }

        internal static void ResetState()
        {
            visible = true;
            CurrentTexture = null;
            CurrentHotspot = Vector2.zero;
            CurrentMode = CursorMode.Auto;
        }
    }

    // Nothing is drawn: the calls only exist so editor-only drawing code runs.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static float value => (float)_rng.NextDouble();

        public static void InitState(int seed)
        {
            _rng = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (minInclusive > maxExclusive)
            {
                return maxExclusive + 1 + _rng.Next(minInclusive - maxExclusive);
            }
            return _rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)_rng.NextDouble();
        }
    }
}
