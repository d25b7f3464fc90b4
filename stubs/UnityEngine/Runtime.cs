// Stand-in for Unity's runtime services: Time, Input (set by the host), Screen, SystemInfo (this machine),
// Debug (prints lines), Application paths (set by the host), PlayerPrefs (a file under
// persistentDataPath) and SceneManager (scene switches at the end of the frame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Escape = 27 }
    public enum TouchType { Direct, Indirect, Stylus }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchType type;
    }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => _touches.Length;
        public static Touch[] touches => _touches.ToArray();
        public static Touch GetTouch(int index) => _touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        /// <summary>Host: the fingers now on the screen, finger i at positions[i]; the mouse follows the first.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            // fingerId is the position's index in this call, so lifting an earlier finger
            // renumbers the rest, while Unity keeps a finger's id for as long as it touches.
            _touches = positions.Select((p, i) => new Touch { fingerId = i, position = p }).ToArray();
            if (positions.Length > 0) mousePosition = positions[0];
        }
        /// <summary>Host: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key); else keys.Remove(key);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        static string CpuInfo(string key)
        {
            try
            {
                var line = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith(key));
                return line?.Substring(line.IndexOf(':') + 1).Trim();
            }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }
        public static string deviceModel => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string graphicsDeviceName => "none (stand-in renderer)";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static int maxTextureSize => 16384;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => (int)double.Parse(CpuInfo("cpu MHz") ?? "0", System.Globalization.CultureInfo.InvariantCulture);
        public static string processorType => CpuInfo("model name") ?? System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write(LogType.Warning, "Warning: " + message);
        public static void LogError(object message) => Write(LogType.Error, "Error: " + message);
        public static void LogException(Exception e) => Write(LogType.Exception, "Exception: " + e);
        static void Write(LogType type, string line)
        {
            Console.WriteLine(line);
            Application.RaiseLog(line, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Listeners get an empty stack trace and the line with its Warning, Error or Exception
        /// prefix, whereas Unity passes the bare message and a stack trace.
        /// </summary>
        internal static void RaiseLog(string line, LogType type) => logMessageReceived?.Invoke(line, "", type);
        public static string persistentDataPath { get; set; } = Path.GetFullPath("data");
        public static string dataPath { get; set; } = Path.GetFullPath("Assets");
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Directory.CreateDirectory(Application.persistentDataPath);
            // Each set rewrites the file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        /// <summary>Host: every stored key and value, for the player's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, string>> All() => Values.Select(p => new KeyValuePair<string, string>(p.Key, p.Value.ToString()));
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Progress sits at 0.9 from the start and allowSceneActivation is never read, so the
        /// switch happens at the frame's end even when it is false; Unity holds a load at 0.9 until
        /// activation is allowed.
        /// </summary>
        public float progress => isDone ? 1 : 0.9f;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4 }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, null);
        /// <summary>
        /// The mode is dropped, so Additive also replaces the current scene.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Engine.LoadScene(sceneName, op);
            return op;
        }
        /// <summary>Host: switches to the scene now, destroying the current one, and has the host build it.</summary>
        public static void Start(string sceneName)
        {
            Engine.LoadScene(sceneName, null);
            Engine.Frame(0);
        }
    }
}
