// Stand-in for the Unity engine (UnityEngine): the built-in components, kept plain. Physics treats
// every collider as an axis-aligned box; a NavMeshAgent walks straight at its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector3 Center { get { return Vector3.zero; } }
        internal virtual Vector3 Size { get { return Vector3.one; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center { get { return center; } }
        internal override Vector3 Size { get { return size; } }
    }

    /// <summary>
    /// A MeshCollider is a unit box at its position here, while Unity tests the actual mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public float drag;
        public bool isKinematic;
        /// <summary>
        /// Does nothing here, while Unity's applies the force to the body.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Renderer : Behaviour
    {
        [NonSerialized] Material instance;
        public Material material { get { return instance ?? (instance = new Material()); } set { instance = value; } }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color = Color.white;
        public Texture mainTexture;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, pitch = 1f, time;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only logs and sets isPlaying, which stays true past the clip's end. Unity plays the
        /// sound and clears isPlaying when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; Debug.Log(name + " plays " + (clip == null ? "nothing" : clip.name)); }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, int> parameters = new Dictionary<string, int>();
        public float speed = 1f;
        public bool applyRootMotion;
        public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
        public bool GetBool(string name) { return GetInteger(name) != 0; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out int v) ? v : 0; }
        /// <summary>
        /// Only logs the state's name, while Unity blends the animator into that state.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Debug.Log(name + " animates " + stateName); }
    }

    public class Camera : Behaviour
    {
        public float[] layerCullDistances = new float[32];
        public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
        // A screen point is taken as that many units across the camera's view.
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position + transform.rotation * new Vector3(position.x, position.y, 0), transform.forward); }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        [NonSerialized] Vector3 destination;
        [NonSerialized] bool hasDestination, stopped;
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// No path is computed here, so pathPending is always false and pathStatus is always
        /// PathComplete. In Unity both follow the path search.
        /// </summary>
        public bool pathPending { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, destination) : 0; } }
        public bool hasPath { get { return hasDestination && remainingDistance > stoppingDistance; } }

        public bool SetDestination(Vector3 target) { destination = target; hasDestination = true; return true; }
        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }

        void Update()
        {
            Vector3 from = transform.position, to = from;
            if (!stopped && hasPath) to = Vector3.MoveTowards(from, destination, Math.Min(speed * Time.deltaTime, remainingDistance - stoppingDistance));
            velocity = Time.deltaTime > 0 ? (to - from) / Time.deltaTime : Vector3.zero;
            var flat = new Vector3(to.x - from.x, 0, to.z - from.z);
            if (flat.sqrMagnitude > 0) transform.rotation = Quaternion.LookRotation(flat);
            transform.position = to;
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~4;

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.AllObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        /// <summary>
        /// The box uses only localScale and position, ignoring rotation and any parent's scale,
        /// while Unity uses the collider's world transform.
        /// </summary>
        static void Box(Collider c, out Vector3 min, out Vector3 max)
        {
            Vector3 scale = c.transform.localScale, mid = c.transform.position + Vector3.Scale(c.Center, scale);
            Vector3 s = Vector3.Scale(c.Size, scale) / 2;
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            min = mid - half;
            max = mid + half;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // The nearest box the ray enters within maxDistance; a box the ray starts in is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                Box(c, out Vector3 min, out Vector3 max);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i]) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (far < near || near < 0 || near > maxDistance) continue;
                maxDistance = near;
                hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Colliders(layerMask).Where(c =>
            {
                Box(c, out Vector3 min, out Vector3 max);
                var closest = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1) { return OverlapSphere(position, radius, layerMask).Length > 0; }
    }
}
