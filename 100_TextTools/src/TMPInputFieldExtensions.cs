/*
 * Forwards a submit request for the input field to the TriggerSubmit extension of its GameObject.
 */
using Tools;
using TMP_InputField = TMPro.TMP_InputField;

namespace TextTools
{
	public static class TMPInputFieldExtensions
	{
		public static void TriggerSubmit(this TMP_InputField inputField)
		{
			inputField.gameObject.TriggerSubmit();
		}
	}
}
