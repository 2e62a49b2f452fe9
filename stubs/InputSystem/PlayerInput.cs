// Stand-in for UnityEngine.InputSystem.PlayerInput: enables its actions asset, pairs the devices of
// a control scheme (the default one, else the first whose required devices are present) and, unless
// told never to, switches scheme when a device of another scheme is used; onControlsChanged is
// raised on each switch.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
	public class PlayerInput : MonoBehaviour
	{
		[SerializeField] private InputActionAsset m_Actions;
		[SerializeField] private string m_DefaultControlScheme;
		[SerializeField] private bool m_NeverAutoSwitchControlSchemes;
		private readonly List<InputDevice> _devices = new List<InputDevice>();

		public InputActionAsset actions
		{
			get => m_Actions;
			set => m_Actions = value;
		}

		public bool neverAutoSwitchControlSchemes
		{
			get => m_NeverAutoSwitchControlSchemes;
			set => m_NeverAutoSwitchControlSchemes = value;
		}

		public string currentControlScheme { get; private set; }
		public InputUser user { get; private set; }

		public event Action<PlayerInput> onControlsChanged;

		private void OnEnable()
		{
			if (m_Actions == null)
				return;
			m_Actions.Enable();
			var schemes = m_Actions.controlSchemes;
			var scheme = m_Actions.FindControlScheme(m_DefaultControlScheme ?? "")
				?? schemes.Select(s => (InputControlScheme?)s).FirstOrDefault(s => DevicesFor(s.Value) != null);
			if (scheme.HasValue && DevicesFor(scheme.Value) is InputDevice[] found)
				Pair(scheme.Value.name, found, false);
			InputSystem.ControlChanged += OnControlChanged;
		}

		private void OnDisable()
		{
			InputSystem.ControlChanged -= OnControlChanged;
			m_Actions?.Disable();
			user = default;
		}

		public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
		{
			if (m_Actions == null || !m_Actions.FindControlScheme(controlScheme).HasValue)
				return false;
			Pair(m_Actions.FindControlScheme(controlScheme).Value.name, devices, true);
			return true;
		}

		/// The present devices that fill the scheme's required slots, or null when one is missing.
		private static InputDevice[] DevicesFor(InputControlScheme scheme, InputDevice used = null)
		{
			var found = new List<InputDevice>();
			if (used != null)
				found.Add(used);
			foreach (var required in scheme.RequiredDevices)
			{
				if (found.Any(d => InputControlPath.Matches(required, d)))
					continue;
				var device = InputSystem.devices.FirstOrDefault(d => d.enabled && InputControlPath.Matches(required, d));
				if (device == null)
					return null;
				found.Add(device);
			}
			return found.ToArray();
		}

		private void Pair(string scheme, IEnumerable<InputDevice> pairedDevices, bool notify)
		{
			var changed = scheme != currentControlScheme;
			currentControlScheme = scheme;
			_devices.Clear();
			_devices.AddRange(pairedDevices.Where(d => d != null));
			// The devices are kept only in _devices and given neither to the user nor to the
			// actions asset, so the actions still respond to every device, unlike Unity, where
			// pairing limits a player's actions to its paired devices and masks their bindings to
			// the scheme's group.
			user = new InputUser(true, m_Actions.FindControlScheme(scheme));
			if (notify && changed)
				onControlsChanged?.Invoke(this);
		}

		private void OnControlChanged(InputControl control)
		{
			if (m_NeverAutoSwitchControlSchemes || m_Actions == null || control.device == null || _devices.Contains(control.device))
				return;
			if (control.Magnitude <= 0f || control == control.device)
				return;
			foreach (var scheme in m_Actions.controlSchemes)
			{
				if (!scheme.SupportsDevice(control.device))
					continue;
				var found = DevicesFor(scheme, control.device);
				if (found == null)
					continue;
				Pair(scheme.name, found, true);
				return;
			}
		}
	}
}
