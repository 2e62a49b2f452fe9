using UnityEngine;

namespace Tools
{
	[CreateAssetMenu(menuName = "Scriptables/GameApp Data")]
	public class GameAppData : ScriptableObject
	{
		#region private fields and properties

		[SerializeField, Tooltip("com.xxx.xxx")]
		private string _bundleId;

		[SerializeField, Tooltip("Id of the app in apple store exemple: gameName/idXXXX")]
		private string _appleStoreId;

		[SerializeField]
		private string _steamId;

		[Header("Itchio")]
		[SerializeField]
		private string _itchioCompanyName;

		[SerializeField]
		private string _itchioAppId;

		#endregion

		#region public methods

		public string GetBundleId()
			=> _bundleId;

		public string GetSteamId()
			=> _steamId;

		public string GetAppleStoreId()
			=> _appleStoreId;

		/// <summary>
		/// Both the company name and the app id are needed to build an itch.io address; if either
		/// is missing, callers fall back on the platform's own store.
		/// </summary>
		private bool HasItchioPage()
			=> !_itchioCompanyName.IsNullOrEmpty() && !_itchioAppId.IsNullOrEmpty();

		public void OpenSteamPage()
			=> GameApplicationUrlUtils.OpenSteamworkPage(_steamId);


		public void OpenGooglePlayPage()
			=> GameApplicationUrlUtils.OpenGooglePlayGameUrl(_bundleId);

		public void OpenAppleStorePage()
			=> GameApplicationUrlUtils.OpenAppleStoreUrl(_appleStoreId);

		public void OpenItchioStorePage()
			=> GameApplicationUrlUtils.OpenItchioPage(_itchioCompanyName, _itchioAppId);

		public void OpenItchioRatingPage()
			=> GameApplicationUrlUtils.OpenItchioRatingPage(_itchioCompanyName, _itchioAppId);

		public void OpenCurrentAppRatingPage()
		{
			// En itch.io on est sur le PC (IsStandalone) : l'avis doit pointer vers la page itch.io,
			// pas vers la page Steam — sinon le joueur est renvoye sur un 404 Steam apres avoir note.
			if (Utils.IsItchioBuild() && HasItchioPage())
			{
				OpenItchioRatingPage();
				return;
			}

			// Outside itch.io builds, the rating goes to the same store page the store button
			// opens.
			OpenCurrentPlatformStorePage();
		}

		public void OpenCurrentPlatformStorePage()
		{
			// Un jeu distribue sur itch.io (que l'on execute sur PC) doit pointer vers sa page itch.io
			// et non vers la page Steam : c'est la que se trouvent les temoignages des joueurs.
			if (Utils.IsItchioBuild() && HasItchioPage())
			{
				OpenItchioStorePage();
				return;
			}

			if (Utils.IsAndroid())
			{
				OpenGooglePlayPage();
				return;
			}

			if (Utils.IsIOS())
			{
				OpenAppleStorePage();
				return;
			}
			// A platform matched by none of these checks opens nothing.
			if (Utils.IsStandalone() || Utils.IsWebGL())
			{
				OpenSteamPage();
				return;
			}
		}


		/// <summary>
		/// Answers from the platform's own store id only; the itch.io fields are not consulted
		/// here.
		/// </summary>
		public bool HasStorePageInCurrentPlatform()
		{
			if (Utils.IsAndroid())
			{
				return !_bundleId.IsNullOrEmpty();
			}
			if (Utils.IsIOS())
			{
				return !_appleStoreId.IsNullOrEmpty();
			}
			if (Utils.IsStandalone() || Utils.IsWebGL())
			{
				return !_steamId.IsNullOrEmpty();
			}
			return false;

		}
		#endregion
	}
}
