/*
 * Shows its content only while the parent switcher's mode equals the serialized mode, and rechecks
 * this on every mode change.
 */
using Tools;
using UniRx;
using UnityEngine;
using UITools;

namespace InputSystemTools.VirtualKeyboards
{
	internal sealed class VirtualKeyboardModeView : WidgetWithContent
	{
		[SerializeField] private KeyboardMode _keyboardMode;

		private void Start()
		{
			GetComponentInParent<VirtualKeyboardModeSwitcher>().Mode.Subscribe(mode =>
			{
				Show(_keyboardMode == mode);
			}).AddTo(gameObject);
		}
	}
}
