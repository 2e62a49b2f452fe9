// Stand-in for PlayFab's PlayFabSettings: the title id and the signed-in player's context
// (PlayFab id, entity id and type), set by the in-memory server on login.
namespace PlayFab
{
	public class PlayFabAuthenticationContext
	{
		public string PlayFabId;
		public string EntityId;
		public string EntityType;
		public string ClientSessionTicket;

		public bool IsClientLoggedIn() => !string.IsNullOrEmpty(ClientSessionTicket);

		public void ForgetAllCredentials()
		{
			PlayFabId = null;
			EntityId = null;
			EntityType = null;
			ClientSessionTicket = null;
		}
	}

	public static class PlayFabSettings
	{
		public static readonly PlayFabAuthenticationContext staticPlayer = new PlayFabAuthenticationContext();
		public static string TitleId = "GAME";
	}
}
