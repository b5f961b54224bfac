// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): a plain
// host with no physics, rendering or input, holding only the members that src/ and the other
// stand-ins call, plus Engine, the host's side. What a player would see is printed by Debug.Log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using StbImageSharp;

namespace UnityEngine;

/// <summary>The host's side: scene builders by name, and the frame loop.</summary>
public static class Engine
{
    static readonly Dictionary<string, Action> scenes = new();
    internal static readonly List<GameObject> objects = new(), kept = new();
    static readonly List<Routine> routines = new();
    static bool building, inFrame;
    static string pendingScene;
    static AsyncOperation pendingLoad;
    internal static int frame;
    public static bool Playing { get; set; }

    public static void RegisterScene(string name, Action build) => scenes[name] = build;

    public static void RunFrames(int count)
    {
        Playing = true;
        for (int i = 0; i < count; i++)
        {
            frame++;
            inFrame = true;
            foreach (var b in objects.Concat(kept).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                if (!Live(b)) continue;
                if (!b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator start) b.StartCoroutine(start);
                }
                if (Live(b)) Call(b, "Update");
            }
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && Ready(r)) { routines.Remove(r); Run(r); }
            inFrame = false;
            if (pendingScene != null && (pendingLoad == null || pendingLoad.allowSceneActivation))
            {
                var operation = pendingLoad;
                Load(pendingScene);
                if (operation != null) operation.isDone = true;
            }
        }
    }

    static bool Live(Behaviour b) => b.enabled && b.gameObject.Active && !b.gameObject.destroyed;

    internal static void LoadScene(string name, AsyncOperation operation = null)
    {
        // Outside a frame, a plain LoadScene builds the new scene at once; Unity's
        // SceneManager.LoadScene takes effect only in the next frame.
        if (!inFrame && operation == null) { Load(name); return; }
        pendingScene = name;
        pendingLoad = operation;
    }

    static void Load(string name)
    {
        pendingScene = null;
        pendingLoad = null;
        if (!scenes.TryGetValue(name, out var build))
        {
            Debug.Log("Error: scene '" + name + "' is not registered");
            return;
        }
        objects.ForEach(o => o.destroyed = true);
        objects.Clear();
        routines.RemoveAll(r => r.owner.gameObject.destroyed);
        building = true;
        build();
        building = false;
        Debug.Log("Scene loaded: " + name);
        foreach (var b in objects.ToList().SelectMany(o => o.components).OfType<Behaviour>().ToList())
            if (!b.awake && b.gameObject.Active) Wake(b);
    }

    internal static void Enable(GameObject root)
    {
        foreach (var b in root.transform.Tree().SelectMany(t => t.gameObject.components).OfType<Behaviour>().ToList())
            if (b.gameObject.Active) Wake(b);
    }

    internal static void Wake(Behaviour b)
    {
        if (building) return;
        if (!b.awake)
        {
            b.awake = true;
            Call(b, "Awake");
        }
        if (b.enabled) Call(b, "OnEnable");
    }

    internal static void StopInactive() => routines.RemoveAll(r => !r.owner.gameObject.Active);

    internal static object Call(object target, string method, object arg = null)
    {
        var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m == null) return null;
        return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float until;
        public int frame;
    }

    internal static void Run(Routine r)
    {
        if (!r.steps.MoveNext()) return;
        r.frame = frame;
        r.until = Time.time + (r.steps.Current is WaitForSeconds w ? w.seconds : 0);
        routines.Add(r);
    }

    static bool Ready(Routine r) => r.frame < frame && r.steps.Current switch
    {
        WaitForSeconds => Time.time >= r.until,
        AsyncOperation operation => operation.isDone,
        _ => true,
    };
}

public class Object
{
    public static void DontDestroyOnLoad(GameObject target)
    {
        Engine.objects.Remove(target);
        Engine.kept.Add(target);
    }
}

public class GameObject : Object
{
    public string name;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    public GameObject gameObject => this;
    internal readonly List<Component> components = new();
    internal bool destroyed;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        components.Add(transform);
        Engine.objects.Add(this);
    }

    internal bool Active => activeSelf && (transform.parent == null || transform.parent.gameObject.Active);

    public void SetActive(bool value)
    {
        bool was = Active;
        activeSelf = value;
        if (!Active) Engine.StopInactive();
        else if (!was) Engine.Enable(this);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        if (component is Behaviour b && Active) Engine.Wake(b);
        return component;
    }

    public void SendMessage(string methodName, object value = null)
    {
        // A method name that no behaviour defines is skipped silently here, while Unity's
        // SendMessage logs an error by default when there is no receiver.
        foreach (var b in components.OfType<Behaviour>().ToList()) Engine.Call(b, methodName, value);
    }
}

public class RequireComponent : Attribute
{
    public readonly Type type;
    public RequireComponent(Type type) => this.type = type;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;

    public Component[] GetComponentsInChildren(Type type) =>
        transform.Tree().SelectMany(t => t.gameObject.components).Where(type.IsInstanceOfType).ToArray();
}

