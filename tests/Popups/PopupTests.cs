/*
 * Each test builds a new PopupPrefab and shows a popup through PopupManager's chained setters,
 * ending with Show, which returns the popup object. It then runs two frames so the display settles
 * before asserting. Checks use the screen's IsInStack and the parts found by name, and clicks
 * invoke the buttons' onClick directly. The last tests add game components by type name, and
 * because those components create the popup themselves, the shown popup is found through its
 * displayer's screen.
 */
using System;
using Popups;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using static Tests.Popups.PopupPrefab;

namespace Tests.Popups
{
	public class PopupTests
	{
		[Fact]
		public void ShowOpensThePopupWithItsTitleTextAndButtons()
		{
			var prefab = new PopupPrefab();

			var popup = PopupManager.Instance.Create(prefab.Blueprint)
				.SetTitle("Save")
				.SetDescription("Save the game now?")
				.SetConfirmationButtonText("Yes")
				.SetCancelButtonText("No")
				.Show();
			// Two frames follow every Show and every click before anything is asserted.
			PlayerLoop.RunFrames(2);

			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.True(IsShown(popup, "Content"));
			Assert.Equal("Save", Text(popup, "Title"));
			Assert.Equal("Save the game now?", Text(popup, "Description"));
			Assert.Equal("Yes", Label(popup, "Confirm"));
			Assert.Equal("No", Label(popup, "Cancel"));
			Assert.True(IsShown(popup, "Confirm"));
			Assert.True(IsShown(popup, "Cancel"));
			// No footer and no image unless asked for.
			Assert.False(IsShown(popup, "Footer"));
			Assert.False(IsShown(popup, "Image"));
		}

		[Fact]
		public void ConfirmRunsItsActionAndClosesThePopup()
		{
			var prefab = new PopupPrefab();
			int confirmed = 0, cancelled = 0;
			var popup = PopupManager.Instance.Create(prefab.Blueprint)
				.SetDescription("Delete?")
				.SetConfirmAction(() => confirmed++)
				.SetCancelAction(() => cancelled++)
				.Show();
			PlayerLoop.RunFrames(2);

			Click(popup, "Confirm");
			PlayerLoop.RunFrames(2);

			Assert.Equal(1, confirmed);
			Assert.Equal(0, cancelled);
			// Closing shows in two ways: the screen leaves its stack and the Content becomes
			// inactive.
			Assert.False(prefab.Screen.IsInStack.Value);
			Assert.False(IsShown(popup, "Content"));
		}

		[Fact]
		public void CancelRunsItsActionAndClosesThePopup()
		{
			var prefab = new PopupPrefab();
			int confirmed = 0, cancelled = 0;
			var popup = PopupManager.Instance.Create(prefab.Blueprint)
				.SetConfirmAction(() => confirmed++)
				.SetCancelAction(() => cancelled++)
				.Show();
			PlayerLoop.RunFrames(2);

			Click(popup, "Cancel");
			PlayerLoop.RunFrames(2);

			Assert.Equal(0, confirmed);
			Assert.Equal(1, cancelled);
			Assert.False(prefab.Screen.IsInStack.Value);
			Assert.False(IsShown(popup, "Content"));
		}

		[Fact]
		public void APopupAskedToStayOpenRunsItsActionsAndStays()
		{
			var prefab = new PopupPrefab();
			int confirmed = 0, cancelled = 0;
			// With all three close flags off, each button still runs its action but the popup
			// stays open. The background has no action of its own.
			var popup = PopupManager.Instance.Create(prefab.Blueprint)
				.SetConfirmAction(() => confirmed++)
				.SetCancelAction(() => cancelled++)
				.SetClosePopupOnConfirmation(false)
				.SetClosePopupOnCancel(false)
				.SetClosePopupOnBackground(false)
				.Show();
			PlayerLoop.RunFrames(2);

			Click(popup, "Confirm");
			Click(popup, "Cancel");
			Click(popup, "Background");
			PlayerLoop.RunFrames(2);

			Assert.Equal(1, confirmed);
			Assert.Equal(1, cancelled);
			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.True(IsShown(popup, "Content"));
		}

