// Stand-in for Unity's engine (UnityEngine): only what the game's scripts and the start call, and the frame loop
// that plays a scene. Nothing is drawn or heard; physics is boxes along the axes, gravity and landing on a box.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Every frame lasts a fixed 1/64 s of engine time, scaled by timeScale; in Unity,
        /// deltaTime follows the real frame rate.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The values live only in memory for the process, where Unity's PlayerPrefs are saved to
        /// disk.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        public static bool quitting { get; private set; }
        /// <summary>
        /// Only sets a flag the host checks; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => quitting = true;
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// The object and its children leave the scene at once; Unity's Destroy waits until the end
        /// of the current frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
            Engine.objects.Remove(obj);
            foreach (var child in obj.transform.children) Destroy(child.gameObject);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original, original.name + "(Clone)");
            copy.transform.SetPositionAndRotation(position, rotation);
            return copy;
        }

        static GameObject Copy(GameObject original, string name)
        {
            var copy = new GameObject(name) { tag = original.tag, active = original.active };
            copy.transform.position = original.transform.position;
            foreach (var component in original.components)
            {
                // A shallow member copy: references a component holds are not remapped to the
                // copy, whereas Unity's Instantiate points references to the original's own parts
                // at the clone.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, child.gameObject.name).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, destroyed;

        // A new object joins the loaded scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool enabled = true;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    // Only the identity rotation is used: there is no turning and no scale.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 worldPosition;
        public Quaternion rotation;

        // Children keep their offset from their parent.
        public Vector3 position
        {
            get => worldPosition;
            set
            {
                var move = value - worldPosition;
                worldPosition = value;
                foreach (var child in children) child.position += move;
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
        public void Translate(Vector3 translation) => position += translation;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Members).Invoke(this, null));

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force * (1 / mass);
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size;
        internal Vector3 min => transform.position + center - size * 0.5f;
        internal Vector3 max => transform.position + center + size * 0.5f;
    }

    public class Collision
    {
        public readonly GameObject gameObject;
        internal Collision(GameObject gameObject) { this.gameObject = gameObject; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until code clears it; Unity's AudioSource stops by itself when the
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => values[name] = value;
        /// <summary>
        /// The trigger stays stored as 1 and is never consumed, unlike Unity, which resets a
        /// trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => values[name] = 1;
    }

    public class MeshRenderer : Component { }

    public class SkinnedMeshRenderer : Component { }

    public class Canvas : Component { }

    // The host's side of the engine: the loaded scene's objects and the frame loop that plays them.
    public static class Engine
    {
        public const float FrameTime = 1f / 64;
        const float Gravity = -9.81f, Touch = 0.001f;
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> coroutines = new();
        internal static HashSet<(BoxCollider, BoxCollider)> contacts = new();

        // Plays one frame: Start where due, physics, Update, the coroutines that are due, LateUpdate.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Call("Start", true);
            Physics();
            Call("Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner.gameObject.destroyed)
                {
                    coroutines.Remove(coroutine);
                }
                else if (Time.time >= coroutine.resumeAt)
                {
                    coroutines.Remove(coroutine);
                    Resume(coroutine.owner, coroutine.routine);
                }
            }
            Call("LateUpdate");
            Time.frameCount++;
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static List<T> Active<T>() where T : Component =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        // Start goes to the scripts not yet started, the other calls to those started.
        static void Call(string message, bool start = false)
        {
            // The scripts' enabled flag is ignored here; Unity sends no Start or Update to a
            // disabled MonoBehaviour.
            foreach (var script in Active<MonoBehaviour>().Where(s => s.started != start))
            {
                script.started = true;
                Send(script, message);
            }
        }

        static void Send(MonoBehaviour script, string message, object argument = null)
        {
            if (script.gameObject.destroyed || !script.gameObject.activeInHierarchy) return;
            var method = script.GetType().GetMethod(message, Members);
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        static void Send(GameObject obj, string message, object argument)
        {
            foreach (var script in obj.components.OfType<MonoBehaviour>().ToList()) Send(script, message, argument);
        }

        static bool Apart(float minA, float maxA, float minB, float maxB) => minA > maxB + Touch || minB > maxA + Touch;

        static bool Overlap(BoxCollider a, BoxCollider b) =>
            !Apart(a.min.x, a.max.x, b.min.x, b.max.x) && !Apart(a.min.y, a.max.y, b.min.y, b.max.y) && !Apart(a.min.z, a.max.z, b.min.z, b.max.z);

        static void Physics()
        {
            var boxes = Active<BoxCollider>();
            foreach (var body in Active<Rigidbody>())
            {
                var box = body.GetComponent<BoxCollider>();
                float bottom = box?.min.y ?? 0;
                body.velocity += Vector3.up * (Gravity * Time.deltaTime);
                body.transform.position += body.velocity * Time.deltaTime;
                if (box == null) continue;
                // A body that falls onto a solid box without a rigidbody stops on its top.
                foreach (var ground in boxes.Where(b => !b.isTrigger && b.GetComponent<Rigidbody>() == null))
                {
                    float top = ground.max.y;
                    if (bottom >= top - Touch && box.min.y < top && Overlap(box, ground))
                    {
                        var position = body.transform.position;
                        body.transform.position = new Vector3(position.x, top - box.center.y + box.size.y * 0.5f, position.z);
                        body.velocity.y = 0;
                    }
                }
            }

            var touching = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    // Any two overlapping boxes on different objects make contact, even when
                    // neither has a Rigidbody; Unity reports collisions and triggers only where a
                    // Rigidbody is involved.
                    if (boxes[i].gameObject != boxes[j].gameObject && Overlap(boxes[i], boxes[j])) touching.Add((boxes[i], boxes[j]));
                }
            }
            foreach (var (a, b) in touching.Except(contacts).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter", b);
                    Send(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                    Send(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
                }
            }
            foreach (var (a, b) in contacts.Except(touching).Where(p => !p.Item1.isTrigger && !p.Item2.isTrigger).ToList())
            {
                Send(a.gameObject, "OnCollisionExit", new Collision(b.gameObject));
                Send(b.gameObject, "OnCollisionExit", new Collision(a.gameObject));
            }
            contacts = touching;
        }
    }
}
