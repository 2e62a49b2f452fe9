// Stand-in for TextMesh Pro's TMP_InputField: keeps what is typed (cut to characterLimit when above 0) and
// shows it in its text component; setting text raises onValueChanged when it changes (SetTextWithoutNotify
// does not). ActivateInputField focuses it at once and raises onSelect; DeactivateInputField ends the edit:
// onEndEdit then onDeselect. SendOnSubmit is what pressing Enter does (whoever plays the engine calls it):
// onSubmit, as TMP raises it. Selecting the field activates it. A field that is not interactable cannot be focused.
// TMP_InputField is a Selectable, as in TMP, and takes interactable from it. A submit event (ISubmitHandler) on an
// active, interactable field raises onSubmit and ends the edit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable, ISubmitHandler
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SelectionEvent : UnityEvent<string> { }

		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private TMP_Text m_TextComponent;
		[SerializeField] private int m_CharacterLimit;
		[SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
		[SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
		[SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();

		private int _caretPosition;

		public TMP_Text textComponent
		{
			get => m_TextComponent;
			set => m_TextComponent = value;
		}

		public SubmitEvent onSubmit
		{
			get => m_OnSubmit;
			set => m_OnSubmit = value;
		}

		public SubmitEvent onEndEdit
		{
			get => m_OnEndEdit;
			set => m_OnEndEdit = value;
		}

		public OnChangeEvent onValueChanged
		{
			get => m_OnValueChanged;
			set => m_OnValueChanged = value;
		}

		public SelectionEvent onSelect
		{
			get => m_OnSelect;
			set => m_OnSelect = value;
		}

		public bool isFocused { get; private set; }

		public int characterLimit
		{
			get => m_CharacterLimit;
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
					text = m_Text.Substring(0, m_CharacterLimit);
			}
		}

		/// <summary>Index of the caret in text, kept between 0 and text.Length.</summary>
		public int caretPosition
		{
			get => Math.Min(_caretPosition, m_Text.Length);
			set => _caretPosition = Math.Max(0, Math.Min(value, m_Text.Length));
		}

		public string text
		{
			get => m_Text;
			set => SetText(value, true);
		}

		public void SetTextWithoutNotify(string input) => SetText(input, false);

		private void SetText(string value, bool notify)
		{
			value ??= string.Empty;
			if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
				value = value.Substring(0, m_CharacterLimit);
			if (value == m_Text)
				return;
			m_Text = value;
			caretPosition = _caretPosition;
			if (m_TextComponent != null)
				m_TextComponent.text = m_Text;
			if (notify)
				m_OnValueChanged.Invoke(m_Text);
		}

		public void MoveTextEnd(bool shift) => _caretPosition = m_Text.Length;

		public void ActivateInputField()
		{
			if (isFocused || !interactable || !isActiveAndEnabled)
				return;
			isFocused = true;
			m_OnSelect.Invoke(m_Text);
		}

		/// Being selected (by the event system) activates the field, as in TMP.
		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public void DeactivateInputField(bool clearSelection = false)
		{
			if (!isFocused)
				return;
			isFocused = false;
			m_OnEndEdit.Invoke(m_Text);
			m_OnDeselect.Invoke(m_Text);
		}

		public void SendOnSubmit() => m_OnSubmit.Invoke(m_Text);

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			SendOnSubmit();
			DeactivateInputField();
		}
	}
}
