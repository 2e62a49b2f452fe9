/*
 * Tests four save jobs that run around the slots. Components internal to the game are looked up by
 * type name in the assembly that holds LoadGameViewModel. Each one is added to a scene object and
 * given its serialized fields by name before the scene starts. Each test then runs a set number of
 * player-loop frames so that frame-driven reactions, such as the upload throttle, popup opening
 * and view binding, have happened before it asserts.
 */
using System;
using System.IO;
using System.Linq;
using Localization;
using MVVM.Views;
using PlayFabHelper;
using Popups;
using Quests;
using SaveSystem;
using Tests.Analytics;
using Tests.Localization;
using Tests.PlayFabHelper;
using Tests.Popups;
using Tests.Quests;
using Tests.SaveSystem;
using Tests.Tools2DSkin;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Popups.PopupPrefab;

namespace Tests.CYRENO.SaveCare
{
	/// <summary>
	/// The save jobs around the slots: the cloud auto upload, the save error handler, the new-game
	/// popup and its slot cap, the cloud indicator of a slot's row.
	/// </summary>
	public class SaveJobsTests
	{
		// Internal to the game: a scene names them, as here by their type names.
		private static readonly Type UploaderType = typeof(LoadGameViewModel).Assembly.GetType("SaveCloudAutoUploader");
		/// <summary>
		/// Assembly.GetType returns null for a name it does not find rather than throwing, so a
		/// renamed type surfaces only when it is used.
		/// </summary>
		private static readonly Type ErrorHandlerType = typeof(LoadGameViewModel).Assembly.GetType("SaveSystem.SaveErrorHandler");

		// The popup manager keeps one popup a blueprint.
		private static GameObject Popup(PopupPrefab prefab) => PopupManager.Instance.GetComponentsInChildren<UIScreenDisplayer>(true)
			.Single(d => d.Screen == prefab.Screen).gameObject;

		[Fact]
		public void ProgressIsUploadedToTheCloudOnceTheThrottleHasPassed()
		{
			using var scene = new PlayFabScene();
			var talk = QuestScene.NewObjective("talk", "Talk");
			var fetch = QuestScene.NewObjective("fetch", "Fetch");
			var quest = QuestScene.NewQuest("intro", false, talk, fetch);
			// The quest save starts from empty data and is given a game quest list holding only
			// the test quest, the one started and advanced below.
			var quests = SaveScene.NewSaveData<QuestSaveDataHolder>("quests", 0, new SerializableQuestSaveData());
			SerializedFields.Set(quests, "_gameQuestList", SerializedFields.Set(ScriptableObject.CreateInstance<QuestArrayDataHolder>(), "_value", new[] { quest }));
			// The quest save joins the save list, and the uploader gets all its fields, before
			// scene.Start, so everything is in place when the scene starts.
			scene.Save.List.SetValue(scene.Save.List.Value.Append(quests).ToArray());
			var uploader = scene.Save.NewObject("CloudAutoUploader").AddComponent(UploaderType);
			SerializedFields.Set(uploader, "_cloudSaveData", scene.Cloud);
			SerializedFields.Set(uploader, "_wordsSaveData", ScriptableObject.CreateInstance<LearningWordsSaveDataHolder>());
			SerializedFields.Set(uploader, "_questSavedData", quests);
			SerializedFields.Set(uploader, "_battleSavedData", ScriptableObject.CreateInstance<BattleSavedDataHolder>());
			SerializedFields.Set(uploader, "_leaderboardSaveData", scene.Scores);
			scene.Start();
			// The server account and the local credentials get the same email and password before
			// any progress is made.
			PlayFabScene.Await(PlayFabManager.Instance.AddEmailAndPassword("ada@example.com", "analytical1"));
			scene.Credentials.SetEmailAndPassword("ada@example.com", "analytical1");
			int uploads = 0;
			// Counting begins after sign-in, so only uploads caused by the quest changes below are
			// counted.
			scene.Cloud.OnSaveDataUploaded.Subscribe(_ => uploads++);

			quests.StartQuest(quest);
			quests.CompleteObjective(quest, talk);
			// These 30 frames are one second between the two objective changes, at the rate the
			// comment below implies (42 frames for 1.4 s).
			PlayerLoop.RunFrames(30);
			quests.CompleteObjective(quest, fetch);
			// 1.4 s after the last change: still waiting.
			PlayerLoop.RunFrames(42);
			Assert.Equal(0, uploads);
			// Server frames let the pending cloud request finish; a single upload then carries the
			// progress, read back from the slot's cloud data as 1.
			PlayFabScene.RunServerFrames(3);

			Assert.Equal(1, uploads);
			Assert.Equal(1, scene.Cloud.ReadData(scene.Save.CurrentSlot).U.P);
		}

		[Fact]
		public void SaveErrorsAreLoggedAndAFullDiskIsToldOnce()
		{
			var analytics = RecordingAnalyticsPlatform.Install();
			var prefab = new PopupPrefab("SaveErrorPopup");
			using var scene = new SaveScene();
			var handler = scene.NewObject("SaveErrorHandler").AddComponent(ErrorHandlerType);
			SerializedFields.Set(handler, "_errorPopup", prefab.Blueprint);
			SerializedFields.Set(handler, "_warningIcon", Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero));
			SerializedFields.Set(handler, "_diskFullErrorMessage", GameText.FromText("The disk is full."));
			SerializedFields.Set(handler, "_ok", GameText.FromText("OK"));
			var manager = scene.Start();
			// Naming the save "name" gives it the file name.data, which is replaced below, and the
			// "[name] - " prefix that the logged exceptions are counted by.
			scene.Name.name = "name";
			string file = Path.Combine(scene.SlotFolder(scene.CurrentSlot), "name.data");
			// The name's file is now on a full device.
			File.Delete(file);
			// On Linux, writing to /dev/full always fails with no space left on the device, so the
			// next save of the name fails as it would on a full disk.
			File.CreateSymbolicLink(file, "/dev/full");

