// Stand-in for the Unity engine: Transform and RectTransform (hierarchy and positions; no rendering).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.Euler(0f, 0f, 0f);
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get => m_Parent;
            // Unlike Unity, no warning is logged when this setter is used on a RectTransform.
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public IEnumerator GetEnumerator() => new List<Transform>(m_Children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (m_Destroyed || parent == m_Parent) return;
            if (parent != null && (parent == this || parent.IsChildOf(this)))
            {
                Debug.LogError("Cannot make a transform a child of itself or of one of its children.");
                return;
            }
            var worldPos = position;
            var worldScale = lossyScale;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                var ps = parent != null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (gameObject != null) Lifecycle.RefreshActivation(gameObject);
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.m_Parent)
                if (t == parent) return true;
            return false;
        }

        public Transform Find(string n)
        {
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_Children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Lifecycle.RootIndex(this);

        public void SetSiblingIndex(int index)
        {
            // On a root Transform this does nothing here, while Unity reorders the root objects of
            // the scene.
            if (m_Parent == null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // ---- positions (rotation is kept but not applied: nothing is rendered here) ----
        public virtual Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        /// <summary>
        /// This is internal here, while Unity exposes lossyScale publicly.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                var s = m_LocalScale;
                for (var p = m_Parent; p != null; p = p.m_Parent)
                    s = new Vector3(s.x * p.m_LocalScale.x, s.y * p.m_LocalScale.y, s.z * p.m_LocalScale.z);
                return s;
            }
        }

        public Vector3 position
        {
            get => m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            var lp = localPosition;
            var p = new Vector3(lp.x + position.x * m_LocalScale.x, lp.y + position.y * m_LocalScale.y, lp.z + position.z * m_LocalScale.z);
            return m_Parent != null ? m_Parent.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = m_Parent != null ? m_Parent.InverseTransformPoint(position) : position;
            var lp = localPosition;
            return new Vector3(Div(p.x - lp.x, m_LocalScale.x), Div(p.y - lp.y, m_LocalScale.y), Div(p.z - lp.z, m_LocalScale.z));
        }

        internal virtual void CopyValuesFrom(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition;
            m_LocalRotation = src.m_LocalRotation;
            m_LocalScale = src.m_LocalScale;
        }

        // Replaces 'old' in the tree (used when a Transform becomes a RectTransform).
        internal void TakeOver(Transform old)
        {
            CopyValuesFrom(old);
            m_Parent = old.m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            foreach (var c in old.m_Children) { c.m_Parent = this; m_Children.Add(c); }
            old.m_Children.Clear();
            old.m_Parent = null;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchoredPosition;
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal float m_PosZ;

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        public enum Axis { Horizontal, Vertical }

        // The size along the axis becomes the given one, the anchors staying where they are.
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize(out _);
            if (axis == Axis.Horizontal)
                m_SizeDelta = new Vector2(size - ps.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y);
            else
                m_SizeDelta = new Vector2(m_SizeDelta.x, size - ps.y * (m_AnchorMax.y - m_AnchorMin.y));
        }

        // Size of the parent's rectangle; a root rectangle lies in a screen-sized space.
        private Vector2 ParentSize(out Vector2 parentMin)
        {
            if (m_Parent is RectTransform prt)
            {
                var r = prt.rect;
                parentMin = new Vector2(r.x, r.y);
                return new Vector2(r.width, r.height);
            }
            parentMin = new Vector2(0f, 0f);
            return new Vector2(0f, 0f);
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize(out _);
                float w = ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y);
            set
            {
                var cur = offsetMin;
                float dx = value.x - cur.x, dy = value.y - cur.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * (1f - m_Pivot.x), m_AnchoredPosition.y + dy * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y));
            set
            {
                var cur = offsetMax;
                float dx = value.x - cur.x, dy = value.y - cur.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * m_Pivot.x, m_AnchoredPosition.y + dy * m_Pivot.y);
            }
        }

        // The pivot's place in the parent's space, less anchoredPosition.
        private Vector2 AnchorReference()
        {
            var ps = ParentSize(out var pmin);
            return new Vector2(
                pmin.x + ps.x * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                pmin.y + ps.y * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        public override Vector3 localPosition
        {
            get
            {
                var a = AnchorReference();
                return new Vector3(m_AnchoredPosition.x + a.x, m_AnchoredPosition.y + a.y, m_PosZ);
            }
            set
            {
                var a = AnchorReference();
                m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
                m_PosZ = value.z;
            }
        }

        internal override void CopyValuesFrom(Transform src)
        {
            base.CopyValuesFrom(src);
            if (src is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_AnchoredPosition = r.m_AnchoredPosition;
                m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot; m_PosZ = r.m_PosZ;
            }
            else
            {
                m_AnchoredPosition = new Vector2(src.m_LocalPosition.x, src.m_LocalPosition.y);
                m_PosZ = src.m_LocalPosition.z;
            }
        }
    }

    public class UnityException : SystemException
    {
        public UnityException(string message) : base(message) { }
    }
}
