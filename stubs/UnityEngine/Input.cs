// Stand-in for the old UnityEngine.Input class (with KeyCode, Touch and TouchPhase): it reads the
// same hardware as the new input system, so here it reads the native devices of the InputSystem
// stand-in: the first native mouse, keyboard and touchscreen. inputString is the text the native
// keyboard's keys typed this frame.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static T Native<T>() where T : InputDevice => InputSystem.InputSystem.devices.OfType<T>().FirstOrDefault(d => d.native);

		public static Vector3 mousePosition
		{
			get
			{
				var mouse = Native<Mouse>();
				return mouse != null ? (Vector3)mouse.position.ReadValue() : Vector3.zero;
			}
		}

		private static ButtonControl MouseButton(int button)
		{
			var mouse = Native<Mouse>();
			if (mouse == null)
				return null;
			return button == 0 ? mouse.leftButton : button == 1 ? mouse.rightButton : button == 2 ? mouse.middleButton : null;
		}

		public static bool GetMouseButton(int button) => MouseButton(button)?.isPressed ?? false;
		public static bool GetMouseButtonDown(int button) => MouseButton(button)?.wasPressedThisFrame ?? false;
		public static bool GetMouseButtonUp(int button) => MouseButton(button)?.wasReleasedThisFrame ?? false;

		private static KeyControl KeyOf(KeyCode key)
		{
			var keyboard = Native<Keyboard>();
			if (keyboard == null)
				return null;
			return key == KeyCode.Escape ? keyboard[Key.Escape] : null;
		}

		public static bool GetKeyDown(KeyCode key) => KeyOf(key)?.wasPressedThisFrame ?? false;

		/// A key or a mouse button of the native devices went down this frame.
		public static bool anyKeyDown =>
			(Native<Keyboard>()?.allKeys.Any(k => k.wasPressedThisFrame) ?? false)
			|| Enumerable.Range(0, 3).Any(GetMouseButtonDown);

		public static string inputString
		{
			get
			{
				var keyboard = Native<Keyboard>();
				if (keyboard == null)
					return string.Empty;
				var text = new StringBuilder();
				foreach (var key in keyboard.allKeys.Where(k => k.wasPressedThisFrame).OrderBy(k => k.keyCode))
				{
					var c = keyboard.CharacterOf(key.keyCode);
					if (c != '\0')
						text.Append(c);
				}
				return text.ToString();
			}
		}

		/// The native touchscreen's fingers that are down, or went up this frame.
		public static Touch[] touches
		{
			get
			{
				var screen = Native<Touchscreen>();
				if (screen == null)
					return new Touch[0];
				var list = new List<Touch>();
				for (var i = 0; i < screen.touches.Count; i++)
				{
					var touch = screen.touches[i];
					if (!touch.press.isPressed && !touch.press.wasReleasedThisFrame)
						continue;
					TouchPhase phase;
					if (touch.press.wasPressedThisFrame)
						phase = TouchPhase.Began;
					else if (!touch.press.isPressed)
						phase = TouchPhase.Ended;
					else if (touch.phase.ReadValue() == InputSystem.TouchPhase.Moved)
						phase = TouchPhase.Moved;
					else
						phase = TouchPhase.Stationary;
					list.Add(new Touch { fingerId = i, position = touch.position.ReadValue(), phase = phase });
				}
				return list.ToArray();
			}
		}

		public static int touchCount => touches.Length;

		public static Touch GetTouch(int index) => touches[index];
	}

	/// The platform's on-screen keyboard: a desktop player has none.
	public class TouchScreenKeyboard
	{
		public static bool isSupported => false;
		public static bool visible => false;
	}

	public enum CursorLockMode
	{
		None,
		Locked,
		Confined
	}

	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	/// The hardware cursor: its state is kept (shown, lock, the texture last set and its hotspot).
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		public static Texture2D texture { get; private set; }
		public static Vector2 hotspot { get; private set; }
		public static CursorMode mode { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.texture = texture;
			Cursor.hotspot = hotspot;
			mode = cursorMode;
		}
	}
}

namespace UnityEngine.Device
{
	/// The device-simulator view of Application (the game only names it in an alias).
	public static class Application
	{
	}
}
