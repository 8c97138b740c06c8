// Stand-in for the Unity engine: objects, the scene's hierarchy, behaviours and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name = "";
        internal bool destroyed;
        internal static readonly List<Object> pending = new();

        // As in Unity, a destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o) != null;
        static Object Alive(Object o) => o is null || o.destroyed ? null : o;

        // Unity removes destroyed objects once the frame's updates are done.
        public static void Destroy(Object o) => pending.Add(o);
        /// <summary>
        /// No OnDestroy message is sent, unlike Unity.
        /// </summary>
        internal virtual void Remove() => destroyed = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        // A clone with the original's components and children, public fields copied; references to parts of
        // the original point at the clone's parts.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var parts = new Dictionary<Object, Object>();
            var copy = Copy(original, parts);
            // Only public fields carry over; Unity also copies private fields marked
            // SerializeField.
            foreach (var part in parts.Keys.OfType<Component>())
                foreach (var field in part.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = field.GetValue(part);
                    field.SetValue(parts[part], value is Object o && parts.TryGetValue(o, out var own) ? own : value);
                }
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> parts)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            parts[original] = copy;
            parts[original.transform] = copy.transform;
            foreach (var c in original.components.Skip(1))
                parts[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in original.transform.children)
                Copy(child.gameObject, parts).transform.parent = copy.transform;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // Calls a method by name on each behaviour of this object, as Unity sends its messages.
        internal void Send(string method, params object[] args)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, method, args);
        }

        internal override void Remove()
        {
            base.Remove();
            all.Remove(this);
            foreach (var child in transform.children.ToList())
                child.gameObject.Remove();
            foreach (var c in components.ToList())
                c.Remove();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponentInChildren<T>() => !gameObject.activeInHierarchy ? default
            : transform.children.Aggregate(GetComponent<T>(), (found, child) => found != null ? found : child.GetComponentInChildren<T>());

        internal override void Remove()
        {
            base.Remove();
            gameObject.components.Remove(this);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new();
        Transform parentTransform;

        // Setting the parent keeps the local position and rotation.
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter instead keeps the world position and changes the local values.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 position
        {
            // Parent scale is ignored here, whereas Unity's position also scales by each parent's
            // localScale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        internal override void Remove()
        {
            base.Remove();
            parent = null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool Runs => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    // The engine's side: the frame loop, played by the start.
    public static class Engine
    {
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new();

        // A coroutine runs up to its next yield, then waits till the Updates of the frame its wait ends in.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void Call(MonoBehaviour b, string method, params object[] args) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

        static void Call(IEnumerable<MonoBehaviour> behaviours, string method)
        {
            foreach (var b in behaviours.Where(b => b.started && b.Runs))
                Call(b, method);
        }

        // One frame at 50 frames a second in Unity's order; only enabled behaviours on active objects run.
        public static void Frame()
        {
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            // Unity sends Awake and OnEnable before Start, and SetActive in Unity sends OnEnable
            // and OnDisable. This stub sends only Start, on the first frame a behaviour runs.
            foreach (var b in behaviours.Where(b => !b.started && b.Runs))
            {
                b.started = true;
                Call(b, "Start");
            }
            // Runs one fixed step per frame whenever time runs. Unity runs fixed steps by elapsed
            // game time, for example one every other frame at timeScale 0.5.
            if (Time.timeScale > 0)
            {
                Call(behaviours, "FixedUpdate");
                Physics.Simulate();
            }
            Call(behaviours, "Update");
            // Only a destroyed owner drops its coroutines. Unity also stops them when the owner's
            // object is deactivated.
            foreach (var r in routines.ToList().Where(r => r.owner.destroyed || Time.time >= r.until))
            {
                routines.Remove(r);
                if (!r.owner.destroyed) Resume(r.owner, r.routine);
            }
            foreach (var agent in Object.FindObjectsOfType<AI.NavMeshAgent>().Where(a => a.Runs))
                agent.Move();
            Call(behaviours, "LateUpdate");
            foreach (var o in Object.pending.ToList())
                o.Remove();
            Object.pending.Clear();
        }

        // Empties the scene and resets time, input, cursor and random seed.
        public static void Clear()
        {
            foreach (var g in GameObject.all.ToList()) g.Remove();
            routines.Clear();
            Time.time = 0;
            Input.Clear();
            Application.hasQuit = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Random.InitState(1);
        }
    }
}
