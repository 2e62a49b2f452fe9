/*
 * Closes the serialized keyboard screen each time the nearest parent OnScreenVirtualKeyboard emits
 * OnAskToClose, until this game object is destroyed.
 */
using InputSystemTools;
using UnityEngine;
using UniRx;

namespace UIFlow
{
	internal sealed class OnScreenVirtualKeyboardScreenCloser : MonoBehaviour
	{
		#region Serialized Fields

		[SerializeField]
		private UIScreen _keyboardScreen = default;

		#endregion Serialized Fields

		#region Unity Methods

		private void Start()
		{
			var keyboard = GetComponentInParent<OnScreenVirtualKeyboard>();

			keyboard.OnAskToClose.Subscribe(_ => _keyboardScreen.Close()).AddTo(gameObject);
		}

		#endregion Unity Methods
	}
}
