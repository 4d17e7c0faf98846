// Stand-in for the engine's built-in components and assets. Nothing is drawn and there is no physics
// simulation: these keep their state, log what plays, and a rigidbody moves by its velocity each
// fixed step (no gravity, no collisions; contacts come from the host).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] png;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal static Texture2D FromPng(byte[] bytes)
        {
            int Be(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
            return new Texture2D(Be(16), Be(20)) { png = bytes };
        }
        /// <summary>
        /// Unity encodes the current pixels; this returns the bytes the texture was read from, or
        /// null for a texture made with the constructor.
        /// </summary>
        public byte[] EncodeToPNG() => png;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        internal TextAsset() : this("") { }
        internal TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        internal static AudioClip FromWav(byte[] b)
        {
            int Le(int at) => b[at] | b[at + 1] << 8 | b[at + 2] << 16 | b[at + 3] << 24;
            int byteRate = 0, data = 0;
            for (int at = 12; at + 8 <= b.Length; at += 8 + Le(at + 4))
            {
                string id = System.Text.Encoding.ASCII.GetString(b, at, 4);
                if (id == "fmt ") byteRate = Le(at + 16);
                if (id == "data") data = Le(at + 4);
            }
            return new AudioClip { length = byteRate > 0 ? (float)data / byteRate : 0 };
        }
    }

    public class Renderer : Behaviour
    {
        Material shared;
        bool own;
        public Material sharedMaterial { get => shared; set { shared = value; own = false; } }
        // Reading material gives this renderer its own copy, as the engine does.
        public Material material
        {
            get
            {
                if (!own) { shared = shared == null ? new Material() : new Material(shared); own = true; }
                return shared;
            }
            set { shared = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public Color startColor = Color.white;
        public float startSpeed = 5;
        public bool isPlaying { get; private set; }
        public int emitted { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => emitted += count;
    }

    public enum PlayMode { StopSameLayer, StopAll }
    public enum QueueMode { CompleteOthers, PlayNow }

    public class AnimationState
    {
        public string name;
        // No art here: a clip has no length.
        public float length;
    }

    public class Animation : Behaviour
    {
        readonly Queue<string> queued = new Queue<string>();
        public string playing;
        public bool Play(string clip) => Play(clip, PlayMode.StopSameLayer);
        /// <summary>
        /// Unity returns false for a clip it lacks; here any name plays, the mode is ignored and
        /// CrossFade switches at once.
        /// </summary>
        public bool Play(string clip, PlayMode mode) { queued.Clear(); playing = clip; return true; }
        public void CrossFade(string clip) => Play(clip);
        /// <summary>
        /// A queued clip never starts here; Unity plays it once the others finish.
        /// </summary>
        public void PlayQueued(string clip, QueueMode mode) => queued.Enqueue(clip);
        public bool IsPlaying(string clip) => playing == clip;
        public void Stop() { playing = null; queued.Clear(); }
        public AnimationState this[string clip] => new AnimationState { name = clip };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute;
        /// <summary>
        /// isPlaying stays true until Stop; Unity clears it when a clip that does not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play()
        {
            isPlaying = true;
            if (!mute && clip) Engine.Write("audio: " + name + " plays " + clip.name + (loop ? " (loop)" : ""));
        }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) { if (!mute && c) Engine.Write("audio: " + name + " plays " + c.name); }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.camera).FirstOrDefault(c => c && c.enabled);
        /// <summary>
        /// The screen point is ignored, so every ray runs along the camera's forward axis; Unity
        /// casts the ray through that point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point, normal;
    }

    public class WheelCollider : Collider
    {
        WheelHit hit;
        public float motorTorque;
        public bool isGrounded { get; private set; }
        public bool GetGroundHit(out WheelHit groundHit) { groundHit = hit; return isGrounded; }
        /// <summary>The host's side: the wheel touches that ground (or nothing).</summary>
        public void SetGround(Collider ground, Vector3 normal)
        {
            isGrounded = ground != null;
            hit = isGrounded ? new WheelHit { collider = ground, normal = normal, point = transform.position } : default;
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Rigidbody rigidbody => collider.rigidbody;
        public Collision(Collider collider) { this.collider = collider; }
    }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        Vector3 spin;
        public Vector3 velocity;
        public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
        public bool isKinematic;
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;

        public Vector3 angularVelocity
        {
            get => spin;
            set => spin = value.magnitude > maxAngularVelocity ? value.normalized * maxAngularVelocity : value;
        }
        // A force acts over one fixed step.
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
        public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque * Time.fixedDeltaTime; }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
        {
            Vector3 from = position - Vector3.up * upwardsModifier, dir = transform.position - from;
            float falloff = Mathf.Clamp01(1 - Vector3.Distance(transform.position, position) / radius);
            AddForce(dir.normalized * force * falloff);
        }
        public bool IsSleeping() => false;
        public void WakeUp() { }

        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            // Drag, angular drag and FreezePosition have no effect here, though Unity applies
            // them.
            transform.position += velocity * dt;
            if ((constraints & RigidbodyConstraints.FreezeRotation) == 0 && spin.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.AngleAxis(spin.magnitude * dt * Mathf.Rad2Deg, spin) * transform.rotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        // There is no geometry here, so rays and lines hit nothing.
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { hit = default; return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask) { hit = default; return false; }
        /// <summary>
        /// An object counts when its position lies within the radius, whatever its collider's size,
        /// and it gives one collider at most; Unity tests each collider's shape against the sphere.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.Scene().Where(g => g.activeInHierarchy).Select(g => g.collider)
                .Where(c => c && c.enabled && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
    }
}
