/*
 * Drives the what's-new button end to end: notes and a seen save go into a started save scene, and
 * the button component, found by name in the game assembly, is wired to a popup prefab and
 * clicked. The test then reads the popup's title and description and the seen list written to the
 * save. It checks newest-first order, that hidden notes are skipped, and the exact markup for each
 * note.
 */
using System;
using System.Linq;
using Changelog;
using Popups;
using Tests.Popups;
using Tests.SaveSystem;
using Tools;
using UIFlow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Tests.Changelog.ChangelogTests;

namespace Tests.ChangelogViews
{
	public class ChangelogViewsTests
	{
		private static Component NewWhatsNewButton(SaveScene scene, ChangelogDataArrayHolder list, ChangelogSavedDataHolder saved, PopupPrefab prefab)
		{
			// Created inactive so every field is set before the component is enabled; activating
			// afterwards and running one frame lets its startup finish.
			var go = scene.NewObject("WhatsNew", active: false);
			var type = typeof(ChangelogData).Assembly.GetType("Changelog.Views.OpenMostRecentChangelogsButton");
			var button = go.AddComponent(type);
			SerializedFields.Set(button, "_popupTitle", GameText.FromText("What's new"));
			SerializedFields.Set(button, "_saveData", saved);
			SerializedFields.Set(button, "_changelogs", list);
			SerializedFields.Set(button, "_changelogPopup", prefab.Blueprint);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);
			return button;
		}

		/// <summary>
		/// Single throws unless exactly one displayer shows this prefab's screen, so a missing or
		/// duplicated popup fails the test here.
		/// </summary>
		private static GameObject ShownPopup(PopupPrefab prefab)
			=> Object.FindObjectsOfType<UIScreenDisplayer>()
				.Single(d => SerializedFields.Get(d, "_screen") == (object)prefab.Screen).gameObject;

		/// <summary>
		/// Formats with the current culture's short date pattern, so the expected text depends on
		/// the machine's locale.
		/// </summary>
		private static string Date(int year, int month, int day) => new DateTime(year, month, day).ToString("d");

		[Fact]
		public void TheButtonShowsEveryVisibleNoteNewestFirstAndMarksAllSeen()
		{
			var older = NewNote("1.01", 2024, 1, 15, "First release");
			var hidden = NewNote("1.02", 2024, 2, 1, "Internal fix", hide: true);
			var newer = NewNote("1.03", 2024, 3, 20, "New puzzles");
			// Listed out of order with the hidden note last, so the popup's order must come from
			// the notes themselves.
			var list = NewList(older, newer, hidden);
			using var scene = new SaveScene();
			var saved = AddSeenSave(scene, list);
			scene.Start();
			var prefab = new PopupPrefab("Changelog");
			var button = NewWhatsNewButton(scene, list, saved, prefab);

			button.GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);

			Assert.True(prefab.Screen.IsInStack.Value);
			var popup = ShownPopup(prefab);
			Assert.Equal("What's new", PopupPrefab.Text(popup, "Title"));
			string text = PopupPrefab.Text(popup, "Description");
			string expected = Note("1.03", Date(2024, 3, 20), "New puzzles") + Note("1.01", Date(2024, 1, 15), "First release");
			Assert.Equal(expected, text);
			Assert.DoesNotContain("Internal fix", text);
			// The seen save holds all three versions, hidden 1.02 included, in ascending order,
			// read back from the current save directory.
			Assert.Equal(new[] { "1.01", "1.02", "1.03" }, saved.ReadData(saved.GetCurrentSaveDirectory()).S);
		}

		/// <summary>One note's lines: version (left, bold), date (left, 90 %, 70 % alpha, italic), content, two blank lines.</summary>
		private static string Note(string version, string date, string content)
		{
			string nl = Environment.NewLine;
			return "<alpha=#FF><b><align=\"left\">" + version + "</align></b>" + nl
				+ "<i><alpha=#B2><size=90%><align=\"left\">" + date + "</align></size></i>" + nl
				+ content + nl + nl + nl;
		}
	}
}
