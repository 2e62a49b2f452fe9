/*
 * Keeps the text equal to the input data's value, updating on each change.
 */
using System;
using TextTools;
using UniRx;
using UnityEngine;

namespace InputSystemTools.VirtualKeyboards
{
	public class VirtualKeyboardInputDataView : BasicText
	{
		[SerializeField] private VirtualKeyboardInputData _data;

		private void Start()
		{
			_data.ValueProperty.Subscribe(SetText).AddTo(gameObject);
		}
	}
}
