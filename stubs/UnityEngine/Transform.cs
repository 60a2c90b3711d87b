// Stands in for Unity's engine API: Transform and RectTransform (stored values, no layout).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get { return _parent; } }
        public int childCount { get { return children.Count; } }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 position
        {
            // Adds the parent's position only; Unity also applies the parents' rotation and scale.
            get { return _parent == null ? m_LocalPosition : _parent.position + m_LocalPosition; }
            set { m_LocalPosition = _parent == null ? value : value + _parent.position * -1f; }
        }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            Link(p);
            position = world;
            go.ApplyActivation(was);
        }

        internal void Link(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this); else Engine.roots.Remove(go);
            _parent = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(go);
        }

        public int GetSiblingIndex()
        {
            return _parent != null ? _parent.children.IndexOf(this) : Engine.roots.IndexOf(go);
        }

        public void SetSiblingIndex(int index)
        {
            _parent.children.Remove(this);
            _parent.children.Insert(index, this);
        }

        internal Transform Replace(Type type)
        {
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.go = go;
            t._parent = _parent;
            t.children = children;
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalScale = m_LocalScale;
            foreach (Transform c in children) c._parent = t;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = t;
            go.comps[0] = t;
            Engine.comps.Add(t);
            destroyed = true;
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        /// <summary>
        /// Same as localPosition here; in Unity the two differ by anchors and pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        /// <summary>
        /// Centred on sizeDelta; Unity derives rect from anchors as well.
        /// </summary>
        public Rect rect { get { return new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y); } }
    }
}
