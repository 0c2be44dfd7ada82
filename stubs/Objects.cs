// Stand-in for the Unity engine, not the engine: game objects, their components and the transform hierarchy.
// Nothing is rendered and no physics is simulated: a body moves only where code or the host puts it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);

        /// <summary>Over this object and all below it.</summary>
        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>(components.FindAll(type.IsInstanceOfType));
            foreach (Transform child in transform.children)
                found.AddRange(child.gameObject.GetComponentsInChildren(type));
            return found.ToArray();
        }

        /// <summary>Calls the method on each behaviour of this object that has it.</summary>
        public void SendMessage(string method, object value)
        {
            // A method that no behaviour has is skipped silently here, while Unity's default for
            // SendMessage requires a receiver and logs an error.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b)
                    Engine.Call(b, method, value);
        }

        /// <summary>
        /// Matches the whole name and returns the first object created; Unity's Find also reads a
        /// name holding '/' as a hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

        /// <summary>
        /// A tag no object has gives an empty array here; Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
        public Collider collider => gameObject.GetComponent<Collider>();
        public Renderer renderer => gameObject.GetComponent<Renderer>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        /// <summary>Host: the rotation relative to the parent.</summary>
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // No scale is applied; Unity's world position also multiplies by the parents' scale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.inverse * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 up => rotation * Vector3.up;

        public void Translate(Vector3 v) => position += rotation * v;

        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        /// <summary>Turns forward toward the point, keeping the world's up.</summary>
        public void LookAt(Vector3 point)
        {
            Vector3 f = point - position;
            f.Normalize();
            double pitch = -Math.Asin(Math.Clamp(f.y, -1, 1)) * 180 / Math.PI;
            double yaw = Math.Atan2(f.x, f.z) * 180 / Math.PI;
            rotation = Quaternion.Euler((float)pitch, (float)yaw, 0);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        /// <summary>Host: what AddForce and AddTorque have added, so a throw can be shown.</summary>
        public Vector3 force, torque;

        /// <summary>
        /// The force is only summed for Show; unlike Unity, it never moves the body or changes its
        /// velocity.
        /// </summary>
        public void AddForce(Vector3 f) => force += f;
        public void AddTorque(Vector3 t) => torque += t;
    }

    public class Collider : Component
    {
        /// <summary>Host: the local box.</summary>
        public Vector3 center, size;
        public bool isTrigger;

        /// <summary>The world axis-aligned box around the local box.</summary>
        public Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 a = r * new Vector3(size.x / 2, 0, 0), b = r * new Vector3(0, size.y / 2, 0), c = r * new Vector3(0, 0, size.z / 2);
                return new Bounds
                {
                    center = transform.position + r * center,
                    extents = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y),
                        Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z)),
                };
            }
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object
    {
        internal readonly float length;

        /// <summary>Host: a clip that plays for the given seconds.</summary>
        public AudioClip(string name, float seconds) { this.name = name; length = seconds; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        float playingUntil = float.NegativeInfinity;

        public bool isPlaying => Time.time < playingUntil;

        static readonly List<(AudioSource source, AudioClip clip, float scale)> starting = new List<(AudioSource, AudioClip, float)>();

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            starting.Add((this, clip, volumeScale));
            playingUntil = Time.time + clip.length;
        }

        /// <summary>Host: the mixer's pass at the end of a frame; the clips started since are heard at their source's volume then.</summary>
        public static void Mix()
        {
            foreach (var (source, clip, scale) in starting)
                Console.WriteLine("play " + clip.name + " at volume " + (source.volume * scale).ToString("0.###", CultureInfo.InvariantCulture));
            starting.Clear();
        }
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;

        /// <summary>Host: what the engine's physics would report.</summary>
        public Collision(Collider collider, Vector3 relativeVelocity) { this.collider = collider; this.relativeVelocity = relativeVelocity; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
