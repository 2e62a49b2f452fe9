/*
 * Checks the developer console's unlock commands against a built scene of places, saves and word
 * data. It covers unlockWords by key, prefecture, group or all; superUnlock; and unlockUntil with
 * its list, its errors and the demo's skip button that calls it. Unlocked reloads each
 * place-related save from the slot and returns one flag per battle, feature, minigame, quest and
 * hanko of a place, then one for its discovery. Because the saves are reloaded first, the checks
 * see what was written to the slot.
 */
using System.Linq;
using DevConsole;
using Quests;
using SaveSystem;
using Tests.Tools;
using UnityEngine;
using Xunit;
using static Tests.CYRENO.Dictionary.DictionaryScene;

namespace Tests.CYRENO.Dictionary
{
	public class DevCommandsTests
	{
		/// <summary>
		/// Wraps the commands in a console so ProcessCommand parses the command name and arguments
		/// and returns an error code.
		/// </summary>
		private static DeveloperConsole Console(params IConsoleCommand[] commands) => new DeveloperConsole(commands);

		[Fact]
		public void UnlockWordsTakesAWordAPrefectureOrOneOfItsGroupsOrAllAndKeepsThemToLearn()
		{
			using var scene = new UnlockScene();
			var (data, console) = (scene.Data, Console(scene.Command<UnlockWordsCommand>("unlockWords")));
			// The dictionary's keys, in dictionary order, that the word save marks as discovered.
			string[] Discovered() => data.Words.Keys.Where(data.WordsSaved.IsDiscovered).ToArray();

			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("unlockWords"));
			// p without a number is a missing argument. p followed by a non-number and an unknown
			// word key are wrong arguments. None of these discovers a word.
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("unlockWords p"));
			Assert.Equal(ErrorCodes.WrongArgument, console.ProcessCommand("unlockWords p one"));
			Assert.Equal(ErrorCodes.WrongArgument, console.ProcessCommand("unlockWords K09999"));
			Assert.Empty(Discovered());

			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("unlockWords K00200"));
			Assert.Equal(new[] { "K00200" }, Discovered());
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("unlockWords p 1 g 2"));
			// Sorting by prefecture * 100 + group, then by index in group, puts prefecture 1 group
			// 2 (102) before any word of prefecture 2 (200 and up), so the order can be compared
			// against the lesson's list.
			Assert.Equal(new[] { "K00135", "K00048", "K00076", "K00301", "K00200" }, Discovered().OrderBy(k => data.Words.Get(k).Prefecture * 100
				+ data.Words.Get(k).Group).ThenBy(k => data.Words.Get(k).IndexInGroup));
			// "p 2 g" lacks the group's index: the whole prefecture.
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("unlockWords p 2 g"));
			Assert.Equal(9, Discovered().Length);
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("unlockWords all"));
			Assert.Equal(data.Words.Keys.Count(), Discovered().Length);

			// A new learning holder over the same SRS data, loaded from the slot, has an entry for
			// every key, so unlocked words were also saved as words to learn.
			var next = Asset<LearningWordsSaveDataHolder>(("_srsData", SerializedFields.Get(data.LearningWords, "_srsData")), ("_wordDictionary", data.Words));
			next.Load(scene.Slot);
			Assert.All(data.Words.Keys, key => Assert.NotNull(next.Get(key)));
		}
	
		/// <summary>
		/// What each place's content gives in its saves, read again from the slot: battles won, features,
		/// minigames, quests completed, hankos, places found.
		/// </summary>
		private static bool[] Unlocked(UnlockScene scene, LocationData place)
		{
			foreach (var save in new BasicSaveData[] { scene.Battles, scene.Features, scene.Minigames, scene.Quests, scene.Hankos, scene.Locations })
				save.Load(scene.Slot);
			// Flags come in this order: battles, features, minigames, quests, hankos, and the
			// discovery flag last. A place with one item of each therefore gives six flags, and a
			// place with none gives only the discovery flag.
			return place.Battles.Select(b => scene.Battles.HasWonBattle(b)).Concat(place.Features.Select(scene.Features.IsFeatureUnlocked))
				.Concat(place.Minigames.Select(m => scene.Minigames.IsGameUnlocked(m.Key))).Concat(place.Quests.Select(scene.Quests.IsQuestCompleted))
				.Concat(place.Hankos.Select(scene.Hankos.IsUnlocked)).Append(scene.Locations.IsLocationFound(place)).ToArray();
		}

		[Fact]
		public void SuperUnlockOpensAllButTheQuestsAndSavesIt()
		{
			using var scene = new UnlockScene();
			var data = scene.Data;
			Assert.Equal(ErrorCodes.OK, Console(scene.Command<SuperUnlockCommand>("superUnlock")).ProcessCommand("superUnlock"));

			// The fourth flag, the place's quest, is the only one left false on both places.
			Assert.Equal(new[] { true, true, true, false, true, true }, Unlocked(scene, scene.Places[0]));
			Assert.Equal(new[] { true, true, true, false, true, true }, Unlocked(scene, scene.Places[1]));
			Assert.All(data.Words.Keys, key => Assert.True(data.WordsSaved.IsDiscovered(key)));
			data.LessonsSaved.Load(scene.Slot);
			Assert.All(data.Lessons.Value, lesson => Assert.True(data.LessonsSaved.IsLessonFinished(lesson)));
			data.ConjugationSaved.Load(scene.Slot);
			Assert.Equal(data.Forms.Value.Length, data.ConjugationSaved.Count);
			scene.Inventory.Load(scene.Slot);
			Assert.Equal(10, scene.Inventory.Items.Single(i => i.ItemData == scene.Tea).Count);
		}

		[Fact]
		public void UnlockUntilOpensThePlacesBeforeTheOneGivenThenGoesThere()
		{
			using var scene = new UnlockScene();
			var (data, command) = (scene.Data, scene.Command<UnlockUntilCommand>("unlockUntil"));
			var console = Console(command);
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("unlockUntil"));
			// L9 is not one of the listed places, so it is a wrong argument rather than a missing
			// one.
			Assert.Equal(ErrorCodes.WrongArgument, console.ProcessCommand("unlockUntil L9"));
			var logs = Logs.Capture(() => Assert.Equal(ErrorCodes.OK, console.ProcessCommand("unlockUntil -list")));
			// The expected -list text is written with CRLF and converted to the platform newline
			// before comparing.
			Assert.Contains("\t- L1\r\n\t- L2\r\n\t- L3".Replace("\r\n", System.Environment.NewLine), logs[0]);

			// The demo's skip button: without the optional content nor the journey (L1 and L2's main content, their
			// lessons, words and forms), then the bus quest and the full game's first scene.
			var button = Node("SkipDemo", null, typeof(SceneTools.SceneTeleporter));
			button.GetComponent<SceneTools.SceneTeleporter>().OverrideScene(scene.Kyoto, -1);
			var bus = Asset<Quest>(("_key", "bus"));
			// The bus quest is appended to the quest save's game quest list before the button
			// wakes, so the click can make it the current quest.
			var quests = (QuestArrayDataHolder)SerializedFields.Get(scene.Quests, "_gameQuestList");
			quests.SetValue(quests.Value.Append(bus).ToArray());
			button.SetActive(false);
			button.AddComponent<UnityEngine.UI.Button>();
			Fill(button.AddComponent<SkipDemoButton>(), ("_command", command), ("_afterDemoLocation", scene.Places[2]), ("_busStationQuest", bus), ("_questSavedData", scene.Quests));
			button.SetActive(true);
			PlayerLoop.RunFrames(1);
			Click(button.GetComponent<SkipDemoButton>());
			PlayerLoop.RunFrames(2);
			Assert.Equal(bus, scene.Quests.GetCurrentQuest());
			Assert.Equal(1, scene.KyotoBuilt);
			Assert.Equal(new[] { true, true, true, true, true, true }, Unlocked(scene, scene.Places[0]));
			// Without the optional content, place 1's battle, feature, minigame and quest stay
			// locked; only its hanko and discovery are given.
			Assert.Equal(new[] { false, false, false, false, true, true }, Unlocked(scene, scene.Places[1]));
			Assert.Equal(new[] { false }, Unlocked(scene, scene.Places[2]));
			Assert.True(data.LessonsSaved.IsLessonFinished(data.WordLessons[1]));
			Assert.False(data.LessonsSaved.IsLessonFinished(data.WordLessons[2]));
			Assert.True(data.WordsSaved.IsDiscovered("K00048") && !data.WordsSaved.IsDiscovered("K00200"));
			Assert.True(data.ConjugationSaved.IsUnlocked(data.FormsByTag["kv"], data.Verb));

			// With them: the optional battle, then the journey to L3's scene at its spawn point.
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("unlockUntil L3"));
			PlayerLoop.RunFrames(3);
			Assert.Equal(new[] { true, true, true, true, true, true }, Unlocked(scene, scene.Places[1]));
			Assert.Equal(2, scene.KyotoBuilt);
			Assert.Equal(4, scene.SpawnPoint.Value);
			scene.SceneTag.Load(scene.Slot);
			Assert.Equal("Kyoto", scene.SceneTag.SceneTag);
		}
	}
}