public class Behaviour : Component
{
    public bool enabled = true;
    internal bool awake, started;
}

public class MonoBehaviour : Behaviour
{
    /// <summary>
    /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, steps = routine });

    public static void print(object message) => Debug.Log(message);
}

public class Transform : Component
{
    Vector3 world;
    internal Transform parent;
    readonly List<Transform> children = new();

    public Vector3 position
    {
        get => world;
        set
        {
            var delta = value - world;
            foreach (var t in Tree()) t.world = t.world + delta;
        }
    }

    /// <summary>
    /// Setting rotation neither turns nor moves children, unlike Unity, where a parent's rotation
    /// carries its children with it.
    /// </summary>
    public Quaternion rotation { get; set; }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        var local = parent == null ? world : world - parent.world;
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        if (!worldPositionStays) position = (newParent == null ? new Vector3() : newParent.world) + local;
    }

    internal IEnumerable<Transform> Tree() => children.ToList().SelectMany(c => c.Tree()).Prepend(this);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a - b).x * (a - b).x + (a - b).y * (a - b).y + (a - b).z * (a - b).z);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Quaternion { public Vector3 eulerAngles; }

public struct Color { public float r, g, b, a; }

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class Mathf { public static float Sin(float f) => MathF.Sin(f); }

public static class Time
{
    /// <summary>
    /// Every frame counts as exactly 1/60 s, so game time is frame / 60 regardless of real time;
    /// Unity measures the actual frame duration.
    /// </summary>
    public static float deltaTime => 1 / 60f;
    public static float time => Engine.frame / 60f;
}

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

public static class Gizmos { public static void DrawLine(Vector3 from, Vector3 to) => Debug.Log("Gizmo line " + from + " -> " + to); }

public class Collider : Component { }

public class Animator : Component
{
    public void Play(string stateName) => Debug.Log(name + " animation plays " + stateName);
    public void SetTrigger(string name) => Debug.Log(this.name + " animation trigger " + name);
}

public class Material { public Color color; }

public class MeshRenderer : Component { public Material sharedMaterial; }

public class TextMesh : Component { public string text; }

public class Texture2D : Object { public int width, height; }

public class Sprite : Object
{
    public Texture2D texture;

    /// <summary>
    /// The rect and pivot are ignored and only the texture is kept, unlike Unity, which crops to
    /// the rect and sets the pivot.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture };
}

public class SpriteRenderer : Component { public Sprite sprite; }

public class TextAsset : Object { public string text; }

public enum SystemLanguage { Dutch, English, German, Unknown }

public static class Application
{
    public static bool isPlaying => Engine.Playing;

    public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "persistent")).FullName;

    public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
    {
        "nl" => SystemLanguage.Dutch,
        "en" => SystemLanguage.English,
        "de" => SystemLanguage.German,
        _ => SystemLanguage.Unknown,
    };

    /// <summary>
    /// Only logs the URL; Unity opens it in the system's browser.
    /// </summary>
    public static void OpenURL(string url) => Debug.Log("Opened URL: " + url);

    public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
}

public static class PlayerPrefs
{
    static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
    static Dictionary<string, string> prefs;

    static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
        : new Dictionary<string, string>();

    public static string GetString(string key) => Prefs.TryGetValue(key, out var value) ? value : "";

    /// <summary>
    /// Each change is written to the file at once; Unity's PlayerPrefs writes to disk on Save or
    /// when the application quits.
    /// </summary>
    public static void SetString(string key, string value)
    {
        Prefs[key] = value;
        File.WriteAllText(file, JsonSerializer.Serialize(prefs));
    }

    public static void DeleteAll()
    {
        Prefs.Clear();
        File.WriteAllText(file, "{}");
    }
}

public static class Resources
{
    public static Object Load(string path)
    {
        // Only XML files under Resources are found, and always as a TextAsset; Unity's
        // Resources.Load finds assets of any type.
        var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
        return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
    }
}

public class WaitForSeconds
{
    public readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class AsyncOperation
{
    public bool allowSceneActivation = true;
    public bool isDone { get; internal set; }
}

public class WWWForm
{
    internal readonly Dictionary<string, string> fields = new();
    public void AddField(string fieldName, string value) => fields[fieldName] = value;
}

/// <summary>Fetches at once, so a coroutine that yields it goes on at the next frame.</summary>
public class WWW : IDisposable
{
    static readonly HttpClient client = new();
    readonly byte[] bytes = Array.Empty<byte>();

    public WWW(string url) : this(url, null) { }

    public WWW(string url, WWWForm form)
    {
        try
        {
            using var response = (form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields))).GetAwaiter().GetResult();
            bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
        }
        catch (Exception e)
        {
            error = e.Message;
        }
    }

    public string error { get; }
    public string text => Encoding.UTF8.GetString(bytes);

    public Texture2D texture
    {
        get
        {
            var image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
            return new Texture2D { width = image.Width, height = image.Height };
        }
    }

    public void Dispose() { }
}
