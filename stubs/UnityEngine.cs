// Stand-in for the Unity engine (UnityEngine): only the members the game calls, run frame by frame by the host; no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BigGustave;

namespace UnityEngine
{
    // The host's side of the engine: the scene's objects and the frame loop.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static int frame;

        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
        }

        public static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live()) b.Wake();
            foreach (MonoBehaviour b in Live().Where(b => !b.started && b.enabled)) { b.started = true; b.Send("Start"); }
            foreach (MonoBehaviour b in Live().Where(b => b.started && b.enabled)) b.Send("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < frame && Time.time >= r.until) { routines.Remove(r); r.owner.StartCoroutine(r.routine); }
            }
        }

        static List<MonoBehaviour> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // An exception in a message or coroutine is logged and the frame goes on.
        internal static bool Try(Func<bool> call)
        {
            try { return call(); }
            catch (Exception e) { Debug.Log((e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message); return false; }
        }
    }

    internal class Routine { public MonoBehaviour owner; public IEnumerator routine; public int frame; public float until; }

    public class Object
    {
        public string name;

        internal Object Copy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied in this stub: any other Object fails this cast,
            // while Unity's Instantiate also takes a component and clones its whole GameObject.
            GameObject copy = ((GameObject)(Object)original).Clone(copies);
            foreach (Object o in copies.Values)
                for (Type t = o.GetType(); t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(o);
                        if (v is Material m) f.SetValue(o, new Material { colors = new Dictionary<string, Color>(m.colors) });
                        else if (v is Object k && copies.ContainsKey(k)) f.SetValue(o, copies[k]);
                    }
            Engine.objects.AddRange(copies.Values.OfType<GameObject>());
            foreach (MonoBehaviour b in copies.Values.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy)) b.Wake();
            return (T)(Object)copy;
        }

        /// <summary>
        /// Destroy removes a GameObject and its children at once here and ignores other Objects;
        /// Unity defers destruction to the end of the frame and also removes single components.
        /// </summary>
        public static void Destroy(Object o) => (o as GameObject)?.Remove();

        public static T FindObjectOfType<T>() where T : Object => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        internal GameObject root => transform.parent?.gameObject.root ?? this;
        public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? Engine.objects.Contains(this));

        /// <summary>
        /// SetActive only flips the flag in this stub: a first activation's Awake waits for the
        /// next Step, while Unity runs Awake and OnEnable inside the call.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that no active object carries gives null here; Unity throws for a tag not defined
        /// in its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);

        internal GameObject Clone(Dictionary<Object, Object> copies)
        {
            GameObject copy = (GameObject)Copy();
            copies[this] = copy;
            copy.components = components.Select(c => (Component)(copies[c] = c.Copy())).ToList();
            copy.transform.children = transform.children.Select(c => c.gameObject.Clone(copies).transform).ToList();
            return copy;
        }

        internal void Remove()
        {
            Engine.objects.Remove(this);
            foreach (Transform child in transform.children) child.gameObject.Remove();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        internal void Wake()
        {
            if (!awake) { awake = true; Send("Awake"); }
        }

        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null) Engine.Try(() => method.Invoke(this, null) == null);
        }

        // Runs to the first yield at once; the engine resumes it on a later frame, after the seconds a WaitForSeconds asks for.
        public void StartCoroutine(IEnumerator routine)
        {
            if (Engine.Try(routine.MoveNext))
                Engine.routines.Add(new Routine { owner = this, routine = routine, frame = Engine.frame, until = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0) });
        }

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Send(methodName);
        }
    }

    // Positions add up through the parents; parents' rotation and scale are not composed, as nothing is rendered.
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 angles;
        public Vector3 localPosition, localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (value == parentTransform) return;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentTransform?.children.IndexOf(this) ?? 0;

        public Vector3 position
        {
            get => localPosition + (parentTransform?.position ?? Vector3.zero);
            set => localPosition = value - (parentTransform?.position ?? Vector3.zero);
        }

        // Read back in [0, 360), as Unity does.
        public Vector3 localEulerAngles
        {
            get => new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z));
            set => angles = value;
        }

        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }

        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    // Game time: a fixed step a frame, so runs repeat exactly.
    public static class Time
    {
        public static float deltaTime = 1 / 16f;
        public static float time;
    }

    // Set by the host from the player's input.
    public static class Input
    {
        public static bool held;
        public static Vector3 mousePosition;
        public static bool GetMouseButton(int button) => button == 0 && held;
    }

    // Orthographic, one screen pixel to one world unit, looking along z.
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
        public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = transform.position + position };
    }

    public struct Ray { public Vector3 origin; }

    public struct RaycastHit { public Collider collider; }

    public static class Physics
    {
        /// <summary>
        /// maxDistance and the ray's direction are ignored in this stub, which hits any box
        /// covering the origin's x and y; Unity stops the ray at maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit
            {
                collider = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BoxCollider>())
                    .Where(c => c != null && c.enabled && c.Holds(ray.origin)).OrderBy(c => c.transform.position.z).FirstOrDefault()
            };
            return hit.collider != null;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal bool Holds(Vector3 point)
        {
            Vector3 centre = transform.position, scale = transform.localScale;
            return Math.Abs(point.x - centre.x) <= size.x * scale.x / 2 && Math.Abs(point.y - centre.y) <= size.y * scale.y / 2;
        }
    }

    public class Material : Object
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGBA32 }

    // Pixels run bottom row first, as in Unity; PNG rows run top first.
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        /// <summary>
        /// Apply does nothing here, as pixels are read from the array; in Unity it uploads changed
        /// pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    png.SetPixel(new Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, y);
                }
            return png.Save();
        }

        static byte Byte(float value) => (byte)Math.Round(Math.Clamp(value, 0, 1) * 255);

        internal static Texture2D Read(string file)
        {
            Png png = Png.Open(file);
            Texture2D texture = new Texture2D(png.Width, png.Height);
            for (int y = 0; y < png.Height; y++)
                for (int x = 0; x < png.Width; x++)
                {
                    Pixel p = png.GetPixel(x, y);
                    texture.pixels[(png.Height - 1 - y) * png.Width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            return texture;
        }
    }

    // PNGs under the output's Resources/; prefabs, engine assets, are handed in by the host.
    public static class Resources
    {
        public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out Object asset)) return asset as T;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            Texture2D texture = Texture2D.Read(file);
            return (typeof(T) == typeof(Sprite) ? new Sprite { texture = texture } : (Object)texture) as T;
        }
    }

    // No renderer: a blank texture of the screen's size.
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(640, 960);
    }

    // Kept in one file under persistentDataPath, so a later run resumes.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file;

        static Dictionary<string, string> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (path != file)
            {
                file = path;
                values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Each Set rewrites the file at once in this stub; Unity holds changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static string GetString(string key) => Values().TryGetValue(key, out string v) ? v : "";
        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key) => Values().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static class Application
    {
        public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.CurrentDirectory, "data");

        // The bundle id lives in player settings that this repo doesn't hold: a neutral placeholder.
        public static string identifier = "com.example.colouring";

        // No browser or store here.
        public static void OpenURL(string url) => Console.WriteLine("Open URL " + url);
    }

    // No sound device.
    public class AudioSource : Behaviour
    {
        public void Play() => Console.WriteLine("Sound " + gameObject.name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// This stub never waits for the frame's end: a coroutine yielding it resumes on a later Step,
    /// while Unity resumes it at the end of the same frame.
    /// </summary>
    public class WaitForEndOfFrame { }
}
