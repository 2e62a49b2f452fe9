// Stand-in for UnityEngine.UI.Dropdown (the legacy dropdown): its options and value, raising
// onValueChanged when the value changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] private string m_Text;

			public OptionData(string text) => m_Text = text;

			public string text
			{
				get => m_Text;
				set => m_Text = value;
			}
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] private int m_Value;
		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

		public DropdownEvent onValueChanged
		{
			get => m_OnValueChanged;
			set => m_OnValueChanged = value;
		}

		public List<OptionData> options
		{
			get => m_Options;
			set
			{
				m_Options = value ?? new List<OptionData>();
			}
		}

		public int value
		{
			get => m_Value;
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				// Unity's Dropdown also refreshes its shown caption here. This stub has no
				// caption, so it only clamps the value and raises the event.
				m_Value = Math.Max(0, Math.Min(value, m_Options.Count - 1));
				m_OnValueChanged.Invoke(m_Value);
			}
		}
	}
}
