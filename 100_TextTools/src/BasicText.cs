/*
 * Thin wrapper over the sibling TMP_Text. Awake caches the component and records its starting
 * color and font size, so ResetColorToDefault and subclasses can restore them. The setters write
 * straight to the text component, so they must not be called before Awake.
 */
using TMPro;
using UnityEngine;
using Color = UnityEngine.Color;

namespace TextTools
{
	[RequireComponent(typeof(TMP_Text))]
	public class BasicText : MonoBehaviour
	{
		private TMP_Text _text;

		/// <summary>
		/// Captured once in Awake, so later SetColor calls leave it unchanged.
		/// </summary>
		protected Color DefaultColor;
		protected float DefaultFontSize;

		protected virtual void Awake()
		{
			_text = GetComponent<TMP_Text>();
			DefaultColor = _text.color;
			DefaultFontSize = _text.fontSize;
		}

		public void SetText(string text)
		{
			_text.text = text;
		}

		public void SetColor(Color color)
		{
			_text.color = color;
		}

		public void ResetColorToDefault()
		{
			SetColor(DefaultColor);
		}

		public void SetLocalPosition(Vector2 position)
		{
			transform.localPosition = position;
		}

		protected Color GetColor()
		{
			return _text.color;
		}

		public void SetBold(bool bold)
		{
			// Replaces the whole style, so turning bold off also clears italic or underline set in
			// the inspector.
			_text.fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;
		}

		public void SetFontSize(int size)
		{
			_text.fontSize = size;
		}
	}
}
