/*
 * Drives the PlayFab view components against the in-memory server held by PlayFabScene. Each test
 * adds components to an inactive object, sets their serialized fields by name, activates the
 * object and then runs player-loop frames so that Start runs and server calls get their answers.
 * Results are read either with PlayFabScene.Await or with RunUntil, which polls frame by frame.
 * RegisterAndUpload produces the linked-account state that several tests begin from. Each test
 * disposes its scene through a using, which logs the player out and turns the online features back
 * on, so a test that switches them off leaves no trace for the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ErrorSystem;
using MicroMessages;
using PlayFab;
using PlayFab.ClientModels;
using PlayFabHelper;
using PlayFabHelper.Views;
using SaveSystem;
using Tests.PlayFabHelper;
using Tests.SaveSystem;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.MicroMessages.MicroMessageScene;
using static Tests.PlayFabHelper.PlayFabScene;

namespace Tests.PlayFabHelperViews
{
	/// <summary>
	/// 019's PlayFab screens (enable toggle, register, e-mail login, recovery, leaderboard list)
	/// over the PlayFab scene of the 068 tests and the in-memory title.
	/// </summary>
	public class PlayFabViewsTests
	{
		/// <summary>
		/// The one account address used throughout. Register, login and recovery all expect this
		/// same value, and the server keeps the account under it after RegisterAndUpload.
		/// </summary>
		private const string Email = "ada@example.com";
		/// <summary>
		/// Contains a symbol, unlike the password the register test rejects, so it passes the
		/// register check and the login check alike.
		/// </summary>
		private const string Password = "analytic@l1";

		/// <summary>
		/// Runs frames one at a time until the condition holds, at most the given seconds.
		/// </summary>
		private static void RunUntil(Func<bool> condition, int seconds = 6)
		{
			// The frame bound matches the one RunServerFrames uses for the same number of seconds.
			// The condition is tested before every frame, so the loop stops early once the
			// condition holds.
			for (int frame = 0; frame < seconds / PlayerLoop.FrameDuration && !condition(); frame++)
				PlayerLoop.RunFrames(1);
			// The condition is tested once more after the loop. If the frames ran out first, the
			// test fails and the message states the time limit.
			Assert.True(condition(), "not reached in " + seconds + " s");
		}

		/// <summary>
		/// Builds an error asset with its code and text set by field name. Tests compare raised
		/// errors by this code and text, for example 303 and its text in the online-off test.
		/// </summary>
		private static ErrorData NewError(int code, string text)
		{
			var error = ScriptableObject.CreateInstance<ErrorData>();
			SerializedFields.Set(error, "_code", code);
			SerializedFields.Set(error, "_text", GameText.FromText(text));
			return error;
		}

		/// <summary>
		/// The screen gets its own layer and stack and is opened at once, so IsInStack begins true.
		/// Tests then check whether a view closed it (false) or left it open (true).
		/// </summary>
		private static UIScreen OpenScreen()
		{
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(screen, "_stack", ScriptableObject.CreateInstance<UIScreenStack>());
			screen.Open();
			return screen;
		}

		/// <summary>
		/// Finds view types by their full name in the views assembly, for components the tests do
		/// not reference directly. Assembly.GetType returns null for an unknown name.
		/// </summary>
		private static Type ViewType(string name) => typeof(PlayFabEmailRegisterDataContainer).Assembly.GetType("PlayFabHelper.Views." + name);

		/// <summary>
		/// The loading screen asset that the login flow shows, in Resources as the game ships it.
		/// </summary>
		private static LoadingScreen LoadingScreen()
		{
			// The prefab is registered only on the first call in a run. Later calls find it in
			// Resources and reuse it. Its Content child starts inactive and is handed to the
			// LoadingScreen as its content.
			if (Resources.Load("Singletons/LoadingScreen") == null)
			{
				var prefab = Prefabs.Create("LoadingScreen");
				var content = new GameObject("Content");
				content.transform.SetParent(prefab.transform, false);
				content.SetActive(false);
				SerializedFields.Set(prefab.AddComponent<LoadingScreen>(), "_content", content);
				Resources.Register("Singletons/LoadingScreen", prefab);
			}
			// Tests check the instance returned here with IsVisible and hide it with StopLoading
			// once they are done.
			return SingletonFromAsset<LoadingScreen>.Instance;
		}

		/// <summary>
		/// The object is created inactive, so every serialized field is set before the components
		/// first run. After activation, one frame gives them their Start.
		/// </summary>
		private static PlayFabEmailRegisterDataContainer RegisterScreen(PlayFabScene scene, UIScreen popup, MicroMessageBlueprint message = null)
		{
			var go = scene.Save.NewObject("Register", false);
			var register = go.AddComponent<PlayFabEmailRegisterDataContainer>();
			SerializedFields.Set(register, "_credentialSaveData", scene.Credentials);
			SerializedFields.Set(register, "_registerPopup", popup);
			SerializedFields.Set(register, "_emailAlreadyUsedError", NewError(301, "This e-mail is already used"));
			SerializedFields.Set(register, "_emailNotValidError", NewError(302, "Not an e-mail address"));
			// #VALUE is filled in by the screen: the register test expects "6 characters or more,
			// one of them a symbol".
			SerializedFields.Set(register, "_passwordNotValidErrorText", GameText.FromText("#VALUE characters or more, one of them a symbol"));
			SerializedFields.Set(register, "_onlineFeatureNotActivatedError", NewError(303, "Online features are off"));
			SerializedFields.Set(register, "_unknownError", NewError(304, "Unknown error"));
			SerializedFields.Set(register, "_errorText", GameText.FromText("Register: #ERROR"));
			if (message != null)
			{
				// The cloud uploader is added only when a message blueprint is passed in. After a
				// successful register it uploads the save and shows the micro-message with this
				// success text and colour.
				var uploader = go.AddComponent(ViewType("CloudSaveUploaderAfterRegisterSuccess"));
				var color = ScriptableObject.CreateInstance<GameColor>();
				SerializedFields.Set(color, "_color", Color.cyan);
				SerializedFields.Set(uploader, "_cloudSaveData", scene.Cloud);
				SerializedFields.Set(uploader, "_successText", GameText.FromText("Your save is in the cloud"));
				SerializedFields.Set(uploader, "_microMessageBlueprint", message);
				SerializedFields.Set(uploader, "_successColor", color);
			}
			go.SetActive(true);
			PlayerLoop.RunFrames(1);
			return register;
		}

		/// <summary>
		/// Builds the login screen the same way as the register screen, inactive until every field
		/// is set. It uses its own RecordingVersioning and an empty list of already-handled
		/// download statuses.
		/// </summary>
		private static EmailCloudSaveLoginDataContainer LoginScreen(PlayFabScene scene)
		{
			var go = scene.Save.NewObject("Login", false);
			var login = go.AddComponent<EmailCloudSaveLoginDataContainer>();
			SerializedFields.Set(login, "_credentialSavedData", scene.Credentials);
			SerializedFields.Set(login, "_cloudSavedData", scene.Cloud);
			SerializedFields.Set(login, "_saveVersioning", ScriptableObject.CreateInstance<RecordingVersioning>());
			SerializedFields.Set(login, "_alreadyHandledErrorStatus", new CloudSaveDownloadStatus[0]);
			SerializedFields.Set(login, "_emailNotValidError", NewError(311, "Not an e-mail address"));
			SerializedFields.Set(login, "_wrongCredentialsError", NewError(312, "Wrong e-mail or password"));
			SerializedFields.Set(login, "_emailNotLinkedError", NewError(313, "No account with this e-mail"));
			// This text has no symbol clause: a password that is too short reads "6 characters or
			// more".
			SerializedFields.Set(login, "_passwordNotValidErrorText", GameText.FromText("#VALUE characters or more"));
			SerializedFields.Set(login, "_errorDuringDownloadText", GameText.FromText("Download: #ERROR"));
			SerializedFields.Set(login, "_unknownError", NewError(314, "Unknown error"));
			go.SetActive(true);
			PlayerLoop.RunFrames(1);
			return login;
		}

		/// <summary>
		/// The player of this device registers the e-mail and uploads the save, as the register
		/// screen does.
		/// </summary>
		private static void RegisterAndUpload(PlayFabScene scene)
		{
			// The e-mail is linked on the server first and only then stored in the local
			// credentials. The upload comes last, and Await throws if any of these calls fails.
			Await(PlayFabManager.Instance.AddEmailAndPassword(Email, Password));
			scene.Credentials.SetEmailAndPassword(Email, Password);
			Assert.True(Await(scene.Cloud.UploadToTheCloud()).Success);
		}

		[Fact]
		public void TheEnableToggleTurnsThePlayFabJobsOffAndOn()
		{
			// The toggle reads the option on enable. The option is on here because every
			// PlayFabScene.Dispose turns it back on.
			using var scene = new PlayFabScene();
			scene.Start();
			var go = scene.Save.NewObject("Enable toggle", false);
			var toggle = go.AddComponent<Toggle>();
			go.AddComponent<EnablePlayFabToggle>();
			go.SetActive(true);
			Assert.True(toggle.isOn);

			toggle.isOn = false;

			Assert.False(PlayFabOptions.Instance.PlayFabIsEnabled.Value);
			Assert.False(PlayFabManager.Instance.IsEnabled);
			// While disabled, the login answers null instead of failing, because Await would
			// rethrow an error. The player id also stays empty.
			Assert.Null(Await(PlayFabManager.Instance.LoginIfNeeded()));
			Assert.Equal("", PlayFabManager.Instance.PlayerId);
			// The cloud upload is refused with its own status rather than with an error.
			Assert.Equal(CloudSaveUploadStatus.OnlineFeatureDisabled, Await(scene.Cloud.UploadToTheCloud()).Status);

			toggle.isOn = true;

			Assert.True(PlayFabManager.Instance.IsEnabled);
			// Turning the toggle back on is enough to log in again, with no new scene needed.
			Assert.NotNull(Await(PlayFabManager.Instance.LoginIfNeeded()));
			Assert.NotEqual("", PlayFabManager.Instance.PlayerId);

			// The option set elsewhere (the options screen's reset) moves the toggle.
			PlayFabOptions.Instance.PlayFabIsEnabled.Value = false;
			// The binding works both ways: changing the option moves the toggle with no frame in
			// between.
			Assert.False(toggle.isOn);
		}

		[Fact]
		public void TheRegisterScreenChecksTheFieldsLinksTheEmailAndUploadsTheSave()
		{
			NoMessageOnScreen();
			using var scene = new PlayFabScene();
			scene.Start();
			scene.Save.Name.ChangeName("Ada");
			var popup = OpenScreen();
			var message = NewBlueprint("Uploaded");
			var register = RegisterScreen(scene, popup, message);
			// The reactive availability is captured once, and its value is read after each step
			// below.
			var available = register.IsProcessAvailable;
			int successes = 0;
			register.SuccessEvent.Subscribe(_ => successes++);

			// An address with no domain suffix is refused as soon as it is set, with no server
			// call. Setting a valid address clears the error to an empty string.
			register.SetEmail("ada@example");
			Assert.Equal("Not an e-mail address", register.EmailError.Value);
			register.SetEmail(Email);
			Assert.Equal("", register.EmailError.Value);
			// An eleven-character password with no symbol fails, and the screen stays unavailable
			// while any field error is present.
			register.SetPassword("analytical1");
			Assert.Equal("6 characters or more, one of them a symbol", register.PasswordError.Value);
			Assert.False(available.Value);
			register.SetPassword(Password);
			Assert.Equal("", register.PasswordError.Value);
			Assert.True(available.Value);

			register.Process();
			// Availability drops to false as soon as Process is called, before any answer arrives
			// from the server.
			Assert.False(available.Value);
			// The micro-message is the last step of the chain (link, upload, message), so waiting
			// for it waits for the whole register flow.
			RunUntil(() => Shown(message) != null);

			Assert.Equal(1, successes);
			// On success the register popup is closed.
			Assert.False(popup.IsInStack.Value);
			Assert.Equal(Email, scene.Credentials.Email);
			Assert.True(scene.Credentials.IsEmailLinked());
			Assert.True(scene.Cloud.IsCloudSaveEnabledAndSetupByPlayer);
			Assert.Equal(1, scene.Cloud.ReadData(scene.Save.CurrentSlot).U.P);
			Assert.Equal("Your save is in the cloud", Shown(message).Text);
			Assert.Equal(Color.cyan, Shown(message).TextColor);
			// Reads the account back from the server to show the e-mail is linked there, not only
			// in the local credentials.
			GetAccountInfoResult info = Await(PlayFabManager.Instance.GetAccountInfo());
			Assert.Equal(Email, info.AccountInfo.PrivateInfo.Email);
		}

		[Fact]
		public void AnEmailOfAnotherAccountIsRefusedUnderItsField()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			// The address is linked to the account of the current credentials. Loading other
			// credentials then makes the register screen act as a different player.
			Await(PlayFabManager.Instance.AddEmailAndPassword(Email, Password));
			// Another device's player.
			scene.Credentials.Load(new SerializablePlayFabCredentialData { C = "other-device" });
			var popup = OpenScreen();
			var register = RegisterScreen(scene, popup);
			var errors = new List<IError>();
			using var subscription = ErrorManager.Instance.OnError.Subscribe(errors.Add);
			register.SetEmail(Email);
			register.SetPassword(Password);

			register.Process();
			// Three seconds covers the login, the wait after it and the register call, as
			// RunServerFrames describes.
			PlayFabScene.RunServerFrames(3);

			// An address that is already in use is shown under the e-mail field, nothing reaches
			// the ErrorManager, the popup stays open and the screen can be used again.
			Assert.Equal("This e-mail is already used", register.EmailError.Value);
			Assert.True(popup.IsInStack.Value);
			Assert.Empty(errors);
			Assert.True(register.IsProcessAvailable.Value);
		}

		[Fact]
		public void WithOnlineFeaturesOffRegisteringSaysSoAndLoggingInEndsQuietly()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			PlayFabScene.OnlineFeaturesOn = false;
			var popup = OpenScreen();
			var register = RegisterScreen(scene, popup);
			var errors = new List<IError>();
			using var subscription = ErrorManager.Instance.OnError.Subscribe(errors.Add);
			register.SetEmail(Email);
			register.SetPassword(Password);

			register.Process();

			// Unlike the field errors, online features being off is reported through the
			// ErrorManager, with the register screen's own code 303.
			Assert.Equal(303, Assert.Single(errors).Code);
			Assert.Equal("Online features are off", errors[0].Text);
			Assert.True(popup.IsInStack.Value);
			Assert.False(scene.Credentials.IsEmailLinked());

			string slot = scene.Save.CurrentSlot;
			var login = LoginScreen(scene);
			login.SetEmail(Email);
			login.SetPassword(Password);
			login.Process();
			PlayFabScene.RunServerFrames(2);
			// The login with online features off raises no further error, stays on the same slot
			// and ends with the screen available again.
			Assert.Single(errors);
			Assert.Equal(slot, scene.Save.CurrentSlot);
			Assert.True(login.IsProcessAvailable.Value);
		}

		[Fact]
		public void LoggingInByEmailOnAnotherDeviceBringsTheCloudSaveIntoANewSlot()
		{
			using (var first = new PlayFabScene())
			{
				first.Start();
				first.Save.Name.ChangeName("Ada");
				RegisterAndUpload(first);
			}
			// The first scene's Dispose already logged out. Passing resetServer false to the
			// second scene keeps the first account on the in-memory server.
			PlayFabManager.Instance.Logout();
			using var second = new PlayFabScene(null, false);
			second.Start();
			string ownSlot = second.Save.CurrentSlot;
			LoadingScreen loading = LoadingScreen();
			var login = LoginScreen(second);

			login.SetEmail(Email);
			// Five characters is below the minimum of 6, so the login's shorter error text
			// appears.
			login.SetPassword("short");
			Assert.Equal("6 characters or more", login.PasswordError.Value);
			login.SetPassword(Password);
			Assert.True(login.IsProcessAvailable.Value);
			login.Process();
			// Waits up to 8 s for the character name in the downloaded cloud save to become the
			// current name.
			RunUntil(() => second.Save.Name.CharacterName == "Ada", 8);

			Assert.True(loading.IsVisible());
			// The download goes into a new slot, and the device's own slot stays in the slot list.
			Assert.NotEqual(ownSlot, second.Save.CurrentSlot);
			Assert.Contains(ownSlot, second.Save.Manager.GetSaveSlots());
			Assert.Equal(Email, second.Credentials.Email);
			Assert.True(second.Cloud.IsCloudSaveEnabledAndSetupByPlayer);
			// The loading screen is left visible at the end of the flow, as asserted above, so it
			// is stopped here.
			loading.StopLoading();
		}

		[Fact]
		public void LoggingInByEmailLoadsTheAccountsSlotAlreadyOnTheDevice()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			scene.Save.Name.ChangeName("Ada");
			string accountSlot = scene.Save.CurrentSlot;
			RegisterAndUpload(scene);
			// Starts a new game, so the current slot is no longer the slot that belongs to the
			// account.
			scene.Save.Manager.StartNewGame();
			Assert.NotEqual(accountSlot, scene.Save.CurrentSlot);
			// Called only so that the loading screen asset exists in Resources for the login flow.
			LoadingScreen();
			var login = LoginScreen(scene);
			login.SetEmail(Email);
			login.SetPassword(Password);

			login.Process();
			RunUntil(() => scene.Save.CurrentSlot == accountSlot);

			Assert.Equal("Ada", scene.Save.Name.CharacterName);
			// Two slots: the account's slot and the one StartNewGame made. Login switched back to
			// the existing slot and did not download into a third one.
			Assert.Equal(2, scene.Save.Manager.GetSaveSlotNumber());
			SingletonFromAsset<LoadingScreen>.Instance.StopLoading();
		}

		[Fact]
		public void AWrongPasswordOrAnUnknownEmailIsShownUnderItsField()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			RegisterAndUpload(scene);
			var login = LoginScreen(scene);
			var errors = new List<IError>();
			using var subscription = ErrorManager.Instance.OnError.Subscribe(errors.Add);

			login.SetEmail(Email);
			// A wrong password is shown under the password field.
			login.SetPassword("not-the-password");
			login.Process();
			PlayFabScene.RunServerFrames(2);
			Assert.Equal("Wrong e-mail or password", login.PasswordError.Value);

			// The wrong password stays set. An address with no account is shown under the e-mail
			// field, and neither failure reaches the ErrorManager.
			login.SetEmail("bob@example.com");
			login.Process();
			PlayFabScene.RunServerFrames(2);
			Assert.Equal("No account with this e-mail", login.EmailError.Value);
			Assert.Empty(errors);
		}

		[Fact]
		public void TheRecoveryPopupSendsTheMailAndCloses()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			RegisterAndUpload(scene);
			var popup = OpenScreen();
			var go = scene.Save.NewObject("Recovery", false);
			var recovery = go.AddComponent<AccountRecoveryDataContainer>();
			SerializedFields.Set(recovery, "_recoveryPopup", popup);
			SerializedFields.Set(recovery, "_emailNotValidError", NewError(321, "Not an e-mail address"));
			SerializedFields.Set(recovery, "_emailNotLinkedError", NewError(322, "No account with this e-mail"));
			go.SetActive(true);
			PlayerLoop.RunFrames(1);

			// An address that passes the format check but has no account is refused by the server
			// under the field, and the popup stays open.
			recovery.SetEmail("nobody@example.com");
			recovery.Process();
			PlayFabScene.RunServerFrames(2);
			Assert.Equal("No account with this e-mail", recovery.EmailError.Value);
			Assert.True(popup.IsInStack.Value);

			// A malformed address is refused locally, at once, and leaves Process unavailable.
			recovery.SetEmail("nobody@");
			Assert.Equal("Not an e-mail address", recovery.EmailError.Value);
			Assert.False(recovery.IsProcessAvailable.Value);
			recovery.SetEmail(Email);
			recovery.Process();
			PlayFabScene.RunServerFrames(2);

			// Only one mail is recorded, because the earlier attempt with an unknown address sent
			// nothing.
			Assert.Equal(new[] { Email }, PlayFabServer.RecoveryMails);
			Assert.False(popup.IsInStack.Value);
		}

		[Fact]
		public void TheAccountWidgetsFollowTheLoginAndTheLinkedEmail()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			var panel = scene.Save.NewObject("Account panel", false);
			var idObject = new GameObject("Player id");
			idObject.transform.SetParent(panel.transform, false);
			var idText = idObject.AddComponent<TMPro.TextMeshProUGUI>();
			var id = idObject.AddComponent(ViewType("PlayFabPlayerIdText"));
			SerializedFields.Set(id, "_textWithValue", new Optional<GameText>(GameText.FromText("ID: #VALUE")));
			// Set so the text is expected to follow the id that the login provides after Start.
			SerializedFields.Set(id, "_dynamic", true);
			var emailObject = new GameObject("Email");
			emailObject.transform.SetParent(panel.transform, false);
			var emailText = emailObject.AddComponent<TMPro.TextMeshProUGUI>();
			SerializedFields.Set(emailObject.AddComponent(ViewType("PlayFabLinkedEmailText")), "_credentialSavedData", scene.Credentials);
			var linked = new GameObject("Linked");
			var notLinked = new GameObject("Not linked");
			var switcher = panel.AddComponent(ViewType("ObjectSwitcherAccordingToEmailLinked"));
			SerializedFields.Set(switcher, "_credentialSavedData", scene.Credentials);
			SerializedFields.Set(switcher, "_linkedObject", linked);
			SerializedFields.Set(switcher, "_notLinkedObject", notLinked);
			panel.SetActive(true);
			PlayerLoop.RunFrames(1);
			// Before any e-mail is linked, the switcher shows only the not-linked object.
			Assert.False(linked.activeSelf);
			Assert.True(notLinked.activeSelf);

			// The e-mail text asks the cloud for the account's address on Start: the login shows
			// the player's id.
			PlayFabScene.RunServerFrames(3);
			Assert.Equal("ID: " + PlayFabManager.Instance.PlayerId, idText.text);
			// Coalesced to an empty string because the text may still be null when no address has
			// been written to it.
			Assert.Equal("", emailText.text ?? "");

			RegisterAndUpload(scene);

			// Linking the e-mail updates the text and the switcher with no extra frames, since
			// both follow the credentials data.
			Assert.Equal(Email, emailText.text);
			Assert.True(linked.activeSelf);
			Assert.False(notLinked.activeSelf);
		}

		[Fact]
		public void TheLeaderboardScreenListsTheTopPlayersAndThePlayersRank()
		{
			// The Guid suffix keeps these board keys apart from any other key the server holds.
			string key = "coins-" + Guid.NewGuid().ToString("N");
			LeaderboardData leaderboard = PlayFabScene.NewLeaderboard(key);
			LeaderboardData empty = PlayFabScene.NewLeaderboard("empty-" + Guid.NewGuid().ToString("N"));
			using var scene = new PlayFabScene();
			scene.Start();
			// Each rival player is switched in by loading credentials with its own C value. Each
			// then sets a display name and sends a score: 50, 30 and 10.
			foreach ((string id, string name, int score) in new[] { ("rival-1", "Grace", 50), ("rival-2", "Alan", 30), ("rival-3", "Linus", 10) })
			{
				scene.Credentials.Load(new SerializablePlayFabCredentialData { C = id });
				Await(PlayFabManager.Instance.SetDisplayName(name));
				Await(PlayFabManager.Instance.SendLeaderboardScore(leaderboard, score));
			}
			// Reloads the player's own credentials from the current slot. The display name and the
			// score of 20 go through the save holders, so higher-is-better ranks the player third,
			// behind 50 and 30.
			scene.Credentials.Load(scene.Credentials.ReadData(scene.Save.CurrentSlot));
			scene.DisplayName.SetDisplayName("Ada");
			scene.Scores.UpdateScore(leaderboard, 20);

			// The screen: its model (068's setter), the list with its rows, the player's own row and
			// a button that selects the leaderboard.
			var settings = ScriptableObject.CreateInstance<LeaderboardSettings>();
			// With a top result of 2, only the two best scores become list rows.
			SerializedFields.Set(settings, "_topResult", 2);
			var variable = ScriptableObject.CreateInstance<ReactiveLeaderboardVariable>();
			var screen = scene.Save.NewObject("Leaderboard screen", false);
			screen.AddComponent<ModelContainer>();
			var setter = screen.AddComponent<LeaderboardModelSetterFromReactiveVariable>();
			SerializedFields.Set(setter, "_settings", settings);
			SerializedFields.Set(setter, "_variable", variable);
			SerializedFields.Set(setter, "_loadingText", GameText.FromText("Loading"));
			SerializedFields.Set(setter, "_playerName", scene.DisplayName);
			SerializedFields.Set(setter, "_leaderboardSavedData", scene.Scores);
			var rowPrefab = Prefabs.Create("Row");
			rowPrefab.AddComponent<ModelContainer>();
			var list = new GameObject("List");
			list.transform.SetParent(screen.transform, false);
			var recycling = list.AddComponent<RecyclingListView>();
			recycling.ChildObj = rowPrefab.AddComponent<RecyclingListViewItem>();
			var noItem = new GameObject("No item");
			noItem.transform.SetParent(list.transform, false);
			SerializedFields.Set(list.AddComponent<LeaderboardPlayerListDisplayer>(), "_noItemContent", noItem);
			SerializedFields.Set(list.GetComponent<LeaderboardPlayerListDisplayer>(), "_recyclingView", recycling);
			var playerRow = new GameObject("Player row");
			playerRow.transform.SetParent(screen.transform, false);
			var playerRowModel = new GameObject("Row");
			playerRowModel.transform.SetParent(playerRow.transform, false);
			SerializedFields.Set(playerRow.AddComponent<LeaderboardPlayerRelatedElementDisplayer>(), "_dataContainer", playerRowModel.AddComponent<ModelContainer>());
			var buttonObject = new GameObject("Coins button");
			buttonObject.transform.SetParent(screen.transform, false);
			var select = buttonObject.AddComponent<SelectLeaderboardButton>();
			SerializedFields.Set(select, "_leaderboard", leaderboard);
			SerializedFields.Set(select, "_variable", variable);
			screen.SetActive(true);
			// Before any leaderboard is selected, the player's own row stays hidden.
			PlayerLoop.RunFrames(2);
			Assert.False(playerRow.activeSelf);

			// The button puts its leaderboard into the shared variable, and the setter then
			// fetches that board from the server.
			buttonObject.GetComponent<Button>().onClick.Invoke();
			PlayFabScene.RunServerFrames(5);

			// Reads the entry model that each recycled row holds.
			var rows = list.GetComponentsInChildren<RecyclingListViewItem>().Select(r => r.GetComponent<ModelContainer>().GetValue<ILeaderboardEntry>()).ToArray();
			Assert.Equal(new[] { "Grace", "Alan" }, rows.Select(r => r.Name));
			Assert.Equal(new[] { "#1", "#2" }, rows.Select(r => r.RankText));
			Assert.False(noItem.activeSelf);
			Assert.True(playerRow.activeSelf);
			var player = playerRowModel.GetComponent<ModelContainer>().GetValue<ILeaderboardEntry>();
			Assert.True(player.IsPlayer);
			Assert.Equal("Ada", player.Name);
			// The player's rank, 3, is outside the top 2, so it is shown only in the separate
			// player row with a one-based rank text.
			Assert.Equal("#3", player.RankText);

			// A leaderboard nobody has a score in: the empty notice, and the player's own row
			// without a rank.
			variable.SetValue(empty);
			// With no scores on this board the list is empty and the no-item content is shown, but
			// the player's row still appears with a rank of -1.
			PlayFabScene.RunServerFrames(5);
			Assert.Empty(list.GetComponentsInChildren<RecyclingListViewItem>());
			Assert.True(noItem.activeSelf);
			player = playerRowModel.GetComponent<ModelContainer>().GetValue<ILeaderboardEntry>();
			Assert.True(player.IsPlayer);
			Assert.Equal(-1, player.Rank);
		}
	}
}
