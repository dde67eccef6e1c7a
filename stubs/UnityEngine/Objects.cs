// Stand-in for the Unity engine (UnityEngine.dll), not the engine itself: the scene graph of
// GameObjects and their components, with only the members that the project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            // Only a null reference is false here; in Unity a destroyed object also tests false.
            return !ReferenceEquals(o, null);
        }

        // Deep copy of a GameObject with its components and children, placed under parent.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.parent = parent;
            copy.activeSelf = original.activeSelf;
            foreach (var c in original.components)
            {
                if (!(c is Transform))
                    copy.Attach(c.CloneFor(copy));
            }
            foreach (var child in original.transform.children.ToArray())
                Instantiate(child.gameObject, copy.transform).name = child.gameObject.name;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            PlayerLoop.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            // Activation calls neither OnEnable nor Awake here; Awake waits for the next Frame,
            // whereas Unity calls both inside SetActive.
            if (wasActive && !value)
                Disabled();
        }

        void Disabled()
        {
            foreach (var c in components.ToArray())
                (c as MonoBehaviour)?.Call("OnDisable");
            foreach (var child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.Disabled();
            }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour behaviour)
                PlayerLoop.behaviours.Add(behaviour);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
            {
                if (c is T found)
                    return found;
            }
            return null;
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            // Awake waits for the next Frame in this stub; Unity calls it inside AddComponent on
            // an active object.
            Attach(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Active objects only, as in Unity.
        public static GameObject Find(string name)
        {
            return PlayerLoop.objects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool bAwoken;
        internal bool bStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(routine);
            // Unity refuses to start a coroutine on an inactive object and stops coroutines on
            // deactivation; this stub does neither.
            if (co.Step())
                PlayerLoop.coroutines.Add(co);
            return co;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override Component CloneFor(GameObject owner)
        {
            var c = (MonoBehaviour)base.CloneFor(owner);
            c.bAwoken = c.bStarted = false;
            return c;
        }

        // Calls one of the script's own message methods (Awake, Start, Update, OnDisable); an exception is logged.
        static readonly Dictionary<string, System.Reflection.MethodInfo> methods = new Dictionary<string, System.Reflection.MethodInfo>();

        internal void Call(string message)
        {
            System.Reflection.MethodInfo method;
            string key = GetType().FullName + "." + message;
            if (!methods.TryGetValue(key, out method))
                methods[key] = method = GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
                return;
            try
            {
                method.Invoke(this, null);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_Parent;

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                m_Parent?.children.Remove(this);
                m_Parent = value;
                m_Parent?.children.Add(this);
            }
        }

        public Transform Find(string n)
        {
            // Direct children only: a name with / finds nothing here, whereas Unity's Find follows
            // it as a path.
            return children.Find(t => t.name == n);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
    }
}
