// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions: binding indices by group,
// overrides (apply, remove, save as JSON, load from JSON), binding display strings, and interactive
// rebinding: a started RebindingOperation waits for a control to be actuated (InputState.Change),
// offers it as a potential match, then overrides the target binding with it; with an OnPotentialMatch
// callback installed it does not complete on its own: the callback calls Complete or Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.InputSystem
{
	public static class InputActionRebindingExtensions
	{
		[Flags]
		public enum DisplayStringOptions
		{
			DontOmitDevice = 1,
			IgnoreBindingOverrides = 2
		}

		public static int GetBindingIndex(this InputAction action, string group = null, string path = null)
		{
			for (var i = 0; i < action.BindingCount; i++)
			{
				var binding = action.BindingAt(i);
				if (!string.IsNullOrEmpty(group) && (binding.isComposite || !binding.InGroup(group)))
					continue;
				if (path != null && binding.path != path)
					continue;
				return i;
			}
			return -1;
		}

		public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
		{
			var binding = action.BindingAt(bindingIndex);
			binding.overridePath = path;
			action.SetBinding(bindingIndex, binding);
		}

		public static void RemoveBindingOverride(this InputAction action, int bindingIndex)
		{
			var binding = action.BindingAt(bindingIndex);
			binding.overridePath = null;
			action.SetBinding(bindingIndex, binding);
		}

		public static void RemoveAllBindingOverrides(this InputAction action)
		{
			for (var i = 0; i < action.BindingCount; i++)
				action.RemoveBindingOverride(i);
		}

		public static void RemoveAllBindingOverrides(this InputActionAsset asset)
		{
			foreach (var action in asset.AllActions)
				action.RemoveAllBindingOverrides();
		}

		private sealed class SavedOverride
		{
			public string action;
			public int index;
			public string path;
			public string overridePath;
		}

		private sealed class SavedOverrides
		{
			public List<SavedOverride> bindings = new List<SavedOverride>();
		}

		public static string SaveBindingOverridesAsJson(this InputActionAsset asset)
		{
			var saved = new SavedOverrides();
			foreach (var action in asset.AllActions)
				for (var i = 0; i < action.BindingCount; i++)
				{
					var binding = action.BindingAt(i);
					// Each entry is keyed by the action's string, the binding's index and its
					// original path, so moving a binding in the list loses its override on load.
					// Unity's records are keyed by binding ID instead, and they also carry
					// interaction and processor overrides, which this stub neither saves nor
					// restores.
					if (binding.overridePath != null)
						saved.bindings.Add(new SavedOverride { action = action.ToString(), index = i, path = binding.path, overridePath = binding.overridePath });
				}
			return JsonConvert.SerializeObject(saved);
		}

		/// Restores overrides saved by SaveBindingOverridesAsJson onto the same action and binding.
		public static void LoadBindingOverridesFromJson(this InputActionAsset asset, string json, bool removeExisting = true)
		{
			if (removeExisting)
				asset.RemoveAllBindingOverrides();
			if (string.IsNullOrEmpty(json))
				return;
			var saved = JsonConvert.DeserializeObject<SavedOverrides>(json);
			foreach (var entry in saved?.bindings ?? new List<SavedOverride>())
			{
				var action = asset.FindAction(entry.action);
				if (action == null || entry.index < 0 || entry.index >= action.BindingCount || action.BindingAt(entry.index).path != entry.path)
					continue;
				action.ApplyBindingOverride(entry.index, entry.overridePath);
			}
		}

		public static string GetBindingDisplayString(this InputAction action, int bindingIndex, DisplayStringOptions options = default)
			=> action.GetBindingDisplayString(bindingIndex, out _, out _, options);

		public static string GetBindingDisplayString(this InputAction action, int bindingIndex, out string deviceLayoutName, out string controlPath, DisplayStringOptions options = default)
		{
			deviceLayoutName = null;
			controlPath = null;
			var binding = action.BindingAt(bindingIndex);
			if (binding.isComposite)
			{
				var parts = new List<string>();
				for (var i = bindingIndex + 1; i < action.BindingCount && action.BindingAt(i).isPartOfComposite; i++)
					parts.Add(action.GetBindingDisplayString(i, options));
				return string.Join("/", parts);
			}
			var path = (options & DisplayStringOptions.IgnoreBindingOverrides) != 0 ? binding.path : binding.effectivePath;
			if (!InputControlPath.Split(path, out var device, out _, out var control))
				return string.Empty;
			deviceLayoutName = device;
			controlPath = control;
			var humanOptions = (options & DisplayStringOptions.DontOmitDevice) != 0
				? InputControlPath.HumanReadableStringOptions.None
				: InputControlPath.HumanReadableStringOptions.OmitDevice;
			return InputControlPath.ToHumanReadableString(path, humanOptions);
		}

		/// Every binding of the group (a composite shown once, by its parts), joined with " | ".
		public static string GetBindingDisplayString(this InputAction action, DisplayStringOptions options = default, string group = null)
		{
			var texts = new List<string>();
			for (var i = 0; i < action.BindingCount; i++)
			{
				var binding = action.BindingAt(i);
				if (binding.isPartOfComposite)
					continue;
				if (binding.isComposite)
				{
					var anyInGroup = false;
					for (var j = i + 1; j < action.BindingCount && action.BindingAt(j).isPartOfComposite; j++)
						anyInGroup |= action.BindingAt(j).InGroup(group);
					if (!anyInGroup)
						continue;
				}
				else if (!binding.InGroup(group))
					continue;
				var text = action.GetBindingDisplayString(i, options);
				if (!string.IsNullOrEmpty(text))
					texts.Add(text);
			}
			return string.Join(" | ", texts);
		}

		public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
			=> new RebindingOperation(action, bindingIndex);

		public sealed class RebindingOperation : IDisposable
		{
			private readonly InputAction _action;
			private int _targetIndex;
			private string _group;
			private string _expectedControlType;
			private readonly List<string> _matchPaths = new List<string>();
			private Action<RebindingOperation> _onPotentialMatch;
			private Action<RebindingOperation> _onComplete;
			private Action<RebindingOperation> _onCancel;
			private bool _listening;

			internal RebindingOperation(InputAction action, int bindingIndex)
			{
				_action = action;
				_targetIndex = bindingIndex;
			}

			public InputControl selectedControl { get; private set; }
			public bool started { get; private set; }
			public bool completed { get; private set; }
			public bool canceled { get; private set; }

			public RebindingOperation WithTargetBinding(int bindingIndex)
			{
				_targetIndex = bindingIndex;
				return this;
			}

			public RebindingOperation WithBindingGroup(string group)
			{
				_group = group;
				return this;
			}

			public RebindingOperation WithExpectedControlType(string layoutName)
			{
				_expectedControlType = layoutName;
				return this;
			}

			public RebindingOperation WithControlsHavingToMatchPath(string path)
			{
				if (!string.IsNullOrEmpty(path))
					_matchPaths.Add(path);
				return this;
			}

			public RebindingOperation OnPotentialMatch(Action<RebindingOperation> callback)
			{
				_onPotentialMatch = callback;
				return this;
			}

			public RebindingOperation OnComplete(Action<RebindingOperation> callback)
			{
				_onComplete = callback;
				return this;
			}

			public RebindingOperation OnCancel(Action<RebindingOperation> callback)
			{
				_onCancel = callback;
				return this;
			}

			public RebindingOperation Start()
			{
				if (started)
					return this;
				// This stub starts listening whatever the action's state. Unity's Start throws
				// InvalidOperationException when the action being rebound is enabled.
				started = true;
				Listen(true);
				return this;
			}

			public void Cancel()
			{
				if (!started || completed || canceled)
					return;
				canceled = true;
				Listen(false);
				_onCancel?.Invoke(this);
			}

			public void Complete()
			{
				if (started && !completed && !canceled && selectedControl != null)
					Complete(selectedControl);
			}

			public void Dispose() => Listen(false);

			private void Listen(bool on)
			{
				if (on == _listening)
					return;
				_listening = on;
				if (on)
					InputSystem.ControlChanged += OnControlChanged;
				else
					InputSystem.ControlChanged -= OnControlChanged;
			}

			/// A candidate: a button pushed past its press point (a stick or axis when one is expected),
			/// not the keyboard's any-key, on a path the operation allows.
			private bool IsCandidate(InputControl control)
			{
				if (control.device == null || control == control.device || control.name == "anyKey")
					return false;
				var expected = _expectedControlType ?? _action.expectedControlType;
				var wantsVector = expected == "Vector2" || expected == "Stick" || expected == "Dpad";
				if (wantsVector ? !(control is Controls.StickControl) : !(control is Controls.ButtonControl))
					return false;
				// The actuation threshold is fixed at 0.5 here and cannot be changed. Unity's
				// operation defaults to 0.2 and lets WithMagnitudeHavingToBeGreaterThan set it.
				if (control.Magnitude < 0.5f)
					return false;
				return _matchPaths.Count == 0 || _matchPaths.Any(p => InputControlPath.Matches(p + "/" + RelativePath(control), control) || InputControlPath.Matches(p, control));
			}

			private static string RelativePath(InputControl control) => control.path.Substring(control.device.path.Length + 1);

			private void OnControlChanged(InputControl control)
			{
				if (!_listening || !IsCandidate(control))
					return;
				selectedControl = control;
				if (_onPotentialMatch != null)
				{
					_onPotentialMatch(this);
					return;
				}
				Complete(control);
			}

			private void Complete(InputControl control)
			{
				var index = _targetIndex;
				if (index < 0)
					index = _action.GetBindingIndex(_group);
				if (index < 0)
				{
					_action.AddBinding(null, _group);
					index = _action.BindingCount - 1;
				}
				_action.ApplyBindingOverride(index, "<" + control.device.layout + ">/" + RelativePath(control));
				completed = true;
				Listen(false);
				_onComplete?.Invoke(this);
			}
		}
	}
}
