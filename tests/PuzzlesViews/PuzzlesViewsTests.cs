/*
 * Drives the built lock popup through its buttons and the current-puzzle variable, and checks what
 * a player would see and hear. It covers how many dials show and at what start, how each button
 * wraps its dial, when clues show, and the success and wrong feedback. Clicks invoke onClick
 * directly and frames are run by hand, so each test runs enough frames for animations and deferred
 * work before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using Puzzles;
using Tests.Puzzles;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.PuzzlesViews
{
	public class PuzzlesViewsTests
	{
		/// <summary>
		/// Invokes the listeners directly, so no event system or pointer input is needed.
		/// </summary>
		private static void Click(Button button) => button.onClick.Invoke();

		/// <summary>
		/// Names of the clips played as one-shots, which PuzzlePopupScene names after their sound
		/// keys.
		/// </summary>
		private static List<string> Played(PuzzlePopupScene scene) => scene.Audio.OneShots.ConvertAll(c => c.name);

		[Fact]
		public void OpeningTheLockShowsOneDialPerAnswerCharacterAtItsStartChoice()
		{
			using var scene = new PuzzlePopupScene(4);

			scene.Open(PuzzleAssets.Lock("427", new[] { 1, 2, 3 }));

			// "427" has three characters, so three of the four dials show, at start indexes 1, 2,
			// 3.
			Assert.Equal(new[] { true, true, true, false }, scene.Dials.Select(d => d.activeSelf));
			Assert.Equal("123", scene.Code());
		}

		[Fact]
		public void TheDialButtonsTurnTheirOwnDialWithWrapAround()
		{
			using var scene = new PuzzlePopupScene(3);
			scene.Open(PuzzleAssets.Lock("427", new[] { 0, 9, 5 }));

			Click(scene.Downs[0]);
			Click(scene.Ups[1]);
			Click(scene.Ups[2]);
			Click(scene.Ups[2]);

			// Trace: 0 down wraps to 9, 9 up wraps to 0, and 5 up twice gives 7.
			Assert.Equal("907", scene.Code());
		}

		[Fact]
		public void TheCluesShowThePuzzlesImageAndText()
		{
			var sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			using var scene = new PuzzlePopupScene(2);

			scene.Open(PuzzleAssets.Lock("12", new[] { 0, 0 }, textClue: "The year we met", imageClue: sprite));

			Assert.True(scene.ClueImage.gameObject.activeSelf);
			Assert.Same(sprite, scene.ClueImage.sprite);
			Assert.True(scene.ClueText.gameObject.activeSelf);
			Assert.Equal("The year we met", scene.ClueText.text);
		}

		[Fact]
		public void ASolvedLockPlaysTheSuccessSoundAndClosesThePopup()
		{
			using var scene = new PuzzlePopupScene(2);
			var puzzle = PuzzleAssets.Lock("12", new[] { 1, 1 });
			var answers = new List<(PuzzleData, bool)>();
			using var listening = PuzzleEvents.Instance.PuzzleAnswerEvent.Subscribe(answers.Add);
			scene.Open(puzzle);

			Click(scene.Ups[1]);
			Click(scene.Validate);
			// Ten frames let the success feedback and the closing fade run before the screen and
			// Content are checked.
			PlayerLoop.RunFrames(10);

			Assert.Equal(new List<(PuzzleData, bool)> { (puzzle, true) }, answers);
			Assert.Equal(new List<string> { "puzzle044-success" }, Played(scene));
			Assert.False(scene.Screen.IsInStack.Value);
			Assert.False(scene.Content.activeSelf);
		}

		[Fact]
		public void AWrongCodePlaysTheWrongSoundAndShakesThePopupWhichStaysOpen()
		{
			using var scene = new PuzzlePopupScene(2);
			scene.Open(PuzzleAssets.Lock("12", new[] { 0, 0 }));
			var content = (RectTransform)scene.Content.transform;
			var rest = content.anchoredPosition;

			Click(scene.Validate);
			var moved = false;
			// Sampled every frame because the shake may be back at rest by the last one.
			for (int i = 0; i < 10; i++)
			{
				PlayerLoop.RunFrames(1);
				moved |= content.anchoredPosition != rest;
			}

			Assert.True(moved);
			Assert.Equal(new List<string> { "puzzle044-wrong" }, Played(scene));
			Assert.True(scene.Screen.IsInStack.Value);
			Assert.True(scene.Content.activeSelf);
		}

		[Fact]
		public void ASmallerLockHidesTheDialsOfALargerOneAndNoPuzzleHidesThemAll()
		{
			using var scene = new PuzzlePopupScene(4);
			scene.Open(PuzzleAssets.Lock("4271", new[] { 0, 0, 0, 0 }));
			scene.Screen.Close();
			PlayerLoop.RunFrames(10);

			// The two-character lock hides the two dials the four-character lock showed beyond its
			// length.
			scene.Open(PuzzleAssets.Lock("42", new[] { 3, 4 }));
			Assert.Equal(new[] { true, true, false, false }, scene.Dials.Select(d => d.activeSelf));
			Assert.Equal("34", scene.Code());
			scene.Screen.Close();
			PlayerLoop.RunFrames(10);

			// With no puzzle, every dial is hidden.
			scene.Open(null);
			Assert.All(scene.Dials, d => Assert.False(d.activeSelf));
		}

		[Fact]
		public void ThePuzzleAnswerJoinsTheShownDialsOnly()
		{
			using var scene = new PuzzlePopupScene(3);
			var answers = new List<(PuzzleData, bool)>();
			using var listening = PuzzleEvents.Instance.PuzzleAnswerEvent.Subscribe(answers.Add);
			var small = PuzzleAssets.Lock("7", new[] { 7 });

			// One dial at 7 matches "7"; the two hidden dials add nothing to the code.
			scene.Open(small);
			Click(scene.Validate);

			Assert.Equal(new List<(PuzzleData, bool)> { (small, true) }, answers);
		}

		[Fact]
		public void CluesHideForAPuzzleWithoutThemAndComeBackForOneWithThem()
		{
			var sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			using var scene = new PuzzlePopupScene(2);
			scene.Open(PuzzleAssets.Lock("12", new[] { 0, 0 }, textClue: "Look up", imageClue: sprite));

			// Set without reopening: the clue views follow Current directly, and a lock with no
			// clues hides both.
			scene.Current.SetValue(PuzzleAssets.Lock("12", new[] { 0, 0 }));
			Assert.False(scene.ClueImage.gameObject.activeSelf);
			Assert.False(scene.ClueText.gameObject.activeSelf);

			// Only a text clue, so the image stays hidden while the text comes back.
			scene.Current.SetValue(PuzzleAssets.Lock("34", new[] { 0, 0 }, textClue: "Look down"));
			Assert.False(scene.ClueImage.gameObject.activeSelf);
			Assert.True(scene.ClueText.gameObject.activeSelf);
			Assert.Equal("Look down", scene.ClueText.text);
		}

		[Fact]
		public void AClosedPopupGivesNoFeedback()
		{
			using var scene = new PuzzlePopupScene(1);
			var puzzle = PuzzleAssets.Lock("1", new[] { 0 });
			scene.Open(puzzle);
			scene.Screen.Close();
			PlayerLoop.RunFrames(10);

			// Answers posted after the popup has closed must play neither sound.
			PuzzleEvents.Instance.NotifyPuzzleAnswer(puzzle, false);
			PuzzleEvents.Instance.NotifyPuzzleAnswer(puzzle, true);
			PlayerLoop.RunFrames(2);

			Assert.Empty(Played(scene));
		}
	}
}
