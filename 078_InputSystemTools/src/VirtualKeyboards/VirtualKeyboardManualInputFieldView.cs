/*
 * Keeps a TMP input field and the virtual keyboard input data in sync in both directions. Typed
 * text, and caret moves made while the field is focused, are cleaned and written to the data. Data
 * changes whose second item is false are written back to the field without raising its change
 * event. Data caret moves are applied only while the field is unfocused. The field is cleared on
 * enable and, with reset on, on every frame for 0.2 seconds after that.
 */
using System;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace InputSystemTools.VirtualKeyboards
{
	[RequireComponent(typeof(TMP_InputField))]
	internal sealed class VirtualKeyboardManualInputFieldView : MonoBehaviour
	{
		[SerializeField] private VirtualKeyboardInputData _inputData;

		[SerializeField] private bool _blockInputIfNotFocused = true;

		[SerializeField] private bool _resetOnEnable = true;

		private readonly SerialDisposable _inputFieldDisposable = new();
		private readonly SerialDisposable _caretDisposable = new();

		private TMP_InputField _inputField;
		private const float DelayResetOnEnable = 0.2f;
		private float _lastEnableTime;

		private void Awake()
		{
			_inputFieldDisposable.AddTo(gameObject);
			_caretDisposable.AddTo(gameObject);
			_inputField = GetComponent<TMP_InputField>();
		}

		private void Start()
		{
			_inputData.CharLimit.Subscribe(OnCharLimitChanged).AddTo(gameObject);
			_inputData.OnValueChanged.Where(t => !t.Item2).Select(t => t.Item1)
				.Subscribe(OnVirtualKeyboardInputDataChanged).AddTo(gameObject);
			_inputData.CaretPosition.Subscribe(OnVirtualKeyboardCaretPositionChanged).AddTo(gameObject);

			_inputField.onValueChanged.AddListener(OnInputFieldValueChanged);
			_inputField.onSubmit.AddListener(OnInputFieldSubmit);
		}

		private void OnDestroy()
		{
			_inputField.onValueChanged.RemoveListener(OnInputFieldValueChanged);
			_inputField.onSubmit.RemoveListener(OnInputFieldSubmit);
		}

		private void OnEnable()
		{
			_inputField.text = "";
			_lastEnableTime = Time.time;

			// Polls the displayed text and the caret every frame while the view is enabled; both
			// subscriptions are dropped in OnDisable.
			_inputFieldDisposable.Disposable = _inputField.ObserveEveryValueChanged(i => i.textComponent.text).Subscribe(OnInputFieldValueChanged);
			_caretDisposable.Disposable = _inputField.ObserveEveryValueChanged(i => i.caretPosition).Subscribe(OnCaretPositionChanged);
		}

		private void Update()
		{
			// Example: enabled at 3.0 s, the field is emptied on each frame until 3.2 s, which
			// discards any input that arrives in that window.
			if (_resetOnEnable && Time.time - _lastEnableTime < DelayResetOnEnable)
			{
				_inputField.text = "";
			}
		}

		private void OnDisable()
		{
			_inputFieldDisposable.Disposable?.Dispose();
			_caretDisposable.Disposable?.Dispose();
		}

		private void OnCharLimitChanged(int n)
		{
			// A limit of 0 stays unlimited. Otherwise two extra characters are allowed, so a limit
			// of 5 becomes 7, and limits of -2 or below clamp to 0.
			_inputField.characterLimit = (n == 0) ? 0 : Mathf.Max(n + 2, 0);
		}

		private void OnInputFieldSubmit(string value)
		{
			OnInputFieldValueChanged(value);
		}

		private void OnInputFieldValueChanged(string value)
		{
			// With blocking on, field changes made while the field is unfocused, such as the clear
			// on enable, are not written to the data.
			if (_blockInputIfNotFocused && !_inputField.isFocused) return;

			value = value.WithoutBBCode();
			value = value.RemoveZeroWidthSpace();
			_inputData.SetValue(value, false, true);
		}

		private void OnCaretPositionChanged(int position)
		{
			// The caret flows from the field to the data only while the field is focused; when it
			// is unfocused, the data's caret is applied to the field instead.
			if (!_inputField.isFocused) return;

			_inputData.SetCaretPosition(position);
		}

		private void OnVirtualKeyboardInputDataChanged(string value)
		{
			_inputField.SetTextWithoutNotify(value);
		}

		private void OnVirtualKeyboardCaretPositionChanged(int position)
		{
			if (_inputField.isFocused) return;

			_inputField.caretPosition = position;
		}
	}
}
