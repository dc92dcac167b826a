// Stand-in for the Unity 4.6 engine, which cannot run here: only the members the scripts in src/
// and the example call, with Unity's player loop (scene loads, Awake, OnEnable, Start, Update,
// coroutines, scaled time). Engine, at the end, holds the host's side that Unity has no equal for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // An object reads as false once destroyed, a component once its object is.
        public static implicit operator bool(Object o)
        {
            return o != null && !(o is Component c ? c.gameObject : o).destroyed;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target is Component c ? c.gameObject : (GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept, woke;
        public bool activeSelf = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy && !Engine.building)
                Wake();
        }

        // Awake the first time an object becomes active, OnEnable every time, children included.
        internal void Wake()
        {
            if (!activeInHierarchy)
                return;
            bool first = !woke;
            woke = true;
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
            {
                if (first)
                    b.Call("Awake");
                if (b.enabled)
                    b.Call("OnEnable");
            }
            foreach (var child in transform.children.ToArray())
                child.gameObject.Wake();
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // Calls the method on every MonoBehaviour of this object that has it, whatever its access.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
            {
                var m = b.GetType().GetMethods(Engine.Any).FirstOrDefault(x => x.Name == methodName
                    && (x.GetParameters().Length == 0 || x.GetParameters().Length == 1 && value != null));
                if (m == null)
                    continue;
                var p = m.GetParameters();
                m.Invoke(b, p.Length == 0 ? null : new[] { Convert.ChangeType(value, p[0].ParameterType) });
                received = true;
            }
            if (!received)
                Debug.Log("SendMessage " + methodName + " has no receiver on " + name + "!");
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string methodName)
        {
            var m = GetType().GetMethod(methodName, Engine.Any, null, Type.EmptyTypes, null);
            if (m != null)
                m.Invoke(this, null);
        }

        // Runs the coroutine to its first yield at once; Engine.Frame resumes it.
        public void StartCoroutine(string methodName, object value = null)
        {
            var m = GetType().GetMethod(methodName, Engine.Any);
            var routine = new Engine.Routine { owner = this, name = methodName, body = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) };
            if (routine.Step())
                Engine.routines.Add(routine);
        }

        // A stopped coroutine loses its owner, and Engine.Frame drops it unrun.
        public void StopCoroutine(string methodName)
        {
            foreach (var routine in Engine.routines.Where(r => r.owner == this && r.name == methodName))
                routine.owner = null;
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// The position is a world position kept separately on each object: moving a parent leaves
        /// its children in place, while in Unity children move with their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = new Quaternion { q = N.Quaternion.Identity };
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                // A null value is used here and throws, whereas Unity's setter accepts null and
                // moves the object to the root.
                value.children.Add(this);
            }
        }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
        internal Transform root { get { return parent == null ? this : parent.root; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(); } }
        internal N.Vector3 n { get { return new N.Vector3(x, y, z); } }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).n.Length(); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return From(a.n + b.n); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return From(a.n - b.n); }
        public static Vector3 operator *(Vector3 a, float d) { return From(a.n * d); }
        public override string ToString() { return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
    }

    // Left-handed, y up, z forward, as in Unity; System.Numerics does the math.
    public struct Quaternion
    {
        internal N.Quaternion q;

        public static Quaternion LookRotation(Vector3 forward)
        {
            var z = N.Vector3.Normalize(forward.n);
            var x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z));
            var y = N.Vector3.Cross(z, x);
            var m = new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1);
            return new Quaternion { q = N.Quaternion.CreateFromRotationMatrix(m) };
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion { q = N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)) };
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            return Vector3.From(N.Vector3.Transform(point.n, rotation.q));
        }
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    // Kept in memory for the run; an unset key reads 0.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return values.TryGetValue(key, out var v) && v is float f ? f : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
    }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName;

        // Takes effect at the end of the frame.
        public static void LoadLevel(int index) { Engine.pending = index; }
        /// <summary>
        /// A name not added with Engine.AddScene gives FindIndex's -1, which leaves no load
        /// pending, so the call does nothing; Unity logs an error instead.
        /// </summary>
        public static void LoadLevel(string name) { LoadLevel(Engine.scenes.FindIndex(s => s.Key == name)); }
        /// <summary>
        /// This loads like LoadLevel at the end of the frame and returns nothing, while Unity
        /// returns an AsyncOperation and loads over later frames.
        /// </summary>
        public static void LoadLevelAsync(string name) { LoadLevel(name); }
        /// <summary>
        /// The link is printed; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open " + url); }

        public static void Quit()
        {
            // Unity's Quit ends the player. Here Quit only prints and sets Engine.quit, which
            // stops Program.Main's read loop; the frames already under way still finish.
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }

    /// <summary>
    /// Only Escape is defined, so Enum.Parse in the example's key command rejects every other key
    /// name.
    /// </summary>
    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, isPlaying;

        /// <summary>
        /// Play only sets a flag and no clip time passes, so a non-looping source reads as playing
        /// until Stop or Pause; in Unity, isPlaying turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("sound " + clip.name); }
    }

    public class Animation : Behaviour
    {
        public string playing;

        public void Play(string animation) { playing = animation; }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class NavMeshAgent : Behaviour { }

    public class Canvas : Behaviour { }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent never adds the required component, as Unity does.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    // The host's side: it registers the scenes in build order, starts afresh, loads, runs frames
    // of 20 ms times timeScale and presses keys.
    public static class Engine
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static List<Routine> routines = new List<Routine>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int pending = -1, frame;
        internal static double time;
        internal static bool building;
        public static List<GameObject> objects = new List<GameObject>();
        public static bool quit;

        internal class Routine
        {
            internal MonoBehaviour owner;
            internal string name;
            internal IEnumerator body;
            double until;
            int since;

            // Runs to the next yield; false once the coroutine has ended.
            internal bool Step()
            {
                if (!body.MoveNext())
                    return false;
                since = frame;
                until = time + (body.Current is WaitForSeconds w ? w.seconds : 0) - 1e-6;
                return true;
            }

            internal bool Due { get { return frame > since && time >= until; } }
        }

        public static void Reset()
        {
            foreach (var o in objects)
                o.destroyed = true;
            objects.Clear();
            scenes.Clear();
            routines.Clear();
            keys.Clear();
            PlayerPrefs.values.Clear();
            Time.timeScale = 1;
            time = frame = 0;
            pending = -1;
            quit = false;
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        // Destroys all but what DontDestroyOnLoad keeps, builds the scene, then wakes what it made.
        public static void Load(int index)
        {
            pending = -1;
            foreach (var o in objects.Where(o => !o.transform.root.gameObject.kept).ToArray())
            {
                o.destroyed = true;
                objects.Remove(o);
            }
            routines.RemoveAll(r => !r.owner);
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].Key;
            int kept = objects.Count;
            building = true;
            scenes[index].Value();
            building = false;
            foreach (var o in objects.Skip(kept).Where(o => o.transform.parent == null && !o.woke).ToArray())
                o.Wake();
        }

        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }

        // One frame: Starts, Updates, due coroutines, then a pending load. True when it loaded.
        public static bool Frame()
        {
            frame++;
            Time.deltaTime = 0.02f * Time.timeScale;
            time += Time.deltaTime;
            var live = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var b in live)
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (var b in live)
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                    b.Call("Update");
            foreach (var r in routines.ToArray())
                if (!r.owner || r.Due && !r.Step())
                    routines.Remove(r);
            keys.Clear();
            if (pending < 0)
                return false;
            Load(pending);
            return true;
        }
    }
}
