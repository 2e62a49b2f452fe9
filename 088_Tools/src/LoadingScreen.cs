/*
 * A singleton loaded from the Singletons/LoadingScreen asset that shows and hides a child content
 * object instead of itself. It reads visibility from whether that content is active in the
 * hierarchy.
 */
using UnityEngine;

namespace Tools
{
	[AssetPath("Singletons/LoadingScreen")]
	public class LoadingScreen : SingletonFromAsset<LoadingScreen>
	{
		#region private fields

		[SerializeField]
		private GameObject _content;

		#endregion
		#region public methods

		/// <summary>
		/// This is also false while the singleton's own object is inactive.
		/// </summary>
		public bool IsVisible()
			=> _content.activeInHierarchy;

		public void StartLoading() => Show();

		public void StopLoading() => Hide();

		private void Show()
			=> _content.SetActive(true);

		private void Hide()
			=> _content.SetActive(false);

		#endregion
	}
}
