/*
 * Opens the serialized screen, using OpenWithReplace when the replace flag is set, either directly
 * through OpenScreen or as a triggerable that ignores its source.
 */
using Tools;
using UnityEngine;

namespace UIFlow
{
	public class ScreenOpener : MonoBehaviour, ITriggerable, IScreenOpener
	{
		#region Serialized Fields

		[SerializeField]
		private UIScreen _screen = default;

		[SerializeField]
		private bool _replace = default;

		#endregion Serialized Fields

		#region Methods

		/// <summary>
		/// Triggering is reported as always having an effect.
		/// </summary>
		public bool HasNoEffect() => false;

		public void OpenScreen()
		{
			if (_replace)
				_screen.OpenWithReplace();
			else
				_screen.Open();
		}

		public void Trigger(GameObject source)
		{
			OpenScreen();
		}

		#endregion Methods
	}
}
