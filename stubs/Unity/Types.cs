// Stand-in for the Unity engine (UnityEngine): the value types, statics and components the
// game's scripts call. A plain replacement; it draws nothing and plays no sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 Normalize(Vector3 v)
        {
            float m = v.magnitude;
            return m > 1e-5f ? v * (1f / m) : new Vector3();
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// Values come from [0,1), so the float Range never returns max. Unity's value and float
        /// Range include both ends.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }
        public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { KeypadEnter }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>No touch screen here: the host's touches come as mouse clicks.</summary>
    public static class Input
    {
        internal static bool mouseDown;
        internal static readonly List<KeyCode> keysDown = new List<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    /// <summary>Set by the host.</summary>
    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    /// <summary>Orthographic only.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            // The first enabled camera found is returned. Unity's Camera.main is the first enabled
            // camera tagged MainCamera, and this stub checks no tag.
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled)
                        return c;
                return null;
            }
        }

        /// <summary>
        /// Unlike Unity, the camera's rotation is ignored, and the result assumes a view straight
        /// along +z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 pos = transform.position;
            return new Vector3(pos.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                pos.y + (p.y / Screen.height * 2 - 1) * orthographicSize, pos.z + p.z);
        }
    }

    public class Collider : Component
    {
        internal virtual float reach { get { return 0; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float reach { get { return radius; } }
    }

    public static class Physics
    {
        /// <summary>The live colliders whose centre lies within radius plus their own.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Unity tests against each collider's real shape and scale. Here a collider counts as
            // a sphere of its unscaled radius around its transform's position, and a base Collider
            // counts as a point.
            List<Collider> hits = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
                if ((c.transform.position - position).magnitude <= radius + c.reach)
                    hits.Add(c);
            return hits.ToArray();
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        internal override void OnCloned()
        {
            material = new Material { color = material.color };
        }
    }

    public enum FilterMode { Bilinear }

    public enum TextureWrapMode { Repeat }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public float mipMapBias;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads a PNG's size from its header; other bytes leave the 8x8 error texture.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only a PNG's size is read, and no pixels are decoded. Unity also accepts JPG data,
            // which returns false here.
            bool png = data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G'
                && data[12] == 'I' && data[13] == 'H' && data[14] == 'D' && data[15] == 'R';
            width = png ? BigEndian(data, 16) : 8;
            height = png ? BigEndian(data, 20) : 8;
            return png;
        }

        private static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
    }

    public enum SystemLanguage { English, German, French, Spanish, Italian }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevelAsync(int index) { Engine.pendingScene = index; }

        /// <summary>
        /// An unknown name gives index -1, which Engine treats as no load request, so nothing
        /// happens. Unity logs an error instead.
        /// </summary>
        public static void LoadLevel(string name) { Engine.pendingScene = Engine.sceneNames.IndexOf(name); }

        /// <summary>From the LANG setting: de German, fr French, es Spanish, it Italian, else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                switch (lang.Length >= 2 ? lang.Substring(0, 2) : lang)
                {
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    case "es": return SystemLanguage.Spanish;
                    case "it": return SystemLanguage.Italian;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>From the PERSISTENT_DATA_PATH setting, else a folder under the user's data.</summary>
        public static string persistentDataPath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "moskito");
            }
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    /// <summary>Kept in a file under persistentDataPath, so they last between starts.</summary>
    public static class PlayerPrefs
    {
        private static string loadedFrom;
        private static Dictionary<string, string> prefs;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        /// <summary>
        /// The whole file is written on every set. Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Resources
    {
        /// <summary>Finds the host's prefab of that name.</summary>
        public static Object Load(string path)
        {
            GameObject prefab;
            return Engine.prefabs.TryGetValue(path, out prefab) ? prefab : null;
        }
    }

    /// <summary>A placeholder made by the host: a name and a length.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays nothing; keeps what it was told.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Pause. Unity clears it when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>Keeps the name of the animation played.</summary>
    public class Animation : Behaviour
    {
        public string playing { get; private set; }
        public void Play(string animation) { playing = animation; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored. In Unity, adding a component that has this attribute also adds the
        /// named component.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
