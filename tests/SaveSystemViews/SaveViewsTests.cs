/*
 * Runs the save screen's views and buttons, looked up by type name in the game assembly when they
 * are internal, against a started SaveScene, and checks slots, names and texts through the scene's
 * save assets. Row buttons are built under a row object whose ModelContainer holds a SaveSlotRow
 * naming the slot, so a button acts on that row's slot. Text views are added beside a
 * TextMeshProUGUI and read back through TMP_Text; when fields are set after the views are added,
 * the parent is switched off and on so the texts are written with the fields in place. Popups are
 * found through Shown two frames after the click that opens them.
 */
using System;
using System.Linq;
using Popups;
using SaveSystem;
using SaveSystem.Views;
using Tests.Popups;
using Tests.SaveSystem;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Popups.PopupPrefab;

namespace Tests.SaveSystemViews
{
	/// <summary>
	/// A row of the load list: its model names the slot, as the game's load-game rows do.
	/// </summary>
	internal sealed record SaveSlotRow(string SaveDirectoryPath) : ISaveDirectoryPath;

	public class SaveViewsTests
	{
		// Internal views of the game: a scene names them, as here by their type name.
		internal static Type GameType(string name) => typeof(PopupManager).Assembly.GetType("SaveSystem.Views." + name);

		/// <summary>
		/// The TextMeshProUGUI goes on first, so the view added after it already has the text
		/// component it writes to.
		/// </summary>
		internal static T NewText<T>(GameObject parent, string name) where T : Component
		{
			var text = new GameObject(name);
			text.transform.SetParent(parent.transform, false);
			text.AddComponent<TextMeshProUGUI>();
			return text.AddComponent<T>();
		}

		/// <summary>
		/// A row of the load list holding the slot's model and the given button.
		/// </summary>
		private static GameObject RowButton<T>(SaveScene scene, string slot) where T : Component
		{
			var row = scene.NewObject("Row");
			// The slot path is given only through the row's ModelContainer; the button is a child
			// of the row and is given no slot of its own.
			row.AddComponent<ModelContainer>().SetValue(new SaveSlotRow(slot));
			var button = new GameObject(typeof(T).Name);
			button.transform.SetParent(row.transform, false);
			button.AddComponent<T>();
			// One frame runs the button's Start.
			PlayerLoop.RunFrames(1);
			return button;
		}

		[Fact]
		public void TheLoadButtonOfARowLoadsItsSlot()
		{
			using var scene = new SaveScene();
			scene.Start();
			string first = scene.CurrentSlot;
			scene.Name.ChangeName("Ada");
			// StartNewGame moves to a fresh slot with the default name Player, so loading the
			// first slot shows in the name coming back as Ada.
			scene.Manager.StartNewGame();
			Assert.Equal("Player", scene.Name.CharacterName);

			RowButton<LoadSaveFromDirectoryButton>(scene, first).GetComponent<Button>().onClick.Invoke();

			Assert.Equal(first, scene.CurrentSlot);
			Assert.Equal("Ada", scene.Name.CharacterName);
		}

		[Fact]
		public void TheDeleteButtonAsksThenDeletesTheRowsSlot()
		{
			using var scene = new SaveScene();
			scene.Start();
			string old = scene.CurrentSlot;
			scene.Manager.StartNewGame();
			var prefab = new PopupPrefab("DeletePopup");
			var button = RowButton<DeleteSaveFromDirectoryButton>(scene, old);
			SerializedFields.Set(button.GetComponent<DeleteSaveFromDirectoryButton>(), "_blueprint", prefab.Blueprint);
			SerializedFields.Set(button.GetComponent<DeleteSaveFromDirectoryButton>(), "_confirmationText", GameText.FromText("Delete this save?"));
			SerializedFields.Set(button.GetComponent<DeleteSaveFromDirectoryButton>(), "_yesText", GameText.FromText("Delete"));
			SerializedFields.Set(button.GetComponent<DeleteSaveFromDirectoryButton>(), "_noText", GameText.FromText("Keep"));

			button.GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			var popup = Shown(prefab);
			Assert.Equal("Delete this save?", Text(popup, "Description"));
			Assert.Equal("Delete", Label(popup, "Confirm"));
			Assert.Equal("Keep", Label(popup, "Cancel"));

			// Cancel closes the popup and keeps the slot; the second click below reuses the popup
			// object found after the first.
			Click(popup, "Cancel");
			PlayerLoop.RunFrames(2);
			Assert.Contains(old, scene.Manager.GetSaveSlots());

			button.GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Click(popup, "Confirm");
			PlayerLoop.RunFrames(2);

			// After Confirm the old slot is gone, while the current slot made by StartNewGame
			// stays in the list.
			Assert.DoesNotContain(old, scene.Manager.GetSaveSlots());
			Assert.Contains(scene.CurrentSlot, scene.Manager.GetSaveSlots());
			Assert.False(prefab.Screen.IsInStack.Value);
		}

