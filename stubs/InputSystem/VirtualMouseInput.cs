// Stand-in for UnityEngine.InputSystem.UI.VirtualMouseInput: while enabled, a software mouse device
// ("VirtualMouse", not native) that its stick action moves by cursorSpeed pixels a second, its left
// button action presses and its scroll action scrolls.
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem.UI
{
	public class VirtualMouseInput : MonoBehaviour
	{
		public enum CursorMode
		{
			SoftwareCursor,
			HardwareCursorIfAvailable
		}

		/// <summary>
		/// The cursor mode is stored but never read, so a software mouse is added in either mode,
		/// unlike Unity, which in HardwareCursorIfAvailable mode moves the system mouse's cursor
		/// when a native mouse is present.
		/// </summary>
		[SerializeField] private CursorMode m_CursorMode;
		[SerializeField] private float m_CursorSpeed = 400f;
		[SerializeField] private float m_ScrollSpeed = 45f;
		[SerializeField] private InputActionReference m_StickAction;
		[SerializeField] private InputActionReference m_LeftButtonAction;
		[SerializeField] private InputActionReference m_ScrollWheelAction;

		public Mouse virtualMouse { get; private set; }

		public CursorMode cursorMode
		{
			get => m_CursorMode;
			set => m_CursorMode = value;
		}

		public float cursorSpeed
		{
			get => m_CursorSpeed;
			set => m_CursorSpeed = value;
		}

		public float scrollSpeed
		{
			get => m_ScrollSpeed;
			set => m_ScrollSpeed = value;
		}

		private void OnEnable()
		{
			if (virtualMouse == null)
				virtualMouse = InputSystem.AddDevice<Mouse>("VirtualMouse");
			else if (!virtualMouse.added)
				InputSystem.Connect(virtualMouse);
			m_StickAction?.action?.Enable();
			m_LeftButtonAction?.action?.Enable();
			m_ScrollWheelAction?.action?.Enable();
		}

		private void OnDisable()
		{
			if (virtualMouse != null && virtualMouse.added)
				InputSystem.RemoveDevice(virtualMouse);
		}

		private void Update()
		{
			if (virtualMouse == null || !virtualMouse.enabled)
				return;
			var stick = m_StickAction?.action?.ReadValue<Vector2>() ?? Vector2.zero;
			if (stick != Vector2.zero)
			{
				var delta = stick * (m_CursorSpeed * Time.unscaledDeltaTime);
				var position = virtualMouse.position.ReadValue() + delta;
				position.x = Mathf.Clamp(position.x, 0f, Screen.width);
				position.y = Mathf.Clamp(position.y, 0f, Screen.height);
				InputState.Change(virtualMouse.delta, delta);
				InputState.Change(virtualMouse.position, position);
			}
			var left = m_LeftButtonAction?.action;
			if (left != null && left.IsPressed() != virtualMouse.leftButton.isPressed)
				InputState.Change(virtualMouse.leftButton, left.IsPressed() ? 1f : 0f);
			var scroll = (m_ScrollWheelAction?.action?.ReadValue<Vector2>() ?? Vector2.zero) * m_ScrollSpeed;
			if (scroll != virtualMouse.scroll.ReadValue())
				InputState.Change(virtualMouse.scroll, scroll);
		}
	}
}
