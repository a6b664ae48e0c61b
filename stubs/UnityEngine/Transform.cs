// Stand-in for UnityEngine.Transform and RectTransform: parent/child order and lookups, and a simple
// placement model (world position = parent's world position + localPosition; world euler angles =
// sum of the local ones; scale is local only). RectTransform values are plain stored numbers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform m_parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 m_localPosition;
        Vector3 m_localScale = new Vector3(1, 1, 1);
        Vector3 m_localEulerAngles;

        public Transform parent
        {
            get { return m_parent; }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 position
        {
            // Unity applies the parent's rotation and scale to localPosition, and a rotated or
            // scaled parent moves its children accordingly, but here the parent's position is only
            // added.
            get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localEulerAngles; }
            set { m_localEulerAngles = Normalize(value); }
        }

        public Vector3 eulerAngles
        {
            get { return m_parent == null ? m_localEulerAngles : Normalize(m_parent.eulerAngles + m_localEulerAngles); }
            set { localEulerAngles = m_parent == null ? value : value - m_parent.eulerAngles; }
        }

        static Vector3 Normalize(Vector3 v)
        {
            return new Vector3(Angle(v.x), Angle(v.y), Angle(v.z));
        }

        static float Angle(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles = m_localEulerAngles + new Vector3(xAngle, yAngle, zAngle);
        }

        // Keeps the world position and rotation; activity changes (Awake, coroutines) follow.
        public void SetParent(Transform p)
        {
            Vector3 pos = position, euler = eulerAngles;
            bool was = gameObject.activeInHierarchy;
            AttachTo(p);
            position = pos;
            eulerAngles = euler;
            EngineHost.HierarchyChanged(was, gameObject);
        }

        internal void AttachTo(Transform p)
        {
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = p;
            if (p != null) p.children.Add(this);
        }

        // Used when AddComponent<RectTransform> replaces a plain Transform.
        internal void ReplaceWith(Transform t)
        {
            t.m_localPosition = m_localPosition;
            t.m_localScale = m_localScale;
            t.m_localEulerAngles = m_localEulerAngles;
            t.m_parent = m_parent;
            if (m_parent != null) m_parent.children[m_parent.children.IndexOf(this)] = t;
            t.children = children;
            foreach (Transform child in children) child.m_parent = t;
            gameObject.components[0] = t;
            destroyed = true;
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException, while Unity
            // throws a UnityException about the child being out of bounds.
            return children[index];
        }

        // Direct children by name, inactive ones included.
        public Transform Find(string n)
        {
            // A '/' in n is not read as a path here, while Unity's Transform.Find walks down one
            // level for each segment.
            foreach (Transform child in children)
                if (child.name == n) return child;
            return null;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.SetParent(null);
        }

        public void SetAsLastSibling()
        {
            if (m_parent == null) return;
            m_parent.children.Remove(this);
            m_parent.children.Add(this);
        }

        public int GetSiblingIndex()
        {
            return m_parent == null ? 0 : m_parent.children.IndexOf(this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }
}
