// Stand-in for the Unity engine: the base of every engine object, with the engine's null test,
// deferred and timed Destroy, and Instantiate.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId;
        readonly int mId = ++sNextId;
        internal bool destroyed;
        // Bytes of the file a loaded asset was read from; 0 for objects made at run time.
        internal long byteSize;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null and is false as a bool, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }

        public override int GetHashCode() { return mId; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>
        /// Carried out at the end of the frame in which t seconds of game time have passed.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
                StandIn.destroys.Add(new StandIn.DueDestroy { obj = obj, time = Time.time + t });
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
                obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>
        /// Copies a GameObject with its components (their serialized fields) and children. The copy
        /// is built inactive, then activated, so its Awake sees the copied fields.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject clone = Copy(source, null);
            clone.SetActive(source.activeSelf);
            return clone;
        }

        static GameObject Copy(GameObject source, Transform parent)
        {
            GameObject clone = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            if (parent == null)
                clone.SetActive(false);
            else
            {
                clone.activeSelfField = source.activeSelf;
                clone.transform.SetParent(parent, false);
            }
            clone.transform.localPosition = source.transform.localPosition;
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform)
                    continue;
                Component copy = clone.AddComponent(c.GetType());
                // Fields declared by the engine's own classes are its internal state, not data.
                for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, f.GetValue(c));
            }
            foreach (Transform child in source.transform.children.ToArray())
                Copy(child.gameObject, clone.transform);
            return clone;
        }
    }
}
