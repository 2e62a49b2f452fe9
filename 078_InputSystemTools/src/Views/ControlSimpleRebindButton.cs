using System;
using System.Linq;
using InputSystemTools.Binding;
using Popups;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UITools;

namespace InputSystemTools.Views
{
	/// <summary>
	/// Starts an interactive rebind of the parent action within the parent binding group. Controls
	/// already bound to another action sharing a group are rejected.
	/// </summary>
	public class ControlSimpleRebindButton : BasicButton 
	{
		#region SERIALIZED METHODS

		[SerializeField] private CurrentBindingDataHolder _bindingData;
		[SerializeField] private ControlBindingSaveDataHolder _saveData;
		[SerializeField] private InputActionReference _cancelAction;
		[SerializeField] private InputActionDataList _allActions;
		[SerializeField] private bool _cancelProcessOnCancelAction = false;

		#endregion

		private InputActionData _action;
		private InputActionRebindingExtensions.RebindingOperation _operation;
		private BindingGroupData _bindingGroup;
		private bool _actionWasEnabled;

		#region LIFE CYCLE

		private void Awake()
		{
			_action = GetComponentInParent<InputActionHolder>().ActionData;
			_bindingGroup = GetComponentInParent<BindingGroupDataContainer>().GetBindingGroup();
		}

		protected override void ClickAction()
		{
			// The enabled state is remembered so it can be restored afterwards. The Input System
			// refuses to rebind an enabled action.
			_actionWasEnabled = _action.Action.enabled;
			_action.Action.Disable();

			_bindingData.SetCurrentAction(_action, _bindingGroup);

			PerformInteractiveBinding();
		}

		#endregion

		#region BINDING

		private InputActionRebindingExtensions.RebindingOperation GenerateRebindingOperation()
		{
			var bindingGroup = _bindingGroup.BindingGroup;
			var matchPath = _bindingGroup.MatchPath;

			if (_action.IsComposite)
			{
				var compositePart = _action.CompositePart;
				var compositeName = _action.CompositeName;

				var bindingIndex = _action.Action.GetBindingIndex(bindingGroup, compositePart, compositeName);
				// For a composite part, the rebind targets exactly that part's binding and only
				// accepts button-type controls from the group's path.
				return _action.Action.PerformInteractiveRebinding(-1)
					.WithTargetBinding(bindingIndex)
					.WithExpectedControlType("Button")
					.WithControlsHavingToMatchPath(matchPath);
			}
			else
			{
				// For a non-composite action, the binding group decides which binding gets the new
				// control.
				return _action.Action.PerformInteractiveRebinding(-1)
				.WithBindingGroup(bindingGroup)
				.WithControlsHavingToMatchPath(matchPath);
			}
		}

		private void PerformInteractiveBinding()
		{
			// Any earlier operation is disposed before a new one is created.
			_operation?.Dispose();
			_operation = GenerateRebindingOperation()
				.OnPotentialMatch(operation =>
				{
					var selectedControl = operation.selectedControl;
					// A control of the cancel action is never bound. Depending on the flag, it
					// either cancels the operation or only ends the binding and re-enables the action.
					if (_cancelAction.action.controls.Any(c => c == selectedControl))
					{
						if (_cancelProcessOnCancelAction) operation.Cancel();
						else
						{
							_bindingData.FinishBinding();
							ReactivateActionIfNeeded();
						}

						operation.Dispose();
						return;
					}

					var conflictingAction = CheckConflictingAction(selectedControl);
					if (conflictingAction != null)
					{
						// The conflicting control is rejected and a fresh operation is started, so
						// the user keeps choosing until a free control is picked.
						_bindingData.NotifyConflictError(conflictingAction, selectedControl);
						operation.Dispose();
						PerformInteractiveBinding();
					}
					else
					{
						operation.Complete();
					}
				})
				.OnComplete(operation =>
				{
					_bindingData.FinishBinding();
					// Only a completed rebind is saved. A cancelled one leaves the overrides as
					// they were.
					_saveData.Save(_action.Action);
					ReactivateActionIfNeeded();
				})
				.OnCancel(operation =>
				{
					_bindingData.FinishBinding();
					ReactivateActionIfNeeded();
				});

			_operation.Start();
		}

		/// <summary>
		/// Returns the first other action that shares a binding group and already uses
		/// selectedControl in this group, or null.
		/// </summary>
		private InputActionData CheckConflictingAction(InputControl selectedControl)
		{
			// Check if the action has any binding groups
			if (_action.BindingGroups.IsNullOrEmpty())
			{
				return null; // No binding groups, can't conflict
			}

			var bindingGroup = _bindingGroup.BindingGroup;
			
			foreach (var otherAction in _allActions.Value)
			{
				if (otherAction == _action || otherAction == null || otherAction.Action == null)
				{
					continue;
				}

				// Check if the other action has any binding groups
				if (otherAction.BindingGroups.IsNullOrEmpty())
				{
					continue; // Skip if no binding groups
				}

				// Check if any of the binding groups match (e.g., "Gamepad" binding group)
				var groupsMatch = false;
				foreach (var group in _action.BindingGroups)
				{
					if (otherAction.BindingGroups.Any(g => g == group))
					{
						groupsMatch = true;
						break;
					}
				}

				if (!groupsMatch)
				{
					continue; // Skip if binding groups don't match
				}
				

				// Check if this action has a binding with the same control path and binding group
				// For composite actions, check the specific binding index
				if (otherAction.IsComposite)
				{
					// For a composite, only the other action's own part binding is compared.
					var bindingIndex = otherAction.Action.GetBindingIndex(
						bindingGroup,
						otherAction.CompositePart,
						otherAction.CompositeName);
					// Check if this specific binding (by index) has the same path and binding group
					if (bindingIndex >= 0 && bindingIndex < otherAction.Action.bindings.Count)
					{
						var binding = otherAction.Action.bindings[bindingIndex];
						var effectivePath = binding.effectivePath;
						
						if (!string.IsNullOrEmpty(effectivePath) 
							&& InputControlPath.Matches(effectivePath, selectedControl))
						{
							return otherAction;
						}
					}
				}
				else
				{
					// For non-composite actions, check all bindings in the binding group
					for (int i = 0; i < otherAction.Action.bindings.Count; i++)
					{
						var binding = otherAction.Action.bindings[i];
						if (binding.isPartOfComposite || binding.isComposite)
						{
							continue; // Skip composites and composite parts
						}
						
						// Check if binding belongs to the same binding group (or no binding group is set)
						if (!string.IsNullOrEmpty(bindingGroup) 
							&& (binding.groups == null || !binding.groups.Contains(bindingGroup)))
						{
							continue;
						}

						var effectivePath = binding.effectivePath;
						if (!string.IsNullOrEmpty(effectivePath) 
							&& InputControlPath.Matches(effectivePath, selectedControl))
						{
							return otherAction;
						}
					}
				}
			}

			return null;
		}

		private void OnDisable()
		{
			// Disabling mid-rebind cancels the operation so the action is not left disabled.
			_operation?.Cancel();
			_operation?.Dispose();
			ReactivateActionIfNeeded();
		}

		private void ReactivateActionIfNeeded()
		{
			if (_actionWasEnabled)
			{
				_action.Action.Enable();
				// The flag is cleared so that later calls, such as OnCancel and then OnDisable,
				// enable the action only once. An action that started disabled stays disabled.
				_actionWasEnabled = false;
			}
		}

		#endregion
	}
}
