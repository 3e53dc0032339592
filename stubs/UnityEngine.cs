// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): not the engine, only the
// members that the game's scripts, the example host and the tests call. No rendering and no physics;
// the host runs frames with Engine.Step and moves what a ball would hit itself.
using System.Buffers.Binary;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine, not a Unity type.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new();
        internal static readonly List<IEnumerator> Coroutines = new();
        internal static List<MonoBehaviour> Starting = new();
        static List<Action> queued = new();

        /// <summary>Runs a stand-in's callback on the next frame.</summary>
        internal static void NextFrame(Action callback) => queued.Add(callback);

        public static void Step(float deltaTime)
        {
            var due = queued;
            queued = new();
            var starting = Starting;
            Starting = new();
            foreach (var behaviour in starting.Where(b => !b.gameObject.destroyed)) Call(behaviour, "Start");
            // FixedUpdate is called exactly once per Step, whatever deltaTime is, and Update and
            // LateUpdate are never called. Unity can call FixedUpdate zero or several times in a
            // frame, and it calls Update every frame.
            foreach (var behaviour in Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) Call(behaviour, "FixedUpdate");
            foreach (var callback in due) callback();
            foreach (var routine in Coroutines.ToList())
                if (!(routine.Current is WWW www && !www.isDone) && !routine.MoveNext()) Coroutines.Remove(routine);
            DG.Tweening.DOTween.Step(deltaTime * Time.timeScale);
            SceneManager.Load();
        }

        /// <summary>A new run, as after a quit and a restart; PlayerPrefs keep their values.</summary>
        public static void Reset()
        {
            Objects.Clear();
            Coroutines.Clear();
            Starting.Clear();
            queued.Clear();
            DG.Tweening.DOTween.Tweens.Clear();
            SceneManager.active = default;
            SceneManager.requested = null;
            Time.timeScale = 1;
            Facebook.Unity.FB.IsInitialized = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.shared = null;
        }

        internal static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// The object is removed at once, and only a GameObject is accepted, because a component
        /// fails the cast. Unity destroys after the current update and can destroy components.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Objects.Remove((GameObject)obj);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool kept;
        internal bool destroyed => !Engine.Objects.Contains(this);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }

        /// <summary>Adds the component and runs its Awake at once.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Starting.Add(behaviour);
                Engine.Call(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// There is no active flag here, so every object can be found, unlike Unity, which finds
        /// only active objects.
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.Find(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Runs the routine up to its first yield now, and on from there each frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.Coroutines.Add(routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation; // local: the stand-in keeps no parent rotation
        public Transform parent;

        public Transform Find(string childName) =>
            Engine.Objects.Find(o => o.transform.parent == this && o.name == childName)?.transform;
    }

    public class Rigidbody : Component { public bool isKinematic; }

    public record struct Vector3(float x, float y, float z)
    {
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    }

    public record struct Vector2(float x, float y);

    /// <summary>A rotation, kept as its Euler angles.</summary>
    public record struct Quaternion(Vector3 eulerAngles)
    {
        /// <summary>
        /// Angles are kept as given, so a negative angle reads back negative. Unity's eulerAngles
        /// gives angles in 0 to 360.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new(new Vector3(x, y, z));
    }

    public record struct Rect(float x, float y, float width, float height);

    public class Texture { public int width, height; }
    public enum TextureFormat { DXT1 }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format = default, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Vector2 pivot; // in pixels

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new() { rect = rect, pivot = new(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public static class Screen { public static int sleepTimeout; }
    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Time { public static float timeScale = 1; }
    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute(string header) : Attribute { }

    /// <summary>Values live in memory; Save writes them to the file PLAYERPREFS_FILE names.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.json");

        static Dictionary<string, object> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, object>>(File.ReadAllText(FilePath))
            : new();

        static T Get<T>(string key, T defaultValue) =>
            Values.TryGetValue(key, out var value) ? value is JsonElement json ? json.Deserialize<T>() : (T)value : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options =
            new() { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowReadingFromString };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
        /// <summary>
        /// With IncludeFields set, System.Text.Json also writes public properties, which Unity's
        /// JsonUtility skips.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
    }

    /// <summary>A real HTTP GET in the background, to the server that WWW_SERVER names, never to the
    /// URL's own host.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient Client = new();
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            var server = new Uri(Environment.GetEnvironmentVariable("WWW_SERVER") ?? "http://127.0.0.1:8765");
            download = Client.GetByteArrayAsync(new Uri(server, new Uri(url).PathAndQuery));
        }

        public bool isDone => download.IsCompleted;
        public string error => download.IsFaulted ? download.Exception.InnerException.Message : null;

        /// <summary>Sizes the target from the PNG header of the download.</summary>
        public void LoadImageIntoTexture(Texture2D target) => (target.width, target.height) = (
            BinaryPrimitives.ReadInt32BigEndian(download.Result.AsSpan(16)),
            BinaryPrimitives.ReadInt32BigEndian(download.Result.AsSpan(20)));

        /// <summary>Nothing native is held here to release.</summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public static class SceneManager
    {
        internal static Scene active;
        internal static string requested;

        public static Scene GetActiveScene() => active;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => requested = sceneName;

        internal static void Load()
        {
            if (requested == null) return;
            foreach (var gameObject in Engine.Objects.Where(o => !o.kept).ToList()) Object.Destroy(gameObject);
            // Only the active scene's name changes, and no objects of the new scene are created.
            // Unity would load that scene's contents.
            active = new(requested);
            requested = null;
        }
    }
}
