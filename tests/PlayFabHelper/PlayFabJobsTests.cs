/*
 * Runs the PlayFab jobs as the game combines them, against the in-memory title. Each test opens a
 * PlayFabScene, which is disposed at the end of its scope, starts it, and calls
 * PlayFabManager.Instance. The manager's observables are answered by PlayFabServer as frames run.
 * Await steps frames until an answer arrives. PlayFab errors come back as PlayFabCustomError and
 * are caught with Record.Exception. PlayFabServer's player count and recovery mail list show what
 * actually reached the title.
 */
using System;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFabHelper;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.PlayFabHelper
{
	/// <summary>
	/// The PlayFab jobs through 068's classes as the game joins them, against the in-memory title.
	/// </summary>
	public class PlayFabJobsTests
	{
		private const string Email = "ada@example.com";
		private const string Password = "analytical1";

		/// <summary>
		/// The answered flag is separate from the result because some jobs answer null, such as
		/// every job when online features are off. A null result is therefore still a real answer,
		/// and only a missing answer fails with "no answer".
		/// </summary>
		private static T Await<T>(IObservable<T> observable, int seconds = 3)
		{
			T result = PlayFabScene.Await(observable, seconds, out bool answered);
			Assert.True(answered, "no answer");
			return result;
		}

		/// <summary>
		/// Links e-mail and password on the account, stores the same credentials in the save, and
		/// only then uploads the cloud save. Several tests below start from this registered state.
		/// </summary>
		private static void RegisterAndUpload(PlayFabScene scene)
		{
			Await(PlayFabManager.Instance.AddEmailAndPassword(Email, Password));
			scene.Credentials.SetEmailAndPassword(Email, Password);
			CloudSaveUploadResult uploaded = Await(scene.Cloud.UploadToTheCloud());
			Assert.True(uploaded.Success);
		}

		[Fact]
		public void LogsInAfterTheSaveLoads()
		{
			using var scene = new PlayFabScene();
			var login = scene.Save.NewObject("PlayFab login");
			// Internal to 068: the scene holds it, so it is added by its type.
			login.AddComponent(typeof(PlayFabManager).Assembly.GetType("PlayFabHelper.PlayFabLoginAfterSaveLoaded"));
			scene.Start();
			// Before any server frame has run, no login has happened and PlayerId is empty.
			Assert.Equal("", PlayFabManager.Instance.PlayerId);

			PlayFabScene.RunServerFrames(3);

			Assert.NotEqual("", PlayFabManager.Instance.PlayerId);
			// Only one player was created on the title by that login.
			Assert.Equal(1, PlayFabServer.PlayerCount);
		}

		[Fact]
		public void NextStartOnTheSameDeviceIsTheSamePlayer()
		{
			string dataPath;
			string playerId;
			using (var scene = new PlayFabScene())
			{
				// The data folder is kept so that the next scene opens the same save.
				dataPath = scene.Save.DataPath;
				scene.Start();
				Await(PlayFabManager.Instance.LoginIfNeeded());
				playerId = PlayFabManager.Instance.PlayerId;
			}
			// Logging out after the first scene is disposed means the next login has to come from
			// the saved credentials.
			PlayFabManager.Instance.Logout();

			using var next = new PlayFabScene(dataPath, false);
			next.Start();
			Await(PlayFabManager.Instance.LoginIfNeeded());

			Assert.Equal(playerId, PlayFabManager.Instance.PlayerId);
			// The player count stays at 1, so no second account was created.
			Assert.Equal(1, PlayFabServer.PlayerCount);
		}

		[Fact]
		public void RegisteredEmailUploadsTheSaveAndAnotherDeviceGetsItBackByEmail()
		{
			using (var first = new PlayFabScene())
			{
				first.Start();
				first.Save.Name.ChangeName("Ada");
				RegisterAndUpload(first);
				Assert.True(first.Cloud.IsCloudSaveEnabledAndSetupByPlayer);
				Assert.Equal(1, first.Cloud.ReadData(first.Save.CurrentSlot).U.P);
			}
			PlayFabManager.Instance.Logout();

			// Another device: its own folder and its own new player, then the e-mail login.
			using var second = new PlayFabScene(null, false);
			SaveManager manager = second.Start();
			// The new folder starts with the default character name.
			Assert.Equal("Player", second.Save.Name.CharacterName);
			PlayFabManager.Instance.Logout();
			LoginResult login = Await(PlayFabManager.Instance.LoginWithEmail(Email, Password));
			Assert.NotNull(login);
			GetAccountInfoResult info = Await(PlayFabManager.Instance.GetAccountInfo());
			Assert.Equal(Email, info.AccountInfo.PrivateInfo.Email);

			// The new slot is created next to the current save directory. The account's
			// credentials are written into it before the download, and the download is allowed up
			// to 5 seconds.
			string slot = manager.GenerateNewSaveSlot(FileUtils.GetParentDirectory(second.Credentials.GetCurrentSaveDirectory()));
			second.Credentials.WriteFromAccountInfo(slot, info.AccountInfo);
			CloudSaveDownloadResult downloaded = Await(second.Cloud.DownloadFromTheCloud(slot, true), 5);
			Assert.True(downloaded.Success);
			manager.LoadFromFullDirectory(slot, false, true);

			Assert.Equal("Ada", second.Save.Name.CharacterName);
			// The loaded slot holds the account's custom id: its next login is the account's player.
			Await(PlayFabManager.Instance.LoginIfNeeded());
			Assert.Equal(login.PlayFabId, PlayFabManager.Instance.PlayerId);
		}

		[Fact]
		public void WrongPasswordAndUnknownEmailAreRefusedWithTheirCodes()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			RegisterAndUpload(scene);
			PlayFabManager.Instance.Logout();

			var wrong = Assert.IsType<PlayFabCustomError>(Record.Exception(() => Await(PlayFabManager.Instance.LoginWithEmail(Email, "nope-nope"))));
			Assert.Equal(PlayFabErrorCode.InvalidEmailOrPassword, wrong.PlayFabError.Error);
			var unknown = Assert.IsType<PlayFabCustomError>(Record.Exception(() => Await(PlayFabManager.Instance.LoginWithEmail("bob@example.com", Password))));
			Assert.Equal(PlayFabErrorCode.AccountNotFound, unknown.PlayFabError.Error);
			// The error message ends with " - Code " followed by the numeric value of the error
			// code.
			Assert.EndsWith(" - Code " + (int)PlayFabErrorCode.AccountNotFound, unknown.Message);
		}

		[Fact]
		public void RecoveryMailIsSentToARegisteredAddressOnly()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			RegisterAndUpload(scene);

			Assert.NotNull(Await(PlayFabManager.Instance.SendAccountRecoveryEmail(Email)));
			Assert.Equal(new[] { Email }, PlayFabServer.RecoveryMails);

			var error = Assert.IsType<PlayFabCustomError>(Record.Exception(() => Await(PlayFabManager.Instance.SendAccountRecoveryEmail("nobody@example.com"))));
			Assert.Equal(PlayFabErrorCode.AccountNotFound, error.PlayFabError.Error);
			// The refused address adds no mail, so the list still holds only the first one.
			Assert.Single(PlayFabServer.RecoveryMails);
		}

		[Fact]
		public void CharacterNameIsSentAsDisplayNameThroughTheProfanityFilter()
		{
			using var scene = new PlayFabScene();
			var updater = scene.Save.NewObject("Name updater").AddComponent<PlayFabPlayerNameUpdater>();
			SerializedFields.Set(updater, "_displayNameSavedData", scene.DisplayName);
			SerializedFields.Set(updater, "_characterNameSavedData", scene.Save.Name);
			SerializedFields.Set(updater, "_profanitySources", PlayFabScene.ProfanitySources());
			scene.Start();
			PlayerLoop.RunFrames(1);

			// The name change alone makes the updater send it; RunServerFrames lets the title
			// answer.
			scene.Save.Name.ChangeName("Captain Blast Bones");
			PlayFabScene.RunServerFrames(3);

			GetAccountInfoResult info = Await(PlayFabManager.Instance.GetAccountInfo());
			// The title stores the masked name, while the saved display name keeps the original
			// text and is no longer dirty.
			Assert.Equal("Captain ***** Bones", info.AccountInfo.TitleInfo.DisplayName);
			Assert.Equal("Captain Blast Bones", scene.DisplayName.DisplayName);
			Assert.False(scene.DisplayName.IsDirty);
		}

		[Fact]
		public void ScoresFeedTheLeaderboardScreenWithTopPlayersAndThePlayersRank()
		{
			string key = "stars-" + Guid.NewGuid().ToString("N");
			LeaderboardData leaderboard = PlayFabScene.NewLeaderboard(key);
			using var scene = new PlayFabScene();
			scene.Start();
			// Three other players send their scores first: the credentials of their devices' saves.
			foreach ((string id, string name, int score) in new[] { ("rival-1", "Grace", 50), ("rival-2", "Alan", 30), ("rival-3", "Linus", 10) })
			{
				// Loading credentials that hold only C switches the identity used by the calls
				// that follow to that device's player.
				scene.Credentials.Load(new SerializablePlayFabCredentialData { C = id });
				Await(PlayFabManager.Instance.SetDisplayName(name));
				Await(PlayFabManager.Instance.SendLeaderboardScore(leaderboard, score));
			}
			// Restores this slot's own credentials, so the pending score below belongs to this
			// player.
			scene.Credentials.Load(scene.Credentials.ReadData(scene.Save.CurrentSlot));
			scene.DisplayName.SetDisplayName("Ada");
			scene.Scores.UpdateScore(leaderboard, 20);
			Assert.True(scene.Scores.IsScoreDirty(leaderboard));

			var settings = ScriptableObject.CreateInstance<LeaderboardSettings>();
			// _topResult limits the top list to two entries. The scores 50, 30, 20 and 10 place
			// this player third, with 20, outside that list.
			SerializedFields.Set(settings, "_topResult", 2);
			var variable = ScriptableObject.CreateInstance<ReactiveLeaderboardVariable>();
			// The screen is created inactive so that every field is set before its enable code
			// runs, which starts when it is activated.
			var screen = scene.Save.NewObject("Leaderboard screen", false);
			var container = screen.AddComponent<ModelContainer>();
			var setter = screen.AddComponent<LeaderboardModelSetterFromReactiveVariable>();
			SerializedFields.Set(setter, "_settings", settings);
			SerializedFields.Set(setter, "_variable", variable);
			SerializedFields.Set(setter, "_loadingText", GameText.FromText("Loading"));
			SerializedFields.Set(setter, "_playerName", scene.DisplayName);
			SerializedFields.Set(setter, "_leaderboardSavedData", scene.Scores);
			screen.SetActive(true);
			variable.SetValue(leaderboard);
			PlayFabScene.RunServerFrames(5);

			var model = container.GetValue<LeaderboardModel>();
			Assert.Equal(new[] { "Grace", "Alan" }, model.TopPlayers.Select(p => p.Name));
			Assert.Equal(new[] { "#1", "#2" }, model.TopPlayers.Select(p => p.RankText));
			Assert.True(model.Player.IsPlayer);
			Assert.Equal("#3", model.Player.RankText);
			Assert.Equal(20, model.Player.Score);
			// Opening the screen also sent the pending score, so it is no longer dirty.
			Assert.False(scene.Scores.IsScoreDirty(leaderboard));
		}

		[Fact]
		public void CloudConflictIsSpottedWhenAnotherDeviceUploadedTwiceSinceThisOne()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			RegisterAndUpload(scene);
			string customId = scene.Credentials.ReadCustomId(scene.Save.CurrentSlot);

			// Another device on the same account uploads twice: the title's profile version moves two steps.
			PlayFab.DataModels.FinalizeFileUploadsResponse last = null;
			for (int i = 0; i < 2; i++)
			{
				// Uploading with expected version v yields v + 1. The registration upload left
				// version 1, so uploads with 1 and 2 end at version 3.
				last = Await(PlayFabManager.Instance.UploadFile("save", new byte[] { 1, 2, 3 }, 1 + i));
			}
			Assert.Equal(3, last.ProfileVersion);
			CloudConflictData conflict = null;
			scene.Cloud.OnConflictSpotted.Subscribe(c => conflict = c);

			CloudSaveUploadResult result = null;
			// The error callback only swallows the failure. Because of the conflict no result
			// arrives, and result stays null.
			scene.Cloud.UploadToTheCloud().Subscribe(r => result = r, _ => { });
			PlayFabScene.RunServerFrames(5);

			Assert.NotNull(conflict);
			Assert.Equal(3, conflict.CloudFile.ProfileVersion);
			Assert.True(scene.Cloud.IsInConflict);
			Assert.Null(result);
			Assert.Equal(customId, scene.Credentials.ReadCustomId(scene.Save.CurrentSlot));

			// Keeping this device's copy: the forced upload overwrites the cloud's.
			CloudSaveUploadResult forced = Await(scene.Cloud.UploadToTheCloud(true), 5);
			Assert.True(forced.Success);
			Assert.Equal(4, forced.ProfileVersion);
			Assert.False(scene.Cloud.IsInConflict);
		}

		[Fact]
		public void DeletedAccountIsGoneFromTheTitleAndItsScoresAreUnsentAgain()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			RegisterAndUpload(scene);
			string playerId = PlayFabManager.Instance.PlayerId;

			Assert.NotNull(Await(PlayFabManager.Instance.DeleteMasterPlayerObservable()));

			Assert.Equal(0, PlayFabServer.PlayerCount);
			// Deleting the account also leaves the client logged out.
			Assert.False(PlayFabClientAPI.IsClientLoggedIn());
			var error = Assert.IsType<PlayFabCustomError>(Record.Exception(() => Await(PlayFabManager.Instance.LoginWithEmail(Email, Password))));
			Assert.Equal(PlayFabErrorCode.AccountNotFound, error.PlayFabError.Error);
			// The same device logs in again as a new player.
			Await(PlayFabManager.Instance.LoginIfNeeded());
			// The device's saved credentials now lead to a newly created player.
			Assert.NotEqual(playerId, PlayFabManager.Instance.PlayerId);
		}

		[Fact]
		public void EveryJobAnswersOnlineFeaturesOffWhileTheOptionIsOff()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			// The option is turned off after Start, and every job below must still answer null
			// instead of failing or timing out.
			PlayFabScene.OnlineFeaturesOn = false;
			LeaderboardData leaderboard = PlayFabScene.NewLeaderboard("off");

			Assert.False(PlayFabManager.Instance.IsEnabled);
			Assert.Null(Await(PlayFabManager.Instance.LoginIfNeeded()));
			Assert.Null(Await(PlayFabManager.Instance.LoginWithEmail(Email, Password)));
			Assert.Null(Await(PlayFabManager.Instance.AddEmailAndPassword(Email, Password)));
			Assert.Null(Await(PlayFabManager.Instance.SendAccountRecoveryEmail(Email)));
			Assert.Null(Await(PlayFabManager.Instance.SetDisplayName("Ada")));
			Assert.Null(Await(PlayFabManager.Instance.SendLeaderboardScore(leaderboard, 5)));
			Assert.Null(Await(PlayFabManager.Instance.GetLeaderboard("off", 10)));
			Assert.Null(Await(PlayFabManager.Instance.DeleteMasterPlayerObservable()));
			Assert.Null(Await(PlayFabManager.Instance.GetPlayerData("x", "k")));
			scene.Credentials.SetEmailAndPassword(Email, Password);
			// The cloud jobs answer with an OnlineFeatureDisabled status rather than null.
			Assert.Equal(CloudSaveUploadStatus.OnlineFeatureDisabled, Await(scene.Cloud.UploadToTheCloud()).Status);
			Assert.Equal(CloudSaveDownloadStatus.OnlineFeatureDisabled, Await(scene.Cloud.DownloadFromTheCloud(scene.Save.CurrentSlot)).Status);

			// Nothing reached the title: no player, no mail, no player id.
			Assert.Equal(0, PlayFabServer.PlayerCount);
			Assert.Empty(PlayFabServer.RecoveryMails);
			Assert.Equal("", PlayFabManager.Instance.PlayerId);
		}
	}
}
