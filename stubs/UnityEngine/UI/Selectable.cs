// Stand-in for UnityEngine.UI.Selectable: the base of the UI controls. Keeps interactable (turning it
// off deselects the control), says whether parent CanvasGroups allow interaction, selects itself in
// the event system on a left pointer press, and keeps its pointer and selection state. Its event
// handlers are public virtual, as subclasses override them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
		ISelectHandler, IDeselectHandler
	{
		[SerializeField] private bool m_Interactable = true;

		private bool _isPointerInside;
		private bool _isPointerDown;
		private bool _hasSelection;

		public bool interactable
		{
			get => m_Interactable;
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}

		public virtual bool IsInteractable() => m_Interactable && GroupsAllowInteraction();

		// CanvasGroups up the hierarchy block interaction, up to one that ignores its parents.
		private bool GroupsAllowInteraction()
		{
			for (var t = transform; t != null; t = t.parent)
				foreach (var group in t.GetComponents<CanvasGroup>())
				{
					if (!group.enabled)
						continue;
					if (!group.interactable)
						return false;
					if (group.ignoreParentGroups)
						return true;
				}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsInteractable() && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			_isPointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			_isPointerDown = false;
		}

		public virtual void OnPointerEnter(PointerEventData eventData) => _isPointerInside = true;

		public virtual void OnPointerExit(PointerEventData eventData) => _isPointerInside = false;

		public virtual void OnSelect(BaseEventData eventData) => _hasSelection = true;

		public virtual void OnDeselect(BaseEventData eventData) => _hasSelection = false;

		protected override void OnDisable()
		{
			_isPointerInside = false;
			_isPointerDown = false;
			_hasSelection = false;
			base.OnDisable();
		}
	}
}
