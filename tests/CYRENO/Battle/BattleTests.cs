/*
 * Plays battles through the battle screen. A starter opens the screen, frames advance through the
 * VS and introduction states, and answers drive the test until it ends; closing the screen then
 * reports the result through BattleEvents. The second test covers fleeing with the back key or the
 * flee button, and losing when time runs out. The third checks the score and star formulas, and
 * how battle words are drawn from the prefecture and from due learning words.
 */
using System;
using System.Linq;
using Popups;
using Tests.CYRENO.TestRunner;
using Tests.InputSystemTools;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Tests.CYRENO.Battle
{
	public class BattleTests
	{
		/// <summary>
		/// Reads the three heart slots left to right: "♥" when shown, "." when hidden. So "♥♥."
		/// means one heart lost.
		/// </summary>
		private static string Hearts(TestScene scene) => string.Concat(Enumerable.Range(0, 3).Select(i => scene.Shown("Heart" + i) ? "♥" : "."));

		[Fact]
		public void ABattleFromItsStarterPlaysItsIntroThenATimedTestWithHeartsAndReportsItsEndOnClose()
		{
			using var scene = new TestScene();
			scene.WithBattle(ScriptableObject.CreateInstance<BattleSavedDataHolder>());
			var battle = TestScene.NewBattle("b1", 2, new[] { 1 });
			var npc = new GameObject("NPC");
			TestScene.Add<BattleStarter>(npc, ("_battleData", battle)).Trigger(npc);
			var data = scene.Root.GetComponent<BattleDataContainer>();
			// Words of the prefecture's groups, four at most.
			var words = data.CurrentTest.GetQuestions().Select(q => (DictionaryEntry)q.Topic).ToArray();
			Assert.InRange(words.Length, 1, 4);
			Assert.All(words, w => Assert.True(w.Prefecture == 2 && w.Group == 1 && !w.IsProperNoun()));
			// A second start while a battle is running is ignored, and the container still holds
			// b1.
			Singleton<BattleManager>.Instance.StartBattle(TestScene.NewBattle("b2", 2, null));
			Assert.Same(battle, data.BattleData);

			// After 90 frames the VS content is up; after 180 frames the start content has
			// replaced it.
			PlayerLoop.RunFrames(90);
			Assert.True(scene.Shown("VSContent") && data.BattleStateProp.Value == BattleState.Started);
			PlayerLoop.RunFrames(90);
			Assert.True(scene.Shown("StartContent") && !scene.Shown("VSContent") && data.BattleStateProp.Value == BattleState.Introduction);
			scene.Click("StartContent");
			PlayerLoop.RunFrames(30);
			// Thirty frames into the test, only a little time is used, so the fraction left is
			// just below 1.
			Assert.InRange(scene.Root.GetComponent<BattleTimer>().TimeLeftPrc.Value, 0.9f, 0.999f);
			Assert.True(scene.Shown("FleeContent") && Hearts(scene) == "♥♥♥");
			scene.Answer(false);
			PlayerLoop.RunFrames(15);
			Assert.Equal("♥♥.", Hearts(scene));
			scene.Click("Next");
			while (scene.Test.IsTestRunning)
			{
				scene.Answer(true);
				PlayerLoop.RunFrames(20);
			}
			Assert.True(data.HasWon && data.BattleStateProp.Value == BattleState.EndDialogue && Hearts(scene) == "...");
			int score = data.CurrentTest.GetScore();
			// The bounds come from the score table in the third test: 1,350 is the one-mistake
			// score at 10 s for a 60 s standard, and 825 is the score at 600 s with no mistakes.
			// The star count must match the same thresholds.
			Assert.InRange(score, 825, 1350);
			Assert.Equal(BattleScoreUtils.GetStarsNumberFromScore(score), data.CurrentTest.GetStars());
			Assert.Equal(score.ToCultureString(), scene.Text("Score"));

			// Retried and lost: the battle still counts as won when its screen closes.
			scene.Click("EndContent");
			// EndContent restarts the battle from its introduction.
			Assert.Equal(BattleState.Introduction, data.BattleStateProp.Value);
			PlayerLoop.RunFrames(1);
			scene.Click("StartContent");
			// Gives at most three wrong answers, one per heart, and stops early if the test ends.
			for (int i = 0; i < 3 && scene.Test.IsTestRunning; i++)
			{
				scene.Answer(false);
				scene.Click("Next");
			}
			Assert.False(data.HasWon || data.CurrentTest.GetScore() > 0);
			(bool, BattleData)? finished = null;
			using (BattleEvents.Instance.OnBattleFinished.Subscribe(won => finished = (won, BattleEvents.Instance.LastBattle.Value.Battle)))
				scene.Screen.Close();
			// The reported result is a win even though the retry was lost, because the battle was
			// already won on this screen.
			Assert.Equal((true, battle), finished);
			Assert.Equal(BattleState.NotStarted, data.BattleStateProp.Value);
			UnityEngine.Object.Destroy(npc);
		}

		[Fact]
		public void BackAsksToFleeDuringTheTestAndEndsTheBattleAfterItAndRunningOutOfTimeLoses()
		{
			using var scene = new TestScene();
			scene.WithBattle(ScriptableObject.CreateInstance<BattleSavedDataHolder>());
			var data = scene.Root.GetComponent<BattleDataContainer>();
			var battle = TestScene.NewBattle("b1", 2, new[] { 1 });
			// Starts the battle and waits 180 frames so the start content is up before it is
			// clicked.
			void Start()
			{
				Singleton<BattleManager>.Instance.StartBattle(battle);
				PlayerLoop.RunFrames(180);
				scene.Click("StartContent");
				PlayerLoop.RunFrames(1);
			}
			// Presses and releases Escape one frame apart, then waits two frames for the back
			// action to be handled.
			void Back()
			{
				InputScene.Press(Keyboard.current[Key.Escape]);
				PlayerLoop.RunFrames(1);
				InputScene.Release(Keyboard.current[Key.Escape]);
				PlayerLoop.RunFrames(2);
			}
			// Finds the displayer of the popup screen among the PopupManager's children, including
			// inactive ones.
			GameObject Popup() => Array.Find(PopupManager.Instance.GetComponentsInChildren<UIScreenDisplayer>(true), d => d.Screen == scene.Popup.Screen).gameObject;

			Start();
			Back();
			Assert.Equal("Flee?", global::Tests.Popups.PopupPrefab.Text(Popup(), "Description"));
			global::Tests.Popups.PopupPrefab.Click(Popup(), "Cancel");
			PlayerLoop.RunFrames(10);
			// Cancelling keeps the test running.
			Assert.Equal(BattleState.Test, data.BattleStateProp.Value);
			Back();
			global::Tests.Popups.PopupPrefab.Click(Popup(), "Confirm");
			PlayerLoop.RunFrames(10);
			Assert.True(data.BattleStateProp.Value == BattleState.EndDialogue && !data.HasWon);
			// From the end dialogue, back closes the battle screen and removes it from the stack.
			Back();
			Assert.True(data.BattleStateProp.Value == BattleState.NotStarted && !scene.Stack.Contains(scene.Screen));

			Start();
			scene.Click("FleeContent");
			Assert.True(data.BattleStateProp.Value == BattleState.EndDialogue && !data.HasWon);
			scene.Screen.Close();
			Start();
			// Runs just past the test's duration: the duration divided by one frame's length, plus
			// 10 frames.
			PlayerLoop.RunFrames((int)(data.CurrentTest.GetDurationSeconds() / PlayerLoop.FrameDuration) + 10);
			Assert.True(data.BattleStateProp.Value == BattleState.EndDialogue && !data.HasWon);
			// The timer reads 1 again once the battle has been lost on time.
			Assert.Equal(1f, scene.Root.GetComponent<BattleTimer>().TimeLeftPrc.Value);
		}

		[Fact]
		public void ScoresRewardSpeedWithCapsByMistakesAndTheWordsDueFillWhatThePrefectureLeaves()
		{
			// (time taken, standard time, questions finished, questions, mistakes)
			Assert.Equal(new[] { 0, 1500, 4500, 1350, 975, 825 }, new[] { (10f, 60f, 10, 10, 5), (30f, 60f, 10, 10, 0), (10f, 60f, 10, 10, 0),
				(10f, 60f, 10, 10, 1), (10f, 60f, 10, 10, 2), (600f, 60f, 10, 10, 0) }.Select(t => BattleScoreUtils.GetScoreFromBattle(t.Item1, t.Item2, t.Item3, t.Item4, t.Item5)));
			// 1,125 is the lowest 2-star score and 750 the lowest 1-star score, since 1,124 and
			// 749 each drop one star.
			Assert.Equal(new[] { 3, 2, 1, 1, 0 }, new[] { 1500, 1125, 1124, 750, 749 }.Select(BattleScoreUtils.GetStarsNumberFromScore));

			using var scene = new TestScene();
			var battle = TestScene.NewBattle("b", 2, new[] { 2 }, words: 3, grammar: false);
			// 0.34 of the battle's three words are to come from the prefecture.
			SerializedFields.Set(battle.TestConfig, "_wordsFromPrefecturePrc", 0.34f);
			foreach (var key in new[] { "K00101", "K00004", "K00048" })
				scene.Data.LearningWords.AddNewWord(key, false);
			var forms = scene.Data.ConjugationSaved.GetUnlockedFormsForTest();
			// With the learning words passed in, due learning words join the prefecture word
			// K01051. K00004, although added, is not among the three.
			Assert.Equal(new[] { "K00048", "K00101", "K01051" }, BattleTestGenerationUtils.GetWordsForBattle(battle, scene.Data.Words, forms, scene.Data.LearningWords)
				.Select(w => w.Key).OrderBy(k => k));
			// Without learning words, only the prefecture word K01051 is picked.
			Assert.Equal(new[] { "K01051" }, BattleTestGenerationUtils.GetWordsForBattle(battle, scene.Data.Words, forms).Select(w => w.Key));
		}
	}
}
