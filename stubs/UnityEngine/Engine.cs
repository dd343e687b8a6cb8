// Stand-in for the game engine's core (UnityEngine): objects and scenes, the frame loop, Invoke,
// coroutines, SendMessage and deferred scene loads, only as far as the scripts call them.
// Not the engine: no renderer, no physics, no editor. player/ is the host that drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side: the scenes in build order, the frames, the keys pressed.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
        public static bool HasQuit { get; internal set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int? levelToLoad;

        class Delayed { public MonoBehaviour owner; public string method; public float left; }
        class Routine { public MonoBehaviour owner; public IEnumerator body; public bool endOfFrame; }
        static readonly List<Delayed> delayed = new List<Delayed>();
        static readonly List<Routine> routines = new List<Routine>();

        /// <summary>A fresh engine: every object destroyed, nothing scheduled, no scene, no asset.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToList())
                Object.Destroy(root);
            delayed.Clear();
            routines.Clear();
            keys.Clear();
            Scenes.Clear();
            Resources.assets.Clear();
            levelToLoad = null;
            HasQuit = false;
            Time.timeScale = 1;
            Application.loadedLevel = -1;
            Application.loadedLevelName = null;
        }

        /// <summary>Takes a GameObject out of the scene: an asset, as a prefab is.</summary>
        public static GameObject Asset(GameObject gameObject)
        {
            gameObject.transform.Detach();
            return gameObject;
        }

        public static void Press(KeyCode key) => keys.Add(key);

        /// <summary>Start, Update, due Invokes, coroutines, end of frame, then a requested scene load.</summary>
        public static void Frame()
        {
            // deltaTime is a fixed 0.02 s times timeScale here, unlike Unity, where it is the
            // measured time of the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            for (var fresh = NotStarted(); fresh.Count > 0; fresh = NotStarted())
                foreach (var behaviour in fresh)
                {
                    behaviour.started = true;
                    if (behaviour)
                        Call(behaviour, "Start");
                }
            foreach (var behaviour in Behaviours())
                if (behaviour && behaviour.started)
                    Call(behaviour, "Update");
            foreach (var call in delayed.ToList())
                if (!call.owner)
                    delayed.Remove(call);
                else if ((call.left -= Time.deltaTime) <= 0)
                {
                    delayed.Remove(call);
                    Call(call.owner, call.method);
                }
            foreach (var endOfFrame in new[] { false, true })
                foreach (var routine in routines.Where(r => r.endOfFrame == endOfFrame).ToList())
                    Resume(routine);
            keys.Clear();
            if (levelToLoad is int level)
                Load(level);
        }

        static void Load(int level)
        {
            levelToLoad = null;
            foreach (var root in roots.ToList())
                if (!root.kept)
                    Object.Destroy(root);
            Scenes[level].build();
            Application.loadedLevel = level;
            Application.loadedLevelName = Scenes[level].name;
            foreach (var behaviour in Behaviours())
                if (behaviour && Method(behaviour, "OnLevelWasLoaded") is MethodInfo method)
                    Invoke(behaviour, method, method.GetParameters().Length == 1 ? new object[] { level } : null);
        }

        /// <summary>The active scene objects, each before its children; inactive ones hide theirs.</summary>
        internal static IEnumerable<GameObject> Live() => roots.ToList().SelectMany(root => root.Tree());

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static List<MonoBehaviour> NotStarted() => Behaviours().Where(b => !b.started).ToList();

        static MethodInfo Method(object target, string name) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>Calls a method by name, as the engine does with its messages; an exception is logged.</summary>
        internal static object Call(object target, string name)
        {
            var method = Method(target, name);
            return method == null ? null : Invoke(target, method, null);
        }

        static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
                return null;
            }
        }

        internal static void Later(MonoBehaviour owner, string method, float seconds) =>
            delayed.Add(new Delayed { owner = owner, method = method, left = seconds });

        internal static void Cancel(MonoBehaviour owner, string method) =>
            delayed.RemoveAll(call => call.owner == owner && call.method == method);

        /// <summary>Runs a coroutine up to its first yield, as the engine does, then once a frame.</summary>
        internal static void Start(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Resume(routine);
        }

        static void Resume(Routine routine)
        {
            try
            {
                if (routine.owner && routine.body.MoveNext())
                {
                    // Every yielded value except WaitForEndOfFrame resumes the routine on the next
                    // frame, unlike Unity, where for example WaitForSeconds delays it by that
                    // time.
                    routine.endOfFrame = routine.body.Current is WaitForEndOfFrame;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            routines.Remove(routine);
        }
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool Alive => !destroyed;

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.Alive, bNull = (object)b == null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().Name + ")";

        internal Object Copy() => (Object)MemberwiseClone();

        public static Object FindObjectOfType(Type type) => Live(type).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Live(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> Live(Type type) => Engine.Live().SelectMany(g => g.components).Where(type.IsInstanceOfType);

        /// <summary>A GameObject goes with all its children.</summary>
        public static void Destroy(Object o)
        {
            // The object counts as null at once in this stub, whereas Unity delays the actual
            // destruction until after the current Update loop.
            o.destroyed = true;
            if (o is GameObject gameObject)
                gameObject.transform.Detach();
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var transform = o is GameObject g ? g.transform : ((Component)o).transform;
            // This stub walks up and keeps the root of any object passed, while Unity applies
            // DontDestroyOnLoad only to root objects or components on them.
            while ((object)transform.parent != null)
                transform = transform.parent;
            transform.gameObject.kept = true;
        }

        /// <summary>
        /// Deep-clones the GameObject hierarchy into the scene; references inside it are pointed at the
        /// clones, lists and arrays copied, and the clone of what was passed is returned.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var clones = new Dictionary<Object, Object>();
            source.CloneUnder(null, clones).name = source.name + "(Clone)";
            foreach (var clone in clones.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(clone);
                        if (value is Object o && clones.TryGetValue(o, out var to))
                            field.SetValue(clone, to);
                        else if (value is Array array)
                            field.SetValue(clone, array.Clone());
                        else if (value is IList && value.GetType().IsGenericType)
                            field.SetValue(clone, Activator.CreateInstance(value.GetType(), value));
                        else if (value is UI.Button.ButtonClickedEvent)
                            field.SetValue(clone, new UI.Button.ButtonClickedEvent());
                    }
            return clones[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform, while in Unity a plain GameObject has a
            // Transform.
            AddComponent<RectTransform>();
            Engine.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        internal override bool Alive => !destroyed && ((object)transform.parent == null || transform.parent.Alive);

        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string method)
        {
            // A method that no behaviour has is silently skipped, unlike Unity, whose default
            // SendMessage logs an error when nothing receives it.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(behaviour, method);
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();

        internal IEnumerable<GameObject> Tree() =>
            active ? transform.children.ToList().SelectMany(child => child.gameObject.Tree()).Prepend(this) : Enumerable.Empty<GameObject>();

        internal GameObject CloneUnder(Transform parent, Dictionary<Object, Object> clones)
        {
            var clone = new GameObject(name) { tag = tag, active = active };
            if ((object)parent != null)
                clone.transform.SetParent(parent);
            clone.transform.localPosition = transform.localPosition;
            clones[this] = clone;
            clones[transform] = clone.transform;
            foreach (var component in components.Skip(1))
            {
                var copy = (Component)component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
                clones[component] = copy;
            }
            foreach (var child in transform.children)
                child.gameObject.CloneUnder(clone.transform, clones);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Alive => !destroyed && gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public void SendMessage(string method) => gameObject.SendMessage(method);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string method, float time) => Engine.Later(this, method, time);

        public void CancelInvoke(string method) => Engine.Cancel(this, method);

        public void StartCoroutine(string method) => Engine.Start(this, (IEnumerator)Engine.Call(this, method));

        public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform up;

        public Vector3 localPosition;

        public Transform parent => up;

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Detach();
            up = parent;
            if ((object)parent != null)
                parent.children.Add(this);
            else
                Engine.roots.Add(gameObject);
        }

        /// <summary>Out of its parent's children or the scene's roots; the parent is still known.</summary>
        internal void Detach()
        {
            if ((object)up != null)
                up.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
        }

        public Transform FindChild(string name) => children.FirstOrDefault(child => child.name == name);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax;
    }
}
