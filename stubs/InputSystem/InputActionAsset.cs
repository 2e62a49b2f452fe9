// Stand-in for UnityEngine.InputSystem.InputActionAsset, InputActionMap, InputControlScheme and
// InputActionReference: an asset holds maps of actions and its control schemes (a binding group
// and the devices it needs); whoever plays the asset's part builds them with AddActionMap,
// AddAction and AddControlScheme.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
	public class InputActionMap
	{
		private readonly List<InputAction> _actions = new List<InputAction>();

		public InputActionMap(string name = null) => this.name = name;

		public string name { get; }
		public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(_actions.ToArray());
		/// <summary>
		/// A map counts as enabled here only when it has actions and every one of them is enabled,
		/// so an empty map never is; Unity's InputActionMap.enabled is true as soon as any one of
		/// its actions is enabled.
		/// </summary>
		public bool enabled => _actions.Count > 0 && _actions.All(a => a.enabled);

		public InputAction AddAction(string name, InputActionType type = default, string binding = null, string groups = null, string expectedControlType = null)
		{
			var action = new InputAction(name, type, null, expectedControlType) { actionMap = this };
			if (binding != null)
				action.AddBinding(binding, groups);
			// A second action with the same name is added without complaint, and FindAction then
			// returns the first one; Unity's AddAction throws InvalidOperationException on a
			// duplicate name.
			_actions.Add(action);
			return action;
		}

		/// <summary>
		/// Only names are compared here, so an action's ID string never matches; Unity's FindAction
		/// also accepts the ID.
		/// </summary>
		public InputAction FindAction(string nameOrId) =>
			_actions.FirstOrDefault(a => string.Equals(a.name, nameOrId, StringComparison.OrdinalIgnoreCase));

		public void Enable()
		{
			foreach (var action in _actions)
				action.Enable();
		}

		public void Disable()
		{
			foreach (var action in _actions)
				action.Disable();
		}
	}

	public struct InputControlScheme
	{
		private readonly List<string> _requiredDevices;

		internal InputControlScheme(string name)
		{
			this.name = name;
			_requiredDevices = new List<string>();
		}

		public string name { get; }

		// Schemes are told apart by name.
		public static bool operator ==(InputControlScheme left, InputControlScheme right) => left.name == right.name;

		public static bool operator !=(InputControlScheme left, InputControlScheme right) => !(left == right);

		public override bool Equals(object obj) => obj is InputControlScheme other && this == other;

		public override int GetHashCode() => name?.GetHashCode() ?? 0;

		internal IReadOnlyList<string> RequiredDevices => _requiredDevices;

		/// True when the device fills one of the scheme's device slots ("<Keyboard>").
		public bool SupportsDevice(InputDevice device) =>
			_requiredDevices.Any(path => InputControlPath.Matches(path, device));

		public struct ControlSchemeSyntax
		{
			private readonly InputControlScheme _scheme;

			internal ControlSchemeSyntax(InputControlScheme scheme) => _scheme = scheme;

			public ControlSchemeSyntax WithRequiredDevice(string controlPath)
			{
				_scheme._requiredDevices.Add(controlPath);
				return this;
			}
		}
	}

	public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
	{
		private readonly List<InputActionMap> _maps = new List<InputActionMap>();
		private readonly List<InputControlScheme> _schemes = new List<InputControlScheme>();

		public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(_maps.ToArray());
		public ReadOnlyArray<InputControlScheme> controlSchemes => new ReadOnlyArray<InputControlScheme>(_schemes.ToArray());

		internal IEnumerable<InputAction> AllActions => _maps.SelectMany(m => m.actions);

		public InputActionMap AddActionMap(string name)
		{
			var map = new InputActionMap(name);
			_maps.Add(map);
			return map;
		}

		public InputControlScheme.ControlSchemeSyntax AddControlScheme(string name)
		{
			var scheme = new InputControlScheme(name);
			_schemes.Add(scheme);
			return new InputControlScheme.ControlSchemeSyntax(scheme);
		}

		public InputControlScheme? FindControlScheme(string name)
		{
			foreach (var scheme in _schemes)
				if (string.Equals(scheme.name, name, StringComparison.OrdinalIgnoreCase))
					return scheme;
			return null;
		}

		private InputActionMap FindActionMap(string nameOrId) =>
			_maps.FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));

		/// "Map/Action" or an action name looked up in every map.
		public InputAction FindAction(string actionNameOrId)
		{
			var slash = actionNameOrId.IndexOf('/');
			if (slash >= 0)
				return FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
			return _maps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(a => a != null);
		}

		public IEnumerator<InputAction> GetEnumerator() => AllActions.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

		public void Enable()
		{
			foreach (var map in _maps)
				map.Enable();
		}

		public void Disable()
		{
			foreach (var map in _maps)
				map.Disable();
		}
	}

	public class InputActionReference : ScriptableObject
	{
		private InputAction _action;

		public InputAction action => _action;

		public void Set(InputAction action) => _action = action;

		public static implicit operator InputAction(InputActionReference reference) => reference?.action;

		public static InputActionReference Create(InputAction action)
		{
			var reference = CreateInstance<InputActionReference>();
			reference.Set(action);
			return reference;
		}
	}
}
