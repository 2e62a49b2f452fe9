// Stand-in for the devices of UnityEngine.InputSystem (InputDevice, Keyboard and its Key enum,
// Pointer, Mouse, Pen, Touchscreen, Gamepad, XInputController, DualShockGamepad): devices exist
// without hardware, as sets of controls that InputState.Change moves. Each type keeps its current
// device (the last one added or used).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
	public abstract class InputDevice : InputControl
	{
		public bool native { get; internal set; }
		public bool enabled { get; internal set; } = true;
		internal bool added { get; set; }

		/// Input-system time (InputState.currentTime) of the last change of one of its controls.
		public double lastUpdateTime { get; internal set; }

		internal override object ValueObject => null;
		internal override float Magnitude => 0f;

		protected InputDevice()
		{
			name = GetType().Name;
			displayName = name;
			device = this;
		}

		/// Makes this device its type's current one, as using it does.
		public virtual void MakeCurrent() { }

		internal virtual void OnRemoved() { }

		/// Finds a control by its path below the device: "leftStick/up".
		internal InputControl FindControl(string relativePath)
		{
			InputControl control = this;
			foreach (var part in relativePath.Split('/'))
			{
				control = control.Child(part);
				if (control == null)
					return null;
			}
			return control;
		}

		/// The device types a layout name covers, the layout's own type and its bases.
		internal bool HasLayout(string layoutName)
		{
			for (var t = GetType(); t != null && t != typeof(InputDevice); t = t.BaseType)
				if (string.Equals(t.Name, layoutName, System.StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}
	}

	/// <summary>
	/// A subset of Unity's Key enum, in an order of its own, so the numbers differ from Unity's,
	/// whose enum also has keys such as Backquote between Tab and Quote; only the names carry over.
	/// </summary>
	public enum Key
	{
		None,
		Space,
		Enter,
		Tab,
		Quote,
		Semicolon,
		Comma,
		Period,
		Slash,
		Minus,
		Equals,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
		LeftShift,
		RightShift,
		Escape,
		LeftArrow,
		RightArrow,
		UpArrow,
		DownArrow,
		Backspace,
		Delete,
		CapsLock,
		Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9
	}

	public class Keyboard : InputDevice
	{
		private readonly Dictionary<Key, KeyControl> _keys = new Dictionary<Key, KeyControl>();

		public static Keyboard current { get; private set; }

		/// Pressed while any key is.
		public ButtonControl anyKey { get; }
		public ReadOnlyArray<KeyControl> allKeys => new ReadOnlyArray<KeyControl>(_keys.Values.ToArray());

		public KeyControl this[Key key] => _keys[key];
		public KeyControl spaceKey => this[Key.Space];
		public KeyControl backspaceKey => this[Key.Backspace];
		public KeyControl capsLockKey => this[Key.CapsLock];
		public KeyControl leftShiftKey => this[Key.LeftShift];

		public Keyboard()
		{
			anyKey = Add(new ButtonControl(), "anyKey", "Any Key");
			foreach (Key key in System.Enum.GetValues(typeof(Key)))
			{
				if (key == Key.None)
					continue;
				var keyName = key.ToString();
				var controlName = char.ToLowerInvariant(keyName[0]) + keyName.Substring(1);
				var display = key >= Key.Digit1 && key <= Key.Digit0 ? keyName.Substring(5) : null;
				_keys[key] = Add(new KeyControl { keyCode = key }, controlName, display);
			}
		}

		/// The character the key types (shifted when shift is held), or '\0'.
		internal char CharacterOf(Key key)
		{
			var shift = leftShiftKey.isPressed || this[Key.RightShift].isPressed;
			if (key >= Key.A && key <= Key.Z)
			{
				var c = (char)('a' + (key - Key.A));
				return shift ? char.ToUpperInvariant(c) : c;
			}
			if (key >= Key.Digit1 && key <= Key.Digit9)
				return (char)('1' + (key - Key.Digit1));
			if (key >= Key.Numpad0 && key <= Key.Numpad9)
				return (char)('0' + (key - Key.Numpad0));
			switch (key)
			{
				case Key.Digit0: return '0';
				case Key.Space: return ' ';
				case Key.Enter: return '\n';
				case Key.Backspace: return '\b';
				case Key.Quote: return '\'';
				case Key.Semicolon: return ';';
				case Key.Comma: return ',';
				case Key.Period: return '.';
				case Key.Slash: return '/';
				case Key.Minus: return '-';
				case Key.Equals: return '=';
			}
			return '\0';
		}

		public override void MakeCurrent() => current = this;

		/// <summary>
		/// When the current keyboard is removed, current passes to the last keyboard that
		/// InputSystem.devices holds, or null when there is none; Unity's Keyboard sets current to
		/// null instead. Mouse, Touchscreen and Gamepad below do the same.
		/// </summary>
		internal override void OnRemoved()
		{
			if (current == this)
				current = InputSystem.devices.OfType<Keyboard>().LastOrDefault();
		}
	}

	public class Pointer : InputDevice
	{
		public Vector2Control position { get; }
		public Vector2Control delta { get; }

		public Pointer()
		{
			position = Add(new Vector2Control(), "position");
			delta = Add(new Vector2Control(), "delta");
		}
	}

	/// <summary>
	/// Unity's Mouse also has back and forward buttons and a click count, which this stub lacks.
	/// </summary>
	public class Mouse : Pointer
	{
		public static Mouse current { get; private set; }

		public ButtonControl leftButton { get; }
		public ButtonControl rightButton { get; }
		public ButtonControl middleButton { get; }
		public Vector2Control scroll { get; }

		public Mouse()
		{
			leftButton = Add(new ButtonControl(), "leftButton");
			rightButton = Add(new ButtonControl(), "rightButton");
			middleButton = Add(new ButtonControl(), "middleButton");
			scroll = Add(new Vector2Control(), "scroll");
		}

		public override void MakeCurrent() => current = this;

		internal override void OnRemoved()
		{
			if (current == this)
				current = InputSystem.devices.OfType<Mouse>().LastOrDefault();
		}
	}

	/// <summary>
	/// Besides position and delta, this pen has only tip and eraser; Unity's Pen also has pressure,
	/// tilt, twist and barrel buttons.
	/// </summary>
	public class Pen : Pointer
	{
		public ButtonControl tip { get; }
		public ButtonControl eraser { get; }

		public Pen()
		{
			tip = Add(new ButtonControl(), "tip");
			eraser = Add(new ButtonControl(), "eraser");
		}
	}

	public class Touchscreen : Pointer
	{
		private readonly TouchControl[] _touches;

		public static Touchscreen current { get; private set; }

		public TouchControl primaryTouch => _touches[0];
		public ReadOnlyArray<TouchControl> touches => new ReadOnlyArray<TouchControl>(_touches);

		public Touchscreen()
		{
			// Two touches, with primaryTouch simply the first of them; Unity's Touchscreen has ten
			// (touch0 to touch9) and a primaryTouch control of its own.
			_touches = new TouchControl[2];
			for (var i = 0; i < _touches.Length; i++)
				_touches[i] = Add(new TouchControl(), "touch" + i);
		}

		public override void MakeCurrent() => current = this;

		internal override void OnRemoved()
		{
			if (current == this)
				current = InputSystem.devices.OfType<Touchscreen>().LastOrDefault();
		}
	}

	public class Gamepad : InputDevice
	{
		public static Gamepad current { get; private set; }
		public static ReadOnlyArray<Gamepad> all => new ReadOnlyArray<Gamepad>(InputSystem.devices.OfType<Gamepad>().ToArray());

		public StickControl leftStick { get; }
		public StickControl rightStick { get; }
		public DpadControl dpad { get; }
		public ButtonControl leftTrigger { get; }
		public ButtonControl rightTrigger { get; }
		public ButtonControl buttonSouth { get; }
		public ButtonControl buttonEast { get; }
		public ButtonControl buttonWest { get; }
		public ButtonControl buttonNorth { get; }
		public ButtonControl leftShoulder { get; }
		public ButtonControl rightShoulder { get; }
		public ButtonControl startButton { get; }
		public ButtonControl selectButton { get; }
		public ButtonControl leftStickButton { get; }
		public ButtonControl rightStickButton { get; }

		public Gamepad()
		{
			leftStick = Add(new StickControl(), "leftStick");
			rightStick = Add(new StickControl(), "rightStick");
			dpad = Add(new DpadControl(), "dpad", "D-Pad");
			leftTrigger = Add(new ButtonControl(), "leftTrigger");
			rightTrigger = Add(new ButtonControl(), "rightTrigger");
			buttonSouth = Add(new ButtonControl(), "buttonSouth", "A");
			buttonEast = Add(new ButtonControl(), "buttonEast", "B");
			buttonWest = Add(new ButtonControl(), "buttonWest", "X");
			buttonNorth = Add(new ButtonControl(), "buttonNorth", "Y");
			leftShoulder = Add(new ButtonControl(), "leftShoulder");
			rightShoulder = Add(new ButtonControl(), "rightShoulder");
			startButton = Add(new ButtonControl(), "start", "Start");
			selectButton = Add(new ButtonControl(), "select", "Select");
			leftStickButton = Add(new ButtonControl(), "leftStickPress");
			rightStickButton = Add(new ButtonControl(), "rightStickPress");
		}

		public override void MakeCurrent() => current = this;

		internal override void OnRemoved()
		{
			if (current == this)
				current = InputSystem.devices.OfType<Gamepad>().LastOrDefault();
		}
	}
}

namespace UnityEngine.InputSystem.XInput
{
	public class XInputController : Gamepad
	{
	}
}

namespace UnityEngine.InputSystem.DualShock
{
	public class DualShockGamepad : Gamepad
	{
	}
}
