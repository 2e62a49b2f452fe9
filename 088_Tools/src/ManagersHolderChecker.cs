/*
 * In Awake, creates a ManagersHolder from the assigned reference only when Instance is null, so a
 * second one is not added.
 */
using UnityEngine;

namespace Tools
{
	public class ManagersHolderChecker : MonoBehaviour
	{
		#region private fields and properties

		[SerializeField]
		private ManagersHolder _managers;
		#endregion
		#region MonoBehavior functions

		void Awake()
		{
			if (ManagersHolder.Instance == null)
				Instantiate(_managers);
		}

		#endregion
	}
}
