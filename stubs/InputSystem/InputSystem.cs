// Stand-in for UnityEngine.InputSystem.InputSystem (the device list, enabling and disabling devices,
// onDeviceChange, onEvent, onAfterUpdate), InputDeviceChange, and the low-level InputState and
// InputEventPtr. A desktop player: a native keyboard and mouse are there from the start; whoever
// plays the engine plugs other hardware in with Connect and unplugs it with Disconnect. A change of a
// control (InputState.Change) raises onEvent, then triggers the enabled actions bound to the control
// and any interactive rebinding in progress. onAfterUpdate is raised at the start of every frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
	public enum InputDeviceChange
	{
		Added,
		Removed,
		Disconnected,
		Reconnected,
		Enabled,
		Disabled
	}

	public static class InputSystem
	{
		private static readonly List<InputDevice> Devices = new List<InputDevice>();

		public static event Action<InputDevice, InputDeviceChange> onDeviceChange;
		public static event Action<InputEventPtr, InputDevice> onEvent;
		public static event Action onAfterUpdate;

		internal static event Action<InputControl> ControlChanged;

		static InputSystem()
		{
			PlayerLoop.InputUpdate += () => onAfterUpdate?.Invoke();
			ResetDevices();
		}

		public static ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(Devices.ToArray());

		public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
		{
			var device = new TDevice();
			if (!string.IsNullOrEmpty(name))
				device.name = name;
			Add(device, InputDeviceChange.Added);
			return device;
		}

		public static void RemoveDevice(InputDevice device)
		{
			if (!Devices.Remove(device))
				return;
			device.added = false;
			device.OnRemoved();
			onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
		}

		public static void EnableDevice(InputDevice device)
		{
			if (device.enabled)
				return;
			device.enabled = true;
			onDeviceChange?.Invoke(device, InputDeviceChange.Enabled);
		}

		public static void DisableDevice(InputDevice device)
		{
			if (!device.enabled)
				return;
			device.enabled = false;
			onDeviceChange?.Invoke(device, InputDeviceChange.Disabled);
		}

		/// Stand-in helper: plugs in a hardware device (native), or plugs a disconnected one back.
		public static TDevice Connect<TDevice>(TDevice device = null, string name = null) where TDevice : InputDevice, new()
		{
			if (device != null)
			{
				Add(device, InputDeviceChange.Reconnected);
				return device;
			}
			device = new TDevice { native = true };
			if (!string.IsNullOrEmpty(name))
				device.name = name;
			Add(device, InputDeviceChange.Added);
			return device;
		}

		/// Stand-in helper: back to the desktop player's devices (a fresh native keyboard and mouse).
		public static void ResetDevices()
		{
			foreach (var device in Devices.ToArray())
				RemoveDevice(device);
			Connect<Keyboard>();
			Connect<Mouse>();
		}

		private static void Add(InputDevice device, InputDeviceChange change)
		{
			if (Devices.Contains(device))
				return;
			device.Attach(device);
			device.added = true;
			Devices.Add(device);
			device.MakeCurrent();
			onDeviceChange?.Invoke(device, change);
		}

		/// Sets the control's value as a state event from its device would; a disabled or removed
		/// device sends nothing.
		internal static void Change<TValue>(InputControl<TValue> control, TValue value) where TValue : struct
		{
			var device = control.device;
			if (device != null && (!device.enabled || !device.added))
				return;
			control.SetValue(value);
			var changed = new List<InputControl> { control };
			changed.AddRange(control.AllControls());
			if (control.parent is TouchControl touch)
				touch.Follow(control);
			if (device is Keyboard keyboard && (InputControl)control != keyboard.anyKey)
			{
				keyboard.anyKey.SetValue(keyboard.allKeys.Any(k => k.isPressed) ? 1f : 0f);
				changed.Add(keyboard.anyKey);
			}
			if (device == null)
				return;
			device.lastUpdateTime = InputState.currentTime;
			device.MakeCurrent();
			onEvent?.Invoke(new InputEventPtr(device, changed), device);
			foreach (var c in changed)
				ControlChanged?.Invoke(c);
		}
	}
}

namespace UnityEngine.InputSystem.LowLevel
{
	public struct StateEvent
	{
	}

	public struct DeltaStateEvent
	{
	}

	/// A state event: the controls of one device that it changed, with their new values.
	public struct InputEventPtr
	{
		private readonly Dictionary<InputControl, object> _values;

		internal InputEventPtr(InputDevice device, IEnumerable<InputControl> changed)
		{
			_values = changed.ToDictionary(c => c, c => c.ValueObject);
		}

		/// Every event here is a state event.
		public bool IsA<TOtherEvent>() where TOtherEvent : struct => typeof(TOtherEvent) == typeof(StateEvent);

		internal bool TryGetValue(InputControl control, out object value)
		{
			value = null;
			return _values != null && _values.TryGetValue(control, out value) && value != null;
		}
	}

	public static class InputState
	{
		/// Input-system time in seconds: the player's unscaled time.
		public static double currentTime => Time.unscaledTime;

		/// Sets a control's value now, as a state event would.
		public static void Change<TValue>(InputControl<TValue> control, TValue state) where TValue : struct
			=> InputSystem.Change(control, state);
	}
}

namespace UnityEngine.InputSystem.Utilities
{
	public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
	{
		private readonly TValue[] _array;

		public ReadOnlyArray(TValue[] array) => _array = array;

		public int Count => _array?.Length ?? 0;

		public TValue this[int index] => _array[index];

		public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(_array ?? new TValue[0])).GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

namespace UnityEngine.InputSystem.Users
{
	/// The user PlayerInput pairs its devices to; valid once paired.
	public struct InputUser
	{
		internal InputUser(bool paired, InputControlScheme? scheme = null)
		{
			valid = paired;
			controlScheme = scheme;
		}

		public bool valid { get; }

		// The scheme the user's devices are paired under; null when none is.
		public InputControlScheme? controlScheme { get; }
	}
}
