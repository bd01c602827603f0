// Stand-in for the Unity engine: time, logging, application paths, saved preferences, JSON,
// input, screen, camera, attributes and assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s in this stub, unlike Unity, where it is the measured duration of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    // One line each on stderr with its level.
    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);

        static void Write(string level, object message) =>
            Console.Error.WriteLine("[" + level + "] " + (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | "));
    }

    public static class Application
    {
        // The folder of the running build output; it holds Files/.
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        // GAME_DATA_DIR, else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bomb-puzzle-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    // Strings in one JSON file in the data folder, read at first use and written on every change.
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (path != file)
                {
                    prefs = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                    file = path;
                }
                return prefs;
            }
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        static void Save() => File.WriteAllText(file, JsonConvert.SerializeObject(prefs, Formatting.Indented));
    }

    // Objects only, as in Unity: a list or an array has no public fields of its own and gives {}.
    public static class JsonUtility
    {
        public static string ToJson(object obj) => obj is System.Collections.IEnumerable ? "{}" : JsonConvert.SerializeObject(obj);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public enum KeyCode { KeypadPlus, KeypadMinus }

    public struct Touch
    {
        public Vector2 position;
    }

    // One pointer and the held keys, set by the start program; a press or lift shows in the next
    // frame only.
    public static class Input
    {
        static Vector2 pointer;
        static bool held;
        static int downFrame = -1, upFrame = -1;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) => downFrame == Engine.frameCount;
        /// <summary>
        /// The button number is ignored in this stub, and so is the index in GetTouch; Unity
        /// reports each button and touch separately.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonUp(int button) => upFrame == Engine.frameCount;
        public static Touch GetTouch(int index) => new Touch { position = pointer };
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static void PointerDown(Vector2 screenPosition)
        {
            pointer = screenPosition;
            held = true;
            downFrame = Engine.frameCount + 1;
        }

        public static void PointerMove(Vector2 screenPosition) => pointer = screenPosition;

        public static void PointerUp()
        {
            held = false;
            upFrame = Engine.frameCount + 1;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key);
            else keys.Remove(key);
        }

        internal static void Clear()
        {
            pointer = new Vector2(0, 0);
            held = false;
            downFrame = upFrame = -1;
            keys.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub; in Unity they give the current window or display
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // The active camera tagged "MainCamera".
        public static Camera main =>
            Engine.ActiveObjects().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) / UnitsPerPixel, Screen.height / 2f + (p.y - c.y) / UnitsPerPixel, p.z - c.z);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Drops min and max in this stub; Unity keeps them in the attribute's public min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorNameAttribute : Attribute
    {
        public InspectorNameAttribute(string displayName) { }
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    // Playing logs "sound: <clip name>" unless the volume is 0.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip clip)
        {
            if (volume > 0) Debug.Log("sound: " + clip.name);
        }
    }
}