		[Fact]
		public void TheBackgroundClosesThePopupWithoutRunningAnAction()
		{
			var prefab = new PopupPrefab();
			int actions = 0;
			var popup = PopupManager.Instance.Create(prefab.Blueprint)
				.SetConfirmAction(() => actions++)
				.SetCancelAction(() => actions++)
				.Show();
			PlayerLoop.RunFrames(2);

			// The background closes the popup without running either the confirm or the cancel
			// action.
			Click(popup, "Background");
			PlayerLoop.RunFrames(2);

			Assert.Equal(0, actions);
			Assert.False(prefab.Screen.IsInStack.Value);
		}

		[Fact]
		public void TheFooterButtonShowsItsTextAndRunsItsAction()
		{
			var prefab = new PopupPrefab();
			int footer = 0;
			// The sprite is only compared by reference with the one the Image ends up showing.
			var sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var popup = PopupManager.Instance.Create(prefab.Blueprint)
				.SetImage(sprite)
				.SetHasConfirmButton(false)
				.SetHasFooterButton(true)
				.SetFooterButtonText("Help")
				.SetFooterAction(() => footer++)
				.Show();
			PlayerLoop.RunFrames(2);

			Assert.False(IsShown(popup, "Confirm"));
			Assert.True(IsShown(popup, "Footer"));
			Assert.True(IsShown(popup, "Image"));
			Assert.Same(sprite, Find(popup, "Image").GetComponent<UnityEngine.UI.Image>().sprite);
			Assert.Equal("Help", Label(popup, "Footer"));

			Click(popup, "Footer");
			PlayerLoop.RunFrames(2);

			Assert.Equal(1, footer);
			// The footer closes the popup after running its action, as confirm and cancel do.
			Assert.False(prefab.Screen.IsInStack.Value);
		}

		[Fact]
		public void ABlueprintShownAgainReusesItsPopupWithTheNewModel()
		{
			var prefab = new PopupPrefab();
			var first = PopupManager.Instance.Create(prefab.Blueprint).SetDescription("First").Show();
			PlayerLoop.RunFrames(2);
			Click(first, "Cancel");
			PlayerLoop.RunFrames(2);

			var second = PopupManager.Instance.Create(prefab.Blueprint).SetDescription("Second").SetHasCancelButton(false).Show();
			PlayerLoop.RunFrames(2);

			// Showing the same blueprint again returns the same object, and the new model replaces
			// both the description and the button visibility.
			Assert.Same(first, second);
			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.Equal("Second", Text(second, "Description"));
			Assert.False(IsShown(second, "Cancel"));
		}

		[Fact]
		public void TheExitButtonAsksFirstAndExitsOnlyOnConfirmation()
		{
			var prefab = new PopupPrefab();
			int exits = 0;
			using var exitEvents = MainEvents.Instance.ExitGame.Subscribe(_ => exits++);
			var buttonObject = new GameObject("Exit");
			var button = buttonObject.AddComponent(GameType("Popups.Views.ExitGameWithConfirmationButton"));
			// Only the exit event is raised, as in a build whose exit waits for the cloud upload.
			SerializedFields.Set(button, "_onlyNotify", true);
			SerializedFields.Set(button, "_exitGamePopup", prefab.Blueprint);
			SerializedFields.Set(button, "_description", GameText.FromText("Quit the game?"));
			SerializedFields.Set(button, "_yes", GameText.FromText("Quit"));
			SerializedFields.Set(button, "_no", GameText.FromText("Stay"));
			PlayerLoop.RunFrames(1);

			buttonObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			// The button creates the popup itself, so the shown instance is found through its
			// screen.
			var shown = FindShown(prefab);

			Assert.Equal(0, exits);
			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.Equal("Quit the game?", Text(shown, "Description"));
			Assert.Equal("Quit", Label(shown, "Confirm"));
			Assert.Equal("Stay", Label(shown, "Cancel"));

			Click(shown, "Cancel");
			PlayerLoop.RunFrames(2);
			Assert.Equal(0, exits);

			// The second click reuses the same popup object, so the shown object found earlier is
			// still the one to click.
			buttonObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Click(shown, "Confirm");
			PlayerLoop.RunFrames(2);

			Assert.Equal(1, exits);
			Assert.False(prefab.Screen.IsInStack.Value);
			// The button object belongs to no scene that would clean it up, so it is destroyed
			// here.
			UnityEngine.Object.Destroy(buttonObject);
		}

