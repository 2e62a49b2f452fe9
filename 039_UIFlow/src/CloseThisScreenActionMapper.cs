/*
 * Closes the screen of the nearest parent UIScreenDisplayer when the serialized input action is
 * performed. The screen is resolved in Awake and the action is enabled in Start. The handler is
 * attached only while this component is enabled.
 */
using InputSystemTools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace UIFlow
{
	public class CloseThisScreenActionMapper : MonoBehaviour, IControlMapper
	{
		#region Serialized Fields

		[SerializeField]
		private InputActionReference _action = default;

		#endregion Serialized Fields

		#region Non-Serialized Fields

		private UIScreen _screen = default;

		#endregion Non-Serialized Fields

		#region Properties

		public InputActionReference ActionRef => _action;

		#endregion Properties

		#region Unity Methods

		private void Awake()
		{
			_screen = GetComponentInParent<UIScreenDisplayer>().Screen;
		}

		private void Start()
		{
			// Enabling happens once here, so disabling the component detaches the handler but
			// leaves the action itself enabled.
			_action.action.Enable();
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
			// While an input field or the on-screen keyboard is active, the press is ignored and
			// the screen stays open.
			if (InputUtils.IsInputFieldOrOnScreenKeyboardActive())
				return;

			_screen.Close();
		}

		#endregion Methods
	}
}
