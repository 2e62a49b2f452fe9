/*
 * Tests the error popup from notification to button. ErrorScene adds the displayer to a new
 * GameObject by type name from the popup assembly, sets its private fields and runs one frame so
 * its start-up runs. Each test then calls ErrorManager.NotifyError, steps frames for the popup to
 * open, finds the popup through PopupManager and checks its texts, buttons and actions. Each test
 * destroys its scene, and the last one shows that without the displayer no popup opens.
 */
using System;
using System.Linq;
using ErrorSystem;
using Popups;
using Tests.Popups;
using Tools;
using UnityEngine;
using Xunit;
using static Tests.Popups.PopupPrefab;

namespace Tests.ErrorSystemViews
{
	public class ErrorPopupTests
	{
		/// <summary>
		/// The address is set into the displayer and checked again at the start of the mailto URL.
		/// </summary>
		private const string SupportEmail = "support@example.com";

		/// <summary>
		/// The scene's error popup displayer (internal to the game: a scene names it, as here by its
		/// type name) with its blueprint, sprite, texts and support address.
		/// </summary>
		private static (GameObject scene, PopupPrefab prefab, Sprite sprite) ErrorScene()
		{
			var prefab = new PopupPrefab("ErrorPopup");
			var sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var email = ScriptableObject.CreateInstance<StringDataHolder>();
			SerializedFields.Set(email, "_value", SupportEmail);
			var scene = new GameObject("Errors");
			var displayer = scene.AddComponent(typeof(PopupManager).Assembly.GetType("ErrorSystem.Views.ErrorPopupDisplayer"));
			SerializedFields.Set(displayer, "_popupBlueprint", prefab.Blueprint);
			SerializedFields.Set(displayer, "_errorSprite", sprite);
			SerializedFields.Set(displayer, "_ok", GameText.FromText("OK"));
			SerializedFields.Set(displayer, "_contactSupportText", GameText.FromText("Contact support"));
			SerializedFields.Set(displayer, "_retryText", GameText.FromText("Retry"));
			SerializedFields.Set(displayer, "_supportEmail", email);
			SerializedFields.Set(displayer, "_exitGameButtonText", GameText.FromText("Exit game"));
			SerializedFields.Set(displayer, "_emailBodyText", GameText.FromText("Tell us what happened:"));
			// One frame lets the new displayer start before any error is notified.
			PlayerLoop.RunFrames(1);
			return (scene, prefab, sprite);
		}

		/// <summary>
		/// Searches every displayer under PopupManager, inactive ones included, for the one showing
		/// this prefab's screen; First throws if no popup was opened.
		/// </summary>
		private static GameObject Shown(PopupPrefab prefab)
			=> PopupManager.Instance.GetComponentsInChildren<global::UIFlow.UIScreenDisplayer>(true)
				.First(d => d.Screen == prefab.Screen).gameObject;

		[Fact]
		public void AnErrorIsShownAsAPopupWithOk()
		{
			var (scene, prefab, sprite) = ErrorScene();

			// A BasicError with only a code and a text offers no retry and no support contact.
			ErrorManager.Instance.NotifyError(new BasicError(12, "The save file could not be read."));
			PlayerLoop.RunFrames(2);
			var popup = Shown(prefab);

			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.Equal("The save file could not be read.", Text(popup, "Description"));
			Assert.Same(sprite, Find(popup, "Image").GetComponent<UnityEngine.UI.Image>().sprite);
			Assert.Equal("OK", Label(popup, "Cancel"));
			// No retry action, no support contact: only OK.
			Assert.False(IsShown(popup, "Confirm"));
			Assert.False(IsShown(popup, "Footer"));

			// OK closes the popup, taking its screen out of the stack.
			Click(popup, "Cancel");
			PlayerLoop.RunFrames(2);
			Assert.False(prefab.Screen.IsInStack.Value);
			UnityEngine.Object.Destroy(scene);
		}

		[Fact]
		public void AnErrorThatAllowsRetryRunsItsRetryFromThePopup()
		{
			var (scene, prefab, _) = ErrorScene();
			int retries = 0;

			// false turns support contact off, and the retry action is counted in retries.
			ErrorManager.Instance.NotifyError(new BasicError(30, "Upload failed.", false, () => retries++));
			PlayerLoop.RunFrames(2);
			var popup = Shown(prefab);

			Assert.True(IsShown(popup, "Confirm"));
			Assert.Equal("Retry", Label(popup, "Confirm"));
			Click(popup, "Confirm");
			PlayerLoop.RunFrames(2);

			// Retry runs the action once and also closes the popup.
			Assert.Equal(1, retries);
			Assert.False(prefab.Screen.IsInStack.Value);
			UnityEngine.Object.Destroy(scene);
		}

		[Fact]
		public void ContactSupportOpensAMailWithTheErrorCodeAndMessage()
		{
			var (scene, prefab, _) = ErrorScene();
			// Cleared so that the single-URL check sees only the URL opened by this test.
			Application.OpenedUrls.Clear();

			ErrorManager.Instance.NotifyError(new BasicError(40, "Download failed: bad data", true));
			PlayerLoop.RunFrames(2);
			var popup = Shown(prefab);
			Assert.True(IsShown(popup, "Footer"));
			Assert.Equal("Contact support", Label(popup, "Footer"));

			Click(popup, "Footer");

			var url = Assert.Single(Application.OpenedUrls);
			Assert.StartsWith("mailto:" + SupportEmail + "?subject=", url);
			// The body starts 6 characters after the index of "&body=", the length of that marker,
			// and is unescaped before the checks.
			string body = Uri.UnescapeDataString(url.Substring(url.IndexOf("&body=", StringComparison.Ordinal) + 6));
			Assert.StartsWith("Tell us what happened:", body);
			Assert.Contains("Error Code: 40", body);
			Assert.Contains("Error Message: Download failed: bad data", body);
			// The text and the error block are kept apart by five blank lines.
			Assert.Contains(string.Concat(Enumerable.Repeat(Environment.NewLine, 6)) + "---", body);
			UnityEngine.Object.Destroy(scene);
		}

		[Fact]
		public void AnErrorThatEndsTheGameTurnsOkIntoExit()
		{
			var (scene, prefab, _) = ErrorScene();

			// ShowExitGameButton is passed by name and swaps the OK label for the exit text.
			ErrorManager.Instance.NotifyError(new BasicError(50, "Fatal.", ShowExitGameButton: true));
			PlayerLoop.RunFrames(2);
			var popup = Shown(prefab);

			Assert.Equal("Exit game", Label(popup, "Cancel"));
			// The cancel action is the exit; it is not clicked here, as quitting ends every singleton
			// of the run.
			Assert.NotNull(popup.GetComponent<PopupModelContainer>().Value.CancelAction);
			UnityEngine.Object.Destroy(scene);
		}

		[Fact]
		public void AfterTheDisplayerIsGoneErrorsOpenNoPopup()
		{
			var (scene, prefab, _) = ErrorScene();
			UnityEngine.Object.Destroy(scene);
			// Destroy takes effect at the end of a frame, so one frame runs before the error is
			// notified.
			PlayerLoop.RunFrames(1);

			ErrorManager.Instance.NotifyError(new BasicError(12, "Nobody listens."));
			PlayerLoop.RunFrames(2);

			// With the displayer gone, nothing opens the popup's screen.
			Assert.False(prefab.Screen.IsInStack.Value);
		}
	}
}
