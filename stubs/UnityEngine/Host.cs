// Part of the engine stand-in (stubs/UnityEngine): the host's side of the engine. It holds the scene, steps
// frames (input, fixed steps with physics, Start, Update, agents, invokes, coroutines, destroys, scene
// loads) and takes the input that the host program gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time, rate;
        }

        public const float FrameStep = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        internal static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static bool building;
        internal static int frame;
        static float fixedTime;
        internal static int sceneToLoad = -1;
        internal static AsyncOperation loading;

        public static bool QuitRequested;
        public static bool PointerOverUI;
        public static int ScreenWidth = 1280, ScreenHeight = 720;
        public static readonly List<string> Errors = new List<string>();

        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.InScene)
                        yield return go;
                }
            }
        }

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }
        public static void RegisterLayer(string name, int layer) { layers[name] = layer; }
        public static void LoadShader(string name) { shaders[name] = new Shader(name); }

        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        public static GameObject FindAny(string name, GameObject under = null)
        {
            foreach (GameObject go in SceneObjects)
            {
                if (go.name == name && (under == null || IsUnder(go.transform, under.transform)))
                    return go;
            }
            return null;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (t = t.parent; t != null; t = t.parent)
            {
                if (t == root)
                    return true;
            }
            return false;
        }

        public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
        public static void SetMouseButton(int button, bool down) { Input.Set(KeyCode.Mouse0 + button, down); }
        public static void SetPointer(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

        // Loads a scene from the start of a run: time, input, cursor and random numbers start afresh.
        public static void LoadSceneNow(int buildIndex)
        {
            Time.timeScale = 1;
            Time.time = 0;
            fixedTime = 0;
            Input.Clear();
            Cursor.visible = true;
            PointerOverUI = false;
            QuitRequested = false;
            Random.InitState(1);
            Load(buildIndex);
        }

        /// <summary>
        /// Old objects are only flagged as destroyed, so no OnDisable or OnDestroy is sent, unlike
        /// Unity, which sends both to the scripts of an unloaded scene.
        /// </summary>
        static void Load(int buildIndex)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneToLoad = -1;
            loading = null;
            building = true;
            try
            {
                scenes[buildIndex]();
            }
            finally
            {
                building = false;
            }
            foreach (Component c in components.ToArray())
                c.Sync();
        }

        internal static void SyncTree(GameObject go)
        {
            if (building)
                return;
            foreach (Component c in go.components.ToArray())
                c.Sync();
            foreach (Transform child in go.transform.children.ToArray())
                SyncTree(child.gameObject);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Step();
        }

        public static void Step()
        {
            Input.BeginFrame();
            RunStarts();
            float dt = FrameStep * Time.timeScale;
            Time.time += dt;
            fixedTime += dt;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Live())
                    mb.Send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            RunStarts();
            // Only Update is sent; Unity also sends LateUpdate after all Update calls, which never
            // happens here.
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started)
                    mb.Send("Update");
            }
            foreach (Component c in components.ToArray())
            {
                if (c is AI.NavMeshAgent agent && !agent.destroyed && agent.isActiveAndEnabled && agent.gameObject.InScene)
                    agent.Move(dt);
            }
            RunInvokes();
            RunCoroutines();
            EndFrame();
            frame++;
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    yield return mb;
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.started)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner == null || i.time > Time.time)
                    continue;
                MonoBehaviour owner = i.owner;
                if (i.rate < 0)
                    i.owner = null;
                else
                    i.time += Math.Max(i.rate, 1e-4f);
                MethodInfo m = MonoBehaviour.Method(owner.GetType(), i.method);
                if (m == null)
                    Error("Trying to Invoke method: " + owner.GetType().Name + "." + i.method + " couldn't be called.");
                else
                    Call(owner, m, null);
            }
            invokes.RemoveAll(i => i.owner == null || i.owner.destroyed);
        }

        internal static void Resume(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Error(e.ToString());
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = frame + 1;
            // Any yielded value other than WaitForSeconds, a nested coroutine included, resumes on
            // the next frame; Unity waits for a yielded coroutine to finish.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if (frame >= c.resumeFrame && Time.time >= c.resumeTime && coroutines.Contains(c))
                    Resume(c);
            }
        }

        static void EndFrame()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.time)
                    continue;
                destroyQueue.Remove(entry);
                if (entry.Key is GameObject go)
                    DestroyObject(go);
                else if (entry.Key is Component c && !c.destroyed)
                    DestroyComponent(c);
                else
                    entry.Key.destroyed = true;
            }
            if (loading != null)
            {
                if (loading.progress < 0.9f)
                {
                    loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
                }
                else
                {
                    AsyncOperation done = loading;
                    Load(done.scene);
                    done.isDone = true;
                }
            }
            else if (sceneToLoad >= 0)
            {
                Load(sceneToLoad);
            }
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (Transform child in go.transform.children.ToArray())
                DestroyObject(child.gameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.destroyed = true;
            go.transform.Attach(null);
            objects.Remove(go);
        }

        /// <summary>
        /// OnDisable reaches the script through Sync if it was live, but OnDestroy is never sent,
        /// unlike Unity.
        /// </summary>
        internal static void DestroyComponent(Component c)
        {
            c.destroyed = true;
            c.Sync();
            if (!(c is Transform))
                c.gameObject.components.Remove(c);
            components.Remove(c);
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException.ToString());
            }
        }

        internal static void Error(string message)
        {
            Errors.Add(message);
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        None, A, D, E, F, J, L, M, N, O, Q, S, W, Space, Tab, Escape, LeftShift, LeftAlt,
        UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        internal static void Set(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        internal static void Clear()
        {
            held.Clear();
            now.Clear();
            before.Clear();
        }

        internal static void BeginFrame()
        {
            before = now;
            now = new HashSet<KeyCode>(held);
        }

        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return !now.Contains(KeyCode.Mouse0 + button) && before.Contains(KeyCode.Mouse0 + button); }

        /// <summary>
        /// Horizontal reads A, D and the side arrows, and every other name reads W, S and the up
        /// and down arrows; Unity reads axes set up in its input settings and throws
        /// ArgumentException for an unknown name.
        /// </summary>
        public static float GetAxisRaw(string axis)
        {
            bool plus = axis == "Horizontal" ? GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) : GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow);
            bool minus = axis == "Horizontal" ? GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) : GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow);
            return (plus ? 1 : 0) - (minus ? 1 : 0);
        }
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress;
        public bool isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The load happens at the end of the current Step; an index never passed to RegisterScene
        /// throws KeyNotFoundException there after the old scene is cleared, whereas Unity logs an
        /// error and keeps the scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Host.sceneToLoad = sceneBuildIndex; }

        /// <summary>
        /// Progress rises 0.3 a frame up to 0.9, and on the next frame the scene loads with isDone
        /// set while progress stays at 0.9; Unity reports 1 when done and offers
        /// allowSceneActivation, which this stub lacks.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Host.loading = new AsyncOperation { scene = sceneBuildIndex };
            return Host.loading;
        }
    }
}
