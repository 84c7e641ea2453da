// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour and the
// RequireComponent / SerializeField attributes. Lifecycle calls (Awake, OnEnable, OnDisable, OnDestroy) follow
// Unity's documented order; the per-frame calls (Start, Update, OnGUI) are made by Host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned in this stub: passing a component fails on the cast,
            // whereas Unity clones that component's GameObject and returns the copy's matching
            // component.
            Transform t = ((GameObject)(Object)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject g = GameObject.Copy((GameObject)(Object)original, null);
            g.name = original.name + "(Clone)";
            g.transform.lp = position;
            g.transform.lr = rotation;
            if (g.Live)
            {
                g.Propagate(true);
            }
            return (T)(Object)g;
        }

        // Inside a frame the destruction waits for the frame's end, as Unity documents.
        public static void Destroy(Object obj)
        {
            // Only a live GameObject is destroyed here, and a component or any other object passed
            // in is ignored, whereas Unity's Destroy also removes a single component from its
            // GameObject.
            if (obj is GameObject g && g)
            {
                if (Host.inFrame)
                {
                    GameObject.doomed.Add(g);
                }
                else
                {
                    // Outside a frame the object and its children are destroyed at once, whereas
                    // Unity always delays the actual destruction until after the current update
                    // loop.
                    g.Kill();
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;

        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object", true)
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        // inScene is false for prefab assets loaded by Resources: they get no lifecycle calls and are not found.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene)
            {
                scene.Add(this);
            }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool Live => inScene && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (inScene && !destroyed && was != activeInHierarchy)
            {
                Propagate(!was);
            }
        }

        // This object and its active children became active (Awake, OnEnable) or inactive (OnDisable).
        internal void Propagate(bool active)
        {
            foreach (MonoBehaviour m in Host.Ordered(components).ToList())
            {
                if (active)
                {
                    m.Activate();
                }
                else
                {
                    m.Deactivate();
                }
            }
            foreach (Transform c in transform.children.ToList())
            {
                if (c.gameObject.activeSelf)
                {
                    c.gameObject.Propagate(active);
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            List<Component> added = new List<Component>();
            Component c = Add(componentType, new HashSet<Type>(), added);
            if (Live)
            {
                foreach (MonoBehaviour m in Host.Ordered(added))
                {
                    m.Activate();
                }
            }
            return c;
        }

        // Required types the object lacks come first; a type already being added is not added again (cycles).
        Component Add(Type type, HashSet<Type> busy, List<Component> added)
        {
            busy.Add(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!busy.Contains(r.type) && Find(r.type) == null)
                {
                    Add(r.type, busy, added);
                }
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            added.Add(c);
            return c;
        }

        Component Find(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        // This object and its descendants, parents first; with activeOnly, inactive branches are left out.
        internal List<GameObject> Subtree(bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            if (!activeOnly || activeInHierarchy)
            {
                list.Add(this);
                foreach (Transform c in transform.children)
                {
                    list.AddRange(c.gameObject.Subtree(activeOnly));
                }
            }
            return list;
        }

        public void BroadcastMessage(string methodName, object parameter = null)
        {
            bool received = false;
            foreach (MonoBehaviour m in Subtree(true).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
            {
                if (!m.destroyed)
                {
                    received |= m.Send(methodName, parameter);
                }
            }
            if (!received)
            {
                // A missing receiver is only logged here, whereas Unity, with its default
                // RequireReceiver option, reports it as an error.
                Debug.Log("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(g => g.tag == tag && g.Live);

        // A new scene object with the same name, tag, active state, local pose, components (serialized fields
        // copied) and children.
        internal static GameObject Copy(GameObject src, Transform parent)
        {
            GameObject g = new GameObject(src.name, true) { tag = src.tag, activeSelf = src.activeSelf };
            if (parent != null)
            {
                g.transform.p = parent;
                parent.children.Add(g.transform);
            }
            g.transform.lp = src.transform.lp;
            g.transform.lr = src.transform.lr;
            foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = g;
                g.components.Add(n);
                // Serialized fields are copied as they stand, and only arrays get a new shallow
                // copy. So lists and nested serializable objects stay shared with the original,
                // and references to objects inside the source hierarchy still point at the source.
                // Unity instead copies serialized data by value and remaps such references to the
                // clone.
                for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                        {
                            object v = f.GetValue(c);
                            f.SetValue(n, v is Array a ? a.Clone() : v);
                        }
                    }
                }
            }
            foreach (Transform child in src.transform.children)
            {
                Copy(child.gameObject, g.transform);
            }
            return g;
        }

        // OnDisable where enabled and active, then OnDestroy where awoken, for this object and its children.
        internal void Kill()
        {
            if (destroyed)
            {
                return;
            }
            List<GameObject> all = Subtree(false);
            foreach (MonoBehaviour m in all.Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                m.Deactivate();
            }
            foreach (MonoBehaviour m in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken).ToList())
            {
                m.Send("OnDestroy", null);
            }
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                scene.Remove(g);
            }
            transform.p?.children.Remove(transform);
            MonoBehaviour.timers.RemoveAll(t => t.owner.destroyed);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.Subtree(true).SelectMany(g => g.GetComponents<T>()).ToArray();

        public void BroadcastMessage(string methodName, object parameter = null) => gameObject.BroadcastMessage(methodName, parameter);
    }

    // Position and rotation are stored local to the parent; the world values are derived. No scale.
    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;

        // Reparenting keeps the world pose.
        public Transform parent
        {
            get => p;
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                bool was = gameObject.activeInHierarchy;
                p?.children.Remove(this);
                p = value;
                p?.children.Add(this);
                position = pos;
                rotation = rot;
                if (gameObject.inScene && was != gameObject.activeInHierarchy)
                {
                    gameObject.Propagate(!was);
                }
            }
        }

        public Vector3 position
        {
            get => p == null ? lp : p.position + p.rotation * lp;
            set => lp = p == null ? value : Quaternion.Inverse(p.rotation) * (value - p.position);
        }

        public Quaternion rotation
        {
            get => p == null ? lr : p.rotation * lr;
            set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only direct children are searched, by exact name, whereas Unity's Transform.Find also
        /// takes a slash-separated path down into descendants.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    Toggled();
                }
            }
        }

        internal virtual void Toggled()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        internal static List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        public bool useGUILayout { get; set; } = true;

        internal bool Live => enabled && awoken && !destroyed && gameObject.Live;

        internal override void Toggled()
        {
            if (awoken && !destroyed && gameObject.Live)
            {
                Send(enabled ? "OnEnable" : "OnDisable", null);
            }
        }

        internal void Activate()
        {
            if (destroyed || !gameObject.Live)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Send("Awake", null);
            }
            if (Live)
            {
                Send("OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (awoken && enabled)
            {
                Send("OnDisable", null);
            }
        }

        // Calls the script method of that name (any visibility, taking no or one argument); false when there is none.
        // An exception is reported through Host.Output and the caller goes on.
        internal bool Send(string method, object arg)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                }
                methods[(GetType(), method)] = m;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
            }
            catch (Exception e)
            {
                Host.Output("Exception: " + e.GetType().Name + ": " + e.Message);
            }
            return true;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            timers.Add(new Timer { owner = this, method = methodName, due = Time.now + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) => timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName);

        public bool IsInvoking(string methodName) => timers.Any(t => ReferenceEquals(t.owner, this) && t.method == methodName);

        // Fires the timers due by the current game time, earliest first; a repeating one is rescheduled.
        internal static void RunTimers()
        {
            foreach (Timer t in timers.Where(t => t.due <= Time.now + 1e-6).OrderBy(t => t.due).ToList())
            {
                if (!timers.Contains(t) || t.owner.destroyed)
                {
                    continue;
                }
                if (t.rate > 0f)
                {
                    t.due += t.rate;
                }
                else
                {
                    timers.Remove(t);
                }
                t.owner.Send(t.method, null);
            }
        }
    }
}
