// Stand-in for the controls of UnityEngine.InputSystem (InputControl, InputControl<T>, AxisControl,
// ButtonControl, KeyControl, Vector2Control, StickControl, DpadControl, TouchControl): each control
// keeps its value; InputState.Change sets it, records the frame a button went down or up (the
// frame the change is seen in: the next one, as a queued event is) and tells the input system, which
// triggers the actions bound to the control.
using System.Collections.Generic;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
	public abstract class InputControl
	{
		private readonly List<InputControl> _children = new List<InputControl>();

		public string name { get; internal set; }
		public string displayName { get; internal set; }
		public InputDevice device { get; internal set; }
		public InputControl parent { get; internal set; }
		public virtual string layout => GetType().Name;

		/// "/DeviceName/control/child", as the input system names a control.
		public string path => parent == null ? "/" + name : parent.path + "/" + name;

		internal abstract object ValueObject { get; }

		/// How far the control is pushed: 0 at rest.
		internal abstract float Magnitude { get; }

		internal T Add<T>(T child, string childName, string childDisplayName = null) where T : InputControl
		{
			child.name = childName;
			child.displayName = childDisplayName ?? DisplayNameOf(childName);
			child.parent = this;
			_children.Add(child);
			return child;
		}

		internal void Attach(InputDevice owner)
		{
			device = owner;
			foreach (var child in _children)
				child.Attach(owner);
		}

		internal IEnumerable<InputControl> AllControls()
		{
			foreach (var child in _children)
			{
				yield return child;
				foreach (var grandChild in child.AllControls())
					yield return grandChild;
			}
		}

		internal InputControl Child(string childName)
		{
			foreach (var child in _children)
				if (string.Equals(child.name, childName, System.StringComparison.OrdinalIgnoreCase))
					return child;
			return null;
		}

		/// "leftShoulder" → "Left Shoulder".
		internal static string DisplayNameOf(string controlName)
		{
			var text = new System.Text.StringBuilder();
			for (var i = 0; i < controlName.Length; i++)
			{
				var c = controlName[i];
				if (i == 0)
					text.Append(char.ToUpperInvariant(c));
				else
				{
					if (char.IsUpper(c) || (char.IsDigit(c) && !char.IsDigit(controlName[i - 1])))
						text.Append(' ');
					text.Append(c);
				}
			}
			return text.ToString();
		}

		public override string ToString() => path;
	}

	public abstract class InputControl<TValue> : InputControl where TValue : struct
	{
		private TValue _value;

		public TValue value => ReadValue();

		public virtual TValue ReadValue() => _value;

		internal override object ValueObject => ReadValue();

		public bool ReadValueFromEvent(InputEventPtr eventPtr, out TValue result)
		{
			if (eventPtr.TryGetValue(this, out var changed))
			{
				result = (TValue)changed;
				return true;
			}
			result = default;
			return false;
		}

		/// Sets the value as a state event does; InputState.Change calls it.
		internal virtual void SetValue(TValue newValue) => _value = newValue;
	}

	public enum TouchPhase
	{
		None,
		Began,
		Moved,
		Ended,
		Canceled,
		Stationary
	}
}

namespace UnityEngine.InputSystem.Controls
{
	public class AxisControl : InputControl<float>
	{
		internal override float Magnitude => Mathf.Abs(ReadValue());
	}

	public class ButtonControl : AxisControl
	{
		private const float PressPoint = 0.5f;
		private int _pressFrame = -1;
		private int _releaseFrame = -1;

		public bool isPressed => ReadValue() >= PressPoint;
		public bool wasPressedThisFrame => _pressFrame == Time.frameCount;
		public bool wasReleasedThisFrame => _releaseFrame == Time.frameCount;

		internal override void SetValue(float newValue)
		{
			var was = isPressed;
			base.SetValue(newValue);
			if (!was && isPressed)
				_pressFrame = Time.frameCount + 1;
			else if (was && !isPressed)
				_releaseFrame = Time.frameCount + 1;
		}
	}

	public class KeyControl : ButtonControl
	{
		public Key keyCode { get; internal set; }
	}

	public class Vector2Control : InputControl<Vector2>
	{
		internal override float Magnitude => ReadValue().magnitude;
	}

	/// A stick or a d-pad: a Vector2 with up/down/left/right buttons that follow it.
	public class StickControl : Vector2Control
	{
		public ButtonControl up { get; }
		public ButtonControl down { get; }
		public ButtonControl left { get; }
		public ButtonControl right { get; }

		public StickControl()
		{
			up = Add(new ButtonControl(), "up");
			down = Add(new ButtonControl(), "down");
			left = Add(new ButtonControl(), "left");
			right = Add(new ButtonControl(), "right");
		}

		internal override void SetValue(Vector2 newValue)
		{
			base.SetValue(newValue);
			up.SetValue(Mathf.Max(0f, newValue.y));
			down.SetValue(Mathf.Max(0f, -newValue.y));
			left.SetValue(Mathf.Max(0f, -newValue.x));
			right.SetValue(Mathf.Max(0f, newValue.x));
		}
	}

	public class DpadControl : StickControl
	{
	}

	public class TouchPhaseControl : InputControl<TouchPhase>
	{
		internal override float Magnitude => ReadValue() == TouchPhase.None ? 0f : 1f;
	}

	/// One finger: pressing it begins the touch where it is, moving it while pressed moves it,
	/// releasing it ends it.
	public class TouchControl : InputControl
	{
		public ButtonControl press { get; }
		public Vector2Control position { get; }
		public Vector2Control startPosition { get; }
		public TouchPhaseControl phase { get; }

		public TouchControl()
		{
			press = Add(new ButtonControl(), "press");
			position = Add(new Vector2Control(), "position");
			startPosition = Add(new Vector2Control(), "startPosition");
			phase = Add(new TouchPhaseControl(), "phase");
		}

		internal override object ValueObject => position.ReadValue();
		internal override float Magnitude => press.Magnitude;

		/// Keeps the phase and start position in step with a change of press or position.
		internal void Follow(InputControl changed)
		{
			if (changed == press)
			{
				if (press.isPressed)
				{
					startPosition.SetValue(position.ReadValue());
					phase.SetValue(TouchPhase.Began);
				}
				else
					phase.SetValue(TouchPhase.Ended);
			}
			else if (changed == position && press.isPressed)
				phase.SetValue(TouchPhase.Moved);
		}
	}
}
