// Stand-in for the engine's rendering without pixels (renderers, materials, textures, the camera and
// what it sees), the animator with its clips and events, and audio sources.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        bool instanced;
        [NonSerialized] bool? visible;
        [NonSerialized] internal static readonly List<Renderer> all = new List<Renderer>();

        public Renderer() { all.Add(this); }

        /// <summary>The first read after a material is set gives this renderer its own copy, "NAME (Instance)".</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = false; }
        }

        public Material[] materials => new[] { material };

        /// <summary>OnBecameVisible / OnBecameInvisible when the renderer enters or leaves the main camera's view.</summary>
        internal static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            all.RemoveAll(r => r.destroyed);
            foreach (Renderer r in all.ToList())
            {
                GameObject go = r.gameObject;
                if (!go.activeInHierarchy || !go.components.Any(c => c is MonoBehaviour mb && Engine.FindMethod(mb.GetType(), "OnBecameVisible") != null)) continue;
                // Only the transform's position is checked against the main camera's view, not the
                // renderer's bounds, and only for objects with a script that defines
                // OnBecameVisible; Unity uses bounds and any camera, the scene view included.
                bool now = cam != null && r.enabled && cam.Sees(r.transform.position);
                if (r.visible == now || (r.visible == null && !now)) { r.visible = now; continue; }
                r.visible = now;
                go.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen is fixed at 800 by 600 with a 60 degree field of view, where Unity reads the
        /// real screen size and the camera's own field of view.
        /// </summary>
        public const float Width = 800, Height = 600, FieldOfView = 60;

        [NonSerialized] static readonly List<Camera> all = new List<Camera>();

        public Camera() { all.Add(this); }

        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.FirstOrDefault(c => c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy);
            }
        }

        static float Tan => MathF.Tan(FieldOfView / 2 * Mathf.Deg2Rad);

        public Ray ScreenPointToRay(Vector3 screen)
        {
            float y = (screen.y / Height * 2 - 1) * Tan;
            float x = (screen.x / Width * 2 - 1) * Tan * Width / Height;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        internal bool Sees(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return v.z > 0.3f && Math.Abs(v.y / v.z) <= Tan && Math.Abs(v.x / v.z) <= Tan * Width / Height;
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal string parameter;
        internal int value;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        /// <summary>A clip of this length that plays while the integer parameter has this value.</summary>
        public AnimationClip(string name, float length, string parameter, int value)
        {
            this.name = name; this.length = length; this.parameter = parameter; this.value = value;
        }

        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips;
        public RuntimeAnimatorController(params AnimationClip[] clips) { animationClips = clips; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<AnimationClip, float> playing = new Dictionary<AnimationClip, float>();
        [NonSerialized] static readonly List<Animator> all = new List<Animator>();

        public Animator() { all.Add(this); }

        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;

        /// <summary>Each playing clip advances; its events are sent to this object when their time is reached.</summary>
        internal static void StepAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (Animator a in all.ToList())
                if (a.enabled && a.runtimeAnimatorController != null && !a.destroyed && a.gameObject.activeInHierarchy) a.Step();
        }

        void Step()
        {
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip.parameter == null || GetInteger(clip.parameter) != clip.value) { playing.Remove(clip); continue; }
                float before = playing.TryGetValue(clip, out float t) ? t : 0;
                float after = before + Time.deltaTime;
                foreach (AnimationEvent e in clip.events.ToList())
                    if (e.time > before - 1e-4f && e.time <= after + 1e-4f && !gameObject.destroyed) gameObject.SendMessage(e.functionName);
                playing[clip] = after >= clip.length ? 0 : after;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// playOnAwake is never read, so nothing starts by itself, and isPlaying stays true after
        /// Play until Pause; Unity starts such a source on awake and clears isPlaying when the clip
        /// ends.
        /// </summary>
        public bool mute, playOnAwake;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }
}
