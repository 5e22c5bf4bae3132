// Stand-in for UnityEngine (Unity engine): animation, audio, rendering, camera, particles, PlayerPrefs and scene management.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public float speed = 1f;
        public bool applyRootMotion;
        Dictionary<int, object> parameters = new Dictionary<int, object>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                names[h] = name;
                return h;
            }
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// Any id is stored, even if no such parameter exists, whereas Unity warns and ignores
        /// unknown parameters. A trigger set here stays true until ResetTrigger, since no
        /// transition ever consumes it.
        /// </summary>
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => parameters[id] = false;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => parameters.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => parameters.TryGetValue(id, out var v) && v is int i ? i : 0;

        // Host view: every parameter set so far (triggers as bools), by name.
        public Dictionary<string, object> Parameters =>
            parameters.ToDictionary(kv => names.TryGetValue(kv.Key, out var n) ? n : kv.Key.ToString(), kv => kv.Value);
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;

        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0 || Time.now - startedAt < clip.length);
        public void Play() { playing = true; startedAt = Time.now; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Empty body, unlike Unity, which plays the clip once. Here nothing is recorded, and
        /// isPlaying is unaffected.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    // Materials are shared, not instanced per renderer: material and sharedMaterial are the same object.
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];
        public Material sharedMaterial { get => material; set => material = value; }
        public Material material
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public Material[] materials
        {
            get => (Material[])mats.Clone();
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;

        public static Camera main
        {
            get
            {
                var all = Engine.Active<Camera>().Where(c => c.enabled).ToList();
                // Unity returns only the first enabled camera tagged MainCamera, or null if there
                // is none. This stub falls back to any enabled camera when none carries the tag.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // Kept in a plain text file (environment variable UNITY_PLAYERPREFS, default PlayerPrefs.prefs), one "type<TAB>key<TAB>value" per line.
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> data;

        static string FilePath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? "PlayerPrefs.prefs" : p;
            }
        }

        static Dictionary<string, (char type, string value)> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, (char, string)>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length == 3 && parts[0].Length == 1) data[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
                    }
                return data;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every write rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save or application exit.
        /// </summary>
        static void Set(string key, char type, string value) { Data[key] = (type, value); Save(); }
        static bool TryGet(string key, char type, out string value)
        {
            value = null;
            if (!Data.TryGetValue(key, out var v) || v.type != type) return false;
            value = v.value;
            return true;
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            TryGet(key, 'i', out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            TryGet(key, 'f', out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
        public static string GetString(string key, string defaultValue = "") => TryGet(key, 's', out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save()
        {
            var path = FilePath;
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(path, Data.Select(kv => kv.Value.type + "\t" + Escape(kv.Key) + "\t" + Escape(kv.Value.value)));
        }
        internal static void ClearCache() => data = null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => !string.IsNullOrEmpty(name);
        public bool IsValid() => !string.IsNullOrEmpty(name);
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        // The load happens over the next two frame ends: progress 0 -> 0.9 -> 1 (isDone).
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Application.CanStreamedLevelBeLoaded(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
                return null;
            }
            var op = new AsyncOperation();
            Engine.pendingLoad = (sceneName, op, 0);
            return op;
        }

        public static void LoadScene(string sceneName)
        {
            if (!Application.CanStreamedLevelBeLoaded(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
                return;
            }
            Engine.pendingLoad = (sceneName, new AsyncOperation(), 1);
        }
    }
}
