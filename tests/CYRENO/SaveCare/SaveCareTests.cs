using System.IO;
using System.Linq;
using Badges;
using FeatureUnlock;
using Main;
using Minigames;
using Quests;
using Tools2D;
using UnityEngine;
using Xunit;

namespace Tests.CYRENO.SaveCare
{
	/// <summary>
	/// The save care: SaveManager upgrades and repairs a slot before it loads; the rules the upgrade
	/// steps and the repairs rest on.
	/// </summary>
	public class SaveCareTests
	{
		private static SerializableRunningQuestData Running(string key) => new SerializableRunningQuestData { K = key, O = new string[0] };

		private static string[] Running(SerializableQuestSaveData data) => data.R.Select(r => r.K).ToArray();

		[Fact]
		public void AnOlderSlotIsUpgradedAndRepairedBeforeItLoads()
		{
			string dataPath, slot;
			using (var first = new SaveCareScene())
			{
				first.Start();
				dataPath = first.Save.DataPath;
				slot = first.Save.CurrentSlot;
				Assert.Equal(SaveCareScene.AppVersion, File.ReadAllText(Path.Combine(first.Save.SlotFolder(slot), "version.data")));
				// As an older version left it: the dunes done (also still running), a lesson since removed.
				first.Shared<QuestSaveDataHolder>().WriteData(slot, new SerializableQuestSaveData
					{ C = new[] { "tottoriDunesQuest" }, R = new[] { Running("tottoriDunesQuest") } });
				first.Shared<LessonsSavedDataHolder>().WriteData(slot, new SerializableLessonsSavedData { C = new[] { "kinokoLesson", "oldLesson" } });
				File.WriteAllText(Path.Combine(first.Save.SlotFolder(slot), "version.data"), "1.00.03.00");
			}

			using var next = new SaveCareScene(dataPath);
			next.Start();

			Assert.Equal(slot, next.Save.CurrentSlot);
			var quests = next.Shared<QuestSaveDataHolder>();
			// The 1.00.04.00 step started the sand museum after the dunes; the repair took the dunes off the running list.
			Assert.Equal(new[] { "sandMuseumQuest" }, quests.NotCompletedQuests.Select(q => q.Key).ToArray());
			Assert.True(quests.IsQuestCompleted("tottoriDunesQuest"));
			var lessons = next.Shared<LessonsSavedDataHolder>();
			Assert.True(lessons.IsLessonFinished("kinokoLesson"));
			Assert.False(lessons.IsLessonFinished("oldLesson"));
			Assert.Equal(SaveCareScene.AppVersion, File.ReadAllText(Path.Combine(next.Save.SlotFolder(slot), "version.data")));
		}

