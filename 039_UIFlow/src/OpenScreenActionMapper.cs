/*
 * Calls OpenScreen on the IScreenOpener of this game object when the serialized input action is
 * performed. The press is ignored while an input field or the on-screen keyboard is active. It is
 * also ignored when the prevent flag is set, the optional stack is enabled and that stack holds
 * any screen.
 */
using InputSystemTools;
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace UIFlow
{
	[RequireComponent(typeof(IScreenOpener))]
	public class OpenScreenActionMapper : MonoBehaviour, IControlMapper
	{
		#region Serialized Fields

		[SerializeField]
		private InputActionReference _action = default;

		[SerializeField]
		private bool _preventIfAnyScreenIsOpened = default;

		[SerializeField]
		private Optional<UIScreenStack> _stack = default;

		#endregion Serialized Fields

		#region Non-Serialized Fields

		private IScreenOpener _screenOpener = default;

		#endregion Non-Serialized Fields

		#region Properties

		public InputActionReference ActionRef => _action;

		#endregion Properties

		#region Unity Methods

		private void Start()
		{
			// The action is enabled once here, so disabling this component only detaches the
			// handler and leaves the action enabled.
			_action.action.Enable();
			_screenOpener = GetComponent<IScreenOpener>();
		}

		private void OnEnable()
		{
			_action.action.performed += OnActionPerformed;
		}

		private void OnDisable()
		{
			_action.action.performed -= OnActionPerformed;
		}

		#endregion Unity Methods

		#region Methods

		private void OnActionPerformed(InputAction.CallbackContext callbackContext)
		{
			if (InputUtils.IsInputFieldOrOnScreenKeyboardActive())
				return;

			// All three conditions must hold to block the open: with the flag on, a disabled stack
			// and a count of 2, the screen still opens.
			if (_preventIfAnyScreenIsOpened && _stack.Enabled && _stack.Value.Count > 0)
				return;

			Open();
		}

		private void Open()
		{
			_screenOpener.OpenScreen();
		}

		#endregion Methods
	}
}
