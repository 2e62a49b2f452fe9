/*
 * Tests option and HUD components of the game in a story scene. Each test builds the objects and
 * assets a component reads and fills its fields by name, through scene.Add or Set, with components
 * internal to the game named by type string. It then opens screens, changes options, inputs or
 * saves, and runs a few player-loop frames before reading the result. Shared singletons such as
 * GameOptions, AudioEvents and VirtualControllerOption are changed inside the tests; only the
 * controller mode is put back at the end.
 */
using System.Linq;
using ActionSequence;
using AudioTools;
using InputTools;
using MobileController;
using SceneTools.CutScene;
using Tests.ActionSequence;
using Tests.Analytics;
using Tests.AudioTools;
using Tests.Tutorial;
using Tools;
using Tools2D.Direction;
using Tools2D.Interaction;
using UIFlow;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Story.StoryScene;

namespace Tests.CYRENO.Story
{
	/// <summary>
	/// The game's options and HUD helpers: the voice option, the music under the screens, the home
	/// button and the interactor under screens, sequences and inputs, the joystick tutorial, the
	/// analytics loggers, the word list's filter toggles.
	/// </summary>
	public class HudTests
	{
		[Fact]
		public void TheVoiceOptionMutesTextsAndTheMusicFollowsTheOpenScreens()
		{
			using var scene = new StoryScene();
			using var music = new MusicScene();
			var texts = scene.Object("Dialogue").AddComponent<GameTextDataContainer>();
			// The muter comes with an AudioSource, and the clips played as one-shots on that
			// source are what the assertions read.
			var voice = scene.Add(typeof(GameTextAudioMuterAccordingToOption), texts.gameObject, false).GetComponent<AudioSource>();
			// A 0.1 s clip, 4410 samples at 44100 Hz, is registered with Addressables under the
			// key given, so the voice loads without real asset bundles.
			var clip = AudioClip.Create("1", 4410, 1, 44100, false);
			Addressables.Register("Audio/JapaneseTexts/1", clip);
			PlayerLoop.RunFrames(2);
			// With autoplay disabled, setting a text plays nothing, and the option is stored in
			// LocalPrefs as 1 under disableDialogueAutoPlay.
			GameOptions.Instance.DisableDialogueVoiceAutoPlaying.Value = true;
			texts.SetValue(new GameText("Greeting", scene.Data.JapaneseTexts));
			Assert.Empty(voice.OneShots);
			Assert.Equal(1, LocalPrefs.Instance.GetInt("disableDialogueAutoPlay"));
			GameOptions.Instance.DisableDialogueVoiceAutoPlaying.Value = false;
			// With the option back off, the same text plays the clip exactly once.
			texts.SetValue(new GameText("Greeting", scene.Data.JapaneseTexts), true);
			Assert.Equal(new[] { clip }, voice.OneShots);

			// The battle screen and the map sit on two distinct layers; the lesson and settings
			// screens are plain screens the balancer is given directly.
			var (battles, full) = (Asset<UIScreenLayer>(), Asset<UIScreenLayer>());
			var (lesson, settings, battle, map) = (scene.Screen(), scene.Screen(), scene.Screen(battles), scene.Screen(full));
			scene.Add("GameMusicVolumeBalancer", ("_stack", scene.Stack), ("_lessonScreen", lesson), ("_battleLayer", battles),
				("_fullScreenLayer", full), ("_settingsScreen", settings));
			// Twenty frames let the volume settle before it is read, and each reading is compared
			// to three decimals.
			float Volume()
			{
				PlayerLoop.RunFrames(20);
				return music.Source.volume;
			}
			// Expected volumes: the full-screen map 0.1, the lesson 0.45, settings 0.7, and the
			// battle 0.38 once settings has closed, so the battle is on top.
			map.Open();
			Assert.Equal(0.1f, Volume(), 3);
			lesson.Open();
			Assert.Equal(0.45f, Volume(), 3);
			settings.Open();
			Assert.Equal(0.7f, Volume(), 3);
			settings.Close();
			battle.Open();
			Assert.Equal(0.38f, Volume(), 3);
			var speaker = scene.Object("Voice").AddComponent<VoiceAudioSourceHandler>();
			// While a voice is speaking the music drops to 0.1 over the battle, and it returns to
			// 0.38 when the voice stops.
			AudioEvents.Instance.SetVoiceStarted(speaker);
			Assert.Equal(0.1f, Volume(), 3);
			AudioEvents.Instance.SetVoiceStopped(speaker);
			Assert.Equal(0.38f, Volume(), 3);
		}

