// Stand-in for the Unity engine, which can't be had here: only the members that src/ and the
// example call, written from those callers. There is no renderer, physics or scene file: the
// example builds the scene in code and hands frames, taps, tilt and collisions in through Engine.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's loop and scene, for the host.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        public static IReadOnlyList<GameObject> objects => scene;

        /// <summary>
        /// Empties the scene and the clock and reads PlayerPrefs anew, as a new start would.
        /// </summary>
        public static void Clear()
        {
            scene.Clear();
            Time.frameCount = 0;
            PlayerPrefs.values = null;
            Input.acceleration = new Vector3();
            Screen.sleepTimeout = -2; // the system's setting
            SceneManagement.SceneManager.requestedScene = null;
        }

        /// <summary>
        /// One frame: Start on each script not yet started, then the host's input (taps and
        /// collisions), then Update, then the objects whose Destroy time has come leave the scene.
        /// </summary>
        public static void Frame(System.Action input = null)
        {
            Time.frameCount++;
            foreach (MonoBehaviour script in Scripts())
            {
                if (!script.started)
                {
                    script.started = true;
                    script.Send("Start");
                }
            }
            input?.Invoke();
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.started) script.Send("Update");
            }
            scene.RemoveAll(obj => obj.destroyTime <= Time.time);
        }

        /// <summary>
        /// A collision: OnCollisionEnter2D on the object of own, when both colliders are enabled
        /// and both objects active.
        /// </summary>
        public static void Collide(Collider2D own, Collider2D other)
        {
            if (!own.enabled || !other.enabled || !own.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
            own.gameObject.Send("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject, contacts = new[] { new ContactPoint2D { otherCollider = own } } });
        }

        // Enabled scripts of active objects, each checked as it is reached.
        static IEnumerable<MonoBehaviour> Scripts()
        {
            foreach (GameObject obj in scene.ToArray())
            {
                foreach (MonoBehaviour script in obj.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (script.enabled && obj.activeInHierarchy) yield return script;
                }
            }
        }
    }

    public class Object
    {
        /// <summary>
        /// A copy with copies of the original's components, as a prefab is copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.position = original.transform.position;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            foreach (Component component in original.components)
            {
                copy.components.Add(component.CopyTo(copy));
            }
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            return copy;
        }

        /// <summary>
        /// The object leaves the scene t seconds of game time later.
        /// </summary>
        public static void Destroy(GameObject obj, float t)
        {
            obj.destroyTime = System.Math.Min(obj.destroyTime, Time.time + t);
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        internal List<Component> components = new List<Component>();
        internal float destroyTime = float.PositiveInfinity;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// OnEnable reaches the object's scripts when it turns active.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeSelf;
            activeSelf = value;
            if (!wasActive && activeInHierarchy) Send("OnEnable");
        }

        // A message to each enabled script of the object.
        internal void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
            {
                if (script.enabled) script.Send(message, args);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string name) => Engine.scene.Find(obj => obj.name == name && obj.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Field values are copied, as a prefab's are.
        internal Component CopyTo(GameObject obj)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = obj;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Messages are called by name, as the engine calls them.
        internal void Send(string message, params object[] args)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
        Vector3 angles;

        /// <summary>
        /// Each angle is reported within 0 to 360, as the engine reports it.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z)); }
            set { angles = value; }
        }

        public Quaternion rotation => new Quaternion { eulerAngles = eulerAngles };

        public void Rotate(float x, float y, float z)
        {
            angles = new Vector3(angles.x + x, angles.y + y, angles.z + z);
        }

        public void Translate(float x, float y, float z)
        {
            position = new Vector3(position.x + x, position.y + y, position.z + z);
        }

        static float Wrap(float angle) => angle - 360 * (float)System.Math.Floor(angle / 360);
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
    }

    /// <summary>
    /// Holds Euler angles only: the 2D scripts need no more.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => a > b ? a : b;

        public static float Min(float a, float b) => a < b ? a : b;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        internal static int frameCount;
        public static float deltaTime => 1 / 60f;
        public static float time => frameCount / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in the working folder, a key=value line each: read at first use,
    /// written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        internal static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, int>();
            if (!System.IO.File.Exists(file)) return values;
            foreach (string line in System.IO.File.ReadAllLines(file))
            {
                string[] pair = line.Split('=');
                if (pair.Length == 2) values[pair[0].Trim()] = int.Parse(pair[1]);
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue) => Values().TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values()[key] = value;

        public static void Save() => System.IO.File.WriteAllLines(file, Values().Select(pair => pair.Key + "=" + pair.Value));
    }

    public class AudioClip
    {
        public string name;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute) System.Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct ContactPoint2D
    {
        /// <summary>
        /// The receiving object's own collider.
        /// </summary>
        public Collider2D otherCollider;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 1;

        public static Camera main => Engine.scene.Find(obj => obj.tag == "MainCamera" && obj.activeInHierarchy)?.GetComponent<Camera>();

        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (point.x - 0.5f) * 2 * orthographicSize * aspect,
                center.y + (point.y - 0.5f) * 2 * orthographicSize, center.z + point.z);
        }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host.
        /// </summary>
        public static Vector3 acceleration;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// A click from the host: it reaches the listeners only while the button is interactable
        /// and its object active.
        /// </summary>
        public void Click()
        {
            if (interactable && gameObject.activeInHierarchy) onClick.Invoke();
        }

        public class ButtonClickedEvent
        {
            System.Action listeners;

            public void AddListener(System.Action call) => listeners += call;

            internal void Invoke() => listeners?.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene last asked for: there is no other scene here.
        /// </summary>
        public static string requestedScene;

        public static void LoadSceneAsync(string sceneName)
        {
            requestedScene = sceneName;
            System.Console.WriteLine("scene: " + sceneName + " asked for");
        }
    }
}
