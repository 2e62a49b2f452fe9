/*
 * Unity tests of system components wired through their serialized fields, stepped frame by frame.
 * The back handler first undoes the top action of CancelableActionStack, then closes the last
 * screen of the stack. With nothing left, it asks through a popup before raising
 * MainEvents.ExitGame. Account deletion is confirmed in a popup, then deletes the player on the
 * test PlayFabServer, logs an analytics event and clears the stored credentials. A cloud conflict
 * built from two uploads shows each side's place and played time, and the book home button and the
 * animation triggers are checked against screen and value changes.
 */
using System.Linq;
using DG.Tweening;
using Localization;
using MicroMessages;
using Main;
using Popups;
using PlayFab;
using PlayFabHelper;
using SaveSystem;
using SceneTools;
using Tests.Analytics;
using Tests.Dialogue;
using Tests.InputSystemTools;
using Tests.MicroMessages;
using Tests.PlayFabHelper;
using Tests.Popups;
using Tests.SaveSystem;
using Tests.SaveSystemViews;
using TMPro;
using Tools;
using UIFlow;
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Tests.CYRENO.Systems.SystemScene;

namespace Tests.CYRENO.Systems
{
	/// <summary>
	/// 081's system pieces: back and exit, the account deletion, the cloud conflict texts, the
	/// displayers and animation triggers.
	/// </summary>
	public class SystemTests
	{
		[Fact]
		public void BackUndoesTheLastCancelableActionThenClosesTheLastScreenAndExitAsksFirst()
		{
			// The action stack is a shared singleton, and clearing it keeps actions left by other
			// tests from being undone here.
			CancelableActionStack.Instance.Clear();
			var stack = ScriptableObject.CreateInstance<UIScreenStack>();
			var menu = NewScreen(stack);
			var exitPopup = new PopupPrefab("ExitPopup");
			var back = new InputAction("Back");
			var exit = new InputAction("Exit");
			var go = new GameObject("Back");
			// The object stays inactive while its fields are set, so the handler finds its actions
			// and popup when it is enabled.
			go.SetActive(false);
			var handler = go.AddComponent<BackActionHandler>();
			// With _exitOnlyNotified true, an exit press opens the confirmation popup, and
			// ExitGame is raised once Confirm is clicked, as the counts below show.
			Set(handler, ("_stack", stack), ("_backAction", InputActionReference.Create(back)),
				("_exitGameAction", InputActionReference.Create(exit)), ("_exitOnlyNotified", true), ("_exitGamePopup", exitPopup.Blueprint),
				("_description", GameText.FromText("Leave the game?")), ("_yes", GameText.FromText("Yes")), ("_no", GameText.FromText("No")));
			go.SetActive(true);
			int undone = 0, exits = 0;
			using var exitEvents = MainEvents.Instance.ExitGame.Subscribe(_ => exits++);
			PlayerLoop.RunFrames(1);

			menu.Open();
			CancelableActionStack.Instance.Add(new CancelableAction(() => undone++));
			// First back: the cancelable action is undone and the menu stays in the stack.
			back.Press();
			PlayerLoop.RunFrames(1);
			Assert.Equal(1, undone);
			Assert.True(menu.IsInStack.Value);
			// Second back: there is nothing left to undo, so the last screen is closed.
			back.Press();
			PlayerLoop.RunFrames(1);
			Assert.False(menu.IsInStack.Value);

			// Back with nothing to close, and exit in the same frame: the exit popup.
			back.Press();
			exit.Press();
			// Two frames let the exit popup be displayed.
			PlayerLoop.RunFrames(2);
			var popup = Popup(exitPopup);
			Assert.True(exitPopup.Screen.IsInStack.Value);
			Assert.Equal("Leave the game?", PopupPrefab.Text(popup, "Description"));
			Assert.Equal(0, exits);
			PopupPrefab.Click(popup, "Confirm");
			Assert.Equal(1, exits);
			Object.Destroy(go);
		}

