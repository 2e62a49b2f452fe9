// Stand-in for UnityEngine.InputSystem.InputControlPath: binding paths ("<Keyboard>/space" by layout,
// "/Mouse/leftButton" by device name, "*/..." any device) resolved against the present devices,
// matched against a control, and turned into the control's display name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
	public static class InputControlPath
	{
		[Flags]
		public enum HumanReadableStringOptions
		{
			None = 0,
			OmitDevice = 1
		}

		private static readonly Dictionary<string, InputDevice> Prototypes = new Dictionary<string, InputDevice>(StringComparer.OrdinalIgnoreCase);

		/// Splits "<Keyboard>/space" into ("Keyboard", true, "space"); "/Mouse/x" gives a device name.
		internal static bool Split(string path, out string device, out bool isLayout, out string controlPath)
		{
			device = null;
			isLayout = false;
			controlPath = null;
			if (string.IsNullOrEmpty(path))
				return false;
			if (path.StartsWith("<"))
			{
				var close = path.IndexOf('>');
				if (close < 0)
					return false;
				device = path.Substring(1, close - 1);
				isLayout = true;
				controlPath = path.Substring(close + 1).TrimStart('/');
				return true;
			}
			var trimmed = path.TrimStart('/');
			var slash = trimmed.IndexOf('/');
			device = slash < 0 ? trimmed : trimmed.Substring(0, slash);
			controlPath = slash < 0 ? "" : trimmed.Substring(slash + 1);
			return true;
		}

		private static bool DeviceMatches(InputDevice device, string deviceName, bool isLayout)
		{
			if (deviceName == "*")
				return true;
			return isLayout ? device.HasLayout(deviceName) : string.Equals(device.name, deviceName, StringComparison.OrdinalIgnoreCase);
		}

		public static bool Matches(string expected, InputControl control)
		{
			if (control?.device == null || !Split(expected, out var deviceName, out var isLayout, out var controlPath))
				return false;
			if (!DeviceMatches(control.device, deviceName, isLayout))
				return false;
			if (string.IsNullOrEmpty(controlPath))
				return control == control.device;
			return control.device.FindControl(controlPath) == control;
		}

		internal static IEnumerable<InputControl> Resolve(string path)
		{
			if (!Split(path, out var deviceName, out var isLayout, out var controlPath) || string.IsNullOrEmpty(controlPath))
				return Enumerable.Empty<InputControl>();
			return InputSystem.devices
				.Where(d => DeviceMatches(d, deviceName, isLayout))
				.Select(d => d.FindControl(controlPath))
				.Where(c => c != null)
				.ToList();
		}

		/// "<Keyboard>/space" → "Space" (with OmitDevice), else "Space [Keyboard]".
		public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None, InputControl control = null)
		{
			if (!Split(path, out var deviceName, out _, out var controlPath))
				return string.Empty;
			string text;
			var prototype = Prototype(deviceName);
			var found = prototype != null && !string.IsNullOrEmpty(controlPath) ? prototype.FindControl(controlPath) : null;
			if (found != null)
				text = found.displayName;
			else if (string.IsNullOrEmpty(controlPath))
				text = deviceName;
			else
				text = string.Join("/", controlPath.Split('/').Select(InputControl.DisplayNameOf));
			if ((options & HumanReadableStringOptions.OmitDevice) == 0 && deviceName != "*")
				text += " [" + deviceName + "]";
			return text;
		}

		/// A device of the layout, not added to the system, to read control names from.
		private static InputDevice Prototype(string layout)
		{
			if (Prototypes.TryGetValue(layout, out var prototype))
				return prototype;
			// A layout is found here only through a non-abstract InputDevice subclass in the
			// stub's assembly whose class name equals it, ignoring case. Any other layout gets a
			// null prototype, and its display name is built from the path text. Unity looks
			// layouts up in its layout registry instead.
			var type = typeof(InputDevice).Assembly.GetTypes().FirstOrDefault(t =>
				typeof(InputDevice).IsAssignableFrom(t) && !t.IsAbstract && string.Equals(t.Name, layout, StringComparison.OrdinalIgnoreCase));
			prototype = type != null ? (InputDevice)Activator.CreateInstance(type) : null;
			if (prototype != null)
				prototype.Attach(prototype);
			Prototypes[layout] = prototype;
			return prototype;
		}
	}
}
