// Stand-in for the Unity engine: Transform, the parent and ordered children of a GameObject.
// Positions only: there is no rotation or scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.position + localPosition; }
            set { localPosition = parentField == null ? value : value - parentField.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// The first direct child of that name, or null.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform child in children)
                if (child.name == n)
                    return child;
            return null;
        }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentField != null)
                parentField.children.Remove(this);
            parentField = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
                position = world;
            gameObject.ApplyActive();
        }
    }
}