		[Fact]
		public void TheHomeButtonAndTheInteractorGiveWayToScreensSequencesAndInputs()
		{
			using var scene = new StoryScene();
			var popups = Asset<UIScreenLayer>();
			var (popup, menu) = (scene.Screen(popups), scene.Screen());
			var home = scene.Object("Home");
			// The home button's content hides only while a screen on one of the listed layers is
			// open; here that is the popups layer.
			scene.Add("HomeMenuButtonCanvasView", ("_stack", scene.Stack), ("_hideUILayers", new[] { popups }), ("_content", home));
			var input = ScriptableObject.CreateInstance<ReactiveInputTypeVariable>();
			var player = scene.Object("Player");
			// The player stays inactive while its components are set up, so none of them wakes
			// before its fields are filled.
			player.SetActive(false);
			player.AddComponent<DirectionDataContainer>();
			Set(player.AddComponent<InteractorDisabler>(), ("_stack", scene.Stack), ("_disableInteractorWithThoseInputs", new[] { InputType.UI }),
				("_currentInput", input));
			player.SetActive(true);
			var interactor = player.GetComponent<Interactor>();
			// A cut scene that hides the UI and concerns the player, holding one five-unit wait,
			// so it is still running when the state is read.
			var cutScene = (ActionSequenceStarter)scene.Add(typeof(ActionSequenceStarter), null, false, ("_hideUI", true), ("_isRelatedToPlayer", true),
				("_actions", new BaseAction[] { SequenceScene.Wait(5) }));
			(bool, bool) State()
			{
				PlayerLoop.RunFrames(3);
				return (home.activeSelf, interactor.Enabled.Value);
			}
			// Expected states: a plain menu keeps home but disables the interactor; a popup also
			// hides home; closing all restores both; the cut scene hides both; after cancelling,
			// UI input alone disables the interactor.
			Assert.Equal((true, true), State());

			menu.Open();
			Assert.Equal((true, false), State());
			popup.Open();
			Assert.Equal((false, false), State());
			scene.Stack.CloseAll();
			Assert.Equal((true, true), State());
			cutScene.Trigger(null);
			Assert.Equal((false, false), State());
			cutScene.Cancel();
			input.SetValue(InputType.UI);
			Assert.Equal((true, false), State());
		}

		[Fact]
		public void TheJoystickTutorialStartsOnAnEmptyScreenAndEndsWhenThePlayerMoves()
		{
			using var scene = new StoryScene();
			using var tutorials = new TutorialScene();
			var joystick = TutorialScene.Tutorial("joystick", TutorialScene.Step("Move with the joystick"));
			var starter = (ITriggerable)scene.Add("JoystickTutorialStarter", ("_tutorial", joystick), ("_tutorialSavedData", tutorials.Saved),
				("_stack", scene.Stack));
			var menu = scene.Screen();
			// The tutorial does not start while a screen is open; the same trigger starts it once
			// the menu has closed.
			menu.Open();
			starter.Trigger(null);
			Assert.Null(tutorials.Manager.CurrentTutorial.Value);
			menu.Close();
			starter.Trigger(null);
			Assert.Same(joystick, tutorials.Manager.CurrentTutorial.Value);

			// With the joystick on screen, the tutorial ends at the player's first move.
			var mode = VirtualControllerOption.Instance.ControllerMode;
			int desktopMode = mode.Value;
			mode.Value = VirtualControllerOption.VirtualJoystick;
			var direction = ScriptableObject.CreateInstance<Vector2ReactiveVariable>();
			var completer = scene.Add("JoystickTutorialAutoCompleter", ("_tutoData", joystick), ("_tutoSavedData", tutorials.Saved),
				("_playerDirection", direction));
			// A zero direction is set first, so the change to the right is the move that completes
			// the tutorial.
			direction.SetValue(Vector2.zero);
			direction.SetValue(Vector2.right);
			PlayerLoop.RunFrames(1);
			// Unity's equality reports a destroyed component as null, so the completer removed
			// itself after completing the tutorial.
			Assert.True(completer == null);
			Assert.True(tutorials.Saved.IsTutorialCompleted(joystick) && starter.HasNoEffect());
			Assert.Null(tutorials.Manager.CurrentTutorial.Value);
			mode.Value = desktopMode;
		}

