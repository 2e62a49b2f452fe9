/*
 * Gives the sibling input field focus 0.2 seconds after each enable and removes focus on disable.
 * The serial disposable holds the pending timer, so disabling before it fires cancels the
 * activation, and re-enabling replaces any earlier timer.
 */
using System;
using TMP_InputField = TMPro.TMP_InputField;
using Tools.Extensions;
using UniRx;
using UnityEngine;

namespace TextTools
{
	[RequireComponent(typeof(TMP_InputField))]
	internal sealed class InputFieldAutoActivatorOnEnable : MonoBehaviour
	{
		private readonly SerialDisposable _disposable = new();
		private TMP_InputField _inputField;

		private void Awake()
		{
			_inputField = GetComponent<TMP_InputField>();
			// Ties the serial disposable to the GameObject, so a pending timer is disposed when
			// the object is destroyed.
			_disposable.AddTo(gameObject);
		}

		private void OnEnable()
		{
			_disposable.Disposable = Observable.Timer(TimeSpan.FromSeconds(.2f))
				.Subscribe(_ => _inputField.ActivateInputField());
		}

		private void OnDisable()
		{
			_disposable.Disposable?.Dispose();
			_inputField.DeactivateInputField();
		}
	}
}
