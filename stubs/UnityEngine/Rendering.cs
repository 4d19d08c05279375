// Part of the engine stand-in (stubs/UnityEngine): animation, sound, particles, drawing and the camera.
// Nothing is drawn or heard; each keeps the values that the scripts set, where the host can read them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Mesh : Object
    {
        public Mesh(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Shader : Object
    {
        internal static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            return Host.shaders.TryGetValue(name, out Shader s) ? s : null;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(string name) { this.name = name; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            foreach (var f in source.floats)
                floats[f.Key] = f.Value;
        }

        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(int nameID) { return floats.TryGetValue(nameID, out float v) ? v : 0; }

        // For the host: the float properties that were set, by property name.
        public Dictionary<string, float> Floats()
        {
            var named = new Dictionary<string, float>();
            foreach (var id in Shader.ids)
            {
                if (floats.TryGetValue(id.Value, out float v))
                    named[id.Key] = v;
            }
            return named;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool enabledFlag = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] Material own;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

        // The stand-in culls nothing: an enabled renderer on an active object is visible.
        public bool isVisible { get { return enabledFlag && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        // The renderer's own copy, made on first use.
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default-Material");
                    own.name += " (Instance)";
                    sharedMaterial = own;
                }
                return own;
            }
            set
            {
                own = value;
                sharedMaterial = value;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name; }
        /// <summary>
        /// This is always 0 here, unlike Unity, which gives the length of the current state in
        /// seconds.
        /// </summary>
        public float length { get { return 0; } }
    }

    public class Animator : Behaviour
    {
        public string state = "Idle";
        public List<string> triggers = new List<string>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();

        // A trigger takes the animator into the state of the same name.
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            // Unity only sets the trigger parameter and leaves any change of state to the
            // controller's transitions; this stub switches at once, even if no such state exists.
            state = name;
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
        /// <summary>
        /// The layer index is ignored, so every layer reports the same state; Unity keeps a current
        /// state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true from here on, even with no clip; in Unity it turns false when the
        /// clip ends or none is set.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 5;
        [NonSerialized] float started = float.NegativeInfinity;
        [NonSerialized] bool wasActive;

        public bool isPlaying
        {
            get { return gameObject.activeInHierarchy && Time.time - started < duration; }
        }

        public void Play() { started = Time.time; }

        // Plays from when its object becomes active.
        internal override void Sync()
        {
            bool active = !destroyed && gameObject.activeInHierarchy && gameObject.InScene;
            if (active && !wasActive)
                Play();
            wasActive = active;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (Component c in Host.components)
                {
                    if (c is Camera cam && !cam.destroyed && cam.isActiveAndEnabled && cam.CompareTag("MainCamera") && cam.gameObject.InScene)
                        return cam;
                }
                return null;
            }
        }

        // A pinhole camera at the camera's transform.
        public Ray ScreenPointToRay(Vector3 p)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float w = h * Host.ScreenWidth / Host.ScreenHeight;
            Vector3 dir = new Vector3((p.x / Host.ScreenWidth * 2 - 1) * w, (p.y / Host.ScreenHeight * 2 - 1) * h, 1);
            // The ray starts at the camera's position and the point's z is ignored, so
            // nearClipPlane has no effect; Unity starts the ray on the near clip plane.
            return new Ray(transform.position, transform.rotation * dir);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            return new Vector3(p.x / Host.ScreenWidth, p.y / Host.ScreenHeight, p.z);
        }
    }
}
