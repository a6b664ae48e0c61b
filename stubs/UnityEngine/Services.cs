// Stand-in for Unity's engine services: Time, Input (fed by EngineHost), Screen (plain numbers),
// Camera (plain orthographic math), Physics.Raycast (reports EngineHost.pointerTarget), Application,
// PlayerPrefs (a text file), Resources (files under Resources.root), Debug (stderr when UNITY_LOG is
// set) and SceneManager (loads through EngineHost at the end of the frame).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get { return (float)EngineHost.time; } }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return EngineHost.mousePosition; } }

        /// <summary>
        /// Buttons other than 0 always give false here, while Unity also reports the right and
        /// middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost.mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && EngineHost.mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keys.Contains(key); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain writable fields with fixed defaults, while Unity reports the real window
        /// size through read-only properties.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 96;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        // The first enabled active camera tagged MainCamera, else the first enabled active camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in EngineHost.objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled || !go.activeInHierarchy) continue;
                    if (go.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                // Unity's Camera.main gives null when no camera is tagged MainCamera, but here any
                // enabled camera is the fallback.
                return first;
            }
        }

        // Orthographic: viewport (0..1, 0..1) spans 2*size*aspect by 2*size around the camera, z along
        // its forward axis.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            // The orthographic field is never read, so a perspective camera is mapped by the same
            // flat formula, while Unity would project through its field of view.
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 euler = transform.eulerAngles;
            return transform.position + Turn(euler, new Vector3(1, 0, 0)) * ((v.x - 0.5f) * 2 * w)
                + Turn(euler, new Vector3(0, 1, 0)) * ((v.y - 0.5f) * 2 * h) + Turn(euler, new Vector3(0, 0, 1)) * v.z;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Turn(transform.eulerAngles, new Vector3(0, 0, 1)));
        }

        // Unity's Euler order: z, then x, then y.
        static Vector3 Turn(Vector3 e, Vector3 v)
        {
            double a = e.z * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
            v = new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
            a = e.x * Math.PI / 180; c = Math.Cos(a); s = Math.Sin(a);
            v = new Vector3(v.x, (float)(v.y * c - v.z * s), (float)(v.y * s + v.z * c));
            a = e.y * Math.PI / 180; c = Math.Cos(a); s = Math.Sin(a);
            return new Vector3((float)(v.x * c + v.z * s), v.y, (float)(-v.x * s + v.z * c));
        }
    }

    public static class Physics
    {
        // The hit is whatever the host says is under the pointer, unless it is gone, inactive or on
        // layer 2 (Ignore Raycast).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // The ray and maxDistance are never used and no collider is needed, while Unity tests
            // colliders along the ray up to that distance.
            Transform t = EngineHost.pointerTarget;
            hitInfo = new RaycastHit();
            if (t == null || !t.gameObject.activeInHierarchy || t.gameObject.layer == 2) return false;
            hitInfo.transform = t;
            return true;
        }
    }

    public enum SystemLanguage
    {
        English, Turkish
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        static SystemLanguage? m_language;

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage lang;
                if (m_language == null)
                    m_language = Enum.TryParse(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"), true, out lang) ? lang : SystemLanguage.English;
                return m_language.Value;
            }
        }
    }

    // Kept in a text file, one "kind<TAB>key<TAB>value" line per key (kind i, f or s; tabs, newlines
    // and backslashes escaped); every change is written at once.
    public static class PlayerPrefs
    {
        public static string filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedPath;
        static DateTime loadedStamp;

        // Read again when the path or the file changed since the last read or write.
        static Dictionary<string, object> Values()
        {
            if (loadedPath == filePath && loadedStamp == File.GetLastWriteTimeUtc(filePath)) return values;
            loadedPath = filePath;
            loadedStamp = File.GetLastWriteTimeUtc(filePath);
            values.Clear();
            if (!File.Exists(filePath)) return values;
            foreach (string line in File.ReadAllLines(filePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string v = Unescape(p[2]);
                values[Unescape(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
            return values;
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values())
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(filePath, sb.ToString());
            loadedStamp = File.GetLastWriteTimeUtc(filePath);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            Values()[key] = value;
            // Unity keeps changes in memory until Save or application exit, but here every set
            // writes the whole file.
            Save();
        }

        static T Get<T>(string key, T fallback)
        {
            object v;
            return Values().TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, ""); }
        public static bool HasKey(string key) { return Values().ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values().Remove(key)) Save();
        }
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // <root>/<path>.<any extension>; text assets only.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            string[] found = Directory.GetFiles(dir, Path.GetFileName(file) + ".*");
            // Only TextAsset requests are served, while Unity's Resources.Load also returns
            // textures, prefabs and other asset types.
            if (found.Length == 0 || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(found[0]) };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            // Nothing is written unless UNITY_LOG is set, while Unity always records log messages.
            if (Environment.GetEnvironmentVariable("UNITY_LOG") == null) return;
            string text;
            try
            {
                text = message == null ? "Null" : message.ToString();
            }
            catch (Exception e)
            {
                text = "<" + e.GetType().Name + " while formatting>";
            }
            Console.Error.WriteLine(kind + text);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Deferred to the end of the current frame.
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}
