// Stand-in for Unity's ScrollRect: drags and scroll-wheel events move the content's anchoredPosition inside the
// viewport; the normalized positions, the linked scrollbars and onValueChanged follow. No inertia or elasticity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform m_Viewport;
        private Scrollbar m_HorizontalScrollbar;
        private Scrollbar m_VerticalScrollbar;

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float scrollSensitivity = 1f;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

        private RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : GetComponent<RectTransform>(); }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar != null)
                    m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar != null)
                    m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null)
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null)
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        // A copy made by Instantiate gets its scrollbar listeners back here.
        protected override void OnEnable()
        {
            horizontalScrollbar = m_HorizontalScrollbar;
            verticalScrollbar = m_VerticalScrollbar;
        }

        // How far the content reaches past the view on each axis (0 when it fits).
        private Vector2 Hidden()
        {
            if (content == null)
                return Vector2.zero;
            Vector2 view = viewRect.sizeDelta;
            return new Vector2(Mathf.Max(0f, content.sizeDelta.x - view.x), Mathf.Max(0f, content.sizeDelta.y - view.y));
        }

        // Horizontal 0 is the content's left edge in view, 1 its right edge; vertical 0 the bottom, 1 the top.
        public float horizontalNormalizedPosition
        {
            get { float h = Hidden().x; return h > 0f ? -content.anchoredPosition.x / h : 0f; }
            set { SetHorizontalNormalizedPosition(value); }
        }

        public float verticalNormalizedPosition
        {
            get { float h = Hidden().y; return h > 0f ? 1f - content.anchoredPosition.y / h : 0f; }
            set { SetVerticalNormalizedPosition(value); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetHorizontalNormalizedPosition(value.x); SetVerticalNormalizedPosition(value.y); }
        }

        private void SetHorizontalNormalizedPosition(float value)
        {
            if (content != null)
                SetContentPosition(new Vector2(-value * Hidden().x, content.anchoredPosition.y));
        }

        private void SetVerticalNormalizedPosition(float value)
        {
            if (content != null)
                SetContentPosition(new Vector2(content.anchoredPosition.x, (1f - value) * Hidden().y));
        }

        private void SetContentPosition(Vector2 position)
        {
            if (movementType != MovementType.Unrestricted)
            {
                Vector2 hidden = Hidden();
                position = new Vector2(Mathf.Clamp(position.x, -hidden.x, 0f), Mathf.Clamp(position.y, 0f, hidden.y));
            }
            if (position == content.anchoredPosition)
                return;
            content.anchoredPosition = position;
            UpdateScrollbars();
            onValueChanged.Invoke(normalizedPosition);
        }

        private void UpdateScrollbars()
        {
            if (content == null)
                return;
            Vector2 view = viewRect.sizeDelta;
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.size = content.sizeDelta.x > 0f ? Mathf.Clamp01(view.x / content.sizeDelta.x) : 1f;
                m_HorizontalScrollbar.value = horizontalNormalizedPosition;
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.size = content.sizeDelta.y > 0f ? Mathf.Clamp01(view.y / content.sizeDelta.y) : 1f;
                m_VerticalScrollbar.value = verticalNormalizedPosition;
            }
        }

        private void MoveBy(Vector2 delta)
        {
            if (!IsActive() || content == null)
                return;
            SetContentPosition(content.anchoredPosition + new Vector2(horizontal ? delta.x : 0f, vertical ? delta.y : 0f));
        }


        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                MoveBy(eventData.delta);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        public virtual void OnScroll(PointerEventData eventData)
        {
            Vector2 delta = eventData.scrollDelta;
            MoveBy(new Vector2(delta.x, -delta.y) * scrollSensitivity);
        }
    }
}
