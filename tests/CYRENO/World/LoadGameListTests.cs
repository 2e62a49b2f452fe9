/*
 * Tests the load-game list over three save slots of one save scene. The slots are named and their
 * files given different write times. A row prefab with a name text and a confirmed delete button
 * is built. The list view is then checked for its order, its hidden delete button, one row's model
 * and the removal of a deleted slot.
 */
using System;
using System.IO;
using System.Linq;
using Localization;
using MVVM.Views;
using PlayFabHelper;
using SaveSystem;
using SaveSystem.Views;
using Tests.Popups;
using Tests.SaveSystem;
using Tests.Tools2DSkin;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Popups.PopupPrefab;

namespace Tests.CYRENO.World
{
	public class LoadGameListTests
	{
		[Fact]
		public void TheLoadListShowsOneRowASlotNewestFirstAndDropsADeletedOne()
		{
			using var skins = new SkinAssets();
			using var scene = new SaveScene();
			scene.Start();
			// Each StartNewGame makes a new slot current, so the three names land in three slots
			// and Cy's is the one being played.
			string ada = scene.CurrentSlot;
			scene.Name.ChangeName("Ada");
			scene.Manager.StartNewGame();
			string bob = scene.CurrentSlot;
			scene.Name.ChangeName("Bob");
			scene.Manager.StartNewGame();
			scene.Name.ChangeName("Cy");
			// Ada's save was played last, Bob's long ago.
			foreach (var (slot, days) in new[] { (ada, 1), (bob, -30) })
				foreach (var file in Directory.GetFiles(scene.SlotFolder(slot), "*", SearchOption.AllDirectories))
					File.SetLastWriteTime(file, DateTime.Now.AddDays(days));
			var language = ScriptableObject.CreateInstance<LanguageVariable>();
			// An en-US culture, so the row's date text takes the M/d/yyyy form.
			language.SetValue(SerializedFields.Set(ScriptableObject.CreateInstance<Language>(), "_cultureName", "en-US"));
			var popup = new PopupPrefab("DeletePopup");

			var row = Prefabs.Create("SaveRow");
			row.AddComponent<ModelContainer>();
			row.AddComponent<RecyclingListViewItem>();
			var name = new GameObject("Name");
			name.transform.SetParent(row.transform, false);
			name.AddComponent<TextMeshProUGUI>();
			name.AddComponent(typeof(ClickActionButton).Assembly.GetType("MVVM.Views.NameTextView"));
			var delete = new GameObject("Delete");
			delete.transform.SetParent(row.transform, false);
			delete.AddComponent<Button>();
			delete.AddComponent(typeof(ClickActionButton).Assembly.GetType("MVVM.Views.DisplayDeleteButtonView"));
			var button = delete.AddComponent<DeleteSaveFromDirectoryButton>();
			SerializedFields.Set(button, "_blueprint", popup.Blueprint);
			SerializedFields.Set(button, "_confirmationText", GameText.FromText("Delete?"));
			// Created inactive, so the list view wakes only after its fields are set.
			var screen = scene.NewObject("LoadGameScreen", false);
			var list = screen.AddComponent<RecyclingListView>();
			list.ChildObj = row.GetComponent<RecyclingListViewItem>();
			var view = screen.AddComponent<LoadGameListView>();
			SerializedFields.Set(view, "_playerSavedData", scene.Name);
			SerializedFields.Set(view, "_battleSavedData", SaveScene.NewSaveData<BattleSavedDataHolder>("battles", 0, new SerializableBattleSavedData()));
			SerializedFields.Set(view, "_gameDurationSavedData", scene.Duration);
			SerializedFields.Set(view, "_skinSavedData", skins.PlayerSkin);
			SerializedFields.Set(view, "_credentialSavedData", SaveScene.NewSaveData<PlayFabCredentialSaveDataHolder>("credentials", 0, new SerializablePlayFabCredentialData()));
			SerializedFields.Set(view, "_currentLanguage", language);

			screen.SetActive(true);
			// Two frames let the view build its rows before they are read.
			PlayerLoop.RunFrames(2);

			string[] Names() => screen.GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
			var rows = screen.GetComponentsInChildren<ModelContainer>();
			Assert.Equal(new[] { "Ada", "Cy", "Bob" }, Names());
			// The save being played has no delete button.
			Assert.Equal(new[] { true, false, true }, rows.Select(r => r.transform.Find("Delete").gameObject.activeSelf));
			var model = (LoadGameViewModel)rows[0].ModelProperty.Value;
			// The first row is Ada's slot: no stars and the date of its forward-dated files.
			Assert.Equal((ada, "0 <sprite name=\"Star\">", DateTime.Now.AddDays(1).ToString("M/d/yyyy")), (model.SaveDirectoryPath, model.ScoreText, model.DateText));

			// Row 2 is Bob's; the delete goes through only once the popup is confirmed.
			rows[2].transform.Find("Delete").GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Click(SaveSystemViews.SaveViewsTests.Shown(popup), "Confirm");
			PlayerLoop.RunFrames(2);

			Assert.Equal(new[] { "Ada", "Cy" }, Names());
			Assert.DoesNotContain(bob, scene.Manager.GetSaveSlots());
		}
	}
}
