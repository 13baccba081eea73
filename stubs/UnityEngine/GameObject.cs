// Stand-in for the Unity engine (not the real UnityEngine): game objects and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A game object lists its components, with its Transform first, and joins the engine's object
    /// list. It is active only while it and every parent are active, and becoming active awakes any
    /// component not yet awoken.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool m_active = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool active)
        {
            this.name = name;
            m_active = active;
            transform = new Transform { gameObject = this, awoken = true };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            m_active = value;
            if (activeInHierarchy) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, found, includeInactive);
        }

        /// <summary>Calls every component's method of that name, with the value when the method takes one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value != null);
                // Unlike Unity, which by default logs an error when no component takes the
                // message, a message nothing receives is ignored silently here.
                if (m != null) Engine.Invoke(m, c, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            foreach (Transform child in transform) child.gameObject.DestroyNow();
            destroyed = transform.destroyed = true;
            transform.SetParent(null);
            Engine.objects.Remove(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value); } }

        public void SetParent(Transform value)
        {
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = value;
            if (value != null) value.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Unity's Transform.Find also accepts a slash-separated path of descendants; this stub
        /// matches only the exact name of a direct child.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal override void DestroyNow() { gameObject.DestroyNow(); }
    }
}
