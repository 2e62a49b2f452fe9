// Stand-in for UnityEngine.InputSystem.InputAction and InputBinding: an action holds its bindings
// (paths with groups, composites with their parts, overrides); while enabled, a change of a bound
// control (InputState.Change) updates its value and raises started/performed/canceled, as the input
// system does. Press() drives an action with no device behind it: a tap seen during the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
	public enum InputActionType
	{
		Value,
		Button,
		PassThrough
	}

	/// <summary>
	/// Only three phases: Unity's InputActionPhase begins with Disabled and Waiting, so Started is
	/// 0 here but 2 in Unity.
	/// </summary>
	public enum InputActionPhase
	{
		Started,
		Performed,
		Canceled
	}

	[Serializable]
	public struct InputBinding
	{
		public string name { get; set; }
		public string path { get; set; }
		public string overridePath { get; set; }
		public string groups { get; set; }
		public string action { get; set; }
		public bool isComposite { get; set; }
		public bool isPartOfComposite { get; set; }

		public string effectivePath => overridePath ?? path;

		/// True when the binding's groups (";"-separated) hold this one; an empty group takes any binding.
		internal bool InGroup(string group)
		{
			if (string.IsNullOrEmpty(group))
				return true;
			return !string.IsNullOrEmpty(groups) && groups.Split(';').Contains(group);
		}
	}

	[Serializable]
	public class InputAction
	{
		private static readonly List<InputAction> EnabledActions = new List<InputAction>();

		[SerializeField] private string m_Name;
		[SerializeField] private InputActionType m_Type;
		[SerializeField] private string m_ExpectedControlType;
		private readonly List<InputBinding> _bindings = new List<InputBinding>();
		private int _pressFrame = -1;
		private int _releaseFrame = -1;
		private int _performedFrame = -1;
		private bool _actuated;
		private float _magnitude;
		private object _value;

		public struct CallbackContext
		{
			internal CallbackContext(InputAction action, InputActionPhase phase)
			{
				this.action = action;
				this.phase = phase;
			}

			private InputAction action { get; }
			private InputActionPhase phase { get; }
			public InputControl control => action?.activeControl;
			public bool performed => phase == InputActionPhase.Performed;

			public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
		}

		static InputAction()
		{
			InputSystem.ControlChanged += control =>
			{
				foreach (var action in EnabledActions.ToArray())
					action.OnControlChanged(control);
			};
		}

		public InputAction(string name = null, InputActionType type = default, string binding = null, string expectedControlType = null)
		{
			m_Name = name;
			m_Type = type;
			m_ExpectedControlType = expectedControlType;
			if (binding != null)
				AddBinding(binding);
		}

		public string name => m_Name;
		public InputActionType type => m_Type;
		public string expectedControlType => m_ExpectedControlType;
		public bool enabled { get; private set; }
		public InputActionMap actionMap { get; internal set; }
		public InputControl activeControl { get; private set; }

		public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(_bindings.ToArray());

		/// The controls of the present devices that the bindings' effective paths point at.
		public ReadOnlyArray<InputControl> controls =>
			new ReadOnlyArray<InputControl>(_bindings.Where(b => !b.isComposite)
				.SelectMany(b => InputControlPath.Resolve(b.effectivePath)).Distinct().ToArray());

		public event Action<CallbackContext> started;
		public event Action<CallbackContext> performed;
		public event Action<CallbackContext> canceled;

		public void Enable()
		{
			if (enabled)
				return;
			enabled = true;
			EnabledActions.Add(this);
		}

		public void Disable()
		{
			if (!enabled)
				return;
			enabled = false;
			EnabledActions.Remove(this);
			if (_actuated)
			{
				_actuated = false;
				_magnitude = 0f;
				canceled?.Invoke(new CallbackContext(this, InputActionPhase.Canceled));
			}
		}

		/// Stand-in helper: a tap with no device behind it; the action sees it during the next frame.
		public void Press()
		{
			if (!enabled)
				return;
			_pressFrame = _performedFrame = _releaseFrame = Time.frameCount + 1;
			started?.Invoke(new CallbackContext(this, InputActionPhase.Started));
			performed?.Invoke(new CallbackContext(this, InputActionPhase.Performed));
			canceled?.Invoke(new CallbackContext(this, InputActionPhase.Canceled));
		}

		public bool WasPressedThisFrame() => enabled && _pressFrame == Time.frameCount;
		public bool WasReleasedThisFrame() => enabled && _releaseFrame == Time.frameCount;
		public bool WasPerformedThisFrame() => enabled && _performedFrame == Time.frameCount;
		public bool IsPressed() => enabled && _actuated && _magnitude >= 0.5f;

		/// <summary>
		/// A mismatched type is converted, not rejected: a Vector2 read as float gives its length,
		/// a float read as Vector2 gives (value, 0), and any other mismatch gives default. Unity
		/// throws InvalidOperationException when the type does not match the control's value.
		/// </summary>
		public TValue ReadValue<TValue>() where TValue : struct
		{
			switch (_value)
			{
				case TValue value:
					return value;
				case Vector2 vector when typeof(TValue) == typeof(float):
					return (TValue)(object)vector.magnitude;
				case float axis when typeof(TValue) == typeof(Vector2):
					return (TValue)(object)new Vector2(axis, 0f);
			}
			return default;
		}

		/// Adds a binding, as the actions asset holds it.
		public InputAction AddBinding(string path, string groups = null)
		{
			// Here the second parameter is groups. Unity's AddBinding extension takes interactions
			// second and groups fourth, and returns a BindingSyntax rather than the action.
			_bindings.Add(new InputBinding { path = path, groups = groups, action = m_Name });
			return this;
		}

		/// Adds a composite ("2DVector", "1DAxis"); its parts follow with With.
		public CompositeSyntax AddCompositeBinding(string composite, string name = null)
		{
			_bindings.Add(new InputBinding { path = composite, name = name ?? composite, isComposite = true, action = m_Name });
			return new CompositeSyntax(this);
		}

		public struct CompositeSyntax
		{
			private readonly InputAction _action;

			internal CompositeSyntax(InputAction action) => _action = action;

			public CompositeSyntax With(string name, string binding, string groups = null)
			{
				_action._bindings.Add(new InputBinding { name = name, path = binding, groups = groups, isPartOfComposite = true, action = _action.m_Name });
				return this;
			}
		}

		internal void SetBinding(int index, InputBinding binding) => _bindings[index] = binding;

		internal int BindingCount => _bindings.Count;

		internal InputBinding BindingAt(int index) => _bindings[index];

		private void OnControlChanged(InputControl control)
		{
			if (!controls.Contains(control))
				return;
			Evaluate(out var value, out var magnitude, out var active);
			_value = value;
			_magnitude = magnitude;
			activeControl = active ?? control;
			// A button action starts and performs together once the magnitude reaches 0.5; in
			// Unity a button action starts as soon as the control is actuated and performs only at
			// the press point.
			var actuated = m_Type == InputActionType.Button ? magnitude >= 0.5f : magnitude > 0f;
			if (m_Type == InputActionType.PassThrough)
			{
				_performedFrame = Time.frameCount + 1;
				performed?.Invoke(new CallbackContext(this, InputActionPhase.Performed));
				return;
			}
			if (actuated && !_actuated)
			{
				_actuated = true;
				_pressFrame = _performedFrame = Time.frameCount + 1;
				started?.Invoke(new CallbackContext(this, InputActionPhase.Started));
				performed?.Invoke(new CallbackContext(this, InputActionPhase.Performed));
			}
			else if (actuated)
			{
				if (m_Type == InputActionType.Value)
				{
					_performedFrame = Time.frameCount + 1;
					performed?.Invoke(new CallbackContext(this, InputActionPhase.Performed));
				}
			}
			else if (_actuated)
			{
				_actuated = false;
				_releaseFrame = Time.frameCount + 1;
				canceled?.Invoke(new CallbackContext(this, InputActionPhase.Canceled));
			}
		}

		/// The value of the most actuated binding (a composite counts as one).
		private void Evaluate(out object value, out float magnitude, out InputControl active)
		{
			value = null;
			magnitude = -1f;
			active = null;
			for (var i = 0; i < _bindings.Count; i++)
			{
				var binding = _bindings[i];
				if (binding.isPartOfComposite)
					continue;
				if (binding.isComposite)
				{
					var parts = new Dictionary<string, (float value, InputControl control)>(StringComparer.OrdinalIgnoreCase);
					for (var j = i + 1; j < _bindings.Count && _bindings[j].isPartOfComposite; j++)
					{
						var best = InputControlPath.Resolve(_bindings[j].effectivePath)
							.OrderByDescending(c => c.Magnitude).FirstOrDefault();
						var partValue = best?.Magnitude ?? 0f;
						if (!parts.TryGetValue(_bindings[j].name, out var known) || partValue > known.value)
							parts[_bindings[j].name] = (partValue, best);
					}
					float Part(string part) => parts.TryGetValue(part, out var p) ? p.value : 0f;
					object compositeValue;
					float compositeMagnitude;
					if (string.Equals(binding.path, "1DAxis", StringComparison.OrdinalIgnoreCase))
					{
						var axis = Part("positive") - Part("negative");
						compositeValue = axis;
						compositeMagnitude = Mathf.Abs(axis);
					}
					else
					{
						var vector = new Vector2(Part("right") - Part("left"), Part("up") - Part("down"));
						if (vector.magnitude > 1f)
							vector = vector.normalized;
						compositeValue = vector;
						compositeMagnitude = vector.magnitude;
					}
					if (compositeMagnitude > magnitude)
					{
						value = compositeValue;
						magnitude = compositeMagnitude;
						active = parts.Values.Where(p => p.control != null).OrderByDescending(p => p.value).Select(p => p.control).FirstOrDefault();
					}
					continue;
				}
				foreach (var control in InputControlPath.Resolve(binding.effectivePath))
				{
					if (control.Magnitude > magnitude)
					{
						value = control.ValueObject;
						magnitude = control.Magnitude;
						active = control;
					}
				}
			}
			if (magnitude < 0f)
				magnitude = 0f;
		}

		public override string ToString() => actionMap != null ? actionMap.name + "/" + m_Name : m_Name;
	}
}
