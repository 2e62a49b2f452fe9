// Stand-in for UnityEngine.EventSystems.EventSystem: the enabled event systems (the first one is
// current), the selected GameObject (changing it sends OnDeselect to the old one and OnSelect to the
// new one) and RaycastAll over the enabled raycasters. No input is read: whoever plays the engine
// delivers pointer events with PointerInput or ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> Systems = new List<EventSystem>();

		private GameObject _currentSelected;
		private bool _selecting;

		public static EventSystem current
		{
			get => Systems.Count > 0 ? Systems[0] : null;
			set
			{
				Systems.Remove(value);
				Systems.Insert(0, value);
			}
		}

		public GameObject currentSelectedGameObject => _currentSelected;

		protected override void OnEnable()
		{
			base.OnEnable();
			Systems.Add(this);
		}

		protected override void OnDisable()
		{
			Systems.Remove(this);
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (_selecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			_selecting = true;
			if (selected != _currentSelected)
			{
				ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.deselectHandler);
				_currentSelected = selected;
				ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.selectHandler);
			}
			_selecting = false;
		}

		/// True when the pointer is over an object a raycaster hit. The stand-in has one pointer
		/// (PointerInput's), which every pointer id stands for.
		public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);

		public bool IsPointerOverGameObject(int pointerId) => this == current && PointerInput.Pointer.pointerEnter != null;

		/// Hits of every enabled raycaster, topmost first: higher sorting order, then greater depth.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (var raycaster in BaseRaycaster.All.ToArray())
				if (raycaster != null && raycaster.IsActive())
					raycaster.Raycast(eventData, raycastResults);
			raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder
				? b.sortingOrder.CompareTo(a.sortingOrder)
				: b.depth.CompareTo(a.depth));
		}
	}
}
