// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect; a drag moves the content, out-of-bounds content snaps back, no inertia.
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

        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private bool m_Dragging;
        private Vector2 m_PointerStartLocalCursor;
        private Vector2 m_ContentStartPosition;

        // Bounds in the view's local space, per axis (0 = x, 1 = y).
        private readonly float[] m_ViewMin = new float[2], m_ViewSize = new float[2];
        private readonly float[] m_ContentMin = new float[2], m_ContentSize = new float[2];

        private RectTransform m_PrevContent;
        private Vector2 m_PrevPosition;
        private float[] m_PrevBounds = new float[8];

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public Vector2 velocity { get; set; }
        public float verticalScrollbarSpacing { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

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

        // How far the content must move so that it covers the view, after moving it by delta.
        private Vector2 CalculateOffset(Vector2 delta)
        {
            if (movementType == MovementType.Unrestricted) return Vector2.zero;
            float[] offset = new float[2];
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical) continue;
                float min = m_ContentMin[axis] + Axis(delta, axis);
                float max = min + m_ContentSize[axis];
                float minOffset = m_ViewMin[axis] - min;
                float maxOffset = m_ViewMin[axis] + m_ViewSize[axis] - max;
                if (minOffset < -0.001f) offset[axis] = minOffset;
                else if (maxOffset > 0.001f) offset[axis] = maxOffset;
            }
            return new Vector2(offset[0], offset[1]);
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            return (1f - 1f / (Math.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Math.Sign(overStretching);
        }

        private void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = content.anchoredPosition;
            if (!horizontal) position.x = current.x;
            if (!vertical) position.y = current.y;
            if (position != current) content.anchoredPosition = position;
        }

        private bool LocalCursor(PointerEventData eventData, out Vector2 local)
        {
            return RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out local);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || content == null) return;
            UpdateBounds();
            m_PointerStartLocalCursor = Vector2.zero;
            LocalCursor(eventData, out m_PointerStartLocalCursor);
            m_ContentStartPosition = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging) return;
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || content == null) return;
            if (!LocalCursor(eventData, out Vector2 localCursor)) return;

            UpdateBounds();
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            Vector2 offset = CalculateOffset(position - content.anchoredPosition);
            position += offset;
            if (movementType == MovementType.Elastic)
            {
                if (offset.x != 0f) position.x -= RubberDelta(offset.x, m_ViewSize[0]);
                if (offset.y != 0f) position.y -= RubberDelta(offset.y, m_ViewSize[1]);
            }
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        // Once a frame, as in Unity: content left out of bounds goes back, and onValueChanged
        // reports any change of position or bounds since the last frame.
        protected virtual void LateUpdate()
        {
            if (!UpdateBounds()) return;

            if (!m_Dragging)
            {
                Vector2 offset = CalculateOffset(Vector2.zero);
                if (offset != Vector2.zero)
                {
                    SetContentAnchoredPosition(content.anchoredPosition + offset);
                    UpdateBounds();
                }
            }

            if (!ReferenceEquals(m_PrevContent, content))
            {
                UpdatePrevData();
                return;
            }
            if (content.anchoredPosition != m_PrevPosition || BoundsChanged())
            {
                m_OnValueChanged.Invoke(normalizedPosition);
                UpdatePrevData();
            }
        }

        private float[] CurrentBounds() => new[]
        {
            m_ViewMin[0], m_ViewMin[1], m_ViewSize[0], m_ViewSize[1],
            m_ContentMin[0], m_ContentMin[1], m_ContentSize[0], m_ContentSize[1],
        };

        private bool BoundsChanged()
        {
            float[] now = CurrentBounds();
            for (int i = 0; i < now.Length; i++)
                if (Math.Abs(now[i] - m_PrevBounds[i]) > 1e-4f) return true;
            return false;
        }

        private void UpdatePrevData()
        {
            m_PrevContent = content;
            m_PrevPosition = content.anchoredPosition;
            m_PrevBounds = CurrentBounds();
        }
    }
}
