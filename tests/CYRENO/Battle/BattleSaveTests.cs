/*
 * Checks that a battle's best score survives a worse replay and a reload from disk, and that
 * unlocking adds a battle with the default score. It also checks that the leaderboard receives the
 * sum of the best scores and that every battle end is logged to analytics. The first part runs
 * inside a PlayFabScene and keeps its save folder in folder. After that scene is disposed, a fresh
 * SaveScene opens the same folder and a new holder reads back what was written.
 */
using System;
using System.Linq;
using PlayFab.ClientModels;
using PlayFabHelper;
using SaveSystem;
using Tests.Analytics;
using Tests.CYRENO.TestRunner;
using Tests.PlayFabHelper;
using Tests.SaveSystem;
using UniRx;
using Xunit;

namespace Tests.CYRENO.Battle
{
	public class BattleSaveTests
	{
		private static BattleSavedDataHolder NewSave(SaveScene save)
		{
			// The holder is appended to the save list so the save scene loads and writes it along
			// with the others.
			var saved = SaveScene.NewSaveData<BattleSavedDataHolder>("battles", 0, new SerializableBattleSavedData());
			save.List.SetValue(save.List.Value.Append(saved).ToArray());
			return saved;
		}

		[Fact]
		public void TheBestScoreIsSavedAndKeptAtTheNextStartTheTotalRankedAndEachEndLogged()
		{
			var analytics = RecordingAnalyticsPlatform.Install();
			// A unique leaderboard key keeps each run from reading another run's entries.
			string key = "battles-" + Guid.NewGuid().ToString("N"), folder;
			var (b1, b2, b3) = (TestScene.NewBattle("b1", 2, new[] { 1 }), TestScene.NewBattle("b2", 2, null), TestScene.NewBattle("b3", 2, null));
			int best;
			using (var playFab = new PlayFabScene())
			{
				var saved = NewSave(playFab.Save);
				playFab.Start();
				using var scene = new TestScene();
				var m = scene.WithBattle(saved);
				var ranking = playFab.Save.NewObject("Ranking", false);
				TestScene.Add<LeaderboardUpdater>(ranking, ("_leaderboard", PlayFabScene.NewLeaderboard(key)), ("_leaderboardSavedData", playFab.Scores),
					("_showSuccessMessage", false));
				TestScene.Add<BattleLeaderboardUpdater>(ranking, ("_battleSavedData", saved));
				ranking.AddComponent<BattleFinishedLogger>();
				ranking.SetActive(true);

				best = scene.PlayBattle(b1, 0).CurrentTest.GetScore();
				scene.Screen.Close();
				// The second run scores below the first, and the next asserts show the first score
				// and its 3 stars are kept.
				Assert.True(scene.PlayBattle(b1, 1).CurrentTest.GetScore() < best);
				scene.Screen.Close();
				Assert.Equal((best, 3), (saved.GetBestScore("b1"), saved.GetStars("b1")));
				var unlocker = TestScene.Add<BattleUnlocker>(ranking, ("_battle", b2), ("_battleSavedData", saved));
				// HasNoEffect is false before the trigger and true after, once b2 is saved with
				// the default score.
				Assert.False(unlocker.HasNoEffect());
				unlocker.Trigger(null);
				Assert.True(unlocker.HasNoEffect());
				Assert.Equal(BattleData.DefaultScore, saved.GetBestScore("b2"));

				PlayFabScene.RunServerFrames();
				var top = PlayFabScene.Await(PlayFabManager.Instance.GetLeaderboard(key, 10));
				// The leaderboard holds a single entry: b1's best plus b2's default score.
				Assert.Equal(best + BattleData.DefaultScore, Assert.Single(top.Leaderboard).StatValue);
				Assert.Equal(new[] { "b1|True", "b1|True", "b2|True" }, analytics.Events.Where(e => e.Name == "Battle").Select(e => e.Value));
				folder = playFab.Save.DataPath;
			}

			using var next = new SaveScene(folder);
			var loaded = NewSave(next);
			next.Start();
			Assert.Equal((best, 3, BattleData.DefaultScore), (loaded.GetBestScore("b1"), loaded.GetStars("b1"), loaded.GetBestScore("b2")));
			Assert.Equal(new BattleSavedDataHolder.BattleStarsRecap(4, 6), loaded.GetBattleStarsRecap());
			// What the save versioning uses on a slot's file: a battle added once, with the default score.
			string slot = loaded.GetCurrentSaveDirectory();
			Assert.False(loaded.IsBattleUnlocked(slot, b3));
			// b3 is added once with the default score, while b1, already present, keeps its best.
			// The slot's list therefore reads best, default, default.
			loaded.UnlockBattleIfNeeded(slot, b3);
			loaded.UnlockBattleIfNeeded(slot, b1);
			Assert.True(loaded.IsBattleUnlocked(slot, b3));
			Assert.Equal(new[] { best, BattleData.DefaultScore, BattleData.DefaultScore }, loaded.ReadData(slot).B.Select(b => b.S));
		}
	}
}
