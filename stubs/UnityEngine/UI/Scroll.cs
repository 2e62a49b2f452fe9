// Stand-in for UnityEngine.UI.ScrollRect and Scrollbar. A scrollbar keeps its value and size (0..1)
// and raises onValueChanged when its value changes. A scroll rect measures its content against its
// viewport (the content's rect in the viewport's space): the normalized positions are read from
// there, and setting one moves the content. At LateUpdate, when the content moved or changed size,
// it updates its scrollbars and raises onValueChanged, as Unity does. No dragging, wheel or inertia:
// the movement type and sensitivity are kept.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] private float m_Value;
		[SerializeField] private float m_Size = 0.2f;
		[SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

		public ScrollEvent onValueChanged
		{
			get => m_OnValueChanged;
			set => m_OnValueChanged = value;
		}

		public float value
		{
			get => m_Value;
			set
			{
				var clamped = Mathf.Clamp01(value);
				if (clamped == m_Value)
					return;
				m_Value = clamped;
				m_OnValueChanged.Invoke(clamped);
			}
		}

		public float size
		{
			get => m_Size;
			set => m_Size = Mathf.Clamp01(value);
		}
	}

	public class ScrollRect : EventSystems.UIBehaviour
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] private RectTransform m_Content;
		[SerializeField] private RectTransform m_Viewport;
		[SerializeField] private MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] private float m_ScrollSensitivity = 1f;
		[SerializeField] private Scrollbar m_HorizontalScrollbar;
		[SerializeField] private Scrollbar m_VerticalScrollbar;
		[SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		private Bounds _contentBounds;
		private Bounds _viewBounds;
		private Bounds _prevContentBounds;
		private Bounds _prevViewBounds;
		private Vector3 _prevPosition;
		private bool _hasPrevData;

		public RectTransform content
		{
			get => m_Content;
			set => m_Content = value;
		}

		public RectTransform viewport
		{
			get => m_Viewport;
			set => m_Viewport = value;
		}

		public MovementType movementType
		{
			get => m_MovementType;
			set => m_MovementType = value;
		}

		public float scrollSensitivity
		{
			get => m_ScrollSensitivity;
			set => m_ScrollSensitivity = value;
		}

		public ScrollRectEvent onValueChanged
		{
			get => m_OnValueChanged;
			set => m_OnValueChanged = value;
		}

		public Scrollbar horizontalScrollbar
		{
			get => m_HorizontalScrollbar;
			set
			{
				if (m_HorizontalScrollbar != null)
					m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
				m_HorizontalScrollbar = value;
				if (m_HorizontalScrollbar != null && isActiveAndEnabled)
					m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
			}
		}

		public Scrollbar verticalScrollbar
		{
			get => m_VerticalScrollbar;
			set
			{
				if (m_VerticalScrollbar != null)
					m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
				m_VerticalScrollbar = value;
				if (m_VerticalScrollbar != null && isActiveAndEnabled)
					m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
			}
		}

		private RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

		public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

		public float horizontalNormalizedPosition
		{
			get
			{
				UpdateBounds();
				return NormalizedPosition(_contentBounds.min.x, _contentBounds.size.x, _viewBounds.min.x, _viewBounds.size.x);
			}
			set => SetNormalizedPosition(value, 0);
		}

		public float verticalNormalizedPosition
		{
			get
			{
				UpdateBounds();
				return NormalizedPosition(_contentBounds.min.y, _contentBounds.size.y, _viewBounds.min.y, _viewBounds.size.y);
			}
			set => SetNormalizedPosition(value, 1);
		}

		// Content no bigger than the view is at 1 if it starts below the view's start, else at 0.
		private static float NormalizedPosition(float contentMin, float contentSize, float viewMin, float viewSize)
		{
			if (contentSize - viewSize <= 1e-5f * Mathf.Max(1f, Mathf.Abs(viewSize)))
				return viewMin > contentMin ? 1f : 0f;
			return (viewMin - contentMin) / (contentSize - viewSize);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_HorizontalScrollbar != null)
				m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
		}

		protected override void OnDisable()
		{
			if (m_HorizontalScrollbar != null)
				m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
			base.OnDisable();
		}

		private void SetHorizontalNormalizedPosition(float value) => SetNormalizedPosition(value, 0);

		private void SetVerticalNormalizedPosition(float value) => SetNormalizedPosition(value, 1);

		// Moves the content so that its hidden part before the view is value times all its hidden part.
		private void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null || viewRect == null)
				return;
			UpdateBounds();
			var contentMin = axis == 0 ? _contentBounds.min.x : _contentBounds.min.y;
			var hiddenLength = (axis == 0 ? _contentBounds.size.x - _viewBounds.size.x : _contentBounds.size.y - _viewBounds.size.y);
			var wantedMin = (axis == 0 ? _viewBounds.min.x : _viewBounds.min.y) - value * hiddenLength;
			var shift = wantedMin - contentMin;
			if (Mathf.Abs(shift) <= 0.01f)
				return;
			var delta = axis == 0 ? new Vector2(shift, 0f) : new Vector2(0f, shift);
			m_Content.localPosition += new Vector3(delta.x, delta.y, 0f);
			m_Content.anchoredPosition += delta;
			UpdateBounds();
		}

		/// <summary>
		/// Content bounds are used here exactly as measured. Unity's ScrollRect first pads content
		/// that is smaller than the view up to the view's size, growing it away from the content
		/// pivot, so the normalized positions of small content can differ from Unity's.
		/// </summary>
		private void UpdateBounds()
		{
			var view = viewRect;
			if (view == null)
				return;
			var rect = view.rect;
			_viewBounds = new Bounds(new Vector3(rect.center.x, rect.center.y, 0f), new Vector3(rect.width, rect.height, 0f));
			_contentBounds = m_Content != null
				? RectTransformUtility.CalculateRelativeRectTransformBounds(view, m_Content)
				: new Bounds();
		}

		/// <summary>
		/// For Elastic and Clamped movement, Unity's LateUpdate also pulls content that lies past
		/// the view's edges back toward them. This stub never moves the content here; it only
		/// reports changes.
		/// </summary>
		protected virtual void LateUpdate()
		{
			if (m_Content == null)
				return;
			UpdateBounds();
			if (_hasPrevData && SameBounds(_viewBounds, _prevViewBounds) && SameBounds(_contentBounds, _prevContentBounds)
				&& m_Content.localPosition == _prevPosition)
				return;
			UpdateScrollbars();
			m_OnValueChanged.Invoke(normalizedPosition);
			_prevViewBounds = _viewBounds;
			_prevContentBounds = _contentBounds;
			_prevPosition = m_Content.localPosition;
			_hasPrevData = true;
		}

		private static bool SameBounds(Bounds a, Bounds b) => a.center == b.center && a.size == b.size;

		private void UpdateScrollbars()
		{
			if (m_HorizontalScrollbar != null)
			{
				m_HorizontalScrollbar.size = _contentBounds.size.x > 0f ? Mathf.Clamp01(_viewBounds.size.x / _contentBounds.size.x) : 1f;
				m_HorizontalScrollbar.value = horizontalNormalizedPosition;
			}
			if (m_VerticalScrollbar != null)
			{
				m_VerticalScrollbar.size = _contentBounds.size.y > 0f ? Mathf.Clamp01(_viewBounds.size.y / _contentBounds.size.y) : 1f;
				m_VerticalScrollbar.value = verticalNormalizedPosition;
			}
		}
	}
}
