// Stand-in for UnityEngine.EventSystems event data: BaseEventData (the event system that sent it,
// the selected object, used flag), PointerEventData (where and with which button the pointer acts)
// and RaycastResult (what a raycast hit).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		private readonly EventSystem _eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			_eventSystem = eventSystem;
		}

		/// <summary>
		/// Nothing here sets used to true, unlike Unity's BaseEventData, whose Use() marks the
		/// event as used.
		/// </summary>
		public bool used { get; private set; }

		public void Reset() => used = false;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; } = -1;
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public bool eligibleForClick { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerClick { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered { get; } = new List<GameObject>();
		public Camera pressEventCamera => pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null;
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public BaseRaycaster module;
		public int index;
		public int depth;
		public int sortingOrder;
		public Vector3 worldPosition;
		public Vector2 screenPosition;
	}
}
