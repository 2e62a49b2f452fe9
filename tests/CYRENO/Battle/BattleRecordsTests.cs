/*
 * Checks the battle records screen, and the world hints and dialogue selectors that read the same
 * saved battle scores. Each test builds its objects by hand: GameObjects stay inactive while Add
 * sets their serialized fields by name, and are then activated so the components start with those
 * values. PlayerLoop.RunFrames lets the components update between steps. The records test fills a
 * recycling list from a BattleDataList and a BattleSavedDataHolder, starts a battle from a row,
 * and checks the list again after that battle ends. The second test moves hint indicators through
 * quest progress and a battle win, then feeds three dialogue selectors battle, kanji and lesson
 * progress.
 */
using System;
using System.Linq;
using System.Reflection;
using Dialogue;
using InputSystemTools;
using RPG2D;
using Tests.CYRENO.TestRunner;
using Tests.Dialogue;
using Tests.InputSystemTools;
using Tests.Quests;
using TMPro;
using Tools;
using Tools2D.Skin;
using UIFlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.TestRunner.TestScene;

namespace Tests.CYRENO.Battle
{
	public class BattleRecordsTests
	{
		/// <summary>An instance of a serializable class of the game (some are private), its fields set.</summary>
		private static object New(Type type, params (string Field, object Value)[] fields)
		{
			// Passing true lets Activator use a non-public parameterless constructor, which the
			// private nested types handed to this helper may have; each listed field is then set
			// by name.
			var value = Activator.CreateInstance(type, true);
			foreach (var (field, fieldValue) in fields)
				SerializedFields.Set(value, field, fieldValue);
			return value;
		}

		/// <summary>
		/// Builds a star icon asset whose gold icon entry holds the given sprite and the emoji name
		/// "star". The entry type is a non-public nested type, so it is reached by reflection and
		/// built with New. That emoji name is what shows up as &lt;sprite name="star"&gt; in the
		/// collected stars text checked below.
		/// </summary>
		private static BattleStarIconData Icon(Sprite sprite) => GameData.Asset<BattleStarIconData>(("_goldIcon",
			New(typeof(BattleStarIconData).GetNestedType("IconPerLevel", BindingFlags.NonPublic), ("Icon", sprite), ("EmojiName", "star"))));

		/// <summary>A row of the records list: two records, each with its locked and unlocked content, NPC, score, stars and start button.</summary>
		private static RecyclingListViewItem Row(Material full, Material notFull)
		{
			var row = Prefabs.Create("Row");
			// Each row holds exactly two records, so three battles fill two rows and leave a
			// fourth container with no battle, which the test expects to show neither locked nor
			// unlocked content.
			var records = Enumerable.Range(0, 2).Select(i =>
			{
				var record = Child(row, "Record" + i);
				var start = Child(record, "Start");
				start.AddComponent<BattleRecordStartBattleButton>();
				// The start button's ButtonUINavigationTarget is handed to the container as its
				// _navigationTarget.
				var container = Add<BattleRecordDataContainer>(record, ("_navigationTarget", start.AddComponent<ButtonUINavigationTarget>()));
				Add<BattleRecordElementDisplayer>(record, ("_unlockedContent", Child(record, "Unlocked")), ("_lockedContent", Child(record, "Locked")));
				Child(record, "Skin").AddComponent<CharacterSkinDataContainer>();
				Add<BattleRecordElementNPCView>(record, ("_npcNameText", Child(record, "Name").AddComponent<TextMeshProUGUI>()));
				// Each record gets three star views, each with its own full and empty image. The
				// score view receives them as _starElements, and the test later counts stars by
				// reading whether the full images are enabled.
				var stars = Enumerable.Range(0, 3).Select(s => Add<BattleRecordElementStarDisplayView>(Child(record, "Star" + s),
					("_completeStarImage", Child(record, $"Full{s}").AddComponent<Image>()), ("_notCompleteStarImage", Child(record, $"Empty{s}").AddComponent<Image>()))).ToArray();
				Add<BattleRecordElementScoreView>(record, ("_scoreText", Child(record, "Score").AddComponent<TextMeshProUGUI>()), ("_starElements", stars));
				// The background picks one of the two given materials: the test expects the full
				// one for a 3-star record and the other one for a 1-star record.
				Add<BattleRecordElementBackgroundColorView>(Child(record, "Background"), ("_fullStarMaterial", full), ("_notFullStarMaterial", notFull));
				return container;
			}).ToArray();
			Add<BattleRecordMultipleElementsDataContainer>(row, ("_dataList", records));
			return row.AddComponent<RecyclingListViewItem>();
		}

