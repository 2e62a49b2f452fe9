/*
 * Checks the rules the PlayFab jobs depend on: the credentials file is encrypted, the display name
 * is refreshed only on a delay, leaderboard order and rank follow their rules, uploads check the
 * profile version, and player data has public and private records. Through the static import,
 * Await and RunServerFrames resolve to PlayFabScene's members. Each test builds its own scene, and
 * several switch the player identity by loading credentials.
 */
using System;
using System.IO;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFabHelper;
using UniRx;
using UnityEngine;
using Xunit;
using static Tests.PlayFabHelper.PlayFabScene;

namespace Tests.PlayFabHelper
{
	/// <summary>
	/// The rules and error paths the PlayFab jobs rest on.
	/// </summary>
	public class PlayFabRulesTests
	{
		[Fact]
		public void CredentialsAreStoredEncryptedWithTheAssetsKeyAndRead()
		{
			using var scene = new PlayFabScene();
			// A 32-byte key and a 16-byte IV are set in Base64 before Start, so the credentials
			// file is written with them.
			SerializedFields.Set(scene.Credentials, "_encryptionKeyBase64", Convert.ToBase64String(Enumerable.Range(1, 32).Select(i => (byte)i).ToArray()));
			SerializedFields.Set(scene.Credentials, "_ivBase64", Convert.ToBase64String(Enumerable.Range(100, 16).Select(i => (byte)i).ToArray()));
			scene.Start();

			scene.Credentials.SetEmailAndPassword("ada@example.com", "analytical1");

			// The slot folder must hold exactly one file whose name starts with "playfab".
			string file = File.ReadAllText(Directory.GetFiles(scene.Save.SlotFolder(scene.Save.CurrentSlot), "playfab*").Single());
			Assert.DoesNotContain("ada@example.com", file);
			Assert.DoesNotContain("analytical1", file);
			// The e-mail is readable only through the Credentials object, which decrypts the file.
			Assert.Equal("ada@example.com", scene.Credentials.ReadEmail(scene.Save.CurrentSlot));
			Assert.True(scene.Credentials.ReadIsAccountLinked(scene.Save.CurrentSlot));
		}

		[Fact]
		public void DisplayNameIsSentAgainOnlyWhenDirtyOrAfterTheRefreshDelay()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			scene.DisplayName.SetDisplayName("Ada");
			Assert.True(scene.DisplayName.IsDirty);

			scene.DisplayName.SetRefreshTime();
			scene.DisplayName.MarkAsDirty(false);

			// Right after SetRefreshTime, a delay of 30 is refused and -1 is allowed, so the check
			// compares the time since SetRefreshTime with the given delay.
			Assert.False(scene.DisplayName.CanBeRefreshed(30));
			Assert.True(scene.DisplayName.CanBeRefreshed(-1));
		}

		[Fact]
		public void PlayerBelowTheTopGetsHisRankAroundHimAndAPlayerWithoutScoreIsUnranked()
		{
			string key = "time-" + Guid.NewGuid().ToString("N");
			LeaderboardData leaderboard = PlayFabScene.NewLeaderboard(key, false);
			using var scene = new PlayFabScene();
			scene.Start();
			// Lower is better: 40 s beats 90 s.
			foreach ((string id, int seconds) in new[] { ("fast", 40), ("slow", 90) })
			{
				scene.Credentials.Load(new SerializablePlayFabCredentialData { C = id });
				Await(PlayFabManager.Instance.SendLeaderboardScore(leaderboard, seconds));
			}
			scene.Credentials.Load(scene.Credentials.ReadData(scene.Save.CurrentSlot));

			GetLeaderboardAroundPlayerResult none = Await(PlayFabManager.Instance.GetLeaderboardAroundPlayer(key, 1));
			// A player who has sent no score still gets an entry around himself, with a value of
			// 0.
			Assert.Equal(0, none.Leaderboard.Single().StatValue);

			Await(PlayFabManager.Instance.SendLeaderboardScore(leaderboard, 120));
			GetLeaderboardResult top = Await(PlayFabManager.Instance.GetLeaderboard(key, 1));
			GetLeaderboardAroundPlayerResult around = Await(PlayFabManager.Instance.GetLeaderboardAroundPlayer(key, 1));

			// Lower-is-better scores are stored negated. The best score, 40, is stored as -40 and
			// formatted back to "40".
			Assert.Equal("40", leaderboard.FormatScore(top.Leaderboard.Single().StatValue));
			PlayerLeaderboardEntry me = around.Leaderboard.Single();
			Assert.Equal(PlayFabManager.Instance.PlayerId, me.PlayFabId);
			// With the times 40, 90 and 120, this player is third, and Position 2 shows that
			// positions count from zero.
			Assert.Equal(2, me.Position);
			Assert.Equal(-120, me.StatValue);

			// Two boards asked at once: each gets its own page.
			GetLeaderboardResult mine = null, other = null;
			PlayFabManager.Instance.GetLeaderboard(key, 2).Subscribe(r => mine = r);
			PlayFabManager.Instance.GetLeaderboard("other-" + key, 2).Subscribe(r => other = r);
			// Both pages are answered in the same frames without getting mixed up, and the unknown
			// board comes back empty.
			RunServerFrames();
			Assert.Equal(2, mine.Leaderboard.Count);
			Assert.Empty(other.Leaderboard);
		}

		[Fact]
		public void StaleProfileVersionUploadIsRefusedAndAnUnknownFileCannotBeDownloaded()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			Assert.Equal(1, Await(PlayFabManager.Instance.UploadFile("save", new byte[] { 1 }, 0)).ProfileVersion);

			// A second upload that still expects version 0 is refused, because the first upload
			// moved the version to 1.
			var stale = Assert.IsType<PlayFabCustomError>(Record.Exception(() => Await(PlayFabManager.Instance.UploadFile("save", new byte[] { 2 }, 0))));
			Assert.Equal(PlayFabErrorCode.EntityProfileVersionMismatch, stale.PlayFabError.Error);

			var files = Await(PlayFabManager.Instance.GetCloudFilesMetadata());
			Assert.Equal(1, files.Metadata["save"].Size);
			Assert.Equal(new byte[] { 1 }, Await(PlayFabManager.Instance.DownloadFile(files.Metadata["save"].DownloadUrl)));
			// A changed download URL finds no file, and the call fails.
			Assert.NotNull(Record.Exception(() => Await(PlayFabManager.Instance.DownloadFile(files.Metadata["save"].DownloadUrl + "x"))));
		}

		[Fact]
		public void PlayerDataIsReadBackAndAnotherPlayerSeesOnlyPublicRecords()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			// The third argument decides what another player can read: "title" is passed true and
			// stays readable, "secret" is passed false and is hidden.
			Await(PlayFabManager.Instance.UpdatePlayerData("title", "Explorer", true));
			Await(PlayFabManager.Instance.UpdatePlayerData("secret", "42", false));
			string ada = PlayFabManager.Instance.PlayerId;
			Assert.Equal("42", Await(PlayFabManager.Instance.GetPlayerData(ada, "secret")));

			scene.Credentials.Load(new SerializablePlayFabCredentialData { C = "another-device" });

			Assert.Equal("Explorer", Await(PlayFabManager.Instance.GetPlayerData(ada, "title")));
			// The hidden record comes back as null for another player, not as an error.
			Assert.Null(Await(PlayFabManager.Instance.GetPlayerData(ada, "secret")));
		}
	}
}