		[Fact]
		public void TheGamesEndAndTheWordsLookedUpAreLogged()
		{
			using var scene = new StoryScene();
			var analytics = RecordingAnalyticsPlatform.Install();
			var (ending, intro) = (Asset<CutSceneData>(("_tag", "ending")), Asset<CutSceneData>(("_tag", "intro")));
			var seen = ScriptableObject.CreateInstance<CutSceneSavedDataHolder>();
			var duration = ScriptableObject.CreateInstance<global::SaveSystem.GameDurationSavedDataHolder>();
			scene.Add("GameCompletionLogger", ("_endGameCutScene", ending), ("_cutSceneSavedData", seen), ("_gameDuration", duration));
			var word = (JapaneseDictionaryLogger)scene.Add(typeof(JapaneseDictionaryLogger), null, false);
			PlayerLoop.RunFrames(1);

			// 3601 seconds is one second past an hour, which falls in the "1h-2h" bucket the
			// completion event carries.
			duration.IncrementGameDuration(3601, false);
			// Only the ending cut scene named to the logger produces an event; seeing the intro
			// logs nothing.
			seen.MarkAsSeen(intro);
			seen.MarkAsSeen(ending);
			// The first click comes before any dictionary entry is set and logs nothing, so
			// exactly the two events below are recorded, in order.
			word.OnPointerClick(null);
			word.GetComponent<DictionaryEntryDataContainer>().SetValue(scene.Data.Words.Get("K00101"));
			word.OnPointerClick(null);
			Assert.Equal(new[] { ("GameCompletion", "1h-2h"), ("Dictionary", "K00101") }, analytics.Events);
		}

		[Fact]
		public void TheJLPTGrammarAndLearningStatusTogglesFilterTheWordList()
		{
			using var scene = new StoryScene();
			scene.Data.LearningWords.AddNewWord("K00101", false);
			scene.Data.LearningWords.AddNewWord("K00048", false);
			var list = scene.Object("Words");
			// The list stays inactive until its containers and toggles exist, so they all start
			// together with their fields set.
			list.SetActive(false);
			Set(list.AddComponent<DictionaryEntryFilterDataContainer>(), ("_wordsDueDate", scene.Data.LearningWords));
			var words = Set(list.AddComponent<WordListDataContainer>(), ("_wordsDueDate", scene.Data.LearningWords));
			Set(list.AddComponent<DictionaryEntryExistingsFilterDataContainer>(), ("_learntWords", scene.Data.LearningWords));
			Toggle Add(string type, string field, object value) => scene.Add(type, list, (field, value)).GetComponent<Toggle>();
			var (n4, n1, grammar) = (Add("JLPTFilterToggle", "_jlpt", "N4"), Add("JLPTFilterToggle", "_jlpt", "N1"), Add("IsGrammarFilterToggle", "_isGrammar", true));
			var (fresh, mastered) = (Add("LearningStatusFilterToggle", "_learningStatus", LearningStatus.New),
				Add("LearningStatusFilterToggle", "_learningStatus", LearningStatus.Mastered));
			list.SetActive(true);
			PlayerLoop.RunFrames(1);
			words.SetWordList(scene.Data.Words.GetValues().ToArray());
			// Sets the toggle, sends a pointer click to its BasicToggle so the filter reacts, runs
			// two frames, and returns the filtered keys joined by spaces.
			string Click(Toggle toggle, bool on)
			{
				toggle.isOn = on;
				((UnityEngine.EventSystems.IPointerClickHandler)toggle.GetComponent(typeof(global::UITools.BasicToggle))).OnPointerClick(null);
				PlayerLoop.RunFrames(2);
				return string.Join(" ", words.WordList.Value.Select(w => w.Key));
			}

			// Only what the words hold is offered.
			Assert.Equal((true, false, true, false), (n4.gameObject.activeSelf, n1.gameObject.activeSelf, fresh.gameObject.activeSelf, mastered.gameObject.activeSelf));
			Assert.Equal("K00076", Click(n4, true));
			Click(n4, false);
			Assert.Equal("K00932 K00135 K00004 K00001", Click(grammar, true));
			Click(grammar, false);
			// The New filter keeps only the two words added above as not yet learnt, listed as
			// K00048 then K00101.
			Assert.Equal("K00048 K00101", Click(fresh, true));
		}
	}
}
