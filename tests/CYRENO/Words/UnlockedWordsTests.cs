using System.Collections.Generic;
using System.Linq;
using FeatureUnlock;
using Tests.SaveSystem;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;
using Xunit;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class UnlockedWordsTests
	{
		[Fact]
		public void UnlockedWordsKanaAndKanjiComeFromTheCompletedLessonsAndFlyIn()
		{
			using var scene = new WordsScene().Start();
			var words = scene.Words;
			var kanjidex = ScriptableObject.CreateInstance<FeatureData>();
			SerializedFields.Set(kanjidex, "_key", "kanjidex");
			var features = SaveScene.NewSaveData<FeaturesSavedDataHolder>("features", 0, new SerializableFeaturesSaveData());
			// The HUD: the words flying in from the start area and the word book's icon, each told by its own trigger.
			var hud = scene.Object("Hud");
			hud.AddComponent<AudioSource>();
			var flying = Prefabs.Create("FlyingWord");
			flying.AddComponent<RectTransform>();
			flying.AddComponent<NewWordsUnlockedAnimatedElementView>();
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
			kanji.AddComponent<RectTransform>();
			kanji.AddComponent<ReactiveStringDataContainer>();
			Add<PrefabBasedPoolHandler>(vanishing, ("_prefab", kanji), ("_container", vanishing));
			Add<RandomKanjiSelector>(vanishing, ("_wordSavedData", words));
			vanishing.AddComponent(typeof(PrefabBasedPoolHandler).Assembly.GetType("Tools.StringVanishingInstantier"));
			vanishing.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.Contains(vanishing.GetComponentsInChildren<ReactiveStringDataContainer>().Single().Value, new[] { "私", "東", "京" });

			// At load the words are those of the completed lessons; the dakuten come with the dakuten lesson.
			scene.Reload(scene.Data.WordLessons[0]);
			Assert.Equal(new[] { "K00001", "K00101", "K00004", "K00300" }, words.GetWords(true).Select(e => e.Key));
			Assert.Equal(new[] { '私', '東', '京' }, words.KanjiUnlockedReactiveCollection);
			Assert.True(words.IsKanaUnlocked("は"));
			Assert.False(words.IsKanaUnlocked("ば"));
			scene.Data.LessonsSaved.CompleteLesson(scene.Dakuten);
			PlayerLoop.RunFrames(1);
			Assert.True(words.IsKanaUnlocked("ば") && words.IsKanaUnlocked("ぱ") && words.IsKanaUnlocked("ず"));
			scene.Reload();
			Assert.True(words.IsKanaUnlocked("ぱ"));
			Assert.False(words.AreAllHiraganaUnlocked.Value);
		}
	}
}
