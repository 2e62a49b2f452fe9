/*
 * A singleton loaded from the Singletons/GameResumerScreen asset, shown and hidden by toggling its
 * whole game object.
 */
namespace Tools
{
	[AssetPath("Singletons/GameResumerScreen")]
	internal class GameResumerScreen : SingletonFromAsset<GameResumerScreen>
	{
		#region internal methods

		public void Show()
			=> gameObject.SetActive(true);

		public void Hide()
			=> gameObject.SetActive(false);

		#endregion
	}
}
