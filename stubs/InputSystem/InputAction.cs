// Stand-in for UnityEngine.InputSystem.InputAction as a button: no device is read; whoever plays the
// engine drives it with Press, and an enabled action sees the press during the next frame.
using System;

namespace UnityEngine.InputSystem
{
	[Serializable]
	public class InputAction
	{
		[SerializeField] private string m_Name;
		private int _pressFrame = -1;

		public InputAction() { }

		public InputAction(string name) => m_Name = name;

		public string name => m_Name;
		public bool enabled { get; private set; }

		public void Enable() => enabled = true;

		public void Disable() => enabled = false;

		public void Press()
		{
			if (enabled)
				_pressFrame = Time.frameCount + 1;
		}

		public bool WasPressedThisFrame() => enabled && _pressFrame == Time.frameCount;
	}
}