		[Fact]
		public void TheResetButtonStartsANewGameInANewSlot()
		{
			using var scene = new SaveScene();
			scene.Start();
			string old = scene.CurrentSlot;
			scene.Name.ChangeName("Ada");
			var button = scene.NewObject("Reset");
			button.AddComponent<ResetSaveButton>();
			PlayerLoop.RunFrames(1);

			button.GetComponent<Button>().onClick.Invoke();

			Assert.NotEqual(old, scene.CurrentSlot);
			Assert.Equal("Player", scene.Name.CharacterName);
			// Reset moves to a new slot with default data and keeps the old one: two slots in all.
			Assert.Equal(2, scene.Manager.GetSaveSlotNumber());
		}

		[Fact]
		public void TheSaveTextsShowNameIdPlayTimeAndConsecutiveDays()
		{
			using var scene = new SaveScene();
			var days = new[] { "20240101", "20240102", "20240103", "20240110", "20240111" };
			// The default value is replaced before Start, so the loaded session data holds these
			// five days of 600 seconds each, in runs of three days and two days.
			SerializedFields.Set(scene.Sessions, "_defaultValue", new SerializableDailyPlaySessionSavedData
			{
				D = days.Select(d => new SerializableSessionData { D = d, S = 600 }).ToArray()
			});
			scene.Start();
			scene.Name.ChangeName("Ada");
			var screen = scene.NewObject("Profile");

			var name = NewText<PlayerNameTextView>(screen, "Name");
			var id = NewText(screen, "Id", GameType("PlayerIdText"));
			SerializedFields.Set(id, "_savedData", scene.PlayerId);
			SerializedFields.Set(id, "_textWithValue", new Optional<GameText>(GameText.FromText("ID: #VALUE")));
			var daysText = NewText(screen, "Days", GameType("ConsecutiveDaysPlayedText"));
			SerializedFields.Set(daysText, "_playedSessionData", scene.Sessions);
			SerializedFields.Set(daysText, "_maxLocalization", GameText.FromText("max"));
			SerializedFields.Set(name, "_characterName", scene.Name);
			// 3 * 3600 + 25 * 60 + 7 is 12307 seconds, which the time view shows as 3:25:07.
			scene.Duration.IncrementGameDuration(3 * 3600 + 25 * 60 + 7);
			var time = NewText(screen, "Time", GameType("GameTimeView"));
			SerializedFields.Set(time, "_gameDuration", scene.Duration);
			// The texts are set when the screen opens.
			screen.SetActive(false);
			screen.SetActive(true);

			Assert.Equal("Ada", name.GetComponent<TMP_Text>().text);
			Assert.False(string.IsNullOrEmpty(scene.PlayerId.Id));
			// The view replaces #VALUE with the player ID, which is already filled by the time the
			// screen opens.
			Assert.Equal("ID: " + scene.PlayerId.Id, id.GetComponent<TMP_Text>().text);
			// The last run is two days (10th, 11th); the longest is three (1st to 3rd).
			Assert.Equal("2 (max: 3)", daysText.GetComponent<TMP_Text>().text);
			Assert.Equal("3:25:07", time.GetComponent<TMP_Text>().text);
		}

		internal static Component NewText(GameObject parent, string name, Type type)
		{
			var text = new GameObject(name);
			text.transform.SetParent(parent.transform, false);
			text.AddComponent<TextMeshProUGUI>();
			return text.AddComponent(type);
		}

		[Fact]
		public void TheSavingIndicatorFadesInAndOutWhileASaveIsWritten()
		{
			using var scene = new SaveScene();
			scene.Start();
			var indicator = scene.NewObject("SaveIndicator");
			var content = new GameObject("Content");
			content.transform.SetParent(indicator.transform, false);
			var image = content.AddComponent<Image>();
			var view = indicator.AddComponent(GameType("SaveIndicatorView"));
			SerializedFields.Set(view, "_content", content);
			SerializedFields.Set(view, "_image", image);
			SerializedFields.Set(view, "_saveList", scene.List);
			PlayerLoop.RunFrames(1);
			// Before any save the image is fully transparent.
			Assert.Equal(0f, image.color.a);

			// Changing the name writes a save; one frame later the indicator is shown and starting
			// to fade in.
			scene.Name.ChangeName("Ada");
			PlayerLoop.RunFrames(1);
			Assert.True(content.activeSelf);
			Assert.InRange(image.color.a, 0.01f, 0.5f);

			// Half a second in, half a second out, then hidden.
			PlayerLoop.RunFrames(13);
			Assert.InRange(image.color.a, 0.99f, 1f);
			Assert.True(content.activeSelf);
			// From the save, 14 frames reach full opacity and 18 more end the fade, 32 frames in
			// all, after which the content hides.
			PlayerLoop.RunFrames(18);
			Assert.Equal(0f, image.color.a, 3);
			Assert.False(content.activeSelf);
		}

		/// <summary>
		/// Looks through PopupManager's children, inactive ones too, for the displayer holding the
		/// prefab's screen; First throws when none does.
		/// </summary>
		internal static GameObject Shown(PopupPrefab prefab)
			=> PopupManager.Instance.GetComponentsInChildren<global::UIFlow.UIScreenDisplayer>(true)
				.First(d => d.Screen == prefab.Screen).gameObject;
	}
}
