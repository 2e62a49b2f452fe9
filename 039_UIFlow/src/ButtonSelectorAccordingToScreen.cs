/*
 * Whenever the serialized screen becomes visible while this object is enabled, this asks the
 * nearest IButtonSelector up the hierarchy to select this object's Button. The subscription is
 * held in a SerialDisposable that is swapped on each enable and disposed on disable.
 */
using UITools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace UIFlow
{
	[RequireComponent(typeof(Button))]
	public class ButtonSelectorAccordingToScreen : MonoBehaviour
	{
		#region Serialized Fields

		[SerializeField]
		private UIScreen _screen = default;

		#endregion Serialized Fields

		#region Non-Serialized Fields

		private readonly SerialDisposable _disposable = new SerialDisposable();

		private IButtonSelector _buttonSelector = default;
		private Button _button = default;

		#endregion Non-Serialized Fields

		#region Unity Methods

		private void Awake()
		{
			_button = GetComponent<Button>();

			_buttonSelector = GetComponentInParent<IButtonSelector>();

			// Ties the SerialDisposable to this game object, so its subscription is also disposed
			// when the object is destroyed.
			_disposable.AddTo(gameObject);
		}

		private void OnEnable()
		{
			// Assigning a new subscription disposes the previous one, so re-enabling never stacks
			// handlers.
			_disposable.Disposable = _screen.IsVisible.Subscribe(isVisible =>
			{
				if (isVisible)
					_buttonSelector.Select(_button);
			});
		}

		private void OnDisable()
		{
			_disposable.Disposable?.Dispose();
		}

		#endregion Unity Methods
	}
}
