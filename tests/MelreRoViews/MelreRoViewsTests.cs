/*
 * Tests the MelreRo board behaviours on a MelreRoBoard fixture: dragging, dropping, clicking and
 * throwing notes, and the views, sounds, toggles and feedback that react to them. Each test holds
 * its board in a using, so disposal destroys the objects, ends the board's subscriptions and
 * resets the shared options. Pointer input is sent with ExecuteEvents. PlayerLoop.RunFrames puts
 * time between clicks and lets frame-driven updates run. Results are read from slot models through
 * MelreRoBoard.NoteIn and from the board's lists and counters of successes, fails and lives, which
 * start at 3 lives and step 3.
 */
using MelreRo;
using Minigames;
using Tools;
using TMPro;
using UITools.Animation;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.MelreRoViews
{
	/// <summary>
	/// Most game components here are internal, so they are added by type name through
	/// MelreRoBoard.GameType.
	/// </summary>
	public class MelreRoViewsTests
	{
		private static MeaningKanjiNote Meaning(string key) => new MeaningKanjiNote(key, "meaning of " + key, "reading", null);

		private static ReadingKanjiNote Reading(string key) => new ReadingKanjiNote(key, "reading of " + key);

		/// <summary>
		/// An intruder is any note keyed by Garbage.GarbageKey; here it is a meaning note.
		/// </summary>
		private static IKanjiNote Intruder() => Meaning(Garbage.GarbageKey);

		[Fact]
		public void DraggingANoteOntoOneOfItsWordStacksThemAndEmptiesTheSource()
		{
			using var board = new MelreRoBoard();
			var meaning = Meaning("sun");
			var reading = Reading("sun");
			var source = board.Slot(meaning);
			// The target sits at (40, 20) so that the success position can be checked.
			var target = board.Slot(reading, new Vector3(40, 20, 0));

			// The three drag events are sent one at a time so that state can be checked between
			// begin-drag and drop.
			var data = new PointerEventData(null) { pointerDrag = source };
			ExecuteEvents.Execute<IBeginDragHandler>(source, data, (h, e) => h.OnBeginDrag((PointerEventData)e));
			Assert.Same(meaning, board.Dragged.Value);
			// Beginning the drag publishes the dragged note and hides the source by setting its
			// alpha to 0.
			Assert.Equal(0f, source.GetComponent<CanvasGroup>().alpha);

			// The drop goes to the slot, the note object's parent, which holds the drop handler
			// and the container.
			ExecuteEvents.Execute<IDropHandler>(target.transform.parent.gameObject, data, (h, e) => h.OnDrop((PointerEventData)e));
			ExecuteEvents.Execute<IEndDragHandler>(source, data, (h, e) => h.OnEndDrag((PointerEventData)e));

			var stack = Assert.IsType<StackedKanjiNote>(MelreRoBoard.NoteIn(target));
			// The stack lists the target's note first and the dropped note second, and the source
			// slot becomes an EmptyNote.
			Assert.Equal(new IKanjiNote[] { reading, meaning }, stack.KanjiNotes);
			Assert.IsType<EmptyNote>(MelreRoBoard.NoteIn(source));
			// The success carries the dropped note and the target position as a Vector2: (40, 20,
			// 0) becomes (40, 20).
			Assert.Equal((meaning, new Vector2(40, 20)), Assert.Single(board.Successes));
			Assert.Equal(1, board.MinigameSuccesses);
			Assert.Equal(3, board.Life.Value);
			Assert.Null(board.Dragged.Value);
			// After the drag ends the dragged note is cleared and the source alpha is back to 1.
			Assert.Equal(1f, source.GetComponent<CanvasGroup>().alpha);
		}

		[Fact]
		public void DroppingOnAnotherWordCostsALifeAndMovesNothing()
		{
			using var board = new MelreRoBoard();
			var source = board.Slot(Meaning("sun"));
			var target = board.Slot(Reading("moon"));

			MelreRoBoard.DragAndDrop(source, target.transform.parent.gameObject);

			// A note of another word costs one life (3 to 2) and one fail, and both slots keep
			// their notes.
			Assert.Equal(2, board.Life.Value);
			Assert.Equal(1, board.Fails);
			Assert.Empty(board.Successes);
			Assert.IsType<MeaningKanjiNote>(MelreRoBoard.NoteIn(source));
			Assert.IsType<ReadingKanjiNote>(MelreRoBoard.NoteIn(target));
		}

		[Fact]
		public void DroppingOnAnEmptySlotSwapsAndTheBinTakesOnlyIntruders()
		{
			using var board = new MelreRoBoard();
			var note = Meaning("sun");
			var intruder = Intruder();
			var source = board.Slot(note);
			var empty = board.Slot(new EmptyNote());
			var intruderSlot = board.Slot(intruder);
			var bin = board.Bin();

			// Dropping on an empty slot swaps the two and reports no success.
			MelreRoBoard.DragAndDrop(source, empty.transform.parent.gameObject);
			Assert.Same(note, MelreRoBoard.NoteIn(empty));
			Assert.IsType<EmptyNote>(MelreRoBoard.NoteIn(source));
			Assert.Empty(board.Successes);

			// The moved note, now in the former empty slot, is a word, so binning it costs a life
			// and it stays put.
			MelreRoBoard.DragAndDrop(empty, bin);
			Assert.Equal(2, board.Life.Value);
			Assert.Same(note, MelreRoBoard.NoteIn(empty));

			MelreRoBoard.DragAndDrop(intruderSlot, bin);
			Assert.IsType<EmptyNote>(MelreRoBoard.NoteIn(intruderSlot));
			Assert.IsType<Garbage>(MelreRoBoard.NoteIn(bin));
			// The intruder leaves its slot, the bin keeps its Garbage, and the one success carries
			// the intruder.
			Assert.Same(intruder, Assert.Single(board.Successes).note);
		}

		[Fact]
		public void ClickingOneNoteThenAnotherOfItsWordMatchesThem()
		{
			using var board = new MelreRoBoard();
			var first = board.Slot(Meaning("sun"));
			var second = board.Slot(Reading("sun"));

			// The first click selects the slot's note.
			MelreRoBoard.Click(first);
			Assert.Same(MelreRoBoard.NoteIn(first), board.Selected.Value);
			// The 20 frames put the clicks past the double-click threshold, so they count as
			// single clicks.
			PlayerLoop.RunFrames(20);
			// Clicking the selected note again clears the selection.
			MelreRoBoard.Click(first);
			Assert.Null(board.Selected.Value);

			PlayerLoop.RunFrames(20);
			MelreRoBoard.Click(first);
			PlayerLoop.RunFrames(20);
			// Selecting a note and clicking one of its word matches them as a drop would: stack in
			// the second slot, first slot emptied, one success.
			MelreRoBoard.Click(second);

			Assert.IsType<StackedKanjiNote>(MelreRoBoard.NoteIn(second));
			Assert.IsType<EmptyNote>(MelreRoBoard.NoteIn(first));
			Assert.Null(board.Selected.Value);
			Assert.Single(board.Successes);
		}

		[Fact]
		public void ADoubleClickThrowsAnIntruderAwayWhenTheOptionIsOn()
		{
			using var board = new MelreRoBoard();
			var intruder = board.Slot(Intruder());
			var word = board.Slot(Meaning("sun"));

			// Two clicks with no frame in between make a double click; with the option off the
			// intruder stays.
			MelreRoBoard.Click(intruder);
			MelreRoBoard.Click(intruder);
			Assert.IsType<MeaningKanjiNote>(MelreRoBoard.NoteIn(intruder));

			MelreRoOptions.Instance.DoubleClickGarbage.Value = true;
			PlayerLoop.RunFrames(20);
			MelreRoBoard.Click(intruder);
			MelreRoBoard.Click(intruder);
			// With the option on, the double click bins the intruder, clears the selection and
			// counts one success.
			Assert.IsType<EmptyNote>(MelreRoBoard.NoteIn(intruder));
			Assert.Null(board.Selected.Value);
			Assert.Single(board.Successes);

			// A word thrown away costs a life.
			PlayerLoop.RunFrames(20);
			MelreRoBoard.Click(word);
			MelreRoBoard.Click(word);
			// Life goes from 3 to 2 and the word stays in its slot.
			Assert.Equal(2, board.Life.Value);
			Assert.IsType<MeaningKanjiNote>(MelreRoBoard.NoteIn(word));
		}

		[Fact]
		public void ThrowingAWordAwayIsFreeOnceEveryIntruderIsFoundAndTheClueShows()
		{
			using var board = new MelreRoBoard();
			var word = board.Slot(Meaning("sun"));
			// The round has no intruders, so every intruder is found from the start.
			board.Notes.SetValue(new IKanjiNote[] { Meaning("sun"), Reading("sun") });
			PlayerLoop.RunFrames(3);
			// The thrower is reached through ITriggerable and triggered directly, with no click.
			var thrower = (ITriggerable)word.GetComponent(MelreRoBoard.GameType("KanjiNoteGarbageThrower"));

			thrower.Trigger(word);
			// At step 3 the clue still shows, and with every intruder found the throw costs no
			// life.
			Assert.Equal(3, board.Life.Value);

			board.Step.SetValue(10);
			thrower.Trigger(word);
			// At step 10 the clue is no longer allowed, so throwing a word costs a life and counts
			// a fail.
			Assert.Equal(2, board.Life.Value);
			Assert.Equal(1, board.Fails);
		}

		[Fact]
		public void TheGarbageButtonBinsTheSelectedIntruderAndCostsALifeForAWord()
		{
			using var board = new MelreRoBoard();
			var intruder = board.Slot(Intruder());
			var word = board.Slot(Meaning("sun"));
			var buttonObject = MelreRoBoard.Child(board.Root, "GarbageButton");
			var button = buttonObject.AddComponent<Button>();
			var garbage = buttonObject.AddComponent(MelreRoBoard.GameType("KanjiNoteGarbageButton"));
			SerializedFields.Set(garbage, "_selectedNote", board.Selected);
			SerializedFields.Set(garbage, "_gameLife", board.Life);
			SerializedFields.Set(garbage, "_events", board.Events);
			// One frame lets the button component start before the first click.
			PlayerLoop.RunFrames(1);

			button.onClick.Invoke();
			// With nothing selected the button does nothing.
			Assert.Equal(3, board.Life.Value);

			MelreRoBoard.Click(intruder);
			button.onClick.Invoke();
			Assert.IsType<EmptyNote>(MelreRoBoard.NoteIn(intruder));
			Assert.Null(board.Selected.Value);
			Assert.Single(board.Successes);

			MelreRoBoard.Click(word);
			button.onClick.Invoke();
			Assert.Equal(2, board.Life.Value);
			Assert.IsType<MeaningKanjiNote>(MelreRoBoard.NoteIn(word));
			// The word stays, yet the selection is cleared after the failed throw.
			Assert.Null(board.Selected.Value);
		}

		[Fact]
		public void TheIntruderTextShowsFoundOverTotalWhileTheClueIsAllowed()
		{
			using var board = new MelreRoBoard();
			var textObject = MelreRoBoard.Child(board.Root, "Intruders");
			var text = textObject.AddComponent<TextMeshProUGUI>();
			var view = textObject.AddComponent<global::MelreRo.Views.IntrudersTextView>();
			var completed = new Color(0f, 1f, 0f, 1f);
			SerializedFields.Set(view, "_step", board.Step);
			SerializedFields.Set(view, "_config", board.Config);
			SerializedFields.Set(view, "_completedColor", completed);
			board.Notes.SetValue(new IKanjiNote[] { Meaning("sun"), Reading("sun"), Intruder() });
			PlayerLoop.RunFrames(3);
			// The text shows found over total intruders: 0 of 1.
			Assert.Equal("0/1", text.text);

			MelreRoEvents.Instance.NotifySuccess(Intruder(), Vector2.zero);
			Assert.Equal("1/1", text.text);
			// Finding the only intruder gives 1/1 in the completed colour.
			Assert.Equal(completed, text.color);

			board.Step.SetValue(10);
			board.Notes.SetValue(new IKanjiNote[] { Meaning("moon"), Intruder() });
			PlayerLoop.RunFrames(3);
			// From step 10 the clue is not allowed, so the text shows "?" in place of the count.
			Assert.Equal("?", text.text);
		}

		[Fact]
		public void TheNoteShowsOneSheetPerStackedNoteAndHidesWhenEmpty()
		{
			using var board = new MelreRoBoard();
			// The switcher goes on the slot, which holds the container, not on the note child.
			var slot = board.Slot(Meaning("sun")).transform.parent.gameObject;
			var content = MelreRoBoard.Child(slot, "Content");
			var sheets = new[] { MelreRoBoard.Child(slot, "Sheet1"), MelreRoBoard.Child(slot, "Sheet2") };
			var switcher = slot.AddComponent<global::MelreRo.Views.KanjiNoteViewSwitcher>();
			SerializedFields.Set(switcher, "_noteContent", content);
			SerializedFields.Set(switcher, "_stackedNotes", sheets);
			PlayerLoop.RunFrames(1);
			// A single note shows no extra sheet.
			Assert.False(sheets[0].activeSelf);

			// The outer stack holds two entries, one of them a stack of two notes; both sheets are
			// expected active.
			var stack = new StackedKanjiNote(new IKanjiNote[] { new StackedKanjiNote(new IKanjiNote[] { Meaning("sun"), Reading("sun") }), Meaning("sun") });
			slot.GetComponent<ModelContainer>().SetValue(stack);
			Assert.True(sheets[0].activeSelf);
			Assert.True(sheets[1].activeSelf);

			slot.GetComponent<ModelContainer>().SetValue(new EmptyNote());
			// An EmptyNote hides the note content.
			Assert.False(content.activeSelf);
		}

		[Fact]
		public void ANoteHoveredDuringADragIsTintedUntilTheDragEnds()
		{
			using var board = new MelreRoBoard();
			var note = board.Slot(Meaning("sun"));
			var image = note.AddComponent<Image>();
			var switcher = note.AddComponent<global::MelreRo.Views.KanjiNoteColorSwitcherOnDragOver>();
			var highlight = new Color(1f, 0.5f, 0f, 1f);
			SerializedFields.Set(switcher, "_draggedNote", board.Dragged);
			SerializedFields.Set(switcher, "_highlightColor", highlight);
			note.SetActive(false);
			// Toggling the object runs OnEnable again now that the fields are set.
			note.SetActive(true);

			ExecuteEvents.Execute(note, new PointerEventData(null), ExecuteEvents.pointerEnterHandler);
			// Hovering with no drag leaves the image white.
			Assert.Equal(Color.white, image.color);

			board.Dragged.SetValue(Reading("sun"));
			ExecuteEvents.Execute(note, new PointerEventData(null), ExecuteEvents.pointerEnterHandler);
			Assert.Equal(highlight, image.color);
			board.Dragged.SetValue(null);
			// Clearing the dragged note restores white with no pointer exit sent.
			Assert.Equal(Color.white, image.color);
		}

		[Fact]
		public void TheSelectedNoteWearsTheSelectedMaterial()
		{
			using var board = new MelreRoBoard();
			var note = board.Slot(Meaning("sun"));
			var other = board.Slot(Reading("moon"));
			var material = new Material();
			var image = note.AddComponent<Image>();
			// The object is inactive while the view is added, so its Awake waits until both fields
			// are set.
			note.SetActive(false);
			SerializedFields.Set(note.AddComponent(MelreRoBoard.GameType("KanjiNoteSelectedView")), "_selectedNote", board.Selected);
			SerializedFields.Set(note.GetComponent(MelreRoBoard.GameType("KanjiNoteSelectedView")), "_selectedMaterial", material);
			note.SetActive(true);

			MelreRoBoard.Click(note);
			Assert.Same(material, image.material);
			PlayerLoop.RunFrames(20);
			MelreRoBoard.Click(other);
			// Selecting another note takes the selected material off this one.
			Assert.NotSame(material, image.material);
		}

		[Fact]
		public void ASuccessPlaysTheBinSoundForAnIntruderAndTheDropSoundOtherwise()
		{
			using var board = new MelreRoBoard();
			// Each clip is 4410 mono samples at 44100 Hz, a tenth of a second.
			var binClip = AudioClip.Create("bin", 4410, 1, 44100, false);
			var dropClip = AudioClip.Create("drop", 4410, 1, 44100, false);
			var soundObject = MelreRoBoard.Child(board.Root, "Sounds");
			soundObject.SetActive(false);
			var source = soundObject.AddComponent<AudioSource>();
			var handler = soundObject.AddComponent(MelreRoBoard.GameType("MelreRoDropNoteSoundHandler"));
			// The two sounds use distinct Addressables keys, so each clip can be told apart.
			SerializedFields.Set(handler, "_garbageSuccess", Sound("melrero094-bin", binClip));
			SerializedFields.Set(handler, "_dropSound", Sound("melrero094-drop", dropClip));
			soundObject.SetActive(true);

			MelreRoEvents.Instance.NotifySuccess(Intruder(), Vector2.zero);
			PlayerLoop.RunFrames(2);
			// An intruder success plays only the bin clip.
			Assert.Equal(new[] { binClip }, source.OneShots);

			MelreRoEvents.Instance.NotifySuccess(Meaning("sun"), Vector2.zero);
			PlayerLoop.RunFrames(2);
			// A word success adds the drop clip after the bin clip.
			Assert.Equal(new[] { binClip, dropClip }, source.OneShots);
		}

		[Fact]
		public void TheOptionTogglesSetTheMelreRoOptions()
		{
			using var board = new MelreRoBoard();
			var toggles = MelreRoBoard.Child(board.Root, "Toggles");
			var garbage = Toggle(toggles, "MelreRoGarbageClickOptionToggle");
			var mute = Toggle(toggles, "MelreRoMuteMusicOptionToggle");
			var zen = Toggle(toggles, "MelreRoZenModeOptionToggle");

			garbage.isOn = true;
			mute.isOn = true;
			// Turning on the garbage and mute toggles sets those options at once; zen stays false.
			Assert.True(MelreRoOptions.Instance.DoubleClickGarbage.Value);
			Assert.True(MelreRoOptions.Instance.MuteMusic.Value);
			Assert.False(MelreRoOptions.Instance.ZenMode.Value);

			MelreRoOptions.Instance.ZenMode.Value = true;
			// Setting the option moves the toggle, so the binding works both ways.
			Assert.True(zen.isOn);
		}

		[Fact]
		public void TheCheatButtonSendsTheMissingSuccessesOnePerFrame()
		{
			using var board = new MelreRoBoard();
			// Two words of two notes and one intruder need three successes: one join per word and
			// one throw.
			board.Notes.SetValue(new IKanjiNote[] { Meaning("sun"), Reading("sun"), Meaning("moon"), Reading("moon"), Intruder() });
			PlayerLoop.RunFrames(1);
			// One success is already made, so two are missing.
			MelreRoEvents.Instance.NotifySuccess(Reading("sun"), Vector2.zero);
			var buttonObject = MelreRoBoard.Child(board.Root, "Cheat");
			var button = buttonObject.AddComponent<Button>();
			buttonObject.AddComponent(MelreRoBoard.GameType("MelreRoCheatButton"));
			PlayerLoop.RunFrames(1);

			button.onClick.Invoke();
			// The click sends the first missing success at once: 1 + 1 = 2.
			Assert.Equal(2, board.Successes.Count);
			PlayerLoop.RunFrames(3);

			Assert.Equal(3, board.Successes.Count);
			// Later frames send the last success; with 3 of 3 done the step goes from 3 to 4.
			Assert.Equal(4, board.Step.Value);
		}

		private static GameSound Sound(string key, AudioClip clip)
		{
			// The clip is registered with Addressables under the key, and a GameSound wraps a
			// reference to that key.
			Addressables.Register(key, clip);
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio(key));
			return sound;
		}

		private static Toggle Toggle(GameObject parent, string view)
		{
			var go = MelreRoBoard.Child(parent, view);
			var toggle = go.AddComponent<Toggle>();
			// The Toggle is added before the named option component, so both are on one object.
			go.AddComponent(MelreRoBoard.GameType(view));
			return toggle;
		}
	}
}
namespace Tests.MelreRoViews
{
	/// <summary>
	/// Checks the short feedback effects on a board: score pops, the character's reaction and the
	/// take and drop sounds.
	/// </summary>
	public class MelreRoFeedbackTests
	{
		[Fact]
		public void AScoreIncreasePopsAFadingPlusAtTheSuccessPosition()
		{
			using var board = new MelreRoBoard();
			var score = ScriptableObject.CreateInstance<GameScoreVariable>();
			// The pooled prefab has a FadeAnimator on its root and a text child that shows the
			// amount.
			var prefab = Prefabs.Create("ScorePop");
			prefab.AddComponent<RectTransform>();
			prefab.AddComponent<FadeAnimator>();
			MelreRoBoard.Child(prefab, "Text").AddComponent<TextMeshProUGUI>();
			var displayerObject = MelreRoBoard.Child(board.Root, "Scores");
			// The displayer object is inactive while the pool and displayer fields are set.
			displayerObject.SetActive(false);
			var pool = displayerObject.AddComponent<PrefabBasedPoolHandler>();
			var container = MelreRoBoard.Child(displayerObject, "Pops");
			SerializedFields.Set(pool, "_prefab", prefab);
			SerializedFields.Set(pool, "_container", container);
			SerializedFields.Set(displayerObject.AddComponent<global::MelreRo.Views.MelreRoScoreIncreaseDisplayer>(), "_score", score);
			displayerObject.SetActive(true);

			MelreRoEvents.Instance.NotifySuccess(new ReadingKanjiNote("sun", "hi"), new Vector2(10, 20));
			// The success position is sent before the score rises by 50, and the pop is expected
			// to appear at that position.
			score.Increment(50);
			PlayerLoop.RunFrames(2);

			var pop = container.GetComponentInChildren<FadeAnimator>().gameObject;
			Assert.Equal("+50", pop.GetComponentInChildren<TMP_Text>().text);
			// The pop shows "+50" at (10, 20, 0).
			Assert.Equal(new Vector3(10, 20, 0), pop.transform.position);
			PlayerLoop.RunFrames(30);
			// After 30 frames the fade has ended and the pop is inactive.
			Assert.False(pop.activeSelf);
		}

