// Stand-in for the Unity engine (UnityEngine.dll): time, logging, player prefs, resources, screen, application
// and level loading, web requests and the device queries the game makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch ms_clock = System.Diagnostics.Stopwatch.StartNew();

        public static float deltaTime { get; private set; }
        /// <summary>
        /// Unity smooths this value over recent frames, but this stub returns the plain deltaTime
        /// of the last frame.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get { return (float)ms_clock.Elapsed.TotalSeconds; } }
        public static int frameCount { get { return PlayerLoop.FrameCount; } }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += deltaTime;
        }
    }

    public static class Debug
    {

        static void Write(string level, object message)
        {
            Console.Error.WriteLine(level + message);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
    }

    // Kept in a file, "prefs.txt" in the persistent data folder: one key=value a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> ms_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (ms_values == null)
                {
                    ms_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0) ms_values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                        }
                }
                return ms_values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
        static string Unescape(string s) { return s.Replace("\\e", "=").Replace("\\n", "\n").Replace("\\\\", "\\"); }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every Set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save is called or the player quits.
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values) lines.Add(Escape(kv.Key) + "=" + Escape(kv.Value));
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);
        }


        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return Values.ContainsKey(key) && int.TryParse(Values[key], out v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { float v; return Values.ContainsKey(key) && float.TryParse(Values[key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
    }

    // Loads from the "Resources" folder beside the program: a text asset is any file whose name without its
    // extension is the path asked for.
    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Unity can load assets of any type, but this stub only ever returns a TextAsset. It is
        /// built from the first file whose name is the last part of path with any extension, and it
        /// is named after that last part.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            return null;
        }

        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed and never change here, whereas Unity reports the real window or
        /// display size.
        /// </summary>
        public static int width = 960;
        public static int height = 640;
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // Where the player's files are kept: GAME_DATA_ROOT, else a folder in the temporary folder.
        public static string DataRoot = Environment.GetEnvironmentVariable("GAME_DATA_ROOT") ?? Path.Combine(Path.GetTempPath(), "game-data");

        public static string persistentDataPath { get { return Path.Combine(DataRoot, "persistent"); } }
        public static string temporaryCachePath { get { return Path.Combine(DataRoot, "cache"); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }



        /// <summary>
        /// This stub only logs the address, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>
        /// Unity shuts the player down, but here only HasQuit is set and the program keeps running.
        /// </summary>
        public static void Quit() { HasQuit = true; }

        public static bool HasQuit { get; private set; }

        public static void LoadLevel(string name)
        {
            SceneGraph.LoadLevel(name, false);
        }

        // An asynchronous load takes effect after a few frames.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            return PlayerLoop.AfterLoading(() => LoadLevel(name));
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return PlayerLoop.AfterLoading(() => SceneGraph.LoadLevel(name, true));
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action m_work;
        internal int m_frame;

        public bool isDone { get { return m_work == null; } }
        /// <summary>
        /// This is only ever 0 or 1, whereas Unity reports the progress in between while loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public static class SystemInfo
    {
        public static string DeviceID = Environment.MachineName;

        public static string deviceUniqueIdentifier { get { return DeviceID; } }
        public static string graphicsDeviceVendor { get { return "none"; } }
    }

    // A web request on this machine's HTTP client; "file://" reads a local file.
    public class WWW
    {
        readonly Task m_task;
        byte[] m_bytes;
        string m_error;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            m_task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://"))
                        m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    else
                        using (HttpClient client = new HttpClient())
                        {
                            HttpResponseMessage r = await client.GetAsync(url);
                            m_bytes = await r.Content.ReadAsByteArrayAsync();
                            if (!r.IsSuccessStatusCode) m_error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
                        }
                }
                catch (Exception e)
                {
                    m_error = e.Message;
                }
            });
        }

        public bool isDone { get { return m_task.IsCompleted; } }
        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone ? m_bytes : null; } }
        public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>
        /// Both arguments are ignored and the clip holds no sound data, whereas Unity decodes the
        /// downloaded audio.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream) { return new AudioClip { name = url }; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset(byte[] bytes) { m_bytes = bytes; }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text); }

        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
    }
}
