/*
 * Button that empties a serialized input field and then raises its end-edit event with an empty
 * string, so end-edit listeners also see the reset.
 */
using UITools;
using UnityEngine;
using TMP_InputField = TMPro.TMP_InputField;

namespace TextTools
{
	internal sealed class InputFieldResetContentButton : BasicButton
	{
		[SerializeField] private TMP_InputField _inputField;

		protected override void ClickAction()
		{
			_inputField.text = "";
			_inputField.onEndEdit.Invoke("");
		}
	}
}
