/*
 * Exercises the combination lock model without its views. Dials step through their choices and
 * wrap, the answer provider joins the active dials, and the validator posts (puzzle, correct) on
 * the shared PuzzleEvents stream for the current puzzle. Success triggers activate a door only for
 * their own puzzle. Helpers build these components on bare GameObjects. Because
 * PuzzleEvents.Instance is shared, LockObject unsubscribes on Dispose, and cleanup runs a frame so
 * Unity's deferred Destroy completes before the next test.
 */
using System;
using System.Collections.Generic;
using Puzzles;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Puzzles
{
	/// <summary>
	/// What the world object of a puzzle gives its children: the puzzle it opens. The game's own holder,
	/// PuzzleWithPopupObjectInteractable, is internal to the game; PuzzleWithPopupObjectTests covers it.
	/// </summary>
	internal sealed class PuzzleHolder : MonoBehaviour, IPuzzle
	{
		/// <summary>
		/// Set by WorldWithDoor; children of the world object get it through IPuzzle.Puzzle.
		/// </summary>
		public PuzzleData Data;

		public PuzzleData Puzzle => Data;
	}

	public class PuzzlesTests
	{
		/// <summary>A lock's dials, their answer provider and the validator, as the popup holds them.</summary>
		private sealed class LockObject : IDisposable
		{
			public readonly GameObject Root = new GameObject("Lock");
			public readonly CombinationLockBlockDataContainer[] Dials;
			public readonly PuzzleValidator Validator;
			/// <summary>
			/// Every (puzzle, correct) pair posted on the shared PuzzleEvents stream while this
			/// object is alive, in arrival order.
			/// </summary>
			public readonly List<(PuzzleData, bool)> Answers = new List<(PuzzleData, bool)>();
			private readonly IDisposable _listening;

			public LockObject(PuzzleReactiveVariable current, int dials)
			{
				Dials = new CombinationLockBlockDataContainer[dials];
				for (int i = 0; i < dials; i++)
				{
					var dial = new GameObject("Dial" + i);
					dial.transform.SetParent(Root.transform, false);
					Dials[i] = dial.AddComponent<CombinationLockBlockDataContainer>();
				}
				var provider = Root.AddComponent(PuzzleAssets.GameType("Puzzles.CombinationLockAnswerProvider"));
				// The provider reads the dials in this array's order, which is the order their
				// characters are joined.
				SerializedFields.Set(provider, "_blocks", Dials);
				Validator = Root.AddComponent<PuzzleValidator>();
				SerializedFields.Set(Validator, "_currentPuzzle", current);
				_listening = PuzzleEvents.Instance.PuzzleAnswerEvent.Subscribe(Answers.Add);
			}

			public void Dispose()
			{
				// Unsubscribing before destroying keeps answers from later tests out of this list;
				// the frame lets the deferred Destroy finish.
				_listening.Dispose();
				Object.Destroy(Root);
				PlayerLoop.RunFrames(1);
			}
		}

		/// <summary>A door opened by a success trigger under the puzzle's world object.</summary>
		private static (GameObject world, GameObject door) WorldWithDoor(PuzzleData puzzle)
		{
			var world = new GameObject("Chest");
			world.AddComponent<PuzzleHolder>().Data = puzzle;
			var door = new GameObject("Door");
			// Starts hidden; a success for this world's puzzle activates it.
			door.SetActive(false);
			var trigger = new GameObject("OpenOnSuccess");
			trigger.transform.SetParent(world.transform, false);
			var enabler = trigger.AddComponent(typeof(BaseTrigger).Assembly.GetType("Tools.ObjectEnabler", true));
			SerializedFields.Set(enabler, "_gameObject", door);
			trigger.AddComponent(PuzzleAssets.GameType("Puzzles.TriggerOnPuzzleSuccess"));
			// One frame lets the new components finish starting before any answer is posted.
			PlayerLoop.RunFrames(1);
			return (world, door);
		}

		private static void Clean(params GameObject[] objects)
		{
			foreach (var go in objects)
				Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ADialShowsItsStartChoiceAndStepsBothWaysWithWrapAround()
		{
			var go = new GameObject("Dial");
			var dial = go.AddComponent<CombinationLockBlockDataContainer>();
			var shown = new List<string>();
			dial.CurrentAnswer.Subscribe(shown.Add).AddTo(go);

			dial.SetValue(new[] { "A", "B", "C", "D" }, 0);
			dial.IncrementChoice(false);
			dial.IncrementChoice(true);
			dial.IncrementChoice(true);
			dial.SetValue(new[] { "A", "B", "C", "D" }, 3);
			dial.IncrementChoice(true);

			// Trace: null before any value, A at index 0, down wraps to D (3), up wraps to A, up
			// to B, reset to D (3), up wraps to A.
			Assert.Equal(new List<string> { null, "A", "D", "A", "B", "D", "A" }, shown);
			Assert.Equal("A", dial.GetAnswer());
			Clean(go);
		}

		[Fact]
		public void ValidatingSendsWhetherTheDialsSpellTheOpenPuzzlesAnswer()
		{
			var puzzle = PuzzleAssets.Lock("427", new[] { 4, 2, 6 });
			using var lockObject = new LockObject(PuzzleAssets.Current(puzzle), 3);
			for (int i = 0; i < 3; i++)
				lockObject.Dials[i].SetValue(puzzle.GetChoices(), puzzle.GetInitIndex(i));

			// Dials start at 4, 2, 6, so "426" is wrong; stepping the last dial up gives "427" and
			// a correct answer.
			lockObject.Validator.Validate();
			lockObject.Dials[2].IncrementChoice(true);
			lockObject.Validator.Validate();

			Assert.Equal(new List<(PuzzleData, bool)> { (puzzle, false), (puzzle, true) }, lockObject.Answers);
		}

		[Fact]
		public void ASuccessOpensTheDoorOfThatPuzzleOnly()
		{
			var chest = PuzzleAssets.Lock("12", new[] { 0, 0 });
			var other = PuzzleAssets.Lock("34", new[] { 0, 0 });
			var (world, door) = WorldWithDoor(chest);

			PuzzleEvents.Instance.NotifyPuzzleAnswer(chest, false);
			// A wrong answer for this puzzle and a right one for another puzzle both leave the
			// door shut.
			PuzzleEvents.Instance.NotifyPuzzleAnswer(other, true);
			Assert.False(door.activeSelf);

			PuzzleEvents.Instance.NotifyPuzzleAnswer(chest, true);
			Assert.True(door.activeSelf);
			Clean(world, door);
		}

		[Fact]
		public void ADestroyedSuccessTriggerNoLongerListens()
		{
			var chest = PuzzleAssets.Lock("12", new[] { 0, 0 });
			var (world, door) = WorldWithDoor(chest);
			// Destroying the world object also destroys the trigger under it, so the success
			// posted next reaches nothing.
			Clean(world);

			PuzzleEvents.Instance.NotifyPuzzleAnswer(chest, true);

			Assert.False(door.activeSelf);
			Clean(door);
		}

		[Fact]
		public void TheAnswerJoinsOnlyTheShownDialsInOrder()
		{
			var puzzle = PuzzleAssets.Lock("31", new[] { 3, 1 });
			using var lockObject = new LockObject(PuzzleAssets.Current(puzzle), 3);
			lockObject.Dials[0].SetValue(PuzzleAssets.Digits, 3);
			lockObject.Dials[1].SetValue(PuzzleAssets.Digits, 1);
			lockObject.Dials[2].SetValue(PuzzleAssets.Digits, 5);
			// With the third dial hidden the code is "31", not "315".
			lockObject.Dials[2].gameObject.SetActive(false);

			lockObject.Validator.Validate();

			Assert.Equal(new List<(PuzzleData, bool)> { (puzzle, true) }, lockObject.Answers);
		}

		[Fact]
		public void WithNoOpenPuzzleValidatingSendsNothing()
		{
			var current = PuzzleAssets.Current();
			using var lockObject = new LockObject(current, 1);
			lockObject.Dials[0].SetValue(PuzzleAssets.Digits, 0);

			// The current variable holds no puzzle, so there is nothing to answer and no event is
			// posted.
			lockObject.Validator.Validate();

			Assert.Empty(lockObject.Answers);
		}

		[Fact]
		public void TheAnswerMustMatchExactlyWithCase()
		{
			var puzzle = PuzzleAssets.Lock("Ab", new[] { 0, 1 }, new[] { "A", "b" });

			Assert.True(puzzle.IsCorrect("Ab"));
			Assert.False(puzzle.IsCorrect("AB"));
			// Comparison is exact: a trailing space or a different case fails.
			Assert.False(puzzle.IsCorrect("Ab "));
			Assert.Equal(2, puzzle.NBlocks);
		}

		[Fact]
		public void TheStartCodeJoinsTheStartChoices()
		{
			var puzzle = PuzzleAssets.Lock("CA", new[] { 2, 0 }, new[] { "A", "B", "C" });

			// Indexes 2 and 0 into A, B, C give "C" then "A".
			Assert.Equal("CA", puzzle.GetInitCode());
			Assert.Equal(2, puzzle.GetInitIndex(0));
		}

		[Fact]
		public void ADisabledClueCountsAsNoClue()
		{
			var sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			// No clue arguments, so both Optionals stay disabled.
			IPuzzleImage none = PuzzleAssets.Lock("1", new[] { 0 });
			IPuzzleText noneText = PuzzleAssets.Lock("1", new[] { 0 });
			var both = PuzzleAssets.Lock("1", new[] { 0 }, textClue: "Look under the bed", imageClue: sprite);

			Assert.False(none.HasImage);
			Assert.Null(none.PuzzleImage);
			Assert.False(noneText.HasText);
			Assert.True(((IPuzzleImage)both).HasImage);
			Assert.Same(sprite, both.PuzzleImage);
			Assert.True(((IPuzzleText)both).HasText);
			Assert.Equal("Look under the bed", (string)both.PuzzleText);
		}
	}
}
