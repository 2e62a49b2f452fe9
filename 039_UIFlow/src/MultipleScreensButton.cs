/*
 * Opens every screen in the serialized array in array order; an empty array opens nothing.
 */
using UnityEngine;

namespace UIFlow
{
	public class MultipleScreensButton : MonoBehaviour, IScreenOpener
	{
		#region Serialized Fields

		[SerializeField]
		private UIScreen[] _screens = default;

		#endregion Serialized Fields

		#region Methods

		public void OpenScreen()
		{
			foreach (var screen in _screens)
				screen.Open();
		}

		#endregion Methods
	}
}
