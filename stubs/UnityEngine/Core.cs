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
        public static float unscaledTime => (float)_unscaledTime;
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
            // Unity caps deltaTime at Time.maximumDeltaTime. Here the scaled step is used at any
            // size.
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
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = Math.Max(1, width);
            Screen.height = Math.Max(1, height);
        }

        internal static void ResetState()
        {
            SetResolution(1920, 1080, true);
        }
    }

    public static class Application
    {
        private static readonly string _defaultDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "adventure-game");

        private static string _persistentDataPath = _defaultDataPath;

        public static string persistentDataPath => _persistentDataPath;
        public static string version => "0.1.0";

        // Stand-in only: the last URL given to OpenURL.
        public static string LastOpenedUrl { get; private set; }

        // Stand-in only: where persistentDataPath points (null restores the default).
        public static void SetPersistentDataPath(string path)
        {
            _persistentDataPath = string.IsNullOrEmpty(path) ? _defaultDataPath : path;
        }

        public static void OpenURL(string url)
        {
            // Unity opens the URL in the system browser. Here it is only printed and recorded.
            Console.Out.WriteLine("[Application] OpenURL: " + url);
            LastOpenedUrl = url;
        }

        internal static void ResetState()
        {
            LastOpenedUrl = null;
            _persistentDataPath = _defaultDataPath;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("[Log] ", message);
        public static void LogWarning(object message) => Write("[Warning] ", message);
        /// <summary>
        /// The context object is dropped here. In the Unity editor it lets the console select that
        /// object.
        /// </summary>
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("[Error] ", message);
        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            // Only the exception's type and message are printed, with no stack trace, unlike
            // Unity's console.
            Console.Out.WriteLine("[Exception] " + exception.GetType().FullName + ": " + exception.Message);
        }

        private static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public enum CursorMode
    {
        Auto = 0
    }

    public static class Cursor
    {
        // Stand-in only: the texture the last SetCursor call applied.
        public static Texture2D CurrentTexture { get; private set; }

        /// <summary>
        /// The hotspot and cursorMode arguments are ignored; only the texture is kept.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            CurrentTexture = texture;
        }

        internal static void ResetState()
        {
            CurrentTexture = null;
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
    }

    public static class Random
    {
        private static readonly System.Random _rng = new System.Random();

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
    }
}
