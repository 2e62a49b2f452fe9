// Stand-in for the legacy UnityEngine.UI.InputField: a Selectable holding its text; it is focused
// while it is the event system's selected object.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public bool isFocused => EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
	}
}