		[Fact]
		public void EachStepRunsForSavesOlderThanItsGateInOrder()
		{
			using var scene = new SaveCareScene();
			scene.Start();
			var quests = scene.Shared<QuestSaveDataHolder>();
			var lessons = scene.Shared<LessonsSavedDataHolder>();
			var battles = scene.Shared<BattleSavedDataHolder>();
			var minigames = scene.Shared<MinigameSavedDataHolder>();
			var dunesDone = new SerializableQuestSaveData { C = new[] { "tottoriDunesQuest" }, R = new SerializableRunningQuestData[0] };

			// No version file reads as the running version: no step runs.
			string current = scene.NewSlot();
			quests.WriteData(current, dunesDone);
			scene.Versioning.VersioningCheck(current);
			Assert.Empty(quests.ReadData(current).R);

			// 1.00.04.08 reads 1000408: past the 1000400 step, still under the 1000409 gate of Ninja Kana.
			string slot = scene.NewSlot("1.00.04.08");
			quests.WriteData(slot, dunesDone);
			battles.WriteData(slot, new SerializableBattleSavedData { B = new[] { new SerializableBattleData { K = "fatherBattle" } } });
			scene.Versioning.VersioningCheck(slot);
			Assert.Empty(quests.ReadData(slot).R);
			Assert.Equal(new[] { "ninjaKanaMinigame" }, minigames.ReadData(slot).M.Select(m => m.Key).ToArray());

			// 1.00.02.00 with road to Kurashiki 2 begun: its lessons shift up by two first, then the new
			// level's lessons take p2g5 and p2g6 and its quest is done.
			string older = scene.NewSlot("1.00.02.00");
			quests.WriteData(older, new SerializableQuestSaveData { C = new string[0],
				R = new[] { new SerializableRunningQuestData { K = "roadToKurashiki2Quest", O = new[] { "firstQuestObjectiveOfRoadToKurashiki2" } } } });
			lessons.WriteData(older, new SerializableLessonsSavedData { C = new[] { "naAdjNeg", "p2g5", "p2g6", "p2g7" } });
			scene.Versioning.VersioningCheck(older);
			Assert.Equal(new[] { "naAdjNeg", "p2g5", "p2g6", "p2g7", "p2g8", "p2g9" }, lessons.ReadData(older).C);
			Assert.Equal(new[] { "roadToKurashiki1Quest" }, quests.ReadData(older).C);
			Assert.Contains("roadToKurashiki1Battle", battles.ReadData(older).B.Select(b => b.K));

			// 1.00.00 with the Kagawa hanko, past the focus test lesson, no conjugation save yet: the master
			// lesson's forms are its first ones, the focus test badge joins the badges already won.
			string first = scene.NewSlot("1.00.00");
			SerializedFields.Set(scene.Named<ConjugationLessonData>("_kagawaMasterLesson"), "_forms",
				new[] { SerializedFields.Set(ScriptableObject.CreateInstance<UnlockableConjugationForm>(), "_key", "masterForm") });
			scene.Shared<HankoSavedDataHolder>().WriteData(first, new SerializableHankoSaveData { H = new[] { "kagawaHanko" } });
			lessons.WriteData(first, new SerializableLessonsSavedData { C = new[] { "focusTestBeforeLesson" } });
			scene.Shared<FeaturesSavedDataHolder>().WriteData(first, new SerializableFeaturesSaveData { F = new string[0] });
			var badges = scene.Shared<BadgesSaveDataHolder>();
			badges.WriteData(first, new BadgesSavedDataSerializable { B = new[] { new BadgeSavedDataSerializable { K = "quests", V = 2 } } });
			scene.Versioning.VersioningCheck(first);
			Assert.Equal(new[] { "masterForm" }, scene.Shared<ConjugationSaveDataHolder>().ReadData(first).V);
			Assert.Equal(new[] { ("quests", 2), ("focusTestBadge", 1) }, badges.ReadData(first).B.Select(b => (b.K, b.V)));
		}

		[Fact]
		public void RepairsDropWhatTheGameNoLongerHasOnlyAfterAnUpgrade()
		{
			using var scene = new SaveCareScene();
			scene.Start();
			scene.Shared<MinigameDataList>().SetValue(new[] { scene.Named<MinigameData>("_melreRoMinigame") });
			var quests = scene.Shared<QuestSaveDataHolder>();
			var lessons = scene.Shared<LessonsSavedDataHolder>();
			var minigames = scene.Shared<MinigameSavedDataHolder>();
			var position = scene.Shared<PlayerPositionSavedDataHolder>();

			foreach (var (slot, upgraded) in new[] { (scene.NewSlot("1.00.05.00"), true), (scene.NewSlot(), false) })
			{
				quests.WriteData(slot, new SerializableQuestSaveData { C = new[] { "castleQuest" }, R = new[] { Running("castleQuest"), Running("daisenQuest") } });
				lessons.WriteData(slot, new SerializableLessonsSavedData { C = new[] { "kinokoLesson", "oldLesson" }, R = new[] { new SerializableRunningLessonData { K = "oldLesson" } } });
				minigames.WriteData(slot, new SerializableMinigameSavedData { M = new[] { new SerializableMinigameData { Key = "melreRoMinigame" }, new SerializableMinigameData { Key = "oldGame" } } });

				scene.Checker.CheckIntegrity(slot);

				// A quest both done and running is done, whatever the version; a missing position is the origin.
				Assert.Equal(new[] { "daisenQuest" }, Running(quests.ReadData(slot)));
				Assert.Equal((0f, 0f, ""), (position.ReadData(slot).X, position.ReadData(slot).Y, position.ReadData(slot).S));
				// Lessons and minigames the game no longer has go only from an upgraded save.
				Assert.Equal(upgraded ? new[] { "kinokoLesson" } : new[] { "kinokoLesson", "oldLesson" }, lessons.ReadData(slot).C);
				Assert.Equal(upgraded ? 0 : 1, lessons.ReadData(slot).R.Length);
				Assert.Equal(upgraded ? new[] { "melreRoMinigame" } : new[] { "melreRoMinigame", "oldGame" }, minigames.ReadData(slot).M.Select(m => m.Key));
			}
		}
	}
}
