// Part of the engine stand-in (stubs/UnityEngine): game objects, components, behaviours and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true;
        [NonSerialized] internal bool prefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get { return activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // Prefabs lie outside the scene: no messages, no lookups, no physics.
        internal bool InScene
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t.gameObject.prefab)
                        return false;
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
                return;
            activeFlag = value;
            Host.SyncTree(this);
        }

        internal void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Host.components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                var rect = new RectTransform();
                transform.ReplaceWith(rect);
                return (T)(Component)rect;
            }
            // An object holds one renderer; a second one is refused, with an error.
            if (typeof(Renderer).IsAssignableFrom(typeof(T)) && GetComponent<Renderer>() != null)
            {
                Host.Error("Can't add " + typeof(T).Name + " to " + name + ": it already has a renderer");
                return null;
            }
            var c = (T)Activator.CreateInstance(typeof(T), true);
            if (c is MonoBehaviour)
                InitFields(c, typeof(MonoBehaviour), 0);
            Add(c);
            if (!Host.building)
                c.Sync();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                    found.Add(t);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Any string is compared here; Unity reports an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        /// <summary>
        /// Only a whole name is matched here; Unity's Find also takes a hierarchy path with
        /// slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.objects)
            {
                if (go.name == name && go.InScene && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Host.objects)
            {
                if (go.tag == tag && go.InScene && go.activeInHierarchy)
                    return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public bool CompareTag(string t) { return owner.tag == t; }

        // Brings the component's live state in line with its object's (activation, Awake, OnEnable ...).
        internal virtual void Sync() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool enabledFlag = true;
        [NonSerialized] internal bool awoken, live, started;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                enabledFlag = value;
                if (!Host.building)
                    Sync();
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }

        internal override void Sync()
        {
            bool active = !destroyed && gameObject.activeInHierarchy && gameObject.InScene;
            if (active && !awoken)
            {
                awoken = true;
                Awake();
            }
            bool now = active && enabledFlag && !destroyed;
            if (now == live)
                return;
            live = now;
            if (live)
                Enabled();
            else
                Disabled();
        }

        internal virtual void Awake() { }
        internal virtual void Enabled() { }
        internal virtual void Disabled() { }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;
        internal int resumeFrame;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // The most derived method of that name, at any access level.
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name)
                    {
                        m = candidate;
                        break;
                    }
                }
            }
            methods[(type, name)] = m;
            return m;
        }

        // Calls a message if the script has it; an exception is logged and the frame goes on.
        internal void Send(string message, object arg = null)
        {
            MethodInfo m = Method(GetType(), message);
            if (m == null)
                return;
            Host.Call(this, m, m.GetParameters().Length == 0 ? null : new object[] { arg });
        }

        internal override void Awake() { Send("Awake"); }
        internal override void Enabled() { Send("OnEnable"); }

        internal override void Disabled()
        {
            Send("OnDisable");
            if (!gameObject.activeInHierarchy || destroyed)
                Host.coroutines.RemoveAll(c => c.owner == this);
        }

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, time = Time.time + time, rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            foreach (Host.Invocation i in Host.invokes)
            {
                if (i.owner == (object)this)
                    i.owner = null;
            }
        }

        /// <summary>
        /// The routine runs to its first yield at once, even on an inactive object; Unity refuses
        /// to start a coroutine there, with an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(c);
            Host.Resume(c);
            return c;
        }
    }
}
