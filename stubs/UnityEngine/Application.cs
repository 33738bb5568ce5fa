// Stand-in for the Unity 4 engine: the player's static services (Application, Screen, SystemInfo,
// Time, Debug, PlayerPrefs kept in a file, Input set by the host), its enums and attributes. Paths,
// screen size, language and platform are what the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string streamingAssetsPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isPlaying { get { return true; } }
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = string.Empty;

        /// <summary>
        /// Loads at the end of the frame; a level the host did not register is only logged.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Host.RequestLevel(name);
        }

        /// <summary>
        /// No browser here: the host keeps the url.
        /// </summary>
        public static void OpenURL(string url)
        {
            Host.openedUrls.Add(url);
        }

        public static void Quit()
        {
            Host.Quit();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static bool fullScreen { get; set; }

        /// <summary>
        /// Here this is simply the stub's own width and height; in Unity a windowed player reports
        /// the desktop's resolution instead, and a refresh rate besides.
        /// </summary>
        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size takes effect at once here; Unity applies a resolution change only when
            // the current frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "PC";
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step;
            time += step;
        }

        internal static void Reset()
        {
            frameCount = 0;
            deltaTime = 0;
            time = 0;
        }
    }

    /// <summary>
    /// Log lines go to the host's log; lines drawn for debugging are not drawn.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Host.Write(message + ""); }
        public static void LogWarning(object message) { Host.Write("Warning: " + message); }
        public static void LogError(object message) { Host.Write("Error: " + message); }
        public static void LogException(Exception exception) { Host.Write("Exception: " + exception); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json under the persistent data path, ints, floats and strings apart;
    /// written by Save and on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;
        static string _file;

        static Dictionary<string, object> values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_values != null && file == _file)
                    return _values;
                _file = file;
                _values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    var root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
                    foreach (var p in root.GetProperty("int").EnumerateObject())
                        _values[p.Name] = p.Value.GetInt32();
                    foreach (var p in root.GetProperty("float").EnumerateObject())
                        _values[p.Name] = p.Value.GetSingle();
                    foreach (var p in root.GetProperty("string").EnumerateObject())
                        _values[p.Name] = p.Value.GetString();
                }
                return _values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            var byType = new Dictionary<string, Dictionary<string, object>> {
                { "int", new Dictionary<string, object>() },
                { "float", new Dictionary<string, object>() },
                { "string", new Dictionary<string, object>() }
            };
            foreach (var pair in values)
                byType[pair.Value is int ? "int" : pair.Value is float ? "float" : "string"][pair.Key] = pair.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, JsonSerializer.Serialize(byType));
        }

        internal static void Reset()
        {
            _values = null;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }

        public int fingerId { get; private set; }
        public Vector2 position { get; private set; }
        public TouchPhase phase { get; private set; }
    }

    /// <summary>
    /// What the host set for this frame: the mouse stays as set, touches and released keys last one
    /// frame.
    /// </summary>
    public static class Input
    {
        internal static bool mouseDown;
        internal static Vector3 mousePos;
        internal static Touch[] touches = new Touch[0];
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        /// <summary>
        /// Only button 0 is ever held here, through the mouseDown flag; Unity reports buttons 1 and
        /// 2 as well.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
        public static Vector3 mousePosition { get { return mousePos; } }

        internal static void EndFrame()
        {
            touches = new Touch[0];
            keysUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            mouseDown = false;
            mousePos = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Belarusian = 5,
        English = 10,
        Japanese = 22,
        Russian = 30,
        Ukrainian = 37,
        Unknown = 42
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = 13
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        /// <summary>
        /// Unity also has a constructor taking three types; this stub stops at two, so m_Type2 is
        /// never set.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
