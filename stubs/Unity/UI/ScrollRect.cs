// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect; a normalized position moves the content; drags move nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped,
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        // Bounds in the view's local space, per axis (0 = x, 1 = y).
        private readonly float[] m_ViewMin = new float[2], m_ViewSize = new float[2];
        private readonly float[] m_ContentMin = new float[2], m_ContentSize = new float[2];

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        /// <summary>
        /// Unity moves the content by this velocity each frame when inertia is on; here it is only
        /// stored, and StopMovement or a normalized-position set zeroes it.
        /// </summary>
        public Vector2 velocity { get; set; }
        public float verticalScrollbarSpacing { get; set; }

        /// <summary>
        /// Unity raises this from its per-frame update whenever the content or bounds have moved;
        /// this stub never invokes it, so setting a normalized position sends no event.
        /// </summary>
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        private RectTransform viewRect => viewport != null ? viewport : transform as RectTransform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalizedPosition(1);
            set => SetNormalizedPosition(value, 1);
        }

        public virtual void StopMovement()
        {
            velocity = Vector2.zero;
        }

        private static float Axis(Vector2 v, int axis) => axis == 0 ? v.x : v.y;
        private static Vector2 WithAxis(Vector2 v, int axis, float value) => axis == 0 ? new Vector2(value, v.y) : new Vector2(v.x, value);
        private static Vector3 WithAxis(Vector3 v, int axis, float value) => axis == 0 ? new Vector3(value, v.y, v.z) : new Vector3(v.x, value, v.z);

        private bool UpdateBounds()
        {
            RectTransform view = viewRect;
            if (content == null || view == null) return false;

            Rect v = view.rect;
            m_ViewMin[0] = v.x; m_ViewMin[1] = v.y;
            m_ViewSize[0] = v.width; m_ViewSize[1] = v.height;

            Rect c = content.rect;
            Vector3 a = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.x, c.y, 0f)));
            Vector3 b = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.x + c.width, c.y + c.height, 0f)));
            m_ContentMin[0] = Math.Min(a.x, b.x); m_ContentMin[1] = Math.Min(a.y, b.y);
            m_ContentSize[0] = Math.Abs(b.x - a.x); m_ContentSize[1] = Math.Abs(b.y - a.y);

            // Content smaller than the view counts as view-sized, grown around its pivot.
            Vector2 pivot = content.pivot;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = m_ViewSize[axis] - m_ContentSize[axis];
                if (excess > 0f)
                {
                    m_ContentMin[axis] -= excess * Axis(pivot, axis);
                    m_ContentSize[axis] = m_ViewSize[axis];
                }
            }
            return true;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (!UpdateBounds()) return 0f;
            if (m_ContentSize[axis] <= m_ViewSize[axis] || Mathf.Approximately(m_ContentSize[axis], m_ViewSize[axis]))
                return m_ViewMin[axis] > m_ContentMin[axis] ? 1f : 0f;
            return (m_ViewMin[axis] - m_ContentMin[axis]) / (m_ContentSize[axis] - m_ViewSize[axis]);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (!UpdateBounds()) return;
            float hiddenLength = m_ContentSize[axis] - m_ViewSize[axis];
            float contentMinPosition = m_ViewMin[axis] - value * hiddenLength;
            Vector3 localPosition = content.localPosition;
            float current = axis == 0 ? localPosition.x : localPosition.y;
            float newLocalPosition = current + contentMinPosition - m_ContentMin[axis];
            if (Math.Abs(current - newLocalPosition) > 0.01f)
            {
                content.localPosition = WithAxis(localPosition, axis, newLocalPosition);
                velocity = WithAxis(velocity, axis, 0f);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData) { }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
