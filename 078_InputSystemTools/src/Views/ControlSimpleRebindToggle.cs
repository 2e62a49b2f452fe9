/*
 * Toggle that binds or unbinds one fixed control path for the parent-held action, within the
 * parent's binding group. Its on state is kept in the required bool container. That state is
 * recomputed from the action's bindings on awake, on enable and after each save of that action. A
 * click flips the state. Turning it on first removes this group's overrides, then overrides every
 * binding of the group with the path. Turning it off removes the overrides whose effective path
 * equals the path. Each change is saved through the save data holder.
 */
using System;
using InputSystemTools.Binding;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UITools;

namespace InputSystemTools.Views
{
	[RequireComponent(typeof(ReactiveBoolDataContainer))]
	internal sealed class ControlSimpleRebindToggle : BasicButton
	{
		[SerializeField] private string _bindingPath;
		[SerializeField] private TMP_Text _label;
		[SerializeField] private ControlBindingSaveDataHolder _saveData;
		[SerializeField] private InputTextLibrary _library;
		[SerializeField] private ControlSimpleRebindToggle[] _others;
		[SerializeField] private bool _displayBrackets = true;

		/// <summary>
		/// Holds the save subscription; assigning a new one disposes the previous one, and the
		/// holder itself is disposed with the game object.
		/// </summary>
		private readonly SerialDisposable _actionSavedDisposable = new();
		private InputActionData _action;
		private BindingGroupData _bindingGroup;
		private ReactiveBoolDataContainer _boolData;

		private void Awake()
		{
			_action = GetComponentInParent<InputActionHolder>().ActionData;
			_bindingGroup = GetComponentInParent<BindingGroupDataContainer>().GetBindingGroup();
			_boolData = GetComponent<ReactiveBoolDataContainer>();
			_actionSavedDisposable.AddTo(gameObject);

			// The label depends only on the path and the group, so it is set once here and never
			// refreshed.
			RefreshLabel();
			RefreshToggleState();
		}

		private void RefreshLabel()
		{
			_label.text = _library.GetLocalizedInputText(_bindingPath, _bindingGroup.BindingGroup, _displayBrackets);
		}

		private void OnEnable()
		{
			RefreshToggleState();

			_actionSavedDisposable.Disposable = _saveData.OnActionSaved.Where(a => a == _action.Action).Subscribe(_ =>
			{
				RefreshToggleState();
			});
		}

		private void OnDisable()
		{
			_actionSavedDisposable.Disposable?.Dispose();
		}

		private void RefreshToggleState()
		{
			var isEnabled = false;
			// The toggle is on if any binding in the group resolves to the path, overrides
			// included. Bindings with no groups are never counted. Contains is a substring test on
			// the groups string, so a group name contained inside another group's name also
			// matches.
			foreach (var binding in _action.Action.bindings)
			{
				// Check if the binding belongs to the current binding group
				if (string.IsNullOrEmpty(binding.groups) || !binding.groups.Contains(_bindingGroup.BindingGroup))
				{
					continue;
				}

				// Check if the binding path matches
				if (binding.effectivePath == _bindingPath)
				{
					isEnabled = true;
					break;
				}
			}

			Debug.Log($"[Binding] Refresh toggle state {name}: {isEnabled}");
			_boolData.SetValue(isEnabled, forceNotify: false);
		}

		protected override void ClickAction()
		{
			// Requests the opposite of the stored state.
			OnValueChanged(!_boolData.Value);
		}

		private void OnValueChanged(bool isEnabled)
		{
			Debug.Log($"[Binding] {name}: {isEnabled}");
			
			if (isEnabled)
			{
				ApplyBinding();
			}
			else
			{
				RemoveBindingPath();
			}
		}

		private void ApplyBinding()
		{
			// Make sure no previous bindings is applied for the same binding 
			for (var i = 0; i < _action.Action.bindings.Count; i++)
			{
				var binding = _action.Action.bindings[i];
				if (!string.IsNullOrEmpty(binding.groups) && binding.groups.Contains(_bindingGroup.BindingGroup))
				{
					// Every override in the group is cleared first, and the next loop gives all
					// group bindings this path. So enabling one toggle replaces any path another
					// toggle applied in the same group.
					_action.Action.RemoveBindingOverride(i);
				}
			}
			
			// Apply new binding path only to bindings that belong to the current binding group
			for (var i = 0; i < _action.Action.bindings.Count; i++)
			{
				var binding = _action.Action.bindings[i];
				if (!string.IsNullOrEmpty(binding.groups) && binding.groups.Contains(_bindingGroup.BindingGroup))
				{
					Debug.Log($"[Binding] Apply new binding path {_bindingPath} for {name} on binding index {i}");
					// Example: with group bindings at indices 0 and 2, both get the path, while
					// bindings of other groups keep their overrides.
					_action.Action.ApplyBindingOverride(i, _bindingPath);
				}
			}
			
			_saveData.Save(_action.Action);
		}

		private void RemoveBindingPath()
		{
			// Find bindings matching both path and group
			for (var i = 0; i < _action.Action.bindings.Count; i++)
			{
				var binding = _action.Action.bindings[i];
				
				// Check if binding belongs to the current binding group
				if (string.IsNullOrEmpty(binding.groups) || !binding.groups.Contains(_bindingGroup.BindingGroup))
				{
					continue;
				}

				// Check if binding path matches
				if (binding.effectivePath == _bindingPath)
				{
					Debug.Log($"[Binding] Remove binding path {_bindingPath} from {name} (index {i})");
					// Only overrides are removed. A binding whose default path equals the path
					// still resolves to it, so the toggle reads as on after the refresh.
					_action.Action.RemoveBindingOverride(i);
				}
			}
	
			// The save happens even when no binding matched.
			_saveData.Save(_action.Action);
		}
	}
}
