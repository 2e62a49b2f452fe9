/*
 * Tests two exercise panels. A sentence-by-blocks answer is built outside any lesson with
 * LessonScene.Blocks, set to complete automatically even after a wrong answer. It is driven
 * through manual and automatic checking, reset after a wrong answer, continue, retry and the
 * don't-know button, with the confirmed and completed streams recorded. Flash-card matching is
 * played inside a started word lesson, pairing a word with a card in either order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CYRENO.Lessons
{
	public class LessonExerciseTests
	{
		/// <summary>
		/// The question only carries a blocks answer made from the sentence, with the sentence's
		/// text as the expected answer. Its duration is zero and it has nothing to release.
		/// </summary>
		private sealed class BlocksQuestion : TestQuestion
		{
			public BlocksQuestion(JapaneseSentence sentence) : base(null, new QuestionAnswerByBlocks(sentence, null, sentence.ToString()), null) { }
			public override float GetDurationSec() => 0;
			public override void Dispose() { }
		}

		[Fact]
		public void SentenceBlocksMoveBetweenTheRowsAndTheAnswerIsCheckedAutomaticallyOrByHand()
		{
			using var scene = new LessonScene();
			var test = scene.NewObject("Test");
			// The test object stays inactive while the blocks and view are wired, so they wake
			// together when it is switched on.
			test.SetActive(false);
			var data = test.AddComponent<TestDataContainer>();
			// Here a wrong answer still completes (preventIfFail is false), unlike the lesson
			// scene's own sentence panel.
			var blocks = new LessonScene.Blocks(scene, test, fireAuto: true, preventIfFail: false);
			scene.Add<AnswerByBlocksView>(test, ("_content", blocks.Shaken.gameObject), ("_data", blocks.Data));
			var dontKnow = scene.Add(scene.Child(test, "DontKnow"), "TestQuestionDontKnowButton", ("_answerByBlockData", blocks.Data)).GetComponent<Button>();
			test.SetActive(true);
			(bool, bool)? confirmed = null;
			int completed = 0;
			UniRx.ObservableExtensions.Subscribe(blocks.Data.OnAnswerConfirmed, t => confirmed = t);
			UniRx.ObservableExtensions.Subscribe(blocks.Data.OnCompleted, _ => completed++);
			// A fixed first block, a punctuation mark (fixed too) and a parasite block that belongs nowhere.
			data.SetQuestion(new BlocksQuestion(new JapaneseSentence("$私~w:K00101~|は~w:K00004~|コーヒー~w:K00200~|が|好き~a:K00111z~*K00111*|です~w:K00001~|。|*東京~w:K00300~")));
			PlayerLoop.RunFrames(2);
			// Fixed blocks sit in their result slots from the start, with "_" for the five empty
			// ones. The pending row holds the six movable blocks, including the parasite.
			Assert.Equal(new[] { "私", "_", "_", "_", "_", "_", "。" }, LessonScene.Blocks.Texts(blocks.Result));
			// The pending blocks are compared after an ordinal sort, so their shown order doesn't
			// matter.
			Assert.Equal(new[] { "が", "です", "は", "コーヒー", "好き", "東京" }, LessonScene.Blocks.Texts(blocks.Pending).OrderBy(t => t, System.StringComparer.Ordinal));

			// With manual validation, filling the last slot only shows Confirm; no answer is
			// pushed until it is clicked.
			GameOptions.Instance.ManualValidationForSentenceBlock.Value = true;
			foreach (var block in new[] { "コーヒー", "は", "が", "好き", "です" })
				blocks.Move(block);
			Assert.Equal(new[] { "私", "コーヒー", "は", "が", "好き", "です", "。" }, LessonScene.Blocks.Texts(blocks.Result));
			Assert.True(blocks.Confirm.gameObject.activeSelf);
			Assert.Null(confirmed);
			// A result block clicked goes back, leaving its slot empty.
			LessonScene.Click(blocks.Result.GetChild(1).GetComponent<Button>());
			Assert.Equal(new[] { "私", "_", "は", "が", "好き", "です", "。" }, LessonScene.Blocks.Texts(blocks.Result));
			Assert.False(blocks.Confirm.gameObject.activeSelf);
			blocks.Move("コーヒー");
			// コーヒー before は is the wrong order. The pair is (false, false) and the colours read 私
			// right, コーヒー and は wrong, and the rest right, including the fixed 。.
			LessonScene.Click(blocks.Confirm, 3);
			Assert.Equal((false, false), confirmed);
			Assert.Equal("RWWRRRR", blocks.Colours());
			Assert.NotEqual(0f, blocks.Shaken.anchoredPosition.x);
			Assert.Equal("wrong", blocks.Sound.OneShots.Single().name);
			// The wrong answer still completes once, since completion isn't prevented on failure.
			Assert.Equal(1, completed);
			// After the reseter's delay, the movable blocks leave the result row and the slots go
			// back to the starting layout.
			PlayerLoop.RunFrames(30);
			Assert.Equal(new[] { "私", "_", "_", "_", "_", "_", "。" }, LessonScene.Blocks.Texts(blocks.Result));

			// Without manual validation, placing the last block checks the answer at once, here in
			// the right order.
			GameOptions.Instance.ManualValidationForSentenceBlock.Value = false;
			foreach (var block in new[] { "は", "コーヒー", "が", "好き", "です" })
				blocks.Move(block);
			Assert.Equal((true, false), confirmed);
			Assert.Equal("RRRRRRR", blocks.Colours());
			Assert.Equal("right", blocks.Sound.OneShots.Last().name);
			Assert.Empty(LessonScene.Blocks.Texts(blocks.Pending));

			// Three completions so far, the last one coming from the continue button.
			LessonScene.Click(blocks.ContinueButton);
			Assert.Equal(3, completed);
			// Retry hides itself after use and puts all six movable blocks back in the pending
			// row.
			LessonScene.Click(blocks.Retry);
			Assert.False(blocks.Retry.gameObject.activeSelf);
			Assert.Equal(6, LessonScene.Blocks.Texts(blocks.Pending).Length);
			// "Don't know" confirms as (false, true) and fills the result with the right order.
			LessonScene.Click(dontKnow);
			Assert.Equal((false, true), confirmed);
			Assert.Equal(new[] { "私", "は", "コーヒー", "が", "好き", "です", "。" }, LessonScene.Blocks.Texts(blocks.Result));
		}

		[Fact]
		public void FlashCardsAreMatchedWithTheirWordsEitherSideFirst()
		{
			using var scene = new LessonScene();
			// The first three skips pass the three reading exercises of p2g1, and twenty frames
			// each let the next exercise load.
			scene.Start(scene.WordLesson(2, 1));
			for (int i = 0; i < 3; i++)
				LessonScene.Click(scene.Skip, 20);
			var exercice = Assert.IsType<FlashCardAssociationExercice>(scene.Current);
			// Cards are placed apart from the word order; CardOf finds the card index showing the
			// same entry as word number word.
			int CardOf(int word) => Enumerable.Range(0, 3).First(c => exercice.GetFlashCard(c).Entry == exercice.Entries[word]);
			Color ColourOf(Button element) => element.GetComponent<Image>().color;
			Assert.Equal(exercice.GetFlashCard(0).Entry.GetMeaning(false, false, true), scene.Cards[0].GetComponentInChildren<TMPro.TMP_Text>().text);

			LessonScene.Click(scene.Words[0]);
			// Word 0 against word 1's card is a wrong pair. The word turns the wrong colour and
			// the card is locked until the feedback ends, some thirty frames later.
			LessonScene.Click(scene.Cards[CardOf(1)], 3);
			Assert.Equal(ColorConstants.Instance.WrongColor, ColourOf(scene.Words[0]));
			Assert.False(scene.Cards[CardOf(1)].interactable);
			PlayerLoop.RunFrames(32);
			Assert.True(scene.Cards[CardOf(1)].interactable);
			Assert.NotEqual(ColorConstants.Instance.WrongColor, ColourOf(scene.Words[0]));

			// This time the card is picked first and the word second, and the pair is accepted.
			LessonScene.Click(scene.Cards[CardOf(1)]);
			LessonScene.Click(scene.Words[1], 3);
			Assert.Equal(ColorConstants.Instance.CorrectColor, ColourOf(scene.Cards[CardOf(1)]));
			Assert.False(scene.Words[1].interactable);
			Assert.False(exercice.IsFinished());
			// MatchAll pairs every word, which finishes the exercise and, being the last one, the
			// lesson.
			LessonPlayerTests.MatchAll(scene);
			Assert.True(exercice.IsFinished());
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(scene.WordLesson(2, 1)));
		}
	}
}
