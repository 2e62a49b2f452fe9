/*
 * Builds a walking scene for each test and drives player movement, click-to-move, interactions,
 * the virtual mouse and the patrons' corridor by simulated keyboard, mouse and gamepad state.
 * Player builds the controller most tests share and returns its screen stack and direction
 * variable, so a test can open screens over it or steer it directly. Hold and the local Click
 * helpers change device state and then step whole frames, so positions are checked between frames.
 * The constructor and Dispose reset devices and leftover input, and Dispose also restores
 * click-to-move and cursor visibility, which are global and outlive a test.
 */
using System;
using System.Linq;
using Dialogue;
using Tests.Dialogue;
using InputSystemTools;
using Tests.InputSystemTools;
using Tests.Tools;
using Tests.Tools2DWalk;
using Tools;
using Tools2D.Interaction;
using Tools2D.Walk;
using UIFlow;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.InputSystem.LowLevel;
using UniRx;
using Xunit;
using static Tests.CYRENO.Systems.SystemScene;

namespace Tests.CYRENO.Systems
{
	/// <summary>
	/// The overworld: the player walked by the move action, the direction variable or a click, stopped
	/// by screens and by the movement disabler; walkers, signs and words, the virtual mouse, the
	/// patrons' corridor.
	/// </summary>
	public class OverworldTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own temporary data folder, disposed after the scene.
		/// </summary>
		private readonly TempDataFolder _folder = new TempDataFolder();
		private readonly WalkScene _scene = new WalkScene();

		public OverworldTests()
		{
			// Devices and leftover input are reset so no key or pointer state from an earlier test
			// reaches this one.
			InputSystem.ResetDevices();
			WalkScene.ClearLeftoverInput();
		}

		public void Dispose()
		{
			// Global settings a test may have changed are put back before the scene goes away.
			WalkOptions.Instance.ClickToMoveEnabled.Value = false;
			Cursor.visible = true;
			_scene.Dispose();
			InputSystem.ResetDevices();
			_folder.Dispose();
		}

