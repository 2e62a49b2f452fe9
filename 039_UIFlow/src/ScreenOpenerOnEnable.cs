/*
 * Opens the serialized screen each time this component is enabled. When the close flag is set, it
 * closes the screen again on disable, tying the screen to this object's active state.
 */
using UnityEngine;

namespace UIFlow
{
	public class ScreenOpenerOnEnable : MonoBehaviour, IScreenOpener
	{
		#region Serialized Fields

		[SerializeField]
		private UIScreen _screen = default;

		[SerializeField]
		private bool _closeOnDisable = default;

		#endregion Serialized Fields

		#region Methods

		public void OpenScreen()
		{
			_screen.Open();
		}

		private void OnEnable()
		{
			OpenScreen();
		}

		private void OnDisable()
		{
			if (_closeOnDisable)
				_screen.Close();
		}

		#endregion Methods
	}
}
