// Stand-in for the Unity engine: objects, the scene's hierarchy, behaviours and the frame loop, plain and
// only with the members that the game's scripts and the start call.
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
        internal static readonly List<Object> pending = new List<Object>();

        // As in Unity, a destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o) != null;
        static Object Alive(Object o) => o is null || o.destroyed ? null : o;
        public override string ToString() => name;

        // Unity removes destroyed objects once the frame's updates are done.
        public static void Destroy(Object o) => pending.Add(o);
        internal virtual void Remove() => destroyed = true;

        // A clone of the original's GameObject with its components and children: public fields are copied, and
        // references to parts of the original point at the clone's parts.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = Copy(source, map);
            foreach (var pair in map.Where(p => p.Key is Component))
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out var part) ? part : value);
                }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            for (int i = 0; i < source.transform.childCount; i++)
                Copy(source.transform.GetChild(i).gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live<T>().Where(o => !(o is Component c) || c.gameObject.activeInHierarchy).ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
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
            for (int i = transform.childCount - 1; i >= 0; i--)
                transform.GetChild(i).gameObject.Remove();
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

        public T GetComponentInChildren<T>()
        {
            if (!gameObject.activeInHierarchy) return default;
            var own = GetComponent<T>();
            for (int i = 0; own == null && i < transform.childCount; i++)
                own = transform.GetChild(i).GetComponentInChildren<T>();
            return own;
        }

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
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        // Setting the parent keeps the local position and rotation.
        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;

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

        // A coroutine runs at once up to its first yield, then after the Updates of the frame its wait ends in.
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    // The engine's side: the frame loop, run by the start and the tests.
    public static class Engine
    {
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

        internal static List<T> Live<T>() => GameObject.all.ToList().SelectMany(g => g.components).OfType<T>().ToList();

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        // One frame at 50 frames a second, in Unity's order; only enabled behaviours on active objects run.
        public static void Frame()
        {
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            var behaviours = Live<MonoBehaviour>();
            foreach (var b in behaviours.Where(b => !b.started && b.Runs))
            {
                b.started = true;
                Call(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                Call(behaviours, "FixedUpdate");
                Physics.Simulate();
            }
            Call(behaviours, "Update");
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed) routines.Remove(r);
                else if (Time.time >= r.until) { routines.Remove(r); Resume(r.owner, r.routine); }
            }
            foreach (var agent in Live<AI.NavMeshAgent>().Where(a => a.Runs))
                agent.Move();
            Call(behaviours, "LateUpdate");
            foreach (var o in Object.pending.ToList())
                o.Remove();
            Object.pending.Clear();
        }

        static void Call(List<MonoBehaviour> behaviours, string method)
        {
            foreach (var b in behaviours.Where(b => b.started && b.Runs))
                Call(b, method);
        }

        internal static void Call(MonoBehaviour b, string method, params object[] args) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

        // Empties the scene and resets time, input and the random seed, for a new scene.
        public static void Clear()
        {
            foreach (var g in GameObject.all.ToList()) g.Remove();
            routines.Clear();
            Object.pending.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Input.Clear();
            Application.hasQuit = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Random.InitState(1);
        }
    }
}
