// Stand-in for the Unity engine's platform services (Debug, Application, PlayerPrefs, SystemInfo, Screen, Input, Resources), headless.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class Application
    {
        /// <summary>
        /// Defaults to a temp folder and can be assigned; Unity's persistentDataPath is read-only
        /// and set by the platform.
        /// </summary>
        static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");

        /// <summary>Settable by host/ and tests; the folder is created when read.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
            set => _persistentDataPath = value;
        }
        /// <summary>
        /// These are fixed and assignable here; Unity reports the real platform and language and
        /// lets neither be set.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only prints the address here, where Unity opens it in the browser or matching app.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class SystemInfo
    {
        /// <summary>A GUID kept in a file of persistentDataPath: stable per data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                var id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }
        public static string deviceModel => "Headless";
        public static string operatingSystem => "Android OS 13 / API-33 (headless)";
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and assignable here; Unity's Screen reports the real display, read-only.
        /// </summary>
        public static int width = 640;
        public static int height = 1136;
    }

    public static class WWW
    {
        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, while Unity's EscapeURL writes it as a plus
        /// sign.
        /// </summary>
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }

    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static Dictionary<string, JsonElement> _values;
        static string _loadedFrom;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, FileName);
                if (_values == null || _loadedFrom != path)
                {
                    _loadedFrom = path;
                    _values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        internal static void Reload() { _values = null; _loadedFrom = null; }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        /// <summary>
        /// Writes the JSON file when called; Unity's PlayerPrefs also writes to disk by itself when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            var values = Values;
            File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(values));
        }
    }

    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    /// <summary>No device input: keys are never down unless a test presses one with PressKey; no touches.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> _queued = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();

        /// <summary>Presses a key: down during the next frame, up during the frame after.</summary>
        public static void PressKey(KeyCode key) => _queued.Add(key);

        internal static void NextFrame()
        {
            _up.Clear();
            _up.UnionWith(_down);
            _down.Clear();
            _down.UnionWith(_queued);
            _queued.Clear();
        }

        internal static void ResetInput() { _queued.Clear(); _down.Clear(); _up.Clear(); }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds.");
    }

    /// <summary>There are no assets: every load returns a blank placeholder of the asked type (the same one for the same path).</summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();

        internal static void ResetCache() => _cache.Clear();

        public static Object Load(string path) => Load(path, typeof(GameObject));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Unity returns null for a path with no asset, but here every path yields a named
        /// placeholder.
        /// </summary>
        static Object Load(string path, Type type)
        {
            if (_cache.TryGetValue((path, type), out var o) && o != null) return o;
            var name = path.Split('/').Last();
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true) { _placeholder = true };
                o = type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            else o = Filler.CreateAsset(type, name);
            _cache[(path, type)] = o;
            return o;
        }

        /// <summary>
        /// A folder of art gives a blank placeholder for each name that its list in stubs/UnityEngine/Resources
        /// holds (path + ".txt", one name a line); a folder with no list gives an empty array.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            using Stream list = typeof(Resources).Assembly.GetManifestResourceStream("Resources/" + path);
            if (list == null) return new T[0];
            return new StreamReader(list).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(name => (T)Load(path + "/" + name, typeof(T))).ToArray();
        }
        /// <summary>
        /// Does nothing here, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AsyncOperation : YieldInstruction { }
}
