// Stand-in for TextMesh Pro: TMP_Text keeps its text; TMP_InputField keeps what is typed and raises
// onSubmit when submitted (SendOnSubmit is what pressing Enter does; whoever plays the engine calls it).
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
	public abstract class TMP_Text : MonoBehaviour
	{
		[SerializeField] protected string m_text = string.Empty;

		public virtual string text
		{
			get => m_text;
			set => m_text = value ?? string.Empty;
		}
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public class TMP_InputField : MonoBehaviour
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private TMP_Text m_TextComponent;
		[SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();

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

		public string text
		{
			get => m_Text;
			set
			{
				m_Text = value ?? string.Empty;
				if (m_TextComponent != null)
					m_TextComponent.text = m_Text;
			}
		}

		public void SendOnSubmit() => m_OnSubmit.Invoke(m_Text);
	}
}
