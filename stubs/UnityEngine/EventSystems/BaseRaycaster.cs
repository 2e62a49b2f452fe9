// Stand-in for UnityEngine.EventSystems.BaseRaycaster: the enabled raycasters that
// EventSystem.RaycastAll asks for what lies under a pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseRaycaster : UIBehaviour
	{
		internal static readonly List<BaseRaycaster> All = new List<BaseRaycaster>();

		public abstract Camera eventCamera { get; }

		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

		protected override void OnEnable()
		{
			base.OnEnable();
			All.Add(this);
		}

		protected override void OnDisable()
		{
			All.Remove(this);
			base.OnDisable();
		}
	}
}
