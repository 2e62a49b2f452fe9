/*
 * Drives the focus-test screen built by TestScene. It checks that a conjugation test can start
 * only with unlocked words and distinct origin and destination forms. It generates each of the
 * four test kinds from the picked words, entry or kanji. Finally, it checks that stopping a played
 * focus test raises both the saved count and the achievement built on it.
 */
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CYRENO.TestRunner
{
	public class FocusTestTests
	{
		[Fact]
		public void TheFocusScreenChecksItsSettingsThenGeneratesEachKindOfTestWhoseEndIsCounted()
		{
			// Words stay locked so the conjugation type first finds no word, while the forms are
			// all unlocked just below.
			using var scene = new TestScene(unlockWords: false).WithFocusScreen(TestQuestionType.WordReadingOpen).WithTestScreen();
			var data = scene.Data;
			foreach (var form in data.Forms.Value)
				data.ConjugationSaved.Unlock(form, false);
			var start = scene.Find("Start").GetComponent<Button>();
			var type = scene.Find("Type").GetComponent<TMP_Dropdown>();
			Assert.Equal(new[] { "Vocabulary", "Grammar", "Kanji", "Conjugation" }, type.options.Select(o => o.text));
			Assert.True(start.interactable);

			// A conjugation test needs a word of the type found and no form to itself.
			type.value = 3;
			// Index 3 is Conjugation, the fourth option, since the dropdown orders types by
			// display order. Verb is the conjugable type selected by default.
			Assert.Same(data.Verb, scene.FocusData.ConjugableTypeProperty.Value);
			Assert.False(start.interactable);
			Assert.True(scene.Shown("NoForm"));
			// Once words are unlocked, turning the screen off and on, plus two frames, rebuilds
			// the form list.
			scene.UnlockWords();
			scene.Focus.SetActive(false);
			scene.Focus.SetActive(true);
			PlayerLoop.RunFrames(2);
			Assert.True(start.interactable && !scene.Shown("NoForm"));
			Toggle Toggle(string form, string side) => scene.Focus.GetComponentsInChildren<UnlockableConjugationFormDataContainer>()
				.First(r => r.Value.Key == form).transform.Find(side).GetComponent<Toggle>();
			Toggle("te", "Origin").isOn = true;
			Toggle("te", "Destination").isOn = true;
			// With te as both origin and destination, the start button is disabled. A second
			// destination form enables it again.
			Assert.False(start.interactable);
			Toggle("nonPastPolitePositive", "Destination").isOn = true;
			Assert.True(start.interactable);
			scene.Click("Start");
			var conjugation = Assert.IsType<FocusConjugationTest>(scene.Current.Value).GetQuestions().Single();
			Assert.Equal(("行って --> ", "いきます"), (((TextQuestionWithHintStatement)conjugation.Statement).Hint.Substring(0, 8), conjugation.Answer.GetFirstAnswer()));
			// Index 1 of the conjugable types is the i-adjective. Changing it clears the origin
			// forms, and after a frame the list shows that type's forms.
			scene.Find("ConjugableType").GetComponent<TMP_Dropdown>().value = 1;
			Assert.Empty(scene.FocusData.OriginConjugationForms);
			PlayerLoop.RunFrames(1);
			Assert.All(scene.Focus.GetComponentsInChildren<UnlockableConjugationFormDataContainer>(), r => Assert.Same(data.IAdjective, r.Value.ConjugableType));

			// Vocabulary: the words picked, else words found at random; grammar: the entry's sentences; kanji: the words written with it.
			var picked = scene.Focus.GetComponent<DictionaryEntryListDataContainer>();
			type.value = 0;
			picked.Add(data.Words.Get("K00300"));
			scene.Click("Start");
			// One picked word gives a single question, and its answer is checked directly.
			Assert.Equal("とうきょう", Assert.IsType<FocusVocabularyTest>(scene.Current.Value).GetQuestions().Single().Answer.GetFirstAnswer());
			picked.Clear();
			// With nothing picked, the questions are drawn from the saved vocabulary words.
			scene.Click("Start");
			Assert.All(scene.Current.Value.GetQuestions(), q => Assert.Contains(q.Topic, data.WordsSaved.GetVocabularyWords()));
			type.value = 1;
			scene.Focus.GetComponent<WordListDataContainer>().SelectWord(data.Words.Get("K00004"));
			scene.Click("Start");
			// The grammar test has one question per example sentence of the selected entry, here
			// the sentences with keys 1 and 2.
			Assert.Equal(new[] { "1", "2" }, Assert.IsType<FocusGrammarTest>(scene.Current.Value).GetQuestions()
				.Select(q => ((IExempleSentence)q).ExempleSentence.Key).OrderBy(k => k));
			type.value = 2;
			scene.Focus.GetComponent<KanjiModelListDataContainer>().Add(data.WordsSaved.GetAllKanjis(true).First(k => k.KanjiEntry.Kanji == '東'));
			scene.Click("Start");
			Assert.Equal("東京", Assert.IsType<FocusKanjiTest>(scene.Current.Value).GetQuestions().Single().Topic.ToString());

			// The test played to its end is counted, and the achievement follows the count.
			var saved = ScriptableObject.CreateInstance<FocusTestSavedDataHolder>();
			TestScene.Add<FocusTestCountSaver>(scene.Root, ("_focusTestSavedData", saved));
			var achievement = GameData.Asset<FocusTestPerformedAchievementData>(("_savedData", saved));
			var progress = achievement.CurrentValueProperty;
			progress.Subscribe(_ => { });
			scene.Screen.Open();
			PlayerLoop.RunFrames(3);
			scene.Click("Stop");
			PlayerLoop.RunFrames(1);
			// Stopping the started test counts one focus test, and both the achievement's value
			// and its progress read 1.
			Assert.Equal((1, 1, 1), (saved.TotalFocusTestCount, achievement.GetCurrentValue(), progress.Value));
			// A plain Quiz with no questions, set and started on the same container, leaves the
			// count at 1.
			scene.Test.SetTest(new Quiz(0));
			scene.Test.StartTest();
			Assert.Equal(1, saved.TotalFocusTestCount);
		}
	}
}
