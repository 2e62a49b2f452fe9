/*
 * Triggerable component that opens the running platform's store page from its GameAppData, and
 * reports having no effect when that asset has an empty identifier for this platform.
 */
using UnityEngine;

namespace Tools
{
	internal sealed class GameStorePageOpenerAccordingToCurrentPlatform : MonoBehaviour, ITriggerable
	{
		#region private fields and properties

		[SerializeField]
		private GameAppData _gameApp;

		#endregion

		#region public methods

		public bool HasNoEffect()
			=> !_gameApp.HasStorePageInCurrentPlatform();

		public void Trigger(GameObject source)
			=> _gameApp.OpenCurrentPlatformStorePage();

		#endregion
	}
}