			scene.Name.ChangeName("Ada");
			PlayerLoop.RunFrames(2);
			var popup = Popup(prefab);
			Assert.Equal(("The disk is full.", "OK"), (Text(popup, "Description"), Label(popup, "Confirm")));
			Assert.True(IsShown(popup, "Image"));
			// After the popup is confirmed, a second failing save must be logged without the popup
			// returning.
			Click(popup, "Confirm");
			PlayerLoop.RunFrames(2);
			scene.Name.ChangeName("Bob");
			PlayerLoop.RunFrames(2);

			Assert.False(prefab.Screen.IsInStack.Value);
			// Both failed writes are logged, although only the first showed the popup.
			Assert.Equal(2, analytics.Events.Count(e => e.Name == "exception" && e.Value.StartsWith("[name] - ")));

			// A file holding text that is not save data makes the load fail while reading; that is
			// logged as a third exception and opens no disk-full popup.
			File.Delete(file);
			File.WriteAllText(file, "not a save");
			manager.LoadSaveSlot(scene.CurrentSlot);

			Assert.Equal(3, analytics.Events.Count(e => e.Name == "exception" && e.Value.StartsWith("[name] - ")));
			Assert.False(prefab.Screen.IsInStack.Value);
		}

		[Fact]
		public void NewGameAsksFirstAndStopsAtTheSlotCap()
		{
			using var localization = new LocalizationScene();
			localization.Start();
			using var scene = new SaveScene();
			var prefab = new PopupPrefab("NewGamePopup");
			var buttonObject = scene.NewObject("NewGameButton");
			var button = buttonObject.AddComponent<Button>();
			var opener = buttonObject.AddComponent<OpenNewGamePopupButton>();
			SerializedFields.Set(opener, "_blueprint", prefab.Blueprint);
			// The cap is an int asset holding 2, so the slot made by Start plus the one made
			// through the popup reach it.
			SerializedFields.Set(opener, "_maxSaveSlots", SerializedFields.Set(ScriptableObject.CreateInstance<IntDataHolder>(), "_value", 2));
			SerializedFields.Set(opener, "_warningImage", Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero));
			var manager = scene.Start();
			string first = scene.CurrentSlot;
			scene.Name.ChangeName("Ada");

			button.onClick.Invoke();
			PlayerLoop.RunFrames(2);
			var ask = Popup(prefab);
			Assert.True(IsShown(ask, "Confirm") && IsShown(ask, "Cancel"));
			Click(ask, "Confirm");
			PlayerLoop.RunFrames(2);

			// Confirming made a second slot and switched to it; its name save starts at the
			// default "Player" rather than the name given to the first slot.
			Assert.Equal(2, manager.GetSaveSlotNumber());
			Assert.NotEqual(first, scene.CurrentSlot);
			Assert.Equal("Player", scene.Name.CharacterName);

			// At the cap the same popup blueprint opens in its warning form: no Confirm, the image
			// shown, and no slot added.
			button.onClick.Invoke();
			PlayerLoop.RunFrames(2);
			var cap = Popup(prefab);
			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.False(IsShown(cap, "Confirm"));
			Assert.True(IsShown(cap, "Image"));
			// The popup names the slot limit.
			Assert.StartsWith("All 2 save slots are used.", Text(cap, "Description"));
			Assert.Equal(2, manager.GetSaveSlotNumber());
		}

		[Fact]
		public void TheCloudIndicatorShowsOnTheRowOfALinkedSlotOnly()
		{
			using var skins = new SkinAssets();
			using var scene = new PlayFabScene();
			var manager = scene.Start();
			string linked = scene.Save.CurrentSlot;
			// The credentials are stored while the first slot is current, and the slot made
			// afterwards is expected to show no cloud link.
			scene.Credentials.SetEmailAndPassword("ada@example.com", "analytical1");
			string other = manager.GenerateNewSaveSlot(null);
			var language = SerializedFields.Set(ScriptableObject.CreateInstance<Language>(), "_cultureName", "en-US");
			var battles = SaveScene.NewSaveData<BattleSavedDataHolder>("battles", 0, new SerializableBattleSavedData());
			var row = scene.Save.NewObject("SaveRow");
			var model = row.AddComponent<ModelContainer>();
			var indicator = new GameObject("Cloud");
			indicator.transform.SetParent(row.transform, false);
			indicator.AddComponent<DisplayCloudIndicatorView>();
			// One frame lets the row's components start before a model is set on the container.
			PlayerLoop.RunFrames(1);

			// The linked slot comes back last, so the indicator must show again after hiding, not
			// just keep its first state.
			foreach (var (slot, shown) in new[] { (linked, true), (other, false), (linked, true) })
			{
				model.SetValue(LoadGameViewModel.From(slot, scene.Save.Name, battles, scene.Save.Duration, skins.PlayerSkin, scene.Credentials, 2, language));
				PlayerLoop.RunFrames(1);
				Assert.Equal(shown, indicator.activeSelf);
			}
		}
	}
}
