// Stand-in for UnityEngine.UI.ScrollRect and Scrollbar: no layout; a scrollbar keeps its value (0..1)
// and raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : MonoBehaviour
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] private float _value;
		[SerializeField] private ScrollEvent _onValueChanged = new ScrollEvent();

		public ScrollEvent onValueChanged
		{
			get => _onValueChanged;
			set => _onValueChanged = value;
		}

		public float value
		{
			get => _value;
			set
			{
				var clamped = Math.Max(0f, Math.Min(1f, value));
				if (clamped == _value)
					return;
				_value = clamped;
				_onValueChanged.Invoke(clamped);
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] private Scrollbar _verticalScrollbar;

		public Scrollbar verticalScrollbar
		{
			get => _verticalScrollbar;
			set => _verticalScrollbar = value;
		}
	}
}
