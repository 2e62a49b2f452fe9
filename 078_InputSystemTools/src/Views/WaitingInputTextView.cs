/*
 * On each enable, fills the #DEVICE placeholder of the display text with the current binding
 * group's label.
 */
using System;
using TextTools;
using InputSystemTools.Binding;
using Tools;
using UniRx;
using UnityEngine;

namespace InputSystemTools.Views
{
	internal sealed class WaitingInputTextView : BasicText
	{
		[SerializeField] private GameText _displayText;
		[SerializeField] private CurrentBindingDataHolder _currentBinding;

		private void OnEnable()
		{
			SetText(_displayText.Replace("#DEVICE", _currentBinding.BindingGroup.Label));
		}
	}
}