		[Fact]
		public void DeletingTheAccountAsksThenDeletesThePlayerOnTheServerAndForgetsItsCredentials()
		{
			using var scene = new PlayFabScene();
			scene.Start();
			// The server account gets an email and password, and the same pair is stored locally,
			// so there are credentials to forget.
			PlayFabScene.Await(PlayFabManager.Instance.AddEmailAndPassword("ada@example.com", "analytical1"));
			scene.Credentials.SetEmailAndPassword("ada@example.com", "analytical1");
			var analytics = RecordingAnalyticsPlatform.Install();
			MicroMessageScene.NoMessageOnScreen();
			var message = MicroMessageScene.NewBlueprint("AccountMessage");
			var confirmation = new PopupPrefab("DeletePopup");
			scene.Save.NewObject("UISounds").AddComponent<UIButtonSoundPlayer>();
			// Created inactive so the button reads its fields when enabled.
			var go = scene.Save.NewObject("Delete", false);
			var button = go.AddComponent<DeletePlayerAccountButton>();
			Set(button, ("_confirmationText", GameText.FromText("Delete your account?")), ("_confirmationPopup", confirmation.Blueprint),
				("_playerCredentialData", scene.Credentials), ("_microMessage", message), ("_successText", GameText.FromText("Account deleted")),
				("_errorText", GameText.FromText("Deletion failed")));
			go.SetActive(true);
			PlayerLoop.RunFrames(1);
			// Captured before the deletion, because the analytics event is expected to carry this
			// id.
			string playerId = PlayFabManager.Instance.PlayerId;

			go.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			var popup = Popup(confirmation);
			Assert.Equal("Delete your account?", PopupPrefab.Text(popup, "Description"));
			// Nothing is deleted while the confirmation is only shown.
			Assert.Equal(1, PlayFabServer.PlayerCount);
			PopupPrefab.Click(popup, "Confirm");
			// One server frame processes the deletion request.
			PlayFabScene.RunServerFrames(1);

			Assert.Equal(0, PlayFabServer.PlayerCount);
			Assert.Contains(("AskAccountDeletion", playerId), analytics.Events);
			Assert.True(string.IsNullOrEmpty(scene.Credentials.Email));
			Assert.Equal("Account deleted", MicroMessageScene.Shown(message).Text);
		}

		[Fact]
		public void TheConflictTextsTellEachSidesPlaceAndPlayedTimeOnAGameLoadedByTheCustomLoader()
		{
			using var scene = new SaveScene();
			var versioning = ScriptableObject.CreateInstance<RecordingVersioning>();
			// The cloud save uses the same recording versioning object as the save manager.
			var cloud = SaveScene.NewSaveData<SlowCloudSaveData>("cloud", 0, new CloudSaveDataSerializable());
			SerializedFields.Set(cloud, "_versioning", versioning);
			var sceneTag = SaveScene.NewSaveData<SceneTagSaveData>("scene", 0, new SerializableSceneTagSaveData());
			scene.List.SetValue(scene.List.Value.Append(cloud).Append(sceneTag).ToArray());
			var save = scene.NewObject("Save", false);
			var manager = save.AddComponent<SaveManager>();
			Set(manager, ("_saveDataList", scene.List), ("_versioning", versioning));
			// The loader is added by type name. Activation and one frame then give the manager a
			// current slot.
			save.AddComponent(DialogueScene.GameType("CustomGameLoader"));
			save.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.NotNull(scene.CurrentSlot);

			var town = ScriptableObject.CreateInstance<SceneReferenceHolder>();
			SerializedFields.Set(town, "_tag", "Town");
			var location = ScriptableObject.CreateInstance<LocationData>();
			Set(location, ("_name", GameText.FromText("Kyoto")), ("_scene", town));
			var locations = ScriptableObject.CreateInstance<LocationDataList>();
			// The single location maps the Town scene tag to its name. The test expects a tag with
			// no location to be shown as ??.
			locations.SetValue(new[] { location });
			var english = ScriptableObject.CreateInstance<Language>();
			SerializedFields.Set(english, "_cultureName", "en-US");
			var language = ScriptableObject.CreateInstance<LanguageVariable>();
			language.SetValue(english);

			// Town and 3725 s played are uploaded, then replaced by an upload from another device.
			// The local game then moves on to Elsewhere with 60 s more, so the next upload finds a
			// conflict.
			sceneTag.UpdateSceneTag("Town", true);
			scene.Duration.IncrementGameDuration(3725);
			CloudViewsTests.Upload(cloud);
			CloudViewsTests.UploadFromAnotherDevice(cloud);
			sceneTag.UpdateSceneTag("Elsewhere", true);
			scene.Duration.IncrementGameDuration(60);
			CloudViewsTests.Upload(cloud);
			Assert.True(cloud.IsInConflict);

			var panel = scene.NewObject("ConflictPanel", false);
			// Builds one side's text. Both sides share the cloud data, duration, scene tag,
			// locations and language, and differ only in _isLocalFiles.
			TMP_Text Side(bool local)
			{
				var text = DialogueScene.Child(panel, local ? "Local" : "Cloud").AddComponent<TextMeshProUGUI>();
				var info = text.gameObject.AddComponent<CloudConflictGameInfoText>();
				Set(info, ("_isLocalFiles", local), ("_cloudSaveData", cloud), ("_playedTimeSavedData", scene.Duration),
					("_sceneSavedData", sceneTag), ("_locations", locations), ("_gamePlayedTimeText", GameText.FromText("Played")),
					("_currentLanguage", language));
				return text;
			}
			var local = Side(true);
			var cloudSide = Side(false);
			panel.SetActive(true);
			// Local side: Elsewhere has no location, so the place is ??, and its time is 3725 + 60
			// = 3785 s. The cloud side keeps Town's name and 3725 s. Both times are formatted by
			// ToLocalizedString with the English language.
			Assert.Equal("??, Played (<b>" + global::System.TimeSpan.FromSeconds(3785).ToLocalizedString(english) + "</b>)", local.text);
			Assert.Equal("Kyoto, Played (<b>" + global::System.TimeSpan.FromSeconds(3725).ToLocalizedString(english) + "</b>)", cloudSide.text);
		}

