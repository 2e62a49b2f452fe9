/*
 * Shows the typed text, padded with placeholder characters up to the character limit when
 * placeholders are on. The view redraws whenever the flag, the value or the limit changes.
 */
using System;
using TextTools;
using UniRx;
using UnityEngine;

namespace InputSystemTools.VirtualKeyboards
{
	internal sealed class VirtualKeyboardInputWithPlaceHolderView : BasicText
	{
		[SerializeField] private VirtualKeyboardInputData _inputData;
		[SerializeField] private char _placeHolderChar = 'ˍ';

		private void Start()
		{
			_inputData.ShowPlaceHolder
				.CombineLatest(_inputData.ValueProperty, _inputData.CharLimit, (p, v, c) => (p, v, c))
				.Subscribe(t =>
				{
					RefreshView(t.p, t.v, t.c);
				}).AddTo(gameObject);
		}

		private void RefreshView(bool showPlaceHolder, string input, int charLimit)
		{
			if (!showPlaceHolder || charLimit <= 0)
			{
				SetText(input);
				return;
			}
			SetText(GetPlaceHolderText(input, charLimit));
		}

		private string GetPlaceHolderText(string input, int charLimit)
		{
			input ??= "";
			// Example: input "ab" with a limit of 5 gets three placeholder characters appended;
			// input at or over the limit is shown unchanged.
			if (input.Length >= charLimit) return input;
			
			return input.PadRight(charLimit, _placeHolderChar);
		}
	}
}
