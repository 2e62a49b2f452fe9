/*
 * Sets the text once, at start, to the parent-held action's label.
 */
using TextTools;
using TMPro;
using Tools;

namespace InputSystemTools.Views
{
	internal sealed class ControlBindingTextView : BasicText
	{
		private void Start()
		{
			SetText(GetComponentInParent<InputActionHolder>().ActionData.Label);
		}
	}
}