		[Fact]
		public void ANoteDroppedOnTheCharacterShowsAReactionThatFadesAway()
		{
			using var board = new MelreRoBoard();
			var reactions = ScriptableObject.CreateInstance<StringArrayDataHolder>();
			// With a single possible reaction the shown text is fixed.
			reactions.SetValue(new[] { "Not for me!" });
			var npc = MelreRoBoard.Child(board.Root, "Npc");
			npc.SetActive(false);
			var bubble = MelreRoBoard.Child(npc, "Bubble");
			var group = bubble.AddComponent<CanvasGroup>();
			var text = bubble.AddComponent<TextMeshProUGUI>();
			var displayer = npc.AddComponent<global::MelreRo.Views.NPCNoteDropReactionDisplayer>();
			SerializedFields.Set(displayer, "_possibleReactions", reactions);
			SerializedFields.Set(displayer, "_draggedNote", board.Dragged);
			SerializedFields.Set(displayer, "_canvasGroup", group);
			SerializedFields.Set(displayer, "_text", text);
			npc.SetActive(true);
			var note = board.Slot(new ReadingKanjiNote("sun", "hi"));

			// The note is dropped on the character object itself.
			MelreRoBoard.DragAndDrop(note, npc);
			PlayerLoop.RunFrames(2);
			Assert.Equal("Not for me!", text.text);
			Assert.Equal(1f, group.alpha);
			PlayerLoop.RunFrames(100);
			// The bubble shows at full alpha and has faded to 0 within 100 frames.
			Assert.Equal(0f, group.alpha);
		}