		[Fact]
		public void TheRecordsListTwoBattlesARowWithTheirBestAndStartsOrSelectsThem()
		{
			using var scene = new TestScene();
			var saved = ScriptableObject.CreateInstance<BattleSavedDataHolder>();
			scene.WithBattle(saved);
			// NewBattle takes a name, a prefecture and groups (BattleTests checks words against
			// these). p1g2 and p2 have groups, and p1 passes null.
			var (p2, p1g2, p1) = (NewBattle("p2", 2, new[] { 1 }), NewBattle("p1g2", 1, new[] { 1, 2 }), NewBattle("p1", 1, null));
			var battles = GameData.Asset<BattleDataList>();
			// The battles are listed out of the expected order, so the assert below checks that
			// the view sorts them rather than copying them.
			battles.SetValue(new[] { p2, p1g2, p1 });
			// Only p1g2 and p2 get scores. p1 has none and is expected to show its locked content.
			saved.SaveBattleScore("p1g2", 1500, false);
			saved.SaveBattleScore("p2", 1000, false);
			// An EventSystem is created only when the scene has none, so a second one is never
			// added.
			if (EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>();
			var navigator = new GameObject("UINavigator");
			// Kept inactive so UINavigator only starts once its input actions are set; the records
			// screen below is handled the same way.
			navigator.SetActive(false);
			Add<UINavigator>(navigator, ("_confirmAction", InputScene.Ref(scene.Actions, "UI/Submit")), ("_navigationMoveAction", InputScene.Ref(scene.Actions, "UI/Navigate")));
			var (full, notFull) = (new Material(), new Material());
			var screen = new GameObject("Records");
			screen.SetActive(false);
			var list = Child(screen, "List");
			var scroll = list.AddComponent<ScrollRect>();
			list.AddComponent<RecyclingListView>().ChildObj = Row(full, notFull);
			Add<BattleListView>(list, ("_battleSavedData", saved), ("_gameBattleDataList", battles));
			Add(list, "BattleElementSelectorAfterBattleFinished");
			// No sprite is needed here, because the asserted text uses only the emoji name.
			var stars = Add<BattleRecordCollectedStarsTextView>(Child(screen, "Stars").AddComponent<TextMeshProUGUI>().gameObject, ("_battleSavedData", saved), ("_battleIconData", Icon(null)));
			var boss = Add<BossTotalScoreView>(Child(screen, "Boss").AddComponent<TextMeshProUGUI>().gameObject, ("_battleData", saved));
			navigator.SetActive(true);
			screen.SetActive(true);
			PlayerLoop.RunFrames(2);

			// By prefecture then highest group, a battle of every group last: p1g2, p1 | p2.
			var records = screen.GetComponentsInChildren<BattleRecordDataContainer>(true);
			// Trace: p1g2 and p1 share prefecture 1, and p1g2 comes first because it has the
			// higher group. p2 follows in the second row, and the fourth container is left null.
			Assert.Equal(new[] { p1g2, p1, p2, null }, records.Select(r => r.BattleData.Value));
			string Text(int record, string name) => records[record].transform.Find(name).GetComponent<TMP_Text>().text;
			bool Shown(int record, string name) => records[record].transform.Find(name).gameObject.activeSelf;
			Assert.Equal(new[] { "Rival p1g2", "Rival p1", "Rival p2" }, Enumerable.Range(0, 3).Select(i => Text(i, "Name")));
			// Scores are formatted for the culture with thousands separators, so 1500 shows as
			// "1,500".
			Assert.Equal(("1,500", "1,000"), (Text(0, "Score"), Text(2, "Score")));
			// Records 0 and 2: 1,500 earns three full stars and 1,000 earns one. The flags
			// therefore read true three times, then true, false, false, in line with the
			// thresholds checked in BattleTests (1,500 gives 3 stars, 750 to 1,124 gives 1).
			Assert.Equal(new[] { true, true, true, true, false, false }, new[] { 0, 2 }.SelectMany(r => Enumerable.Range(0, 3)
				.Select(s => records[r].transform.Find("Full" + s).GetComponent<Image>().enabled)));
			Assert.True(Shown(0, "Unlocked") && !Shown(0, "Locked") && Shown(1, "Locked") && !Shown(3, "Locked") && !Shown(3, "Unlocked"));
			Assert.Same(full, records[0].transform.Find("Background").GetComponent<Image>().material);
			Assert.Same(notFull, records[2].transform.Find("Background").GetComponent<Image>().material);
			// Collected stars: 3 + 1 = 4, shown with the star emoji. The boss total adds the best
			// scores: 1,500 + 1,000 = 2,500.
			Assert.Equal(("4 / 6 <sprite name=\"star\">", "2,500"), (stars.GetComponent<TMP_Text>().text, boss.GetComponent<TMP_Text>().text));

			// A record's start button starts its battle; once it ends the list shows the new best and selects it.
			records[2].GetComponentInChildren<Button>().onClick.Invoke();
			Assert.Same(p2, scene.Root.GetComponent<BattleDataContainer>().BattleData);
			// A new best of 1,200 is saved before the battle screen closes, so the total becomes
			// 1,500 + 1,200 = 2,700.
			saved.SaveBattleScore("p2", 1200, false);
			scene.Screen.Close();
			// The records are fetched again after the close, because the list may have rebound its
			// rows.
			PlayerLoop.RunFrames(6);
			records = screen.GetComponentsInChildren<BattleRecordDataContainer>(true);
			Assert.Equal(("1,200", "2,700"), (Text(2, "Score"), boss.GetComponent<TMP_Text>().text));
			// A vertical normalized position of 0 is the bottom of a ScrollRect, which is where
			// p2's second row is.
			Assert.Equal(0f, scroll.verticalNormalizedPosition);
			Assert.True(Singleton<UINavigator>.Instance.HasSelectedElement);
			UnityEngine.Object.Destroy(screen);
			UnityEngine.Object.Destroy(navigator);
		}

		[Fact]
		public void WorldHintsMarkBattlesToWinAndDialoguesFollowBattlesKanjiAndLessons()
		{
			using var scene = new TestScene(unlockWords: false);
			using var quests = new QuestScene();
			quests.Save.Start();
			var saved = ScriptableObject.CreateInstance<BattleSavedDataHolder>();
			var battle = NewBattle("b1", 2, new[] { 1 });
			var sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var indicator = Prefabs.Create("Indicator");
			Child(indicator, "Sprite").AddComponent<SpriteRenderer>();
			Add<BattleVisualIndicator>(indicator, ("_iconData", Icon(sprite)));
			var (greeting, challenge, fight) = (DialogueScene.Node("greeting", "Hello"), DialogueScene.Node("challenge", "Fight me"), DialogueScene.Node("fight", "Go"));
			SerializedFields.Set(challenge, "_answers", new[] { DialogueScene.Answer("Yes", DialogueAnswerStatus.Default, fight) });
			// Builds an inactive NPC, sets its fields, activates it and runs a frame so its
			// spawner can act. With byDialogue the hint follows the dialogue and the quest
			// objective; without it, the hint follows whether the battle has been won.
			GameObject Npc(bool byDialogue)
			{
				var npc = new GameObject("NPC");
				npc.SetActive(false);
				Add<BattleStarter>(npc, ("_battleData", battle));
				if (byDialogue)
				{
					// The trigger fires after the fight node, which is the answer of the challenge
					// node. The selector gives challenge once "talk" is done and greeting before
					// that.
					Add<TriggerAfterDialogue>(npc, ("_lastDialogueNode", GameData.Asset<ReactiveDialogueNodeDataHolder>()), ("_trigger", fight));
					Add<DialogueBasedOnQuestObjectiveSelector>(npc, ("_questData", quests.Holder), ("_defaultDialogue", greeting), ("_dialogueBasedOnObjectives",
						new[] { new DialogueBasedOnQuestObjectiveSelector.DialogueBasedOnObjectives { Objective = quests.Objective(quests.Intro, "talk"), Dialogue = challenge } }));
					Add<BattleVisualIndicatorSpawnerDependingToDialogueAndObjective>(npc, ("_indicatorPrefab", indicator), ("_questSaveData", quests.Holder));
				}
				else
					Add<BattleVisualIndicatorSpawnerDependingToBattleVictory>(npc, ("_indicatorPrefab", indicator), ("_battleData", battle), ("_battleSavedData", saved));
				npc.SetActive(true);
				PlayerLoop.RunFrames(1);
				return npc;
			}
			// Returns null when no child with a SpriteRenderer exists; the ?. handles
			// GetComponentInChildren returning null.
			Sprite Hint(GameObject npc) => npc.GetComponentInChildren<SpriteRenderer>()?.sprite;

			// A rival not beaten yet shows the star; one who has the challenge in his dialogue once the objective is done too.
			var (rival, talker) = (Npc(false), Npc(true));
			Assert.Same(sprite, Hint(rival));
			// Before the objective is done the talker's dialogue is greeting, which has no path to
			// the fight node, so no indicator appears.
			Assert.Null(Hint(talker));
			quests.Holder.StartQuest(quests.Intro);
			quests.Holder.CompleteObjective(quests.Intro, quests.Objective(quests.Intro, "talk"));
			PlayerLoop.RunFrames(1);
			Assert.Same(sprite, Hint(talker));
			saved.SaveBattleScore("b1", 900, false);
			// A winning BattleFinished event after the score is saved clears both hints. A rival
			// created after the win shows no hint from the start.
			BattleEvents.Instance.BattleFinished(true, battle);
			PlayerLoop.RunFrames(1);
			Assert.True(Hint(rival) == null && Hint(talker) == null);
			Assert.Null(Hint(Npc(false)));

			var selectors = new GameObject("Selectors");
			var (before, after, few, many, notStarted, started, finished) = (DialogueScene.Node("before"), DialogueScene.Node("after"), DialogueScene.Node("few"),
				DialogueScene.Node("many"), DialogueScene.Node("notStarted"), DialogueScene.Node("started"), DialogueScene.Node("finished"));
			var byBattle = Add<DialogueBasedOnBattleFinishedSelector>(selectors, ("_battleSavedData", saved), ("_battle", NewBattle("b2", 2, null)),
				("_defaultDialogue", before), ("_afterWinningBattleDialogue", after));
			// DialogueAndKanji is non-public, so its array is built with Array.CreateInstance and
			// filled with New. The entries are listed highest threshold first: 3 for many, then 1
			// for few.
			var kanjiType = typeof(DialogueBasedOnKanjiUnlockedSelector).GetNestedType("DialogueAndKanji", BindingFlags.NonPublic);
			var thresholds = Array.CreateInstance(kanjiType, 2);
			thresholds.SetValue(New(kanjiType, ("KanjiNumber", 3), ("Dialogue", many)), 0);
			thresholds.SetValue(New(kanjiType, ("KanjiNumber", 1), ("Dialogue", few)), 1);
			var byKanji = Add<DialogueBasedOnKanjiUnlockedSelector>(selectors, ("_wordSavedData", scene.Data.WordsSaved), ("_defaultDialogue", before), ("_dialogues", thresholds));
			var lesson = scene.Data.WordLessons[0];
			var byLesson = Add<DialogueBasedOnLessonStatusSelector>(selectors, ("_lessonSavedData", scene.Data.LessonsSaved), ("_lessonData", lesson),
				("_lessonNotStartedDialogue", notStarted), ("_lessonStartedDialogue", started), ("_lessonFinishedDialogue", finished));
			IDialogueSelector[] all = { byBattle, byKanji, byLesson };
			// Before any progress, b2 has not been won, no kanji threshold is met and the lesson
			// has not started.
			Assert.Equal(new[] { before, before, notStarted }, all.Select(s => s.GetDialogue()));
			saved.SaveBattleScore("b2", 800, false);
			scene.Data.WordsSaved.UnlockWord("K00101", false);
			// Loading a running-lesson entry with this lesson's key makes the lesson count as
			// started.
			scene.Data.LessonsSaved.Load(new SerializableLessonsSavedData { C = new string[0], R = new[] { new SerializableRunningLessonData { K = lesson.Key, N = 2, T = 4 } } });
			// One unlocked word is expected to meet the threshold of 1 but not the one of 3.
			Assert.Equal(new[] { after, few, started }, all.Select(s => s.GetDialogue()));
			scene.Data.WordsSaved.UnlockWord("K00300", false);
			scene.Data.LessonsSaved.CompleteLesson(lesson, false);
			// After the second unlock the entry for 3 wins, and completing the lesson moves that
			// selector to finished.
			Assert.Equal(new[] { after, many, finished }, all.Select(s => s.GetDialogue()));
			foreach (var go in new[] { rival, talker, selectors })
				UnityEngine.Object.Destroy(go);
		}
	}
}
