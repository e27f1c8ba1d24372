// Stand-in for the Unity engine: objects, scripts, coroutines, frames, scenes and 2D physics, run
// plainly as Unity runs them. What a player would see or hear is printed to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>The frame loop and the objects of the loaded scene.</summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static List<Object> destroyed = new List<Object>();
        internal static int frame, scene, nextScene = -1;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void Log(string line) => Console.WriteLine(line);

        /// <summary>The components of type T on active objects, as they stand now.</summary>
        public static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>Holds the key down for one frame, so Input.GetKeyDown sees it in that frame.</summary>
        public static void Press(KeyCode key)
        {
            keys.Add(key);
            Frame();
        }

        /// <summary>One frame: physics, Start then Update, coroutines, destroys, then a scene switch.</summary>
        public static void Frame()
        {
            frame++;
            Physics();
            var scripts = Active<MonoBehaviour>();
            Start(scripts);
            foreach (var script in scripts) Send(script, "Update");
            // Coroutines of inactive objects still step here, while Unity stops them when their
            // object is deactivated.
            foreach (var routine in coroutines.Where(c => c.frame < frame).ToList()) routine.Step();
            keys.Clear();
            foreach (var gone in destroyed) objects.RemoveAll(o => o.transform.IsChildOf(((GameObject)gone).transform));
            destroyed.Clear();
            coroutines.RemoveAll(c => c.done || !objects.Contains(c.owner.gameObject));
            if (nextScene < 0) return;
            objects.Clear();
            coroutines.Clear();
            contacts.Clear();
            scene = nextScene;
            nextScene = -1;
            Log("scene loaded: " + SceneManager.scenes[scene].name);
            SceneManager.scenes[scene].build();
            Start(Active<MonoBehaviour>());
        }

        /// <summary>Start runs once, before a script's first Update and before a new scene is shown.</summary>
        static void Start(IEnumerable<MonoBehaviour> scripts)
        {
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
        }

        /// <summary>Calls a script's method by name, public or not, as Unity calls its messages.</summary>
        static void Send(MonoBehaviour script, string message, params object[] args) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);

        static void Send(GameObject target, string message, object arg)
        {
            foreach (var script in target.components.OfType<MonoBehaviour>().ToList()) Send(script, message, arg);
        }

        /// <summary>Moves bodies by gravity and velocity, and reports colliders that start to overlap.</summary>
        static void Physics()
        {
            var colliders = Active<Collider2D>();
            foreach (var body in Active<Rigidbody2D>())
            {
                body.velocity.y += -9.81f * body.gravityScale * Time.deltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                foreach (var own in body.gameObject.components.OfType<Collider2D>())
                    foreach (var other in colliders.Where(c => c.gameObject != body.gameObject))
                    {
                        Vector3 a = own.transform.position, b = other.transform.position;
                        bool touching = Math.Abs(a.x - b.x) * 2 < own.size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < own.size.y + other.size.y;
                        if (!touching) contacts.Remove((own, other));
                        else if (contacts.Add((own, other)))
                        {
                            if (own.isTrigger || other.isTrigger)
                            {
                                Send(own.gameObject, "OnTriggerEnter2D", other);
                                Send(other.gameObject, "OnTriggerEnter2D", own);
                            }
                            else
                            {
                                Send(own.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                                Send(other.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = own.gameObject });
                            }
                        }
                    }
            }
        }

        /// <summary>A plain renderer: each active object, except sounds, with what it shows.</summary>
        public static void Show()
        {
            Log("-- screen: " + SceneManager.scenes[scene].name);
            foreach (var o in objects.Where(o => o.activeInHierarchy && o.GetComponent<AudioSource>() == null))
            {
                var p = o.transform.position;
                string line = string.Create(CultureInfo.InvariantCulture, $"{o.name} ({p.x:0.##}, {p.y:0.##})");
                if (o.GetComponent<Text>() is Text text) line += " text \"" + text.text.Replace("\n", " / ") + "\"";
                if (o.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) line += " sprite " + sprite.sprite?.name;
                if (o.GetComponent<Image>() is Image image) line += string.Create(CultureInfo.InvariantCulture, $" alpha {image.color.a:0.##}");
                Log("   " + line);
            }
        }
    }

    public class Object
    {
        public string name;

        /// <summary>Takes a GameObject, with its children, out at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            // A new GameObject gets a RectTransform here, while Unity gives it a plain Transform
            // unless a UI component adds a RectTransform.
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes here, while Unity also sends OnEnable or OnDisable and stops the
        /// object's coroutines when it is deactivated.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Awake is never called here, while Unity calls a new script's Awake inside
            // AddComponent.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield now; the frames go on with the rest.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this, frame = Engine.frame };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal Coroutine waiting;
        internal int frame;
        internal bool done;

        internal void Step()
        {
            if (waiting != null && !waiting.done) return;
            // Any yielded value other than a Coroutine resumes on the next frame here, while Unity
            // makes WaitForSeconds wait that long.
            if (routine.MoveNext()) waiting = routine.Current as Coroutine;
            else done = true;
        }
    }

    /// <summary>position is the world position: the parent's plus the object's own offset.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Only the parent changes and localPosition is kept, so the world position moves; Unity's
        /// SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent) => parent = newParent;

        public bool IsChildOf(Transform other) => this == other || (parent != null && parent.IsChildOf(other));
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, offsetMin, offsetMax;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = value;
        }
    }
}