		[Fact]
		public void ATriggeredPopupShowsOnlyTheButtonsWhoseTextIsSet()
		{
			var prefab = new PopupPrefab();
			var source = new GameObject("Sign");
			// The component is reached through ITriggerable, and Trigger with the source object
			// shows the popup.
			var triggerable = (ITriggerable)source.AddComponent(GameType("Popups.PopupDisplayerTriggerable"));
			SerializedFields.Set(triggerable, "_popup", prefab.Blueprint);
			SerializedFields.Set(triggerable, "_title", new Optional<GameText>(GameText.FromText("Notice")));
			SerializedFields.Set(triggerable, "_description", new Optional<GameText>(GameText.FromText("The bridge is closed.")));
			// Only the cancel text is set, so only the cancel button is shown and confirm stays
			// hidden.
			SerializedFields.Set(triggerable, "_cancelButtonText", new Optional<GameText>(GameText.FromText("OK")));

			triggerable.Trigger(source);
			PlayerLoop.RunFrames(2);
			var popup = FindShown(prefab);

			Assert.Equal("Notice", Text(popup, "Title"));
			Assert.Equal("The bridge is closed.", Text(popup, "Description"));
			Assert.False(IsShown(popup, "Confirm"));
			Assert.True(IsShown(popup, "Cancel"));
			Assert.Equal("OK", Label(popup, "Cancel"));
			UnityEngine.Object.Destroy(source);
		}

		[Fact]
		public void TheInfoButtonOpensItsPopupWithDescriptionTitleAndOk()
		{
			var prefab = new PopupPrefab();
			var buttonObject = new GameObject("Info");
			var button = buttonObject.AddComponent(GameType("Popups.OpenBasicInfoPopupButton"));
			SerializedFields.Set(button, "_popup", prefab.Blueprint);
			SerializedFields.Set(button, "_description", GameText.FromText("Tap a kanji to hear it."));
			SerializedFields.Set(button, "_title", GameText.FromText("How to play"));
			SerializedFields.Set(button, "_okButton", GameText.FromText("Got it"));
			PlayerLoop.RunFrames(1);

			buttonObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			var popup = FindShown(prefab);

			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.Equal("How to play", Text(popup, "Title"));
			Assert.Equal("Tap a kanji to hear it.", Text(popup, "Description"));
			// The OK text is placed on the confirm button's label.
			Assert.Equal("Got it", Label(popup, "Confirm"));
			UnityEngine.Object.Destroy(buttonObject);
		}

		/// <summary>
		/// Searches the manager's children, inactive ones included, for the displayer bound to this
		/// prefab's screen. When none matches, Array.Find returns null and reading gameObject
		/// throws.
		/// </summary>
		private static GameObject FindShown(PopupPrefab prefab)
			=> Array.Find(PopupManager.Instance.GetComponentsInChildren<global::UIFlow.UIScreenDisplayer>(true), d => d.Screen == prefab.Screen).gameObject;

		// Internal components of the game: a scene names them, as here by their type name.
		private static Type GameType(string name) => typeof(PopupManager).Assembly.GetType(name);
	}
}
