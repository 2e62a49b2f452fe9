/*
 * Enables the remove button only while the element's multiplier is above zero, and does this only
 * for non-looping elements.
 */
using UITools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BasicButton))]
sealed class RemoveMoneyButtonDisabler : MonoBehaviour
{
	private readonly SerialDisposable _disposable = new SerialDisposable();

	private BasicButton _button;
	private DialogueMoneyElementDataContainer _data;

	private void Awake()
	{
		_button = GetComponent<BasicButton>();
		_data = GetComponentInParent<DialogueMoneyElementDataContainer>();
        
		if (!_data.AllowLooping)
		{
			_disposable.AddTo(gameObject);
		}
	}

	private void OnEnable()
	{
		// Looping elements can always remove because 0 wraps to the max, so the button is left
		// untouched and no subscription is made.
		if (_data.AllowLooping)
		{
			return;
		}
		
		_disposable.Disposable = _data.Multiplier.Subscribe(m => _button.Enable(m > 0));
	}

	private void OnDisable()
	{
		_disposable.Disposable?.Dispose();
	}
}
