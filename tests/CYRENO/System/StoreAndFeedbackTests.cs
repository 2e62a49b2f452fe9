/*
 * Two Unity tests drive game components through their serialized fields and then step frames. The
 * first fills a feedback survey with a comment and eight metadata answers taken from saved data,
 * then sends it through SurveyScene's recorded posts. It follows the status micro-message through
 * sending, then success, then a failure on a 500 answer code. The second triggers the full-game
 * popup and checks its analytics event and opened URL, then fills the special-thanks text, limits
 * a low-score tooltip button by a leaderboard minimum, and shows the skip-demo button in the first
 * cut scene. Each frame step must elapse before the next assertion reads its result.
 */
using System.Linq;
using Localization;
using Main;
using PlayFabHelper;
using Quests;
using SaveSystem;
using Survey;
using Tests.Analytics;
using Tests.MicroMessages;
using Tests.Popups;
using Tests.SceneToolsCutScene;
using Tests.Survey;
using Tests.Tooltips;
using TMPro;
using Tools;
using Tooltips;
using UniRx;
using UnityEngine;
using Xunit;
using static Tests.CYRENO.Systems.SystemScene;

namespace Tests.CYRENO.Systems
{
	/// <summary>The full-game popup and the skip-demo button, the feedback form, the credits and the low-score tip.</summary>
	public class StoreAndFeedbackTests
	{
		[Fact]
		public void TheFeedbackCarriesTheGameContextShowsItsLimitAndTellsSendingThenSentOrFailed()
		{
			using var data = new GameData();
			data.Localization.Start();
			using var scene = new SurveyScene(typeof(SimpleFeedbackMetadaSetter), typeof(UserFeedbackSentStatusView));
			var labels = new[] { "Version", "Position", "Quest", "PlayerId", "Playtime", "IsDemo", "Language", "BackendId" };
			// The comment field comes first, with id "111", a 20-character limit and true as its
			// last value. One field follows per label, with ids "90" to "97" by index: "Version"
			// is entry.90 and "BackendId" is entry.97. The sent answers are read back by these
			// ids.
			SerializedFields.Set(scene.Container, "_data", SurveyScene.NewForm(SurveyScene.FormId, labels.Select((l, i) => (l, "9" + i, 0, false))
				.Prepend(("Comment", "111", 20, true)).ToArray()));
			var setter = scene.Screen.GetComponent<SimpleFeedbackMetadaSetter>();
			var duration = ScriptableObject.CreateInstance<GameDurationSavedDataHolder>();
			// 3725 seconds is 1 h 2 min 5 s, which the sent Playtime answer shows as "01:02:05".
			duration.Load(new SerializableGameDurationSavedData { D = 3725 });
			var position = ScriptableObject.CreateInstance<global::Tools2D.PlayerPositionSavedDataHolder>();
			// Sent as the Position answer with two decimals: "(1.50, -2.00)".
			position.Load(new global::Tools2D.SerializablePlayerPositionSavedData { X = 1.5f, Y = -2f });
			var playerId = ScriptableObject.CreateInstance<PlayerIdSavedData>();
			playerId.Load(new SerializablePlayerIdSavedData { I = "P-7" });
			// The quest holder is a fresh instance with nothing loaded, and the Quest answer the
			// test expects from it is "null_null".
			Set(setter, ("_questSavedData", ScriptableObject.CreateInstance<QuestSaveDataHolder>()), ("_gameDuration", duration),
				("_playerPosition", position), ("_playerId", playerId), ("_currentLanguage", data.Localization.CurrentLanguage));
			MicroMessageScene.NoMessageOnScreen();
			var message = MicroMessageScene.NewBlueprint("FeedbackStatus");
			SerializedFields.Set(scene.Screen.GetComponent<UserFeedbackSentStatusView>(), "_microMessage", message);
			// The placeholder sits on the comment field's object, and the test expects it to state
			// the field's 20-character limit once the scene opens.
			var placeholder = scene.Comment.gameObject.AddComponent<TextMeshProUGUI>();
			placeholder.gameObject.AddComponent<UserFeedbackPlaceholderText>();
			scene.Open();

			Assert.Equal("Tell us anything (20 characters at most).", placeholder.text);
			scene.Comment.text = "Lovely";
			// onEndEdit is invoked the way ending a real edit would invoke it, after the text is
			// set and before the survey is sent.
			scene.Comment.onEndEdit.Invoke("Lovely");
			scene.Container.SendSurvey();
			// The sending text is already on screen right after SendSurvey, before any frame runs.
			Assert.Equal("Sending your feedback...", MicroMessageScene.Shown(message).Text);
			// Sixty frames let the recorded post complete and the status view switch to its
			// result.
			PlayerLoop.RunFrames(2 * 30);
			var answers = scene.Posts.Single().formFields.ToDictionary(f => f.Key, f => f.Value);
			// The expected answers follow field order: the comment, then the eight labels. IsDemo
			// is "False" and Language comes from the started localization.
			Assert.Equal(new[] { "Lovely", Application.version, "(1.50, -2.00)", "null_null", "P-7", "01:02:05", "False", "en", "" },
				new[] { "111" }.Concat(labels.Select((_, i) => "9" + i)).Select(id => answers["entry." + id]));
			Assert.Equal("Thank you for your feedback!", MicroMessageScene.Shown(message).Text);

			// The failure case starts from no message on screen, so the next read sees the new
			// status.
			MicroMessageScene.NoMessageOnScreen();
			// A 500 answer code on the next post makes the status view report the failure.
			scene.AnswerCode = 500;
			scene.Container.SendSurvey();
			PlayerLoop.RunFrames(2 * 30);
			Assert.Equal("Your feedback could not be sent.", MicroMessageScene.Shown(message).Text);
		}

