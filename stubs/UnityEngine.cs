// Stand-in for the Unity engine (namespace UnityEngine): a plain, headless engine that runs the
// game's scripts here. No renderer and no physics engine; only the members that src/, example/ and
// tests/ call, written from those callers. The host (example/) drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        static int _count;
        internal readonly int id = ++_count;
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        // Unity's null: a destroyed object equals null and is false as a bool.
        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static void Destroy(Object o) => Engine.destroyQueue.Add(o);

        public static GameObject Instantiate(GameObject original, Transform parent) => Resources.Build(original.prefabText, parent);

        public static T FindObjectOfType<T>() where T : Component =>
            Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { it = routine };
            routines.Add(c);
            if (!c.Step()) routines.Remove(c);
            return c;
        }

        public void StopAllCoroutines() => routines.Clear();
    }

    public class Coroutine
    {
        internal IEnumerator it;
        internal int frame;
        internal float at;

        // Runs to the next yield; false once the routine has ended.
        internal bool Step()
        {
            if (!it.MoveNext()) return false;
            frame = Engine.frame + 1;
            at = it.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        internal string prefabText;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Engine.Wake(this);
            else foreach (var mb in GetComponentsInChildren<MonoBehaviour>(true)) mb.routines.Clear();
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(new T());

        internal Component AddComponent(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.Wake(this);
            return c;
        }

        public GameObject gameObject => this;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (var child in transform.children) child.gameObject.Collect(list, includeInactive);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, methodName, value);
        }

        public static GameObject Find(string name) => Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.AllObjects().Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray();
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            if (_parent != null) _parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            _parent = newParent;
            if (_parent != null) _parent.children.Add(this);
            else if (gameObject.inScene) Engine.roots.Add(gameObject);
            if (worldPositionStays) position = world;
        }

        // No rotation: world = parent's world + parent's scale * local.
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
            set
            {
                if (_parent == null) { localPosition = value; return; }
                var s = _parent.lossyScale;
                var d = value - _parent.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Transform GetChild(int index) => children[index];
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // Plainly, a screen point is the world point.
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, pos.y), new Vector3(0, 0, 1));
        public Vector3 ScreenToWorldPoint(Vector3 pos) => pos;
    }

    public static class Input
    {
        // Set by the host.
        public static Vector3 mousePosition { get; set; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.Step * timeScale;
        public static float unscaledDeltaTime => Engine.Step;
        public static float time { get; internal set; }
        internal static float unscaledTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("ERROR: " + message);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    // Every 2D collider is a box of `size` (scaled with its object) around its object's position.
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        internal Collision2D(Collider2D other) => collider = other;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // Plays (in unscaled time) until its clip's length has passed, unless it loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool _playing;
        float _startedAt;

        public void Play() { _playing = true; _startedAt = Time.unscaledTime; }
        public void Stop() => _playing = false;
        public bool isPlaying => _playing && clip != null && (loop || Time.unscaledTime - _startedAt < clip.length);
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) => Debug.Log("Animator trigger " + name);
    }

    public static class Resources
    {
        static string _root;
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        // The repository's Resources/ folder: a sprite where `path.png` stands, a prefab where
        // `path.prefab` stands, null where nothing stands.
        public static T Load<T>(string path) where T : Object
        {
            if (_loaded.TryGetValue(path, out var found)) return found as T;
            for (var dir = AppContext.BaseDirectory; _root == null && dir != null; dir = Path.GetDirectoryName(dir))
                if (Directory.Exists(Path.Combine(dir, "Resources"))) _root = Path.Combine(dir, "Resources");
            var file = Path.Combine(_root ?? "", path);
            Object asset = null;
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png")) asset = new Sprite { name = Path.GetFileName(path) };
            if (typeof(T) == typeof(GameObject) && File.Exists(file + ".prefab"))
            {
                var wasBuilding = Engine.building;
                Engine.building = true;
                var text = File.ReadAllText(file + ".prefab");
                var prefab = Build(text, null);
                prefab.prefabText = text;
                prefab.inScene = false;
                Engine.roots.Remove(prefab);
                Engine.building = wasBuilding;
                asset = prefab;
            }
            _loaded[path] = asset;
            return asset as T;
        }

        // A prefab file is one object a line, "Name: Component Component", children indented by two
        // spaces under their parent; component types by full name.
        internal static GameObject Build(string text, Transform parent)
        {
            var wasBuilding = Engine.building;
            Engine.building = true;
            var stack = new List<GameObject>();
            foreach (var line in text.Split('\n').Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")))
            {
                var depth = (line.Length - line.TrimStart().Length) / 2;
                var parts = line.Trim().Split(':');
                var go = new GameObject(parts[0].Trim());
                go.transform.SetParent(depth == 0 ? parent : stack[depth - 1].transform, false);
                foreach (var typeName in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    go.AddComponent((Component)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
                        .Select(a => a.GetType(typeName)).First(t => t != null)));
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
            }
            Engine.building = wasBuilding;
            Engine.Wake(stack[0]);
            return stack[0];
        }
    }

    /// <summary>
    /// Stand-in only, not a Unity API: the host's side of the engine. The host registers the scene
    /// builders, runs frames of 1/60 s and sets the pointer; everything else is the engine's part.
    /// </summary>
    public static class Engine
    {
        public const float Step = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        internal static string pendingScene;
        internal static bool building;
        internal static int frame;

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        // Every object of the scene, inactive ones included, parents before children.
        public static IEnumerable<GameObject> AllObjects() => roots.ToList().SelectMany(Subtree);

        static IEnumerable<GameObject> Subtree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        static List<MonoBehaviour> Behaviours() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Step;

            Starts();
            foreach (var b in Behaviours())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");

            foreach (var b in Behaviours())
                foreach (var c in b.routines.ToList())
                    if (b.routines.Contains(c) && frame >= c.frame && Time.time >= c.at && !c.Step()) b.routines.Remove(c);

            foreach (var inv in invokes.Where(i => Time.time >= i.at).ToList())
            {
                invokes.Remove(inv);
                if (inv.mb) Call(inv.mb, inv.method);
            }

            Physics();

            foreach (var o in destroyQueue.ToList()) Kill(o);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        // Start, once, for the active behaviours that have not started (those that a Start activates too).
        static void Starts()
        {
            for (var pass = 0; pass < 10; pass++)
            {
                var starting = Behaviours().Where(b => b.enabled && !b.started).ToList();
                if (starting.Count == 0) break;
                foreach (var b in starting.Where(b => !b.started && b.gameObject.activeInHierarchy))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        // Trigger pairs that stop overlapping get OnTriggerExit2D; solid pairs that start to overlap
        // get OnCollisionEnter2D. A disabled or destroyed collider just leaves its pairs.
        static void Physics()
        {
            var live = AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in live)
                foreach (var b in live)
                    if (a.id < b.id && Overlap(a, b)) now.Add((a, b));
            foreach (var (a, b) in _touching.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2) && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                a.gameObject.SendMessage("OnTriggerExit2D", b);
                b.gameObject.SendMessage("OnTriggerExit2D", a);
            }
            foreach (var (a, b) in now.Where(p => !_touching.Contains(p) && !p.Item1.isTrigger && !p.Item2.isTrigger))
            {
                a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b));
                b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a));
            }
            _touching = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.transform.lossyScale, sb = b.transform.lossyScale;
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x * sa.x + b.size.x * sb.x
                && Math.Abs(pa.y - pb.y) * 2 < a.size.y * sa.y + b.size.y * sb.y;
        }

        static void Load(string name)
        {
            if (!_scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (var root in roots.ToList()) Kill(root);
            invokes.Clear();
            _touching.Clear();
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var root in roots.ToList()) Wake(root);
            Starts();
        }

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var part in Subtree(g).ToList())
                {
                    part.destroyed = true;
                    foreach (var c in part.components) c.destroyed = true;
                }
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                roots.Remove(g);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // Awake, once, for the behaviours of an object that has become active in the hierarchy.
        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList())
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (!go.activeInHierarchy) return;
            }
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        // Calls a message method (of any access) on a behaviour, as Unity does by name.
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            var key = (mb.GetType(), name);
            if (!_methods.TryGetValue(key, out var method))
            {
                for (var t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                _methods[key] = method;
            }
            if (method == null) return;
            var ps = method.GetParameters();
            if (ps.Length == 1 && arg is string s && ps[0].ParameterType != typeof(string))
                arg = Convert.ChangeType(s, ps[0].ParameterType, CultureInfo.InvariantCulture);
            try { method.Invoke(mb, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
