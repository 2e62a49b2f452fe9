/*
 * Tests the MelreRo rules away from the board views. They cover which kanji notes match, how
 * intruders relate to the Garbage note, the step parameters GameConfig gives with and without zen
 * mode, and the components that count intruders and advance the step as success notifications
 * arrive. Notes are built by helpers keyed by word; an intruder is any note keyed by
 * Garbage.GarbageKey. MelreRoEvents.Instance and MelreRoOptions.Instance are shared between tests,
 * so the test that changes an option resets it in finally. Scene objects are freed with
 * DestroyImmediate because most tests run no frame afterwards.
 */
using System;
using System.Collections.Generic;
using MelreRo;
using Minigames;
using Tests.AudioTools;
using Tests.Tools;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.MelreRo
{
	public class MelreRoTests
	{
		/// <summary>
		/// Notes of one word share the key; "sun" and "moon" make two different words.
		/// </summary>
		private static MeaningKanjiNote Meaning(string key) => new MeaningKanjiNote(key, "meaning of " + key, "reading", null);

		private static ReadingKanjiNote Reading(string key) => new ReadingKanjiNote(key, "reading of " + key);

		/// <summary>
		/// A fresh ZenModeReactiveVariable per call keeps configs from sharing zen state; it is set
		/// into the private _zenMode field by reflection.
		/// </summary>
		private static GameConfig Config(bool zen = false)
		{
			var zenMode = ScriptableObject.CreateInstance<ZenModeReactiveVariable>();
			zenMode.SetValue(zen);
			var config = ScriptableObject.CreateInstance<GameConfig>();
			SerializedFields.Set(config, "_zenMode", zenMode);
			return config;
		}

		[Fact]
		public void NotesOfOneWordMatchAndNotesOfOthersDoNot()
		{
			// Notes of different kinds match when their keys agree, and a Garbage matches no
			// ordinary note.
			Assert.True(Meaning("sun").IsMatching(Reading("sun")));
			Assert.True(Reading("sun").IsMatching(new ImageKanjiNote("sun", null, "hi", null)));
			Assert.False(Meaning("sun").IsMatching(Reading("moon")));
			Assert.False(Meaning("sun").IsMatching(new Garbage()));
		}

		[Fact]
		public void AnIntruderMatchesOnlyTheGarbageAndTheGarbageOnlyIntruders()
		{
			var intruder = Meaning(Garbage.GarbageKey);
			var otherIntruder = Reading(Garbage.GarbageKey);

			Assert.True(intruder.IsIntruder());
			Assert.True(intruder.IsMatching(new Garbage()));
			// These two intruders share GarbageKey yet do not match each other, so matching is
			// more than a key comparison.
			Assert.False(intruder.IsMatching(otherIntruder));
			Assert.True(new Garbage().IsMatching(intruder));
			Assert.False(new Garbage().IsMatching(Meaning("sun")));
			// An EmptyNote accepts an intruder as well.
			Assert.True(new EmptyNote().IsMatching(intruder));
		}

		[Fact]
		public void NotesAndIntrudersGrowWithTheStep()
		{
			var config = Config();

			// Step 1 asks for 6 notes and no intruder. Step 5 gives 10 notes, 2 intruders and
			// words of more than two notes. Step 12 gives 12 notes and 3 intruders, with the
			// complex algorithm, and intruders need not be words.
			var first = config.GetStepParameters(1);
			Assert.Equal(6, first.MaxElements);
			Assert.Equal(0, first.MaxIntruders);
			Assert.False(first.AllowMoreThanTwoMatchesPerWord);

			var fifth = config.GetStepParameters(5);
			Assert.Equal(10, fifth.MaxElements);
			Assert.Equal(2, fifth.MaxIntruders);
			Assert.True(fifth.AllowMoreThanTwoMatchesPerWord);
			Assert.False(fifth.UseComplexAlgo);
			Assert.False(fifth.IntrudersNotNecessaryWords);

			var late = config.GetStepParameters(12);
			Assert.Equal(12, late.MaxElements);
			Assert.Equal(3, late.MaxIntruders);
			Assert.True(late.UseComplexAlgo);
			Assert.True(late.IntrudersNotNecessaryWords);
		}

		[Fact]
		public void TheIntruderClueShowsUntilItsStepAndNeverInZenMode()
		{
			// The clue shows at step 9 and not at step 10; zen mode hides it even at step 1.
			Assert.True(Config().CanDisplayIntruderClue(9));
			Assert.False(Config().CanDisplayIntruderClue(10));
			Assert.False(Config(zen: true).CanDisplayIntruderClue(1));
		}

		[Fact]
		public void ZenModeUsesTheLastStepsRulesWhateverTheStep()
		{
			// In zen mode, step 1 gets the same values the test above expects at step 12.
			var parameters = Config(zen: true).GetStepParameters(1);

			Assert.Equal(12, parameters.MaxElements);
			Assert.Equal(3, parameters.MaxIntruders);
			Assert.True(parameters.AllowMoreThanTwoMatchesPerWord);
			Assert.True(parameters.UseComplexAlgo);
			Assert.True(parameters.IntrudersNotNecessaryWords);
		}

		[Fact]
		public void TheCounterCountsIntrudersFoundInTheRoundAndStartsAgainOnTheNext()
		{
			var round = new GameObject("Round");
			var data = round.AddComponent<KanjiNotesDataContainer>();
			var counter = new GameObject("Counter");
			counter.transform.SetParent(round.transform);
			var intruders = counter.AddComponent<IntrudersCounter>();
			try
			{
				// This first frame starts the counter before any round data exists.
				PlayerLoop.RunFrames(1);
				data.SetValue(new IKanjiNote[] { Meaning("sun"), Reading("sun"), Meaning(Garbage.GarbageKey), Reading(Garbage.GarbageKey) });
				// Two frames let the counter read the new notes: 2 intruders in total, none found
				// yet.
				PlayerLoop.RunFrames(2);
				Assert.Equal(2, intruders.TotalIntruders);
				Assert.Equal(0, intruders.CurrentIntruders.Value);
				Assert.False(intruders.FoundAllIntruders());

				// A success with a word note leaves the count at 0; only intruder successes count.
				MelreRoEvents.Instance.NotifySuccess(Reading("sun"), Vector2.zero);
				Assert.Equal(0, intruders.CurrentIntruders.Value);
				MelreRoEvents.Instance.NotifySuccess(Meaning(Garbage.GarbageKey), Vector2.zero);
				MelreRoEvents.Instance.NotifySuccess(Reading(Garbage.GarbageKey), Vector2.zero);
				Assert.Equal(2, intruders.CurrentIntruders.Value);
				Assert.True(intruders.FoundAllIntruders());

				// A new round resets both numbers. With no intruders, 0 of 0 counts as all found.
				data.SetValue(new IKanjiNote[] { Meaning("moon"), Reading("moon") });
				PlayerLoop.RunFrames(2);
				Assert.Equal(0, intruders.TotalIntruders);
				Assert.Equal(0, intruders.CurrentIntruders.Value);
				Assert.True(intruders.FoundAllIntruders());
			}
			finally
			{
				Object.DestroyImmediate(round);
			}
		}

		[Fact]
		public void TheStepAdvancesOnceEveryNoteOfTheRoundIsMatchedOrBinned()
		{
			var step = ScriptableObject.CreateInstance<IntReactiveVariable>();
			// Starting at 3 makes the advance to 4 visible.
			step.SetValue(3);
			var round = new GameObject("Round");
			var data = round.AddComponent<KanjiNotesDataContainer>();
			var validator = round.AddComponent<NextStepValidator>();
			SerializedFields.Set(validator, "_step", step);
			try
			{
				PlayerLoop.RunFrames(1);
				// Three notes of one word and one intruder: two joins and one throw.
				data.SetValue(new IKanjiNote[] { Meaning("sun"), Reading("sun"), new ImageKanjiNote("sun", null, "hi", null), Meaning(Garbage.GarbageKey) });
				// No frame runs after SetValue, so SuccessNeeded is expected to be ready at once.
				Assert.Equal(3, validator.SuccessNeeded);

				MelreRoEvents.Instance.NotifySuccess(Reading("sun"), Vector2.zero);
				// Successes are counted per notification, so the same note sent twice counts as 2.
				MelreRoEvents.Instance.NotifySuccess(Reading("sun"), Vector2.zero);
				Assert.Equal(2, validator.CurrentSuccess);
				Assert.Equal(3, step.Value);

				MelreRoEvents.Instance.NotifySuccess(Meaning(Garbage.GarbageKey), Vector2.zero);
				// The third success reaches SuccessNeeded and the step goes from 3 to 4.
				Assert.Equal(4, step.Value);

				data.SetValue(new IKanjiNote[] { Meaning("moon"), Reading("moon") });
				// One word of two notes needs one join, and the success count restarts at 0.
				Assert.Equal(1, validator.SuccessNeeded);
				Assert.Equal(0, validator.CurrentSuccess);
			}
			finally
			{
				Object.DestroyImmediate(round);
			}
		}

		[Fact]
		public void TheDragGhostShowsTheDraggedNoteAndTheBinHoldsTheGarbage()
		{
			var dragged = ScriptableObject.CreateInstance<KanjiNoteReactiveVariable>();
			var ghost = new GameObject("Ghost");
			var ghostModel = ghost.AddComponent<ModelContainer>();
			var setter = ghost.AddComponent<DraggedNoteDataSetter>();
			SerializedFields.Set(setter, "_container", ghostModel);
			SerializedFields.Set(setter, "_draggedNote", dragged);
			var bin = new GameObject("Bin");
			bin.AddComponent<GarbageModelSetter>();
			try
			{
				// The test adds no ModelContainer to the bin, yet it expects one holding a Garbage
				// before any frame runs.
				Assert.IsType<Garbage>(bin.GetComponent<ModelContainer>().GetValue<IKanjiNote>());

				PlayerLoop.RunFrames(1);
				var note = Meaning("sun");
				dragged.SetValue(note);
				Assert.Same(note, ghostModel.GetValue<IKanjiNote>());
				// Clearing the dragged note also clears the ghost's model.
				dragged.SetValue(null);
				Assert.Null(ghostModel.GetValue<IKanjiNote>());
			}
			finally
			{
				Object.DestroyImmediate(ghost);
				Object.DestroyImmediate(bin);
			}
		}

		[Fact]
		public void TheSelectionKeepsTheSlotItCameFrom()
		{
			var selected = ScriptableObject.CreateInstance<SelectedKanjiNoteVariable>();
			var slot = new GameObject("Slot").AddComponent<ModelContainer>();
			var seen = new List<IKanjiNote>();
			// The subscription gets the current value first, so seen starts with null.
			using var subscription = selected.Property.Subscribe(seen.Add);
			var note = Meaning("sun");

			selected.SetValue(note, slot);
			selected.SetValue(note, slot);
			// The repeated SetValue adds nothing to seen, while forceNotify reports the same note
			// again: null, note, note.
			selected.SetValue(note, slot, forceNotify: true);

			Assert.Same(slot, selected.OriginModel);
			Assert.Equal(new IKanjiNote[] { null, note, note }, seen);
			Object.DestroyImmediate(slot.gameObject);
		}

		[Fact]
		public void TheMuteOptionMutesTheMinigameMusic()
		{
			using var music = new MusicScene();
			var source = music.Source;
			var muter = music.NewObject("Muter");
			// The muter is added while inactive so that its _events field can be set before it
			// wakes.
			muter.SetActive(false);
			// The true argument makes GetType throw if the type is not found.
			muter.AddComponent(typeof(IntrudersCounter).Assembly.GetType("MelreRo.MelreRoMusicMuter", true));
			SerializedFields.Set(muter.GetComponent<MinigameMusicMuter>(), "_events", ScriptableObject.CreateInstance<MinigameEvents>());
			try
			{
				MelreRoOptions.Instance.MuteMusic.Value = true;
				// The option is on before activation, so the muter is expected to apply the
				// current value when it starts.
				muter.SetActive(true);
				PlayerLoop.RunFrames(1);
				Assert.True(source.mute);

				MelreRoOptions.Instance.MuteMusic.Value = false;
				// Turning the option off unmutes the source at once, with no frame in between.
				Assert.False(source.mute);
			}
			finally
			{
				// The options instance is shared, so it is reset for the tests that follow.
				MelreRoOptions.Instance.MuteMusic.Value = false;
			}
		}
	}
}
