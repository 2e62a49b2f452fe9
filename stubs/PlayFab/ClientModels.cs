// Stand-in for PlayFab.ClientModels: the requests and results of the client calls the game makes.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public class LoginWithCustomIDRequest
	{
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginWithEmailAddressRequest
	{
		public string Email;
		public string Password;
	}

	/// <summary>
	/// LoginResult has three fields here, while PlayFab's also carries the entity token and other
	/// payloads; and every PlayFab result has a CustomData field, which here only the two
	/// leaderboard results and the statistics result declare.
	/// </summary>
	public class LoginResult
	{
		public string PlayFabId;
		public bool NewlyCreated;
		public string SessionTicket;
	}

	public class GetAccountInfoRequest
	{
	}

	public class GetAccountInfoResult
	{
		public UserAccountInfo AccountInfo;
	}

	public class UserAccountInfo
	{
		public string PlayFabId;
		public string Username;
		public UserPrivateAccountInfo PrivateInfo;
		public UserCustomIdInfo CustomIdInfo;
		public UserTitleInfo TitleInfo;
	}

	public class UserPrivateAccountInfo
	{
		public string Email;
	}

	public class UserCustomIdInfo
	{
		public string CustomId;
	}

	public class UserTitleInfo
	{
		public string DisplayName;
	}

	public class AddUsernamePasswordRequest
	{
		public string Email;
		public string Password;
		public string Username;
	}

	public class AddUsernamePasswordResult
	{
		public string Username;
	}

	public class SendAccountRecoveryEmailRequest
	{
		public string Email;
		public string TitleId;
	}

	public class SendAccountRecoveryEmailResult
	{
	}

	public class ExecuteCloudScriptRequest
	{
		public string FunctionName;
		public bool? GeneratePlayStreamEvent;
	}

	public class ExecuteCloudScriptResult
	{
		public string FunctionName;
	}

	public class UpdateUserTitleDisplayNameRequest
	{
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult
	{
		public string DisplayName;
	}

	public class GetLeaderboardRequest
	{
		public int? MaxResultsCount;
		public int StartPosition;
		public string StatisticName;
	}

	public class GetLeaderboardResult
	{
		public object CustomData;
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class GetLeaderboardAroundPlayerRequest
	{
		public int? MaxResultsCount;
		public string PlayFabId;
		public string StatisticName;
	}

	public class GetLeaderboardAroundPlayerResult
	{
		public object CustomData;
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class PlayerLeaderboardEntry
	{
		public string PlayFabId;
		public string DisplayName;
		public int Position;
		public int StatValue;
	}

	public class UpdatePlayerStatisticsRequest
	{
		public List<StatisticUpdate> Statistics;
	}

	public class StatisticUpdate
	{
		public string StatisticName;
		public int Value;
	}

	public class UpdatePlayerStatisticsResult
	{
		public object CustomData;
	}

	public enum UserDataPermission
	{
		Private,
		Public
	}

	public class GetUserDataRequest
	{
		public string PlayFabId;
		public List<string> Keys;
	}

	public class GetUserDataResult
	{
		public Dictionary<string, UserDataRecord> Data;
		public uint DataVersion;
	}

	public class UserDataRecord
	{
		public string Value;
		public DateTime LastUpdated;
		public UserDataPermission? Permission;
	}

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
		public UserDataPermission? Permission;
	}

	public class UpdateUserDataResult
	{
		public uint DataVersion;
	}
}
