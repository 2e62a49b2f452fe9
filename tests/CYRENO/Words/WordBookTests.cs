using System;
using System.Collections.Generic;
using System.Linq;
using FeatureUnlock;
using Graph;
using Tests.SaveSystem;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static LearningStatus;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class WordBookTests
	{
		private static void Click(Component component)
		{
			PointerInput.Click(component.gameObject);
			PlayerLoop.RunFrames(2);
		}

		[Fact]
		public void TheWordListSearchesFiltersCountsAndExportsTheStats()
		{
			using var scene = new WordsScene().Start();
			var screen = scene.Learnt().NewWordList(new[] { Difficult, NotDiscovered }, new[] { scene.Data.Tags.Get("Geography"), scene.Data.Tags.Get("Food") }, new[] { 5, 3 });

			// The unlocked words, the last discovered first, the first one selected.
			Assert.Equal(new[] { "K00301", "K00076", "K00048", "K00135", "K00300", "K00004", "K00005", "K00101", "K00001" }, screen.Words);
			Assert.Equal(("9 results", "K00301"), (screen.Count.text, screen.List.SelectedWord.Value.Key));
			Assert.Equal("町田", screen.Root.GetComponentInChildren<DictionaryEntryWordTextView>().GetComponent<TMPro.TMP_Text>().text);
			// Only the learning statuses, tags and mastery levels of the listed words are offered; a status shows its label and icon.
			foreach (var toggles in new Component[][] { screen.Statuses, screen.Tags, screen.Masteries })
				Assert.Equal(new[] { true, false }, toggles.Select(t => t.gameObject.activeSelf));
			var difficult = screen.Statuses[0];
			var icon = difficult.GetComponentInChildren<LearningStatusImageView>().GetComponent<Image>();
			Assert.Equal(("Difficult", "Difficult", true), (difficult.GetComponentInChildren<TMPro.TMP_Text>().text, icon.material.name, icon.enabled));
			// A word's status mark: shown on です, mastered, hidden on 町, unlocked but not learnt yet.
			var entry = scene.Object("Entry").AddComponent<DictionaryEntryDataContainer>();
			var mark = Add<DictionaryEntryLearningStatustIndicatorDisplayer>(scene.Object("Mastered", entry.gameObject), ("_wordsDueDate", scene.Learning), ("_status", Mastered)).gameObject;
			entry.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			entry.SetValue(scene.Data.Words.Get("K00001"));
			Assert.True(mark.activeSelf);
			entry.SetValue(scene.Data.Words.Get("K00076"));
			Assert.False(mark.activeSelf);

			// Typed searches: any case, meanings and romaji.
			foreach (var search in new[] { "GO", "iku" })
			{
				screen.Search.text = search;
				PlayerLoop.RunFrames(1);
				Assert.Equal(("K00048", "1 results"), (screen.Words.Single(), screen.Count.text));
			}
			screen.Search.text = "";
			Click(screen.Tags[0]);
			Assert.Equal(new[] { "K00076" }, screen.Words);
			Click(screen.Tags[0]);
			Click(difficult);
			Assert.Equal(new[] { "K00004" }, screen.Words);
			Click(difficult);
			Click(screen.Masteries[0]);
			Assert.Equal(new[] { "K00001" }, screen.Words);

			// The selected word's graph: its mastery after each review, under the mastery line.
			double[][] Series() => screen.Axis.DrawSeries.Cast<LineChartSerie>().Select(s => ((IYValues)s.Serie).YValues.Select(v => Math.Round(v, 2)).ToArray()).ToArray();
			Assert.Equal(new[] { new[] { 5.0 }, new[] { 0, 1.2, 2.2, 3.2, 4.2, 5.2 } }, Series());
			// No word selected: the mastery of all four words over time.
			screen.Unselect.onClick.Invoke();
			Assert.Equal((20, 6.2, false), (Series()[0][0], Series()[1].Last(), screen.NoData.activeSelf));
			screen.List.SelectWord(scene.Data.Words.Get("K00048"));
			Assert.True(screen.NoData.activeSelf);

			// The counters: mastery points, and the words of each status in the stats dropdown.
			Assert.Equal("7", screen.MasteryPoints.text);
			Assert.Equal(new[] { "All (4)", "Difficult (1)", "ToReviewToday (2)", "New (1)", "Mastered (1)", "Learning (2)" },
				screen.Statistics.options.Select(o => o.text));

			// The export: one ";" row a learnt word, mailed by the player's mail client.
			screen.Export.onClick.Invoke();
			var url = Application.OpenedUrls.Last();
			Assert.StartsWith("mailto:?subject=", url);
			Assert.Contains("Stats%20of%20Player", url);
			var rows = Uri.UnescapeDataString(url.Substring(url.IndexOf("&body=") + 6)).Split(Environment.NewLine);
			Assert.Equal("word;altDef;unlocked;lastReview;mastery;isDifficult;isMastered;nReviews;nMistakes", rows[0]);
			string Day(double daysAgo) => DateTime.UtcNow.AddDays(-daysAgo).ToInvariantShortString();
			Assert.Contains($"です;;{Day(40)};{Day(9)};5.20;False;True;5;0", rows);
			Assert.Contains($"は;;{Day(10)};{Day(5)};0.00;True;False;3;2", rows);
			// A word never reviewed has no last review.
			Assert.Contains($"行きます;;{Day(0)};;0.00;False;False;0;0", rows);
		}

		[Fact]
		public void UnlockedWordsKanaAndKanjiComeFromTheCompletedLessonsAndFlyIn()
		{
			using var scene = new WordsScene().Start();
			var words = scene.Words;
			var kanjidex = SerializedFields.Set(ScriptableObject.CreateInstance<FeatureData>(), "_key", "kanjidex");
			var features = SaveScene.NewSaveData<FeaturesSavedDataHolder>("features", 0, new SerializableFeaturesSaveData());
			// The HUD: the words flying in, the word book's icon, each told by a trigger.
			var hud = scene.Object("Hud");
			hud.AddComponent<AudioSource>();
			var flying = Prefabs.Create("FlyingWord");
			flying.AddComponent<RectTransform>().gameObject.AddComponent<NewWordsUnlockedAnimatedElementView>();
			scene.Object("Text", flying).AddComponent<TMPro.TextMeshProUGUI>();
			var flyIn = scene.Object("FlyIn", hud);
			var content = scene.Object("Content", flyIn);
			Add<PrefabBasedPoolHandler>(flyIn, ("_prefab", flying), ("_container", content));
			Add<NewWordsUnlockedAnimationView>(flyIn, ("_content", content), ("_startArea", scene.Object("Start", hud).GetComponent<RectTransform>()),
				("_endArea", scene.Object("End", hud).GetComponent<RectTransform>()));
			var book = scene.Object("Book", hud);
			Add<WordsUnlockedTargetAnimationView>(book, ("_delaySec", 2f));
			foreach (var feedback in new[] { flyIn, book })
				Add<NewWordsUnlockedAnimationTrigger>(feedback, ("_stack", ScriptableObject.CreateInstance<UIScreenStack>()), ("_savedWord", words),
					("_featureSavedData", features), ("_kanjidex", kanjidex), ("_dictionary", scene.Data.Words));
			Add<DakutenRefresherAfterLesson>(hud, ("_wordSavedData", words), ("_lessons", scene.Data.LessonsSaved), ("_dakutenLesson", scene.Dakuten));
			hud.SetActive(true);
			PlayerLoop.RunFrames(1);
			string[] Flying() => content.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToArray();

			// Two words unlocked in one frame (one twice): one event each, their kanji through their readings.
			var unlocked = new List<string>();
			words.OnWordUnlocked.Subscribe(unlocked.Add);
			words.UnlockWord("K00101", true);
			words.UnlockWord("K00300", true);
			words.UnlockWord("K00101", true);
			Assert.Equal(new[] { "K00101", "K00300" }, unlocked);
			Assert.Equal(new[] { '私', '東', '京' }, words.KanjiUnlockedReactiveCollection);
			// A second later, one batch flies in; the kanji wait for the Kanjidex. Two seconds on, the book's icon swells.
			PlayerLoop.RunFrames(40);
			Assert.Equal(new[] { "私", "東京" }, Flying());
			Assert.Equal(Vector3.one, book.transform.localScale);
			PlayerLoop.RunFrames(65);
			Assert.NotEqual(Vector3.one, book.transform.localScale);
			PlayerLoop.RunFrames(150);
			Assert.Empty(Flying());
			features.UnlockFeature(kanjidex, false);
			PlayerLoop.RunFrames(40);
			Assert.Equal(new[] { "私", "東", "京" }, Flying());

			// A random unlocked kanji for the vanishing kanji of the menus.
			var vanishing = scene.Object("VanishingKanji");
			var kanji = Prefabs.Create("Kanji");
			kanji.AddComponent<RectTransform>().gameObject.AddComponent<ReactiveStringDataContainer>();
			Add<PrefabBasedPoolHandler>(vanishing, ("_prefab", kanji), ("_container", vanishing));
			Add<RandomKanjiSelector>(vanishing, ("_wordSavedData", words));
			vanishing.AddComponent(typeof(PrefabBasedPoolHandler).Assembly.GetType("Tools.StringVanishingInstantier"));
			vanishing.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.Contains(vanishing.GetComponentsInChildren<ReactiveStringDataContainer>().Single().Value, new[] { "私", "東", "京" });

			// At load the words are those of the completed lessons; the dakuten come with the dakuten lesson.
			scene.Reload(scene.Data.WordLessons[0]);
			Assert.Equal(new[] { "K00001", "K00101", "K00005", "K00004", "K00300" }, words.GetWords(true).Select(e => e.Key));
			Assert.Equal(new[] { '私', '東', '京' }, words.KanjiUnlockedReactiveCollection);
			Assert.Equal((true, false), (words.IsKanaUnlocked("は"), words.IsKanaUnlocked("ば")));
			scene.Data.LessonsSaved.CompleteLesson(scene.Dakuten);
			PlayerLoop.RunFrames(1);
			Assert.True(words.IsKanaUnlocked("ば") && words.IsKanaUnlocked("ぱ") && words.IsKanaUnlocked("ず"));
			scene.Reload();
			Assert.Equal((true, false), (words.IsKanaUnlocked("ぱ"), words.AreAllHiraganaUnlocked.Value));
		}
	}
}
