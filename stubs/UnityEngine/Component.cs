// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (lifecycle and coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T GetComponentInParent<T>()
        {
            T[] found = GetComponentsInParent<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>
        /// This object first, the root last.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            for (Transform t = transform; t != null; t = t.parentField)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components)
                        if (c is T one)
                            found.Add(one);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            AddInChildren(transform, includeInactive, found);
            return found.ToArray();
        }

        static void AddInChildren<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            foreach (Component c in t.gameObject.components)
                if (c is T one)
                    found.Add(one);
            foreach (Transform child in t.children)
                AddInChildren(child, includeInactive, found);
        }

        internal override void DestroyNow()
        {
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        internal bool awoken;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                    return;
                mEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    StandIn.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal virtual void ActiveChanged(bool active)
        {
            if (active && !awoken)
            {
                awoken = true;
                StandIn.Call(this, "Awake");
            }
            if (mEnabled && awoken)
                StandIn.Call(this, active ? "OnEnable" : "OnDisable");
        }

        internal override void DestroyNow()
        {
            if (mEnabled && awoken && gameObject.activeInHierarchy)
                StandIn.Call(this, "OnDisable");
            if (awoken)
                StandIn.Call(this, "OnDestroy");
            base.DestroyNow();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            public IEnumerator enumerator;
            public int frame;
        }

        readonly List<Routine> mRoutines = new List<Routine>();
        internal bool started;

        internal bool runs { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        /// <summary>
        /// Runs the routine to its first yield at once. Each yield waits one frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Unity's StartCoroutine returns a Coroutine and, on an inactive object, logs an error
            // and starts nothing; this one returns nothing and starts the routine regardless.
            Routine r = new Routine { enumerator = routine };
            mRoutines.Add(r);
            Step(r);
        }

        public void StopAllCoroutines() { mRoutines.Clear(); }

        void Step(Routine r)
        {
            try
            {
                if (r.enumerator.MoveNext())
                {
                    r.frame = Time.frameCount;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            mRoutines.Remove(r);
        }

        internal void RunRoutines()
        {
            foreach (Routine r in mRoutines.ToArray())
            {
                if (!mRoutines.Contains(r))
                    continue;
                if (Time.frameCount > r.frame)
                    Step(r);
            }
        }

        internal override void ActiveChanged(bool active)
        {
            // Coroutines end when their object is deactivated.
            if (!active)
                mRoutines.Clear();
            base.ActiveChanged(active);
        }
    }
}