		[Fact]
		public void TheBookHomeButtonShowsUnderAnotherScreenAndAnimationsFollowTheirValue()
		{
			var stack = ScriptableObject.CreateInstance<UIScreenStack>();
			var layer = ScriptableObject.CreateInstance<UIScreenLayer>();
			// The three screens share one layer, so each opened screen becomes the last of the
			// stack.
			var home = NewScreen(stack, layer);
			var words = NewScreen(stack, layer);
			var lesson = NewScreen(stack, layer);
			var go = new GameObject("Widgets");
			go.SetActive(false);
			var content = DialogueScene.Child(go, "HomeButton");
			var homeButton = go.AddComponent<BookHomeButtonDisplayer>();
			// The test expects the home button content to show only while a screen other than home
			// or lesson is last.
			Set(homeButton, ("_content", content), ("_homeScreen", home), ("_lessonScreen", lesson));
			var lessonData = go.AddComponent<LessonReactiveDataContainer>();
			var onLesson = go.AddComponent<CountingAnimator>();
			var lessonTrigger = go.AddComponent<AnimationTriggerOnLessonChanged>();
			// With _skipLastValueOnSubscribe, the lesson trigger does not play for the value it
			// finds on subscribing. The location trigger has no such flag.
			Set(lessonTrigger, ("_animators", new BasicAnimator[] { onLesson }), ("_skipLastValueOnSubscribe", true));
			var selected = ScriptableObject.CreateInstance<LocationDataReactiveDataHolder>();
			var onLocation = go.AddComponent<CountingAnimator>();
			var locationTrigger = go.AddComponent<AnimationTriggerOnSelectedLocationChanged>();
			Set(locationTrigger, ("_selectedLocation", selected), ("_animators", new BasicAnimator[] { onLocation }));
			// The rating object is expected to be destroyed once enabled in this build, and
			// Unity's == then reports it as null.
			var rating = DialogueScene.Child(go, "Rate us");
			rating.AddComponent<AppRatingObjectDisplayer>();
			go.SetActive(true);
			PlayerLoop.RunFrames(1);

			// Rating is asked on mobile and itch.io production builds only.
			Assert.True(rating == null);
			Assert.False(content.activeSelf);
			home.Open();
			Assert.False(content.activeSelf);
			words.Open();
			Assert.True(content.activeSelf);
			lesson.Open();
			Assert.False(content.activeSelf);

			Assert.Equal(0, onLesson.Count);
			// The location trigger has played once on subscribing, and the lesson trigger has not.
			Assert.Equal(1, onLocation.Count);
			lessonData.SetValue(ScriptableObject.CreateInstance<WordLessonData>());
			selected.SetValue(ScriptableObject.CreateInstance<LocationData>());
			Assert.Equal(1, onLesson.Count);
			Assert.Equal(2, onLocation.Count);
			// After deactivation a new location value plays nothing, so the trigger only listens
			// while its object is enabled.
			go.SetActive(false);
			selected.SetValue(null);
			Assert.Equal(2, onLocation.Count);
			Object.Destroy(go);
		}
	}
}