		[Fact]
		public void TheFullGameOnlyOpensItsStorePageAndTheCreditsTheLowScoreTipAndTheSkipDemoButtonShow()
		{
			using var data = new GameData();
			data.Localization.Start();
			var analytics = RecordingAnalyticsPlatform.Install();
			var popup = new PopupPrefab("FullGame");
			var app = ScriptableObject.CreateInstance<GameAppData>();
			SerializedFields.Set(app, "_steamId", "4242");
			var go = new GameObject("Shop");
			var displayer = go.AddComponent<PurchaseFullGamePopupDisplayer>();
			Set(displayer, ("_fullGameApp", app), ("_blueprint", popup.Blueprint), ("_text", GameText.FromText("Enjoyed it? Get the full game!")));
			// Counts the URLs opened so far, so the check only counts the one the popup adds.
			int urls = Application.OpenedUrls.Count;
			displayer.Trigger(go);
			// Two frames let the popup appear under the popup manager before it is looked up.
			PlayerLoop.RunFrames(2);
			var shown = Popup(popup);
			Assert.Equal("Enjoyed it? Get the full game!", PopupPrefab.Text(shown, "Description"));
			// Confirm logs the fullGameFromPopup event and opens one URL that carries the app
			// data's _steamId value.
			PopupPrefab.Click(shown, "Confirm");
			Assert.Contains(("fullGameFromPopup", null), analytics.Events);
			Assert.Equal(urls + 1, Application.OpenedUrls.Count);
			Assert.Contains("4242", Application.OpenedUrls[^1]);

			var thanks = new GameObject("Thanks").AddComponent<TextMeshProUGUI>();
			SerializedFields.Set(thanks.gameObject.AddComponent<SpecialThanksListText>(), "_specialThanksList", data.SpecialThanks);

			var tip = new TooltipPrefab("LowScore");
			// The selected leaderboard requires a score of 120, and the button compares the row's
			// score with it.
			var leaderboard = ScriptableObject.CreateInstance<ReactiveLeaderboardVariable>();
			var board = Tests.PlayFabHelper.PlayFabScene.NewLeaderboard("race");
			SerializedFields.Set(board, "_minScore", 120);
			leaderboard.SetValue(board);
			var row = new GameObject("Row");
			var model = row.AddComponent<ModelContainer>();
			var buttonObject = Dialogue.DialogueScene.Child(row, "TooLow");
			// The button object stays inactive while its fields and the row model are set, so it
			// reads them when enabled.
			buttonObject.SetActive(false);
			var low = buttonObject.AddComponent<LeaderboardScoreTooLowInfoDisplayerButton>();
			Set(low, ("_tooltip", tip.Blueprint), ("_text", GameText.FromText("Score #VALUE to enter the ranking.")),
				("_leaderboardSelected", leaderboard));
			var button = buttonObject.GetComponent<UnityEngine.UI.Button>();
			TooltipModel opened = null;
			using var tips = TooltipManager.Instance.TooltipOpenedObservable.Subscribe(m => opened = m);
			// 80 is below the 120 minimum, so the button is interactable and its tooltip replaces
			// #VALUE with the bold minimum.
			model.SetValue(new LeaderboardPlayerModel("me", 80, 0, "Ada", s => s.ToString()));
			buttonObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			// The special-thanks text is built from the game data's list, and line endings are
			// normalized so the check does not depend on the platform.
			Assert.Equal("Thanks to everyone who played the beta.\n\n<b>Fumiko Sato</b>\n<b>Gaspard Leroy</b>\n<b>Hana Kim</b>\n",
				thanks.text.Replace("\r\n", "\n"));
			Assert.True(button.interactable);
			button.onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Score <b>120</b> to enter the ranking.", opened.Text);
			// 150 meets the minimum, so the button turns non-interactable at once, without a
			// frame.
			model.SetValue(new LeaderboardPlayerModel("me", 150, 3, "Ada", s => s.ToString()));
			Assert.False(button.interactable);

			using var cut = new CutSceneScene();
			cut.Save.Start();
			cut.SceneTag.UpdateSceneTag("intro");
			// The skip view is given the intro as the first cut scene, and the scene tag is
			// already set to intro before it is enabled.
			var root = cut.NewCutSceneRoot(false).gameObject;
			var skip = Dialogue.DialogueScene.Child(root, "SkipDemo");
			skip.SetActive(false);
			var skipButton = Dialogue.DialogueScene.Child(skip, "Button");
			SerializedFields.Set(skip.AddComponent<SkipDemoButtonInCutSceneDisplayView>(), "_firstCutScene", cut.Intro);
			SerializedFields.Set(skip.GetComponent<SkipDemoButtonInCutSceneDisplayView>(), "_content", skipButton);
			skip.SetActive(true);
			PlayerLoop.RunFrames(1);
			// This is the full game (no demo build): the first cut scene offers to skip the demo's part.
			Assert.True(skipButton.activeSelf);
			// The objects made outside the using scopes are destroyed by hand.
			Object.Destroy(go);
			Object.Destroy(row);
			Object.Destroy(thanks.gameObject);
		}
	}
}