		/// <summary>
		/// Presses the key for the given number of frames, then releases it and runs one more frame
		/// so the release is seen before the next step.
		/// </summary>
		private static void Hold(Key key, int frames)
		{
			InputState.Change(Keyboard.current[key], 1f);
			PlayerLoop.RunFrames(frames);
			InputState.Change(Keyboard.current[key], 0f);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// Builds the player walker inactive, tags it Player so tag lookups find it, and adds an
		/// Interactor; the scene is then activated and stepped one frame so the controller's
		/// subscriptions are live before the test acts.
		/// </summary>
		private (PlayerMovementController controller, UIScreenStack stack, Vector2ReactiveVariable direction) Player(bool clickToMove = false,
			InputActionAsset actions = null, UIScreenStack stack = null)
		{
			var walker = _scene.Walker("Player", Vector2.zero);
			walker.gameObject.tag = "Player";
			walker.gameObject.AddComponent<Interactor>();
			if (clickToMove)
			{
				var camera = _scene.New("Camera", Vector2.zero);
				// Tagged MainCamera so it is the camera Camera.main returns.
				camera.tag = "MainCamera";
				camera.AddComponent<Camera>().aspect = 16f / 9f;
				// A mask of -1 lets the click raycast hit every layer.
				SerializedFields.Set(walker.gameObject.AddComponent<ClickToMoveController>(), "_layersForRaycast", (LayerMask)(-1));
			}
			// Tests may pass in a shared stack, such as the dialogue's, so that the dialogue
			// opening counts as a screen over the player.
			stack ??= ScriptableObject.CreateInstance<UIScreenStack>();
			var direction = ScriptableObject.CreateInstance<Vector2ReactiveVariable>();
			var controller = walker.gameObject.AddComponent<PlayerMovementController>();
			Set(controller, ("_walkManager", walker), ("_direction", direction), ("_stack", stack),
				("_currentInput", ScriptableObject.CreateInstance<InputTools.ReactiveInputTypeVariable>()),
				("_moveAction", InputScene.Ref(actions ?? InputScene.NewActions(), "Player/Move")));
			walker.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			return (controller, stack, direction);
		}

		[Fact]
		public void ThePlayerWalksByKeysOrStickStandsStillUnderAScreenAndTheDisablerStopsItForItsTime()
		{
			var (player, stack, direction) = Player();
			var body = player.transform;

			// 3 units a second: 10 frames of D walk a unit to the right.
			Hold(Key.D, 10);
			Assert.InRange(body.position.x, 0.9f, 1.1f);
			// The direction variable moves the player the same way keys do, and setting it back to
			// zero stops it.
			direction.SetValue(Vector2.up);
			PlayerLoop.RunFrames(10);
			direction.SetValue(Vector2.zero);
			PlayerLoop.RunFrames(1);
			Assert.InRange(body.position.y, 0.9f, 1.1f);

			// While a screen is on the player's stack, keys do not move it.
			var screen = NewScreen(stack);
			screen.Open();
			Hold(Key.D, 10);
			Assert.InRange(body.position.x, 0.9f, 1.1f);
			screen.Close();

			// The disabler is built inactive so its fields are set before it enables.
			var disablerObject = _scene.New("Disabler", Vector2.zero, active: false);
			var disabler = disablerObject.AddComponent<PlayerMovementDisabler>();
			Set(disabler, ("_playerTag", "Player"), ("_durationSec", 1f));
			disablerObject.SetActive(true);
			// Trigger holds the player for one second: the frames that follow come to 2 + 11 + 30
			// = 43, which is past that second at the frame rate above, so only the second press of
			// A walks back to zero.
			disabler.Trigger(disablerObject);
			PlayerLoop.RunFrames(2);
			Hold(Key.A, 10);
			Assert.InRange(body.position.x, 0.9f, 1.1f);
			PlayerLoop.RunFrames(30);
			Hold(Key.A, 10);
			Assert.InRange(body.position.x, -0.1f, 0.1f);
		}

		[Fact]
		public void AClickWalksThePlayerThereUntilAKeyTakesOverAndNotWhileMovementIsOff()
		{
			// Click-to-move is switched on before the player is built.
			WalkOptions.Instance.ClickToMoveEnabled.Value = true;
			var (player, _, _) = Player(clickToMove: true);
			var click = player.GetComponent<ClickToMoveController>();
			// Puts the pointer at (960, 540) plus 108 pixels per unit, presses the left button for
			// one frame and releases it, so Click(2, 0) aims two units to the right.
			void Click(float x, float y)
			{
				InputState.Change(Mouse.current.position, new Vector2(960f + x * 108f, 540f + y * 108f));
				InputState.Change(Mouse.current.leftButton, 1f);
				PlayerLoop.RunFrames(1);
				InputState.Change(Mouse.current.leftButton, 0f);
			}

			Click(2f, 0f);
			PlayerLoop.RunFrames(30);
			// After 30 frames the walk has reached the clicked point and stopped within 0.05 units
			// of it.
			Assert.InRange(player.transform.position.x, 1.95f, 2.05f);
			Click(0f, 0f);
			PlayerLoop.RunFrames(3);
			Assert.True(click.IsMoving);
			// Three frames of a held key cancel the click path.
			Hold(Key.W, 3);
			Assert.False(click.IsMoving);

			// With movement off, a click neither starts a path nor moves the body.
			player.Enable(false);
			float x = player.transform.position.x;
			Click(-2f, 0f);
			PlayerLoop.RunFrames(10);
			Assert.False(click.IsMoving);
			Assert.Equal(x, player.transform.position.x);
		}
	
		[Fact]
		public void ASignAndALearntWordSpeakThroughTheDialogueWhileThePlayerWaitsAndWalkersPause()
		{
			using var data = new GameData().Start();
			using var dialogue = new DialogueScene();
			// The player shares the dialogue's stack, so an open dialogue stops its movement.
			var (player, _, _) = Player(stack: dialogue.Stack);
			var interactor = player.GetComponent<Interactor>();
			var walker = _scene.Walker("Walker", new Vector2(10f, 0f));
			var ai = walker.gameObject.AddComponent<RandomWalkerAI>();
			// A top and bottom of 0 keep the random walker on y = 0.
			Set(ai, ("_stack", dialogue.Stack), ("_areaTop", 0f), ("_areaDown", 0f));
			walker.gameObject.SetActive(true);

			var sign = _scene.New("Sign", new Vector2(1f, 0f), active: false);
			sign.AddComponent<BoxCollider2D>();
			var text = new DirectionalGameText();
			// The Right direction makes the text end in a right-arrow sprite after the key, as
			// checked after the interaction.
			Set(text, ("_key", "Shrine"), ("_direction", DirectionalGameText.Direction.Right));
			var signInteractable = sign.AddComponent<SignInteractable>();
			SerializedFields.Set(signInteractable, "_interactionMessages", new[] { text });
			sign.SetActive(true);
			int finished = 0;
			signInteractable.OnInteractionFinished.Subscribe(_ => finished++);

			var coffee = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var vocabularyList = ScriptableObject.CreateInstance<SpriteVocabularyListData>();
			var images = ScriptableObject.CreateInstance<DictionaryEntryImagesData>();
			SerializedFields.Set(images, "_images", new DictionaryEntryImagesData.Element[0]);
			// The list ties the cup's sprite to one word key, and the image list is empty.
			Set(vocabularyList, ("_dictionaryImages", images),
				("_data", new[] { new SpriteVocabularyListData.SpriteWithVocabulary { Sprite = coffee, WordKey = "K00200" } }));
			var cup = _scene.New("Cup", new Vector2(0f, 1f), active: false);
			cup.AddComponent<SpriteRenderer>().sprite = coffee;
			var word = cup.AddComponent<VocabularyInteractable>();
			Set(word, ("_spriteVocabularyList", vocabularyList), ("_saveWordData", data.WordsSaved), ("_wordDictionary", data.Words));
			cup.SetActive(true);
			PlayerLoop.RunFrames(30);
			// While the word is still locked the cup's collider stays off, so it cannot be
			// interacted with.
			Assert.False(cup.GetComponent<BoxCollider2D>().enabled);
			Assert.Equal(0f, walker.transform.position.y);
			// Thirty frames of random walking leave the walker within 2.5 units of its start.
			Assert.InRange(walker.transform.position.x, 7.5f, 12.5f);

			interactor.Interact(signInteractable);
			PlayerLoop.RunFrames(1);
			Assert.Equal("Shrine <sprite name=\"ArrowRight\" color=#FFFFFF>", dialogue.Root.GetComponent<GameTextDataContainer>().Value.ToString());
			// Talking holds the player a second, and walkers wait while a screen is up.
			float walkerX = walker.transform.position.x;
			Hold(Key.D, 10);
			Assert.Equal(0f, player.transform.position.x);
			Assert.Equal(walkerX, walker.transform.position.x);
			// Ending the dialogue fires OnInteractionFinished once.
			dialogue.Data.ContinueOrEndDialogue();
			PlayerLoop.RunFrames(2);
			Assert.Equal(1, finished);

			// Unlocking the word turns the collider on by the next frame.
			data.WordsSaved.UnlockWord("K00200", false);
			PlayerLoop.RunFrames(1);
			Assert.True(cup.GetComponent<BoxCollider2D>().enabled);
			interactor.Interact(word);
			PlayerLoop.RunFrames(1);
			// The word's dialogue shows its Japanese spelling.
			Assert.Contains("コーヒー", dialogue.Root.GetComponent<GameTextDataContainer>().Value.ToString());
			dialogue.Data.ContinueOrEndDialogue();
			// Forty frames outlast the one-second hold after talking, so keys move the player
			// again.
			PlayerLoop.RunFrames(40);
			Hold(Key.D, 10);
			Assert.InRange(player.transform.position.x, 0.9f, 1.1f);
		}
	
		[Fact]
		public void TheStickWakesTheVirtualMouseTenSecondsOfRestPutItAwayAndTheMouseShowsTheCursor()
		{
			var actions = InputScene.NewActions();
			var gamepad = InputScene.PlugGamepad();
			var mouse = Mouse.current;
			// The canvas is built inactive so the virtual mouse and its enabler are wired before
			// they enable.
			var root = _scene.New("Canvas", Vector2.zero, active: false);
			var input = root.AddComponent<UnityEngine.InputSystem.UI.VirtualMouseInput>();
			// The stick action is shared by VirtualMouseInput and the enabler, and the hardware
			// cursor mode is used when one is available.
			Set(input, ("m_StickAction", InputScene.Ref(actions, "UI/VirtualMouseMove")),
				("m_CursorMode", UnityEngine.InputSystem.UI.VirtualMouseInput.CursorMode.HardwareCursorIfAvailable));
			var cursor = root.AddComponent<UnityEngine.UI.Image>();
			var enabler = root.AddComponent<global::VirtualMouseEnabler>();
			Set(enabler, ("_moveVirtualMouseAction", InputScene.Ref(actions, "UI/VirtualMouseMove")), ("_virtualMouseActions", actions),
				("_cursor", cursor));
			root.AddComponent<MouseCursorDisplayer>();
			root.SetActive(true);
			PlayerLoop.RunFrames(3);
			Assert.True(enabler.IsInit.Value);
			// After initialising, the virtual mouse starts off.
			Assert.False(enabler.Enabled.Value);

			// One frame of stick input wakes it, turning on the image cursor and showing the
			// system cursor.
			InputScene.Push(gamepad.rightStick, Vector2.right);
			PlayerLoop.RunFrames(1);
			InputScene.Push(gamepad.rightStick, Vector2.zero);
			PlayerLoop.RunFrames(10);
			Assert.True(enabler.Enabled.Value);
			Assert.True(cursor.enabled);
			Assert.True(Cursor.visible);

			// Three hundred frames are ten seconds at 30 frames a second, and that much rest
			// switches it off and hides both cursors.
			PlayerLoop.RunFrames(10 * 30);
			Assert.False(enabler.Enabled.Value);
			Assert.False(cursor.enabled);
			Assert.False(Cursor.visible);
			// Moving the real mouse shows the system cursor again.
			InputState.Change(mouse.position, new Vector2(100f, 100f));
			PlayerLoop.RunFrames(1);
			Assert.True(Cursor.visible);
		}

		[Fact]
		public void OnAGamepadSharingTheStickTheToggleSwitchesBetweenWalkingAndTheVirtualMouseAndBackUndoesIt()
		{
			// The cancelable stack is a shared singleton, cleared so that CancelLastAction below
			// undoes only the toggle.
			CancelableActionStack.Instance.Clear();
			var actions = InputScene.NewActions();
			var (playerInput, _, inputVariable) = InputScene.NewPlayerInput(actions);
			var gamepad = InputScene.PlugGamepad();
			var (player, _, _) = Player(actions: actions);
			// The toggle is a standalone action that the test presses directly.
			var toggle = new InputAction("ToggleVirtualMouse");
			var mouseMode = ScriptableObject.CreateInstance<BoolReactiveVariable>();
			var showCursor = ScriptableObject.CreateInstance<BoolEventVariable>();
			var shown = new global::System.Collections.Generic.List<bool>();
			showCursor.Event.Subscribe(shown.Add);
			var switcher = player.gameObject.AddComponent<VirtualMousePlayerControlSwitcher>();
			Set(switcher, ("_toggleVirtualMousePlayerControl", InputActionReference.Create(toggle)),
				("_virtualMouseMoveAction", InputScene.Ref(actions, "UI/Navigate")), ("_playerMoveAction", InputScene.Ref(actions, "Player/Move")),
				("_playerInput", inputVariable), ("_controlSavedData", ScriptableObject.CreateInstance<global::InputSystemTools.Binding.ControlBindingSaveDataHolder>()),
				("_playerMoveModeDisabledVariable", mouseMode), ("_showCursorEvent", showCursor));
			var move = actions.FindAction("Player/Move");
			var mouse = actions.FindAction("UI/Navigate");
			PlayerLoop.RunFrames(2);
			// Before any gamepad input, walking and the virtual mouse are both enabled.
			Assert.True(move.enabled && mouse.enabled);

			// The gamepad takes over: its stick drives both, so walking wins.
			InputScene.Push(gamepad.leftStick, new Vector2(0f, 0.9f));
			PlayerLoop.RunFrames(1);
			InputScene.Push(gamepad.leftStick, Vector2.zero);
			PlayerLoop.RunFrames(1);
			Assert.True(playerInput.IsGamepadCurrentControl());
			Assert.True(move.enabled);
			Assert.False(mouse.enabled);

			// The toggle hands the stick to the virtual mouse, sets the mode variable and leaves
			// an entry on the cancelable stack.
			toggle.Press();
			PlayerLoop.RunFrames(2);
			Assert.False(move.enabled);
			Assert.True(mouse.enabled);
			Assert.True(mouseMode.Value);
			// CancelLastAction returns true because that entry exists, and undoing it gives the
			// stick back to walking.
			Assert.True(CancelableActionStack.Instance.CancelLastAction());
			PlayerLoop.RunFrames(1);
			Assert.True(move.enabled);
			Assert.False(mouse.enabled);
			Assert.False(mouseMode.Value);
			// The cursor events so far are hide when the gamepad took over, show on the toggle,
			// and hide on the undo.
			Assert.Equal(new[] { false, true, false }, shown.GetRange(0, 3));

			// Back on the keyboard, both run together.
			InputScene.Press(Keyboard.current[Key.W]);
			PlayerLoop.RunFrames(2);
			InputScene.Release(Keyboard.current[Key.W]);
			Assert.True(move.enabled && mouse.enabled);
			// Input state is cleared so the held keyboard and gamepad controls do not leak into
			// other tests.
			InputScene.Clear();
		}
	
		[Fact]
		public void ThePatronsCorridorHasADoorPerPatronSpecialOnesFirstShowsOnlyThoseNearThePlayerAndPavesItsPath()
		{
			// Only the patron lists are read, so the tables are not started.
			using var data = new GameData();
			var patrons = ScriptableObject.CreateInstance<StringArrayDataHolder>();
			patrons.SetValue(data.Patrons.Value.Concat(new[] { "Leo", "Kai", "Jun", "Ivy" }).ToArray());
			// Builds a door from its prefab with a Sign child carrying a sprite and an
			// interactable, whose messages the instantiator fills.
			GameObject Door(string name)
			{
				var door = Prefabs.Create(name);
				var sign = new GameObject("Sign");
				sign.transform.SetParent(door.transform, false);
				sign.AddComponent<SpriteRenderer>();
				sign.AddComponent<ObjectInteractable>();
				return door;
			}
			// Five separate tile instances let each tile role be told apart by reference in the
			// assertions.
			var tiles = new[] { "plot", "grass", "left", "right", "inside" }.Select(n => (TileBase)ScriptableObject.CreateInstance<Tile>()).ToArray();
			var player = _scene.New("Player", Vector2.zero);
			var corridor = _scene.New("Corridor", Vector2.zero, active: false);
			var doors = _scene.New("Doors", Vector2.zero);
			var shrine = _scene.New("Shrine", Vector2.zero);
			Tilemap Map(string name) => _scene.New(name, Vector2.zero).AddComponent<Tilemap>();
			var path = Map("Path");
			var instantiator = corridor.AddComponent<PatronsTributeInstantiator>();
			Set(instantiator, ("_patronList", patrons), ("_specialPatronList", data.SpecialPatrons),
				("_player", player), ("_prefab", Door("Door")), ("_specialPrefab", Door("Special door")), ("_doorsContainer", doors),
				("_topAreaContainer", shrine), ("_doorsVisibleDistance", 3f), ("_groundTilemap", Map("Ground")), ("_objectTilemap", Map("Objects")),
				("_pathTilemap", path), ("_constructionPlot", tiles[0]), ("_grass", tiles[1]), ("_pathExteriorLeft", tiles[2]),
				("_pathExteriorRight", tiles[3]), ("_pathInterior", tiles[4]));
			corridor.SetActive(true);
			PlayerLoop.RunFrames(1);
			// Lists the first message of each door in use, ordered by height.
			string[] Shown() => doors.GetComponentsInChildren<ObjectInteractable>()
				.OrderBy(d => d.transform.parent.localPosition.y)
				.Select(d => ((GameText[])SerializedFields.Get(d, "_interactionMessages"))[0].ToString()).ToArray();

			// Nine doors two units apart; the player sees three units each way.
			Assert.Equal(new[] { "<style=SpecialPatrons>Daisuke Mori</style>", "<style=SpecialPatrons>Emma Weber</style>" }, Shown());
			Assert.Equal(new[] { 9, 8 }, doors.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sortingOrder));
			// At y = 12 the doors within three units are those at 10, 12 and 14, the sixth to
			// eighth doors.
			player.transform.position = new Vector3(0f, 12f);
			PlayerLoop.RunFrames(1);
			Assert.Equal(new[] { "Ivy", "Jun", "Kai" }, Shown());
			// At y = 6 the doors at 4, 6 and 8 are shown, the third to fifth, just after the two
			// special ones.
			player.transform.position = new Vector3(0f, 6f);
			PlayerLoop.RunFrames(1);
			Assert.Equal(new[] { "Alice Martin", "Bruno Costa", "Chloé Dubois" }, Shown());
			// Doors out of sight go back to their pool and are reused.
			Assert.Equal(5, doors.transform.childCount);

			Assert.Equal(8f, shrine.transform.localPosition.y);
			// On row 3 the path has the left exterior tile at column 3 and the interior tile at
			// column 5, while row 4 above it stays empty.
			Assert.Same(tiles[2], path.GetTile(new Vector3Int(3, 3, 0)));
			Assert.Same(tiles[4], path.GetTile(new Vector3Int(5, 3, 0)));
			Assert.Null(path.GetTile(new Vector3Int(3, 4, 0)));
		}
	}
}
