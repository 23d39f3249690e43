// Stand-in for Unity's services the game calls: Time, Input, Application, Screen, SystemInfo, Debug, PlayerPrefs,
// Resources, Camera and SceneManager. PlayerPrefs and the device id live in files under Application.persistentDataPath,
// so two data folders are two devices. Text assets are read from the game's Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static int frameCount;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Thai = 36, Turkish = 37, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        static string m_persistentDataPath;
        public static int targetFrameRate;
        /// <summary>
        /// Always Android here, whatever machine runs it; Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        static readonly Dictionary<string, SystemLanguage> m_languages = new Dictionary<string, SystemLanguage>
        {
            { "ja", SystemLanguage.Japanese }, { "ko", SystemLanguage.Korean }, { "fr", SystemLanguage.French },
            { "de", SystemLanguage.German }, { "it", SystemLanguage.Italian }, { "es", SystemLanguage.Spanish },
            { "pt", SystemLanguage.Portuguese }, { "ru", SystemLanguage.Russian }, { "id", SystemLanguage.Indonesian },
            { "th", SystemLanguage.Thai }, { "vi", SystemLanguage.Vietnamese }, { "tr", SystemLanguage.Turkish },
            { "en", SystemLanguage.English },
        };
        /// <summary>The machine's language, read from the current UI culture (LANG); Chinese by its script or region.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                    return Regex.IsMatch(culture.Name, "Hant|TW|HK|MO") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                return m_languages.TryGetValue(culture.TwoLetterISOLanguageName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }
        /// <summary>The device's data folder; the host sets it before the scene is built.</summary>
        public static string persistentDataPath
        {
            get { return m_persistentDataPath ?? (persistentDataPath = Path.Combine(AppContext.BaseDirectory, "data")); }
            set { m_persistentDataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Load(); }
        }
        /// <summary>Set when the game quits.</summary>
        public static bool quit;
        /// <summary>
        /// Only logs the address here; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
        public static void Quit() { quit = true; Debug.Log("[Application] Quit"); }
    }

    public enum SleepTimeout { NeverSleep = -1, SystemSetting = -2 }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static SleepTimeout sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed text here; Unity gives the device's own model.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the host may silence it.</summary>
        public static TextWriter output = Console.Out;
        public static void Log(object message) { output?.WriteLine(message); }
        public static void LogWarning(object message) { output?.WriteLine("Warning: " + message); }
        public static void LogError(object message) { output?.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    // Kept as key=value lines in a file in the data folder, written by Save.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
            }
        }
        public static void Save()
        {
            File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        // The game's Resources folder (text assets), beside the program.
        static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (type != typeof(TextAsset) && prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            if (type == typeof(GameObject)) return null;
            foreach (string ext in new[] { ".xml", ".txt", ".csv", ".json", ".bytes" })
            {
                string file = Path.Combine(folder, path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
        /// <summary>
        /// Does nothing here; Unity unloads assets no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    // A screen of Screen.width x Screen.height pixels looking at world (0,0) in its centre, one world unit a pixel.
    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, 0); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0); }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = false) { this.width = width; this.height = height; }
        // Reads the size of a PNG; no pixels are kept.
        public bool LoadImage(byte[] data)
        {
            // Only PNG is accepted here; Unity's LoadImage also takes JPG.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }
    public enum TextureFormat { RGBA32 = 4 }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is built again by the host once the frame ends.
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestReload(); }
    }
}