		[Fact]
		public void TakingAndDroppingANotePlayTheirSounds()
		{
			using var board = new MelreRoBoard();
			var take = AudioClip.Create("take", 4410, 1, 44100, false);
			var drop = AudioClip.Create("drop", 4410, 1, 44100, false);
			var sounds = MelreRoBoard.Child(board.Root, "Sounds");
			sounds.SetActive(false);
			// One handler plays both the take and the drop sound; the other only the take sound.
			// Each uses its own key.
			var both = MelreRoBoard.Child(sounds, "TakeDrop");
			var bothSource = both.AddComponent<AudioSource>();
			var takeDrop = both.AddComponent<global::MelreRo.Views.TakeDropNoteSoundHandler>();
			SerializedFields.Set(takeDrop, "_draggedNote", board.Dragged);
			SerializedFields.Set(takeDrop, "_takeSound", Sound("melrero094-take", take));
			SerializedFields.Set(takeDrop, "_dropSound", Sound("melrero094-drop2", drop));
			var takeOnly = MelreRoBoard.Child(sounds, "Take");
			var takeSource = takeOnly.AddComponent<AudioSource>();
			var takeHandler = takeOnly.AddComponent(MelreRoBoard.GameType("TakeNoteSoundHandler"));
			SerializedFields.Set(takeHandler, "_draggedNote", board.Dragged);
			SerializedFields.Set(takeHandler, "_takeSound", Sound("melrero094-take2", take));
			sounds.SetActive(true);
			var note = board.Slot(new ReadingKanjiNote("sun", "hi"));

			// The board root holds no drop handler, so only the sounds of taking and dropping are
			// checked.
			MelreRoBoard.DragAndDrop(note, board.Root);
			PlayerLoop.RunFrames(2);

			Assert.Equal(new[] { take, drop }, bothSource.OneShots);
			// The take-only handler plays nothing on the drop.
			Assert.Equal(new[] { take }, takeSource.OneShots);
		}

		private static GameSound Sound(string key, AudioClip clip)
		{
			// The clip is registered under its key and a GameSound wraps a reference to it. Each
			// key is used once in this document.
			Addressables.Register(key, clip);
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio(key));
			return sound;
		}
	}
}
