// Stand-in for the PlayFab service behind the client SDK: an in-memory title that keeps its
// players (custom ids, e-mail and password, display name, statistics, user data, entity files)
// and computes each answer from the requests it got. Answers are delivered on the next frame of
// the player loop, as a server's answer would arrive, never inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabServer
	{
		// A reserved name that never resolves: file URLs only reach this in-memory store.
		private const string FileHost = "playfab-files.invalid";

		internal class Player
		{
			public string Id;
			public string EntityId;
			public readonly HashSet<string> CustomIds = new HashSet<string>();
			public string Email;
			public string Password;
			public string Username;
			public string DisplayName;
			public readonly Dictionary<string, Statistic> Statistics = new Dictionary<string, Statistic>();
			public readonly Dictionary<string, ClientModels.UserDataRecord> Data = new Dictionary<string, ClientModels.UserDataRecord>();
			public uint DataVersion;
			public readonly Dictionary<string, StoredFile> Files = new Dictionary<string, StoredFile>();
			public readonly Dictionary<string, string> PendingUploadUrls = new Dictionary<string, string>();
			public int ProfileVersion;
		}

		internal class Statistic
		{
			public int Value;
			public long Order;
		}

		internal class StoredFile
		{
			public string Name;
			public byte[] Content;
			public DateTime LastModified;
			public string Url;
		}

		private static readonly List<Player> _players = new List<Player>();
		private static readonly List<string> _recoveryMails = new List<string>();
		private static readonly Dictionary<string, byte[]> _uploadSlots = new Dictionary<string, byte[]>();
		private static List<Action> _due = new List<Action>();
		private static long _counter;

		static PlayFabServer()
		{
			PlayerLoop.FrameStreams += RunDueAnswers;
		}

		/// <summary>The addresses that a recovery mail was sent to, in order.</summary>
		public static IReadOnlyList<string> RecoveryMails => _recoveryMails;

		public static int PlayerCount => _players.Count;

		/// <summary>Empties the title (players, files, mails) and ends the client session.</summary>
		public static void Reset()
		{
			_players.Clear();
			_recoveryMails.Clear();
			_uploadSlots.Clear();
			PlayFabSettings.staticPlayer.ForgetAllCredentials();
		}

		internal static void Answer(Action answer) => _due.Add(answer);

		/// <summary>
		/// Swapping in a new list before running means any answer queued by a running answer waits
		/// for the following frame.
		/// </summary>
		private static void RunDueAnswers()
		{
			if (_due.Count == 0)
				return;
			List<Action> due = _due;
			_due = new List<Action>();
			foreach (Action answer in due)
				answer();
		}

		internal static PlayFabError Error(PlayFabErrorCode code, string message) => new PlayFabError
		{
			Error = code,
			ErrorMessage = message,
			HttpCode = 400,
			HttpStatus = "BadRequest"
		};

		/// <summary>
		/// Ids are 16 upper-case hex digits of one shared counter, so they come in sequence: the
		/// first player created gets id 0000000000000001 and entity id 0000000000000002. Reset does
		/// not rewind the counter.
		/// </summary>
		private static string NewId() => (++_counter).ToString("X16");

		internal static Player CreatePlayer()
		{
			var player = new Player { Id = NewId(), EntityId = NewId() };
			_players.Add(player);
			return player;
		}

		internal static Player FindByCustomId(string customId) => _players.FirstOrDefault(p => p.CustomIds.Contains(customId));

		internal static Player FindByEmail(string email) => _players.FirstOrDefault(p => p.Email != null && string.Equals(p.Email, email, StringComparison.OrdinalIgnoreCase));

		internal static Player FindById(string playFabId) => _players.FirstOrDefault(p => p.Id == playFabId);

		internal static Player FindByEntity(string entityId) => _players.FirstOrDefault(p => p.EntityId == entityId);

		internal static void Delete(Player player) => _players.Remove(player);

		internal static void SendRecoveryMail(string email) => _recoveryMails.Add(email);

		/// <summary>The signed-in player, or null when no session or its player was deleted.</summary>
		internal static Player SessionPlayer()
		{
			PlayFabAuthenticationContext context = PlayFabSettings.staticPlayer;
			return context.IsClientLoggedIn() ? FindById(context.PlayFabId) : null;
		}

		internal static void OpenSession(Player player)
		{
			PlayFabAuthenticationContext context = PlayFabSettings.staticPlayer;
			context.PlayFabId = player.Id;
			context.EntityId = player.EntityId;
			context.EntityType = "title_player_account";
			context.ClientSessionTicket = player.Id + "-" + NewId();
		}

		internal static void SetStatistic(Player player, string name, int value)
		{
			player.Statistics[name] = new Statistic { Value = value, Order = ++_counter };
		}

		/// <summary>Every player with this statistic, best (highest) value first, ties in the order they were set.</summary>
		internal static List<ClientModels.PlayerLeaderboardEntry> Ranking(string statisticName)
		{
			return _players.Where(p => p.Statistics.ContainsKey(statisticName))
			               .OrderByDescending(p => p.Statistics[statisticName].Value)
			               .ThenBy(p => p.Statistics[statisticName].Order)
			               .Select((p, i) => new ClientModels.PlayerLeaderboardEntry
			               {
				               PlayFabId = p.Id,
				               DisplayName = p.DisplayName,
				               Position = i,
				               StatValue = p.Statistics[statisticName].Value
			               })
			               .ToList();
		}

		internal static string OpenUploadSlot(Player player, string fileName)
		{
			string url = "https://" + FileHost + "/upload/" + player.EntityId + "/" + NewId() + "/" + Uri.EscapeDataString(fileName);
			// The slot stays null until a PUT fills it; TakeUpload removes it, so a slot can be
			// taken at most once.
			_uploadSlots[url] = null;
			return url;
		}

		internal static bool PutUpload(string url, byte[] content)
		{
			if (!_uploadSlots.ContainsKey(url))
				return false;
			_uploadSlots[url] = content;
			return true;
		}

		internal static byte[] TakeUpload(string url)
		{
			if (url == null || !_uploadSlots.TryGetValue(url, out byte[] content))
				return null;
			_uploadSlots.Remove(url);
			return content;
		}

		internal static StoredFile StoreFile(Player player, string fileName, byte[] content)
		{
			var file = new StoredFile
			{
				Name = fileName,
				Content = content,
				LastModified = DateTime.UtcNow,
				Url = "https://" + FileHost + "/files/" + player.EntityId + "/" + NewId() + "/" + Uri.EscapeDataString(fileName)
			};
			// Storing under an existing name replaces the file with one at a new URL, so the old
			// URL then finds nothing and PlayFabHttp answers 404.
			player.Files[fileName] = file;
			return file;
		}

		internal static byte[] Download(string url)
		{
			foreach (Player player in _players)
				foreach (StoredFile file in player.Files.Values)
					if (file.Url == url)
						return file.Content;
			return null;
		}

		internal static Dictionary<string, DataModels.GetFileMetadata> Metadata(Player player)
		{
			return player.Files.Values.ToDictionary(f => f.Name, f => new DataModels.GetFileMetadata
			{
				FileName = f.Name,
				DownloadUrl = f.Url,
				LastModified = f.LastModified,
				Size = f.Content.Length
			});
		}
	}
}
