/*
 * A click moves the parent money element's count up or down by one unit, with the direction set by
 * the serialized remove flag.
 */
using UITools;
using UnityEngine;

sealed class AddMoneyToDialogueButton : BasicButton
{
	[SerializeField] private bool _remove;

	private DialogueMoneyElementDataContainer _data;

	private void Awake()
	{
		_data = GetComponentInParent<DialogueMoneyElementDataContainer>();
	}

	protected override void ClickAction()
	{
		if (_remove)
		{
			_data.Remove();
		}
		else
		{
			_data.Add();
		}
	}
}
