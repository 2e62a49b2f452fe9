// Stand-in helper with no Unity counterpart: what Unity's input module does with the mouse, for
// whoever plays the engine (the start, tests) to call. One pointer (id -1): MoveTo/Hover sends
// OnPointerExit/OnPointerEnter along the hierarchies left and entered and OnPointerMove;
// Press sends OnPointerDown up the hierarchy (deselecting the selection when pressing elsewhere,
// a Selectable then selects itself); Release sends OnPointerUp and, when released over the object
// that took the press, OnPointerClick (clickCount grows for clicks within 0.3 s). Submit sends
// OnSubmit to the selected GameObject. DragTo moves a held pointer and sends OnDrag to the object
// under the press that handles it. Events go through ExecuteEvents, so only active and enabled
// handlers receive them.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class PointerInput
	{
		private const float DoubleClickTime = 0.3f;
		private static PointerEventData _pointer;
		private static EventSystem _pointerSystem;
		private static GameObject _lastPress;

		/// The pointer's event data, as the last event left it (new when the current event system changed).
		public static PointerEventData Pointer
		{
			get
			{
				if (_pointer == null || _pointerSystem != EventSystem.current)
				{
					_pointerSystem = EventSystem.current;
					_pointer = new PointerEventData(_pointerSystem) { pointerId = -1 };
					_lastPress = null;
				}
				return _pointer;
			}
		}

		/// Raycasts at the position and hovers the topmost hit (or nothing); returns it.
		public static GameObject MoveTo(Vector2 position)
		{
			var pointer = Pointer;
			pointer.delta = position - pointer.position;
			pointer.position = position;
			var results = new List<RaycastResult>();
			if (EventSystem.current != null)
				EventSystem.current.RaycastAll(pointer, results);
			pointer.pointerCurrentRaycast = results.Count > 0 ? results[0] : new RaycastResult();
			var target = pointer.pointerCurrentRaycast.gameObject;
			Enter(target);
			foreach (var hovered in pointer.hovered.ToArray())
				ExecuteEvents.Execute(hovered, pointer, ExecuteEvents.pointerMoveHandler);
			return target;
		}

		/// Moves the pointer onto the GameObject (its rect's centre, if it has a RectTransform) without raycasting.
		public static void Hover(GameObject target)
		{
			var pointer = Pointer;
			if (target != null && target.transform is RectTransform rect)
				pointer.position = rect.TransformPoint(new Vector3(rect.rect.center.x, rect.rect.center.y, 0f));
			if (target != null && pointer.pointerCurrentRaycast.gameObject != target)
				pointer.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = pointer.position };
			Enter(target);
		}

		/// Sends OnPointerExit/OnPointerEnter along the hierarchies left and entered, the pointer staying where it is.
		private static void Enter(GameObject target)
		{
			var pointer = Pointer;
			if (pointer.pointerEnter == target)
				return;
			var entered = new List<GameObject>();
			for (var t = target != null ? target.transform : null; t != null; t = t.parent)
				entered.Add(t.gameObject);
			foreach (var left in pointer.hovered.ToArray())
			{
				if (entered.Contains(left))
					continue;
				ExecuteEvents.Execute(left, pointer, ExecuteEvents.pointerExitHandler);
				pointer.hovered.Remove(left);
			}
			pointer.pointerEnter = target;
			for (var i = entered.Count - 1; i >= 0; i--)
			{
				if (pointer.hovered.Contains(entered[i]))
					continue;
				ExecuteEvents.Execute(entered[i], pointer, ExecuteEvents.pointerEnterHandler);
				pointer.hovered.Add(entered[i]);
			}
		}

		public static void Press(PointerEventData.InputButton button = PointerEventData.InputButton.Left)
		{
			var pointer = Pointer;
			var over = pointer.pointerEnter;
			pointer.button = button;
			pointer.eligibleForClick = true;
			pointer.delta = Vector2.zero;
			pointer.pressPosition = pointer.position;
			pointer.pointerPressRaycast = pointer.pointerCurrentRaycast;
			pointer.Reset();
			var system = EventSystem.current;
			if (system != null && ExecuteEvents.GetEventHandler<ISelectHandler>(over) != system.currentSelectedGameObject)
				system.SetSelectedGameObject(null, pointer);
			var pressed = ExecuteEvents.ExecuteHierarchy(over, pointer, ExecuteEvents.pointerDownHandler);
			var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			if (pressed == null)
				pressed = click;
			var time = Time.unscaledTime;
			pointer.clickCount = pressed == _lastPress && time - pointer.clickTime < DoubleClickTime ? pointer.clickCount + 1 : 1;
			pointer.clickTime = time;
			pointer.pointerPress = pressed;
			_lastPress = pressed;
			pointer.rawPointerPress = over;
			pointer.pointerClick = click;
		}

		/// Moves the held pointer to the position and sends OnDrag up the hierarchy of the pressed object.
		public static void DragTo(Vector2 position)
		{
			var pointer = Pointer;
			pointer.delta = position - pointer.position;
			pointer.position = position;
			if (pointer.rawPointerPress != null)
				ExecuteEvents.ExecuteHierarchy(pointer.rawPointerPress, pointer, ExecuteEvents.dragHandler);
		}

		public static void Release()
		{
			var pointer = Pointer;
			var over = pointer.pointerEnter;
			ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
			if (pointer.eligibleForClick && pointer.pointerClick != null
				&& pointer.pointerClick == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
				ExecuteEvents.Execute(pointer.pointerClick, pointer, ExecuteEvents.pointerClickHandler);
			pointer.eligibleForClick = false;
			pointer.pointerPress = null;
			pointer.rawPointerPress = null;
			pointer.pointerClick = null;
		}

		/// Hovers the GameObject, presses and releases: a click on it.
		public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
		{
			Hover(target);
			Press(button);
			Release();
		}

		/// Raycasts at the position and clicks what is on top; returns it.
		public static GameObject ClickAt(Vector2 position, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
		{
			var target = MoveTo(position);
			Press(button);
			Release();
			return target;
		}
	}
}
