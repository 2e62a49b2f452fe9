/*
 * Builds store page addresses by plain concatenation of the given identifiers and opens them with
 * Application.OpenURL, without encoding or checking the identifiers.
 */
using UnityEngine;

namespace Tools
{
	public static class GameApplicationUrlUtils
	{
		#region public methods

		public static void OpenAppleStoreUrl(string appId)
			=> Application.OpenURL("https://apps.apple.com/app/" + appId);

		/// <summary>
		/// With localUrl true the market: scheme is used, which Android hands to the store app
		/// instead of the browser.
		/// </summary>
		public static void OpenGooglePlayGameUrl(string appBundleId, bool localUrl = false)
			=> Application.OpenURL(localUrl
				? "market://details?id=" + appBundleId
				: "https://play.google.com/store/apps/details?id=" + appBundleId);

		public static void OpenSteamworkPage(string appSteamId)
			=> Application.OpenURL("https://store.steampowered.com/app/" + appSteamId);

		public static void OpenItchioPage(string companyName, string gameId)
			=> Application.OpenURL("https://" + companyName + ".itch.io/" + gameId);

		public static void OpenItchioRatingPage(string companyName, string gameId)
			=> Application.OpenURL("https://" + companyName + ".itch.io/" + gameId + "/rate?source=game");

		#endregion
	}
}
