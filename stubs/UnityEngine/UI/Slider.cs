// Stand-in for UnityEngine.UI.Slider: value kept between its serialized min and max values (rounded
// when whole numbers); a new value raises onValueChanged, SetValueWithoutNotify does not.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get => m_OnValueChanged;
			set => m_OnValueChanged = value;
		}

		public virtual float value
		{
			get => m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value;
			set => Set(value, true);
		}

		public virtual void SetValueWithoutNotify(float input) => Set(input, false);

		private float ClampValue(float input)
		{
			var clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			return m_WholeNumbers ? (float)Math.Round(clamped) : clamped;
		}

		/// <summary>
		/// Unity's Set also moves the slider's fill and handle rects; this stub only stores the
		/// value and notifies.
		/// </summary>
		protected virtual void Set(float input, bool sendCallback)
		{
			var newValue = ClampValue(input);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			if (sendCallback)
				m_OnValueChanged.Invoke(newValue);
		}
	}
}
