// Stand-in for the Unity engine: GameObject, with its components, activation and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        // A prefab loaded from Resources: never in the scene, so its scripts get no Awake or Update.
        internal bool isTemplate;
        // activeInHierarchy as last applied to the behaviours, to find what activation changed.
        internal bool appliedActive;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            appliedActive = true;
        }

        internal static GameObject Template(string name)
        {
            GameObject go = new GameObject(name);
            go.isTemplate = true;
            go.appliedActive = false;
            return go;
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && !isTemplate && activeSelfField && (transform.parentField == null || transform.parentField.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelfField = value;
            ApplyActive();
        }

        /// <summary>
        /// Runs Awake and OnEnable, or OnDisable, on this object and its children wherever
        /// activeInHierarchy changed since last applied.
        /// </summary>
        internal void ApplyActive()
        {
            bool now = activeInHierarchy;
            if (now != appliedActive)
            {
                appliedActive = now;
                foreach (Component c in components.ToArray())
                    if (c is Behaviour b)
                        b.ActiveChanged(now);
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.ApplyActive();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
                StandIn.behaviours.Add(mb);
            if (c is Behaviour b && activeInHierarchy)
                b.ActiveChanged(true);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        /// <summary>
        /// Calls the method of that name on every component that has one, with value when the
        /// method takes a parameter. Inactive objects get no messages.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in components.ToArray())
                StandIn.Call(c, methodName, value);
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
                c.DestroyNow();
            if (transform.parentField != null)
                transform.parentField.children.Remove(transform);
            destroyed = true;
        }
    }
}
