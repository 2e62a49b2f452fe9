// Stand-in for PlayFab's PlayFabClientAPI: the client calls the game makes, each answered on the
// next frame by the in-memory server (PlayFabServer) through its result or error callback; the
// leaderboard and statistics calls hand their customData back on the result or error, as PlayFab does.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		public static bool IsClientLoggedIn() => PlayFabSettings.staticPlayer.IsClientLoggedIn();

		public static void ForgetAllCredentials() => PlayFabSettings.staticPlayer.ForgetAllCredentials();

		/// <summary>
		/// customData and extraHeaders are ignored in this call and in each other call that passes
		/// its callbacks straight to Call, unlike PlayFab, which hands customData back on every
		/// result and error.
		/// </summary>
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			// No title ID is checked in either login here, unlike PlayFab's SDK, which throws a
			// PlayFabException when neither the request nor PlayFabSettings holds one.
			Call(resultCallback, errorCallback, false, _ =>
			{
				if (string.IsNullOrEmpty(request.CustomId))
					return Fail<LoginResult>(PlayFabErrorCode.InvalidParams, "CustomId is required");
				PlayFabServer.Player player = PlayFabServer.FindByCustomId(request.CustomId);
				bool created = false;
				if (player == null)
				{
					if (request.CreateAccount != true)
						return Fail<LoginResult>(PlayFabErrorCode.AccountNotFound, "User not found");
					player = PlayFabServer.CreatePlayer();
					player.CustomIds.Add(request.CustomId);
					created = true;
				}
				return Login(player, created);
			});
		}

		public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, false, _ =>
			{
				if (!IsEmail(request.Email))
					return Fail<LoginResult>(PlayFabErrorCode.InvalidEmailAddress, "Invalid email address");
				PlayFabServer.Player player = PlayFabServer.FindByEmail(request.Email);
				if (player == null)
					return Fail<LoginResult>(PlayFabErrorCode.AccountNotFound, "User not found");
				if (player.Password != request.Password)
					return Fail<LoginResult>(PlayFabErrorCode.InvalidEmailOrPassword, "Invalid email address or password");
				return Login(player, false);
			});
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, player => (new GetAccountInfoResult
			{
				AccountInfo = new UserAccountInfo
				{
					PlayFabId = player.Id,
					Username = player.Username,
					PrivateInfo = new UserPrivateAccountInfo { Email = player.Email },
					CustomIdInfo = player.CustomIds.Count == 0 ? null : new UserCustomIdInfo { CustomId = player.CustomIds.First() },
					TitleInfo = new UserTitleInfo { DisplayName = player.DisplayName }
				}
			}, null));
		}

		public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, player =>
			{
				if (!IsEmail(request.Email))
					return Fail<AddUsernamePasswordResult>(PlayFabErrorCode.InvalidEmailAddress, "Invalid email address");
				if (request.Password == null || request.Password.Length < 6 || request.Password.Length > 100)
					return Fail<AddUsernamePasswordResult>(PlayFabErrorCode.InvalidPassword, "Password must be between 6 and 100 characters");
				if (request.Username == null || request.Username.Length < 3 || request.Username.Length > 20)
					return Fail<AddUsernamePasswordResult>(PlayFabErrorCode.InvalidUsername, "Username must be between 3 and 20 characters");
				// Only the e-mail address is checked for another owner, so a username already held
				// by another player is taken here, whereas PlayFab refuses it with
				// UsernameNotAvailable.
				PlayFabServer.Player owner = PlayFabServer.FindByEmail(request.Email);
				if (owner != null && owner != player)
					return Fail<AddUsernamePasswordResult>(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
				player.Email = request.Email;
				player.Password = request.Password;
				player.Username = request.Username;
				return (new AddUsernamePasswordResult { Username = request.Username }, null);
			});
		}

		public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			// The request's TitleId is never read in this stub, unlike PlayFab, where this call
			// requires it.
			Call(resultCallback, errorCallback, false, _ =>
			{
				if (!IsEmail(request.Email))
					return Fail<SendAccountRecoveryEmailResult>(PlayFabErrorCode.InvalidEmailAddress, "Invalid email address");
				if (PlayFabServer.FindByEmail(request.Email) == null)
					return Fail<SendAccountRecoveryEmailResult>(PlayFabErrorCode.AccountNotFound, "User not found");
				PlayFabServer.SendRecoveryMail(request.Email);
				return (new SendAccountRecoveryEmailResult(), null);
			});
		}

		/// <summary>The title's one cloud script: "DeletePlayerAccount" deletes the calling player.</summary>
		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, player =>
			{
				if (request.FunctionName != "DeletePlayerAccount")
					return Fail<ExecuteCloudScriptResult>(PlayFabErrorCode.CloudScriptNotFound, "No function named " + request.FunctionName);
				PlayFabServer.Delete(player);
				return (new ExecuteCloudScriptResult { FunctionName = request.FunctionName }, null);
			});
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, player =>
			{
				if (request.DisplayName == null || request.DisplayName.Length < 3 || request.DisplayName.Length > 25)
					return Fail<UpdateUserTitleDisplayNameResult>(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters");
				player.DisplayName = request.DisplayName;
				return (new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName }, null);
			});
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call<UpdatePlayerStatisticsResult>(r => { r.CustomData = customData; resultCallback?.Invoke(r); }, e => { e.CustomData = customData; errorCallback?.Invoke(e); }, true, player =>
			{
				if (request.Statistics == null || request.Statistics.Count == 0 || request.Statistics.Any(s => string.IsNullOrEmpty(s.StatisticName)))
					return Fail<UpdatePlayerStatisticsResult>(PlayFabErrorCode.InvalidParams, "Statistics are required");
				foreach (StatisticUpdate update in request.Statistics)
					PlayFabServer.SetStatistic(player, update.StatisticName, update.Value);
				return (new UpdatePlayerStatisticsResult(), null);
			});
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call<GetLeaderboardResult>(r => { r.CustomData = customData; resultCallback?.Invoke(r); }, e => { e.CustomData = customData; errorCallback?.Invoke(e); }, true, _ =>
			{
				if (string.IsNullOrEmpty(request.StatisticName) || request.StartPosition < 0)
					return Fail<GetLeaderboardResult>(PlayFabErrorCode.InvalidParams, "StatisticName and StartPosition are invalid");
				int count = Math.Min(request.MaxResultsCount ?? 10, 100);
				List<PlayerLeaderboardEntry> ranking = PlayFabServer.Ranking(request.StatisticName);
				return (new GetLeaderboardResult { Leaderboard = ranking.Skip(request.StartPosition).Take(count).ToList() }, null);
			});
		}

		/// <summary>
		/// The window of MaxResultsCount entries centred on the player; a player without the
		/// statistic is placed after the ranked players with a value of 0.
		/// </summary>
		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call<GetLeaderboardAroundPlayerResult>(r => { r.CustomData = customData; resultCallback?.Invoke(r); }, e => { e.CustomData = customData; errorCallback?.Invoke(e); }, true, session =>
			{
				if (string.IsNullOrEmpty(request.StatisticName))
					return Fail<GetLeaderboardAroundPlayerResult>(PlayFabErrorCode.InvalidParams, "StatisticName is required");
				PlayFabServer.Player player = request.PlayFabId == null ? session : PlayFabServer.FindById(request.PlayFabId);
				if (player == null)
					return Fail<GetLeaderboardAroundPlayerResult>(PlayFabErrorCode.AccountNotFound, "User not found");
				int count = Math.Max(1, Math.Min(request.MaxResultsCount ?? 10, 100));
				List<PlayerLeaderboardEntry> ranking = PlayFabServer.Ranking(request.StatisticName);
				if (ranking.All(e => e.PlayFabId != player.Id))
					ranking.Add(new PlayerLeaderboardEntry { PlayFabId = player.Id, DisplayName = player.DisplayName, Position = ranking.Count, StatValue = 0 });
				int index = ranking.FindIndex(e => e.PlayFabId == player.Id);
				int start = Math.Max(0, Math.Min(index - (count - 1) / 2, ranking.Count - count));
				return (new GetLeaderboardAroundPlayerResult { Leaderboard = ranking.Skip(start).Take(count).ToList() }, null);
			});
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, session =>
			{
				PlayFabServer.Player player = string.IsNullOrEmpty(request.PlayFabId) ? session : PlayFabServer.FindById(request.PlayFabId);
				if (player == null)
					return Fail<GetUserDataResult>(PlayFabErrorCode.AccountNotFound, "User not found");
				// Another player's private records are not shown.
				var data = player.Data.Where(d => (request.Keys == null || request.Keys.Contains(d.Key))
				                                  && (player == session || d.Value.Permission == UserDataPermission.Public))
				                 .ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value.Value, LastUpdated = d.Value.LastUpdated, Permission = d.Value.Permission });
				return (new GetUserDataResult { Data = data, DataVersion = player.DataVersion }, null);
			});
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, player =>
			{
				if (request.Data == null || request.Data.Count == 0)
					return Fail<UpdateUserDataResult>(PlayFabErrorCode.InvalidParams, "Data is required");
				foreach (KeyValuePair<string, string> pair in request.Data)
				{
					if (pair.Value == null)
						player.Data.Remove(pair.Key);
					else
						player.Data[pair.Key] = new UserDataRecord { Value = pair.Value, LastUpdated = DateTime.UtcNow, Permission = request.Permission ?? UserDataPermission.Private };
				}
				player.DataVersion++;
				return (new UpdateUserDataResult { DataVersion = player.DataVersion }, null);
			});
		}

		private static (LoginResult, PlayFabError) Login(PlayFabServer.Player player, bool created)
		{
			PlayFabServer.OpenSession(player);
			return (new LoginResult { PlayFabId = player.Id, NewlyCreated = created, SessionTicket = PlayFabSettings.staticPlayer.ClientSessionTicket }, null);
		}

		internal static bool IsEmail(string email)
		{
			if (string.IsNullOrEmpty(email))
				return false;
			int at = email.IndexOf('@');
			return at > 0 && at == email.LastIndexOf('@') && email.IndexOf('.', at) > at + 1 && !email.EndsWith(".") && !email.Contains(" ");
		}

		internal static (T, PlayFabError) Fail<T>(PlayFabErrorCode code, string message) => (default(T), PlayFabServer.Error(code, message));

		/// <summary>
		/// Runs the server's handler on the next frame, then calls back with its result or error.
		/// A call that needs a session fails with NotAuthenticated without one (or when its player
		/// was deleted).
		/// </summary>
		internal static void Call<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback, bool needsSession, Func<PlayFabServer.Player, (T, PlayFabError)> handle)
		{
			// Without a session, the call here reports NotAuthenticated through errorCallback on
			// the next frame, unlike PlayFab's SDK, which throws a PlayFabException at once when
			// the client is not logged in.
			PlayFabServer.Answer(() =>
			{
				PlayFabServer.Player player = PlayFabServer.SessionPlayer();
				(T result, PlayFabError error) = needsSession && player == null
					                                 ? Fail<T>(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method")
					                                 : handle(player);
				if (error != null)
					errorCallback?.Invoke(error);
				else
					resultCallback?.Invoke(result);
			});
		}
	}
}
