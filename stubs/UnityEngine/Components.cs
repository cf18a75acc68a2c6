// Stand-in for the Unity engine (UnityEngine): built-in components kept as data (no physics or rendering), audio, input, screen, log.
using System;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float depth, fieldOfView = 60;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0);

        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main => Host.scene.Where(g => !g.dead && g.tag == "MainCamera" && g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);

        // Plain perspective projection from the camera's pose and field of view; z is the depth.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = 2 * l.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), w = h * Screen.width / Screen.height;
            return new Vector3(0.5f + l.x / w, 0.5f + l.y / h, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop, ignoreListenerVolume;
        bool playing;
        double start, shotEnd = -1;

        // Plays until the clip's length has passed in game time, or for ever when looping.
        public bool isPlaying => playing && clip != null && (loop || Time.now < start + clip.length - 1e-6) || Time.now < shotEnd - 1e-6;

        public void Play()
        {
            if (clip == null) return;
            if (!enabled || !gameObject.activeInHierarchy) { Debug.Log("Can not play a disabled audio source"); return; }
            playing = true;
            start = Time.now;
            Console.WriteLine("♪ " + name + ": " + clip.name);
        }
        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            if (c == null) return;
            if (!enabled || !gameObject.activeInHierarchy) { Debug.Log("Can not play a disabled audio source"); return; }
            // volumeScale is ignored, whereas Unity scales the shot's volume by it.
            shotEnd = Math.Max(shotEnd, Time.now + c.length);
            Console.WriteLine("♪ " + name + ": " + c.name);
        }
        public void Stop() { playing = false; shotEnd = -1; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public bool useLightProbes = true, receiveShadows = true;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        [SerializeField] Material m_Material;
        bool own;

        // Each renderer gets its own copy on first use, as in Unity.
        public Material material
        {
            get
            {
                if (!own) { m_Material = m_Material is null ? new Material() : new Material(m_Material); own = true; }
                return m_Material;
            }
            set { m_Material = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color> { ["_Color"] = Color.white };
        public Texture mainTexture;
        internal Material() { name = "Default-Material"; }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new System.Collections.Generic.Dictionary<string, Color>(source.colors);
        }
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : default;
        public void SetColor(string property, Color color) => colors[property] = color;
    }

    public class Mesh : Object { }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        // The state last played; null once stopped.
        public string CurrentState { get; private set; }
        public void Play(string stateName) => CurrentState = stateName;
        public void Stop() => CurrentState = null;
    }

    /// <summary>
    /// Only the grouped flags are declared, whereas Unity also defines the per-axis flags and
    /// FreezeAll.
    /// </summary>
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112 }
    public enum RigidbodyInterpolation { None, Interpolate }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public Vector3 velocity, centerOfMass;
        public float mass = 1;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity;
    }
    public class FixedJoint : Joint { }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial material;
    }
    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { public Mesh sharedMesh; }
    public class WheelCollider : Collider { public float motorTorque; }

    public enum PhysicMaterialCombine { Average, Multiply, Minimum, Maximum }
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
        public PhysicMaterialCombine frictionCombine, bounceCombine;
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collision { public GameObject gameObject; }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        /// <summary>
        /// Does nothing here, whereas Unity's legacy emitter removes all of its particles.
        /// </summary>
        public void ClearParticles() { }
    }

    public struct WebCamDevice
    {
        public string name { get; }
        public bool isFrontFacing { get; }
        public WebCamDevice(string name, bool isFrontFacing) { this.name = name; this.isFrontFacing = isFrontFacing; }
    }

    public class WebCamTexture : Texture
    {
        /// <summary>
        /// No cameras are listed here, whereas Unity fills this with the device's cameras.
        /// </summary>
        public static WebCamDevice[] devices = new WebCamDevice[0];
        public string deviceName;
        public bool isPlaying;
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            // The requested size is taken as the texture's size at once, whereas Unity reports the
            // size the camera actually delivers.
            name = this.deviceName = deviceName;
            width = requestedWidth;
            height = requestedHeight;
        }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "TriggerBox", "JIMU_GAME" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public struct Touch { public Vector2 position; }

    // Set by the host for the next frame (Host.Key, Host.MouseUp) or directly (positions, tilt, touches).
    public static class Input
    {
        public static Vector3 mousePosition, acceleration;
        public static Touch[] touches = new Touch[0];
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
        public static bool GetMouseButtonUp(int button) => Host.mouseUps.Contains(button);
    }

    /// <summary>
    /// A fixed size that the host can change, whereas Unity reports the real screen or window size.
    /// </summary>
    public static class Screen { public static int width = 1280, height = 720; }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// LogError writes the same plain line as Log, whereas Unity logs it at error level.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.WriteLine(e);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
    }
}

namespace UnityEngine.Rendering
{
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
