using System.Linq;
using Achievements;
using Tests.Achievements;
using UnityEngine;
using Xunit;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class WordAchievementsTests
	{
		[Fact]
		public void SmartTestsMasteredAndUnlockedWordsUnlockTheirAchievementsAtTheirGoal()
		{
			using var scene = new WordsScene().Start();
			// です, four times right, is due its review that masters it.
			scene.WriteLearningWords(Word("K00001", 20, (1, true), (3, true), (5, true), (9, true)));
			scene.Reload();
			var smartTests = AchievementScene.NewAchievement<SmartTestPerformedAchievementData>("smart_tests");
			var mastered = AchievementScene.NewAchievement<WordMasteryAchievementData>("first_mastered");
			var unlocked = AchievementScene.NewAchievement<WordUnlockAchievementData>("three_words");
			foreach (var (achievement, goal, data) in new (AchievementWithProgressData, int, (string, object))[] { (smartTests, 2, ("_savedData", scene.SmartTests)),
				(mastered, 1, ("_wordSavedData", scene.Learning)), (unlocked, 3, ("_wordSavedData", scene.Words)) })
			{
				SerializedFields.Set(achievement, "_maxValue", goal);
				SerializedFields.Set(achievement, data.Item1, data.Item2);
				var unlocker = scene.Object("Unlocker " + achievement.Key);
				Add<AchievementWithProgressUnlocker>(unlocker, ("_achievement", achievement), ("_achievementSavedData", scene.Achievements.Holder));
				unlocker.SetActive(true);
			}
			var holder = scene.Achievements.Holder;
			scene.Achievements.List.SetValue(scene.Achievements.List.Value.Concat(new AchievementData[] { smartTests, mastered, unlocked }).ToArray());
			PlayerLoop.RunFrames(40);
			bool[] Unlocked() => new AchievementData[] { smartTests, mastered, unlocked }.Select(holder.IsUnlocked).ToArray();
			Assert.Equal(new[] { false, false, false }, Unlocked());

			scene.SmartTests.IncrementSmartTest(1);
			scene.Words.UnlockWord("K00101", false);
			scene.Words.UnlockWord("K00004", false);
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { false, false, false }, Unlocked());

			scene.SmartTests.IncrementSmartTest(1);
			scene.Learning.NotifySuccess("K00001", true, true);
			scene.Words.UnlockWord("K00048", false);
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { true, true, true }, Unlocked());
			Assert.Equal(new[] { "smart_tests", "first_mastered", "three_words" }, holder.ReadData(scene.Slot).K);
		}
	}
}
