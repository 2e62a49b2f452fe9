/*
 * Polls the sibling dropdown each frame. When the dropdown opens, it pushes a cancel action that
 * hides it onto the shared CancelableActionStack. When the dropdown closes, or when the component
 * is disabled, it removes that action. _wasExpanded holds the last seen state, so each opening
 * registers only once.
 */
using Tools;
using TMP_Dropdown = TMPro.TMP_Dropdown;
using UnityEngine;

namespace TextTools
{
	[RequireComponent(typeof(TMP_Dropdown))]
	internal sealed class DropdownCancelActionRegister : MonoBehaviour
	{
		private TMP_Dropdown _dropdown;
		private bool _wasExpanded;
		private CancelableAction _cancelableAction;

		private void Awake()
		{
			_dropdown = GetComponent<TMP_Dropdown>();
		}

		private void Update()
		{
			var isExpanded = _dropdown.IsExpanded;

			// Only state changes go further; otherwise a new action would be added every frame
			// while the dropdown is open.
			if (isExpanded == _wasExpanded)
				return;

			_wasExpanded = isExpanded;

			if (isExpanded)
			{
				_cancelableAction = CancelableActionStack.Instance.Add(
					new CancelableAction(CloseDropdown, "Dropdown"));

				return;
			}

			Unregister();
		}

		private void CloseDropdown()
		{
			_dropdown.Hide();
		}

		private void Unregister()
		{
			// Prevents a second removal, for example when OnDisable runs after a close has already
			// unregistered.
			if (_cancelableAction == null)
				return;

			CancelableActionStack.Instance.Remove(_cancelableAction, true);
			_cancelableAction = null;
		}

		private void OnDisable()
		{
			Unregister();
			// Cleared so that, if the dropdown is still open when the component is re-enabled, the
			// next Update sees a change and registers again.
			_wasExpanded = false;
		}
	}
}
