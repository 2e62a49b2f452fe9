/*
 * Tests the views around the survey: an email toggle and sender on the survey screen, and a menu
 * switcher whose shown object follows the show-survey-button option. NewScreenWithEmail adds
 * UserFeedbackEmailSender as an extra component, so it exists before the screen wakes. It then
 * wires the sender's toggle, support address, text and player id, and opens the screen only after
 * that. Mail is checked through Application.OpenedUrls, which each test clears before acting.
 */
using System;
using System.Linq;
using SaveSystem;
using Survey;
using Survey.Views;
using Tests.Tools;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Survey
{
	public class SurveyViewsTests
	{
		private static (SurveyScene Scene, Toggle Toggle) NewScreenWithEmail()
		{
			var scene = new SurveyScene(typeof(UserFeedbackEmailSender));
			var toggleGo = scene.Child("EmailMe");
			var toggle = toggleGo.AddComponent<Toggle>();
			var emailToggle = toggleGo.AddComponent<UserFeedbackEmailToggle>();
			var support = ScriptableObject.CreateInstance<StringDataHolder>();
			support.SetValue("support@game.test");
			var playerId = ScriptableObject.CreateInstance<PlayerIdSavedData>();
			playerId.Load(new SerializablePlayerIdSavedData { I = "P-7" });
			var sender = scene.Screen.GetComponent<UserFeedbackEmailSender>();
			// These fields are set while the screen is still inactive; Open comes last so the
			// sender has them when it first runs.
			SerializedFields.Set(sender, "_toggle", emailToggle);
			SerializedFields.Set(sender, "_supportEmail", support);
			SerializedFields.Set(sender, "_emailText", GameText.FromText("Tell us more:"));
			SerializedFields.Set(sender, "_playerId", playerId);
			scene.Open();
			return (scene, toggle);
		}

		[Fact]
		public void TickedEmailToggleOpensAMailToSupportAfterSending()
		{
			var (scene, toggle) = NewScreenWithEmail();
			using var _ = scene;
			Application.OpenedUrls.Clear();
			scene.Comment.text = "ok";
			PointerInput.Click(scene.Yes.gameObject);
			PointerInput.Click(toggle.gameObject);
			Assert.True(toggle.isOn);

			scene.Container.SendSurvey();
			// Five frames after the send, the form has answered but no mail has opened yet.
			PlayerLoop.RunFrames(5);
			Assert.Empty(Application.OpenedUrls);
			// 0.3 s after the send, with the answers joined below the text.
			PlayerLoop.RunFrames(10);

			var url = Assert.Single(Application.OpenedUrls);
			Assert.StartsWith("mailto:support@game.test?subject=", url);
			// The subject is the text between '?' and the first '&'; splitting on both characters
			// makes it the second piece, which is then unescaped.
			var subject = Uri.UnescapeDataString(url.Split('?', '&')[1].Substring("subject=".Length));
			// The body is the second piece after splitting on '&', unescaped before it is checked.
			var body = Uri.UnescapeDataString(url.Split('&')[1].Substring("body=".Length));
			Assert.Equal("Feedback [P-7]", subject);
			Assert.StartsWith("Tell us more:", body);
			Assert.Contains("Metadata:", body);
			// The answers are joined with ';' in question order, Comment then Happy.
			Assert.Contains("ok;Yes", body);
		}

		[Fact]
		public void EmailToggleIsOffEachTimeTheScreenOpensAndNoMailGoesWithoutIt()
		{
			var (scene, toggle) = NewScreenWithEmail();
			using var _ = scene;
			Application.OpenedUrls.Clear();
			toggle.isOn = true;

			scene.Screen.SetActive(false);
			scene.Screen.SetActive(true);
			// Reopening the screen turns the toggle off, so the send that follows opens no mail.
			Assert.False(toggle.isOn);

			scene.Container.SendSurvey();
			PlayerLoop.RunFrames(20);
			Assert.Single(scene.Posts);
			Assert.Empty(Application.OpenedUrls);
		}

		[Fact]
		public void SurveyButtonOptionShowsTheButtonOrItsReplacementAndTheToggleSetsIt()
		{
			// TempDataFolder holds the saved options for this test, and its Restart later checks
			// that the value was persisted.
			using var folder = new TempDataFolder();
			SurveyOptions.Instance.ShowSurveyButton.Value = true;
			var root = new GameObject("Menu");
			var button = new GameObject("SurveyButton");
			var replacement = new GameObject("Credits");
			// Both view types are non-public, so they are added through types looked up by name.
			var switcher = root.AddComponent(typeof(SurveyOptions).Assembly.GetType("Survey.Views.ObjectSwitcherAccordingToSurveyDisplayOption", true));
			SerializedFields.Set(switcher, "_button", button);
			SerializedFields.Set(switcher, "_objectToReplace", new Optional<GameObject>(replacement));
			var toggleGo = new GameObject("ShowSurveyButton");
			var toggle = toggleGo.AddComponent<Toggle>();
			toggleGo.AddComponent(typeof(SurveyOptions).Assembly.GetType("Survey.Views.ShowSurveyButtonOptionToggle", true));
			// One frame lets the switcher and the toggle start and read the option, which is true.
			PlayerLoop.RunFrames(1);
			Assert.True(toggle.isOn);
			Assert.True(button.activeSelf);
			Assert.False(replacement.activeSelf);

			PointerInput.Click(toggleGo);

			Assert.False(SurveyOptions.Instance.ShowSurveyButton.Value);
			Assert.False(button.activeSelf);
			Assert.True(replacement.activeSelf);
			folder.Restart();
			// After the restart, a fresh BoolOption with the key showSurveyButton reads the saved
			// false rather than its default of true.
			Assert.False(new BoolOption("showSurveyButton", true).Value);

			// Setting the option in code also turns the toggle on and shows the button, so both
			// follow the option and not only the click.
			SurveyOptions.Instance.ShowSurveyButton.Value = true;
			Assert.True(toggle.isOn);
			Assert.True(button.activeSelf);
			// These objects were made outside any scene helper, so they are destroyed here, and
			// one frame runs to finish the destruction.
			UnityEngine.Object.Destroy(root);
			UnityEngine.Object.Destroy(button);
			UnityEngine.Object.Destroy(replacement);
			UnityEngine.Object.Destroy(toggleGo);
			PlayerLoop.RunFrames(1);
		}
	}
}
