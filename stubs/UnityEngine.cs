// Stand-in for the Unity engine: only what the game's scripts call, plus the engine's own duties that the
// host drives (scene objects, fixed frames, coroutines, input edges, SendMessage). Nothing is rendered:
// each visible effect prints one console line naming the object and the value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion { public static Quaternion identity => new Quaternion(); }

    public enum ForceMode { Impulse }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; }
        public readonly Transform transform;
        readonly List<Component> components = new();

        public GameObject(string name, bool active = true)
        {
            this.name = name;
            activeSelf = active;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToList();

        public void SetActive(bool value)
        {
            activeSelf = value;
            Console.WriteLine($"{name} SetActive {value}");
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        // Calls the method of that name, private ones too, on each behaviour of an active object.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeSelf) return;
            bool received = false;
            foreach (var behaviour in Behaviours())
            {
                received |= Engine.Call(behaviour, methodName, value);
            }
            if (!received) Console.WriteLine($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        /// <summary>
        /// The clone gets only a Transform and a name, unlike Unity, which copies the original's
        /// components and children.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Console.WriteLine($"Instantiate {original.name} at {position}");
            var clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            return clone;
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// position is a plain field, so its parts can be changed in place; in Unity, position is a
        /// property that returns a copy.
        /// </summary>
        public Vector3 position;
        public Transform parent;
    }

    public class Collider : Component { }

    public class Rigidbody : Component
    {
        public void AddForce(Vector3 force, ForceMode mode) => Console.WriteLine($"{gameObject.name} AddForce {force} {mode}");
    }

    public class Animator : Component
    {
        public void SetInteger(string name, int value) => Console.WriteLine($"{gameObject.name} Animator {name} = {value}");
    }

    public class AudioClip { public string name; }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name} PlayOneShot {clip.name}");
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// This returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine, this);
        public void StopAllCoroutines() => Engine.waiting.RemoveAll(w => w.owner == this);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Screen { public static int width, height; }

    // The host sets a mouse-button-0 edge for one frame.
    public static class Input
    {
        internal static bool down, up;

        /// <summary>
        /// Any button but 0 gives false in this stub, unlike Unity, which also reports buttons 1
        /// and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    // Keys live in a text file in the current folder, read and written at each call.
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(pair => $"{pair.Key}={pair.Value}"));
        }
    }

    // OpenURL only prints the address: no browser, and nothing fetches it.
    public static class Application
    {
        internal static bool quitting;

        public static void OpenURL(string url) => Console.WriteLine($"OpenURL {url}");
        public static void Quit()
        {
            Console.WriteLine("Quit");
            quitting = true;
        }
    }

    // The engine's loop, driven by the host: the scene's objects, frames and coroutines.
    public static class Engine
    {
        public const float frameTime = 0.02f;
        public static readonly List<GameObject> objects = new();
        internal static readonly List<(IEnumerator routine, float at, MonoBehaviour owner)> waiting = new();
        static int frame;

        static float time => frame * frameTime;

        internal static IEnumerable<MonoBehaviour> Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.Behaviours()).ToList();

        internal static bool Call(MonoBehaviour behaviour, string method, object value = null)
        {
            var m = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return false;
            m.Invoke(behaviour, m.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }

        // Runs a routine up to its next yield; a WaitForSeconds puts it off by that much game time.
        internal static void Resume(IEnumerator routine, MonoBehaviour owner)
        {
            if (routine.MoveNext()) waiting.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), owner));
        }

        // One frame: Start for behaviours not yet started, Update, then the coroutines that are due.
        public static void Frame()
        {
            frame++;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours()) Call(behaviour, "Update");
            bool due((IEnumerator routine, float at, MonoBehaviour owner) w) => w.at <= time + 0.001f;
            var resumed = waiting.FindAll(due);
            waiting.RemoveAll(due);
            foreach (var w in resumed) Resume(w.routine, w.owner);
            Input.down = Input.up = false;
        }
    }
}

namespace UnityEngine.Android { }

namespace UnityEngine.UI
{
    /// <summary>
    /// value is a plain field with no clamping, unlike Unity's Slider, which keeps value between
    /// minValue and maxValue.
    /// </summary>
    public class Slider : MonoBehaviour { public float value; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        static int active;

        // Set by the host: build makes a scene's objects; sceneLoaded follows their Awake.
        public static Action<int> build, sceneLoaded;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>
        /// The scene is replaced at once, before LoadScene returns, unlike Unity, where LoadScene
        /// finishes in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Console.WriteLine($"LoadScene {sceneBuildIndex}");
            active = sceneBuildIndex;
            Engine.objects.Clear();
            Engine.waiting.Clear();
            build(sceneBuildIndex);
            foreach (var behaviour in Engine.Behaviours()) Engine.Call(behaviour, "Awake");
            sceneLoaded?.Invoke(sceneBuildIndex);
        }
    }
}
