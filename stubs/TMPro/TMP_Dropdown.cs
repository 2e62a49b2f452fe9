// Stand-in for TextMesh Pro's TMP_Dropdown: keeps its options and the chosen index; setting value clamps it
// to the options, shows the chosen option's text in the caption and raises onValueChanged when it changes
// (as TMP, nothing happens while there are no options). Setting options (null: none) refreshes the caption.
// Show opens the list (IsExpanded), Hide closes it; no list items are built. A click on it opens the list.
// TMP_Dropdown is a Selectable, as in TMP.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : Selectable, UnityEngine.EventSystems.IPointerClickHandler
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

		[SerializeField] private TMP_Text m_CaptionText;
		[SerializeField] private int m_Value;
		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

		public bool IsExpanded { get; private set; }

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
				RefreshShownValue();
			}
		}

		public int value
		{
			get => m_Value;
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Math.Max(0, Math.Min(value, m_Options.Count - 1));
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue()
		{
			if (m_CaptionText != null)
				m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? string.Empty : string.Empty;
		}

		public void Show()
		{
			if (isActiveAndEnabled && m_Options.Count > 0)
				IsExpanded = true;
		}

		public void Hide() => IsExpanded = false;

		public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				Show();
		}
	}
}
