/*
 * Assembles the controls screen in code for Interact and Jump and drives it with clicks and key
 * presses. StartGame builds a SaveManager that loads saved bindings. OpenScreen connects every
 * view to the shared CurrentBindingDataHolder and the save-data holder. The first test starts the
 * game again on the same folder with fresh assets, so Interact's override can only come from the
 * saved data. Dispose destroys the screen and the save object, runs a frame, then disposes the
 * folder and clears the scene.
 */
using System.Linq;
using InputSystemTools;
using InputSystemTools.Binding;
using InputSystemTools.Views;
using Popups.Views;
using SaveSystem;
using Tests.Popups;
using Tests.Tools;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// Rebinding: the controls screen (a row per action with its rebind button, binding text and reset
	/// button, a conflict message and a reset-all button behind a confirmation popup) rebinds the
	/// keyboard binding of an action, refuses a key another action of its group uses, and
	/// ControlBindingSaveDataHolder saves the overrides that the next start's load restores.
	/// </summary>
	public class RebindingTests : System.IDisposable
	{
		/// <summary>
		/// The first test calls Restart on this folder for its second start of the game.
		/// </summary>
		private readonly TempDataFolder _folder = new TempDataFolder();
		/// <summary>
		/// Kept in fields so Dispose can destroy them; the first test destroys both midway and
		/// StartGame replaces _saveObject.
		/// </summary>
		private GameObject _screen;
		private GameObject _saveObject;

		public RebindingTests()
		{
			InputScene.Reset();
			if (EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>();
		}

		public void Dispose()
		{
			if (_screen != null)
				Object.Destroy(_screen);
			if (_saveObject != null)
				Object.Destroy(_saveObject);
			PlayerLoop.RunFrames(1);
			_folder.Dispose();
			InputScene.Clear();
		}

		/// The game's assets: the action data of Interact and Jump (one group), the keyboard binding
		/// group, the save-data asset over the actions asset.
		private sealed class Assets
		{
			public InputActionAsset Actions;
			public InputActionData Interact;
			public InputActionData Jump;
			public InputActionDataList All;
			public BindingGroupData Keyboard;
			/// <summary>
			/// Shared by the rebind buttons and the conflict and waiting views; it holds the action
			/// being rebound, and null when none is.
			/// </summary>
			public CurrentBindingDataHolder Current;
			public ControlBindingSaveDataHolder Save;
			public InputTextLibrary Library;
		}

		private static Assets NewAssets()
		{
			var assets = new Assets { Actions = InputScene.NewActions() };
			// Both actions share this group, so a key used by Jump is refused for Interact.
			var group = ScriptableObject.CreateInstance<InputActionBindingGroup>();
			assets.Interact = ActionData(assets.Actions, "Player/Interact", "Interact", group);
			assets.Jump = ActionData(assets.Actions, "Player/Jump", "Jump", group);
			assets.All = ScriptableObject.CreateInstance<InputActionDataList>();
			assets.All.SetValue(new[] { assets.Interact, assets.Jump });
			assets.Keyboard = ScriptableObject.CreateInstance<BindingGroupData>();
			SerializedFields.Set(assets.Keyboard, "_bindingGroup", InputScene.KeyboardMouse);
			SerializedFields.Set(assets.Keyboard, "_label", GameText.FromText("keyboard"));
			// The keyboard group uses the Keyboard&Mouse binding group and matches paths under
			// <Keyboard>.
			SerializedFields.Set(assets.Keyboard, "_matchPath", "<Keyboard>");
			assets.Current = ScriptableObject.CreateInstance<CurrentBindingDataHolder>();
			var actionsData = ScriptableObject.CreateInstance<InputActionsData>();
			// Stored bindings are read under the key "player_binding", which the reset-all test
			// expects to be empty.
			SerializedFields.Set(actionsData, "_key", "player");
			SerializedFields.Set(actionsData, "_actions", assets.Actions);
			var list = ScriptableObject.CreateInstance<InputActionsArrayDataHolder>();
			list.SetValue(new[] { actionsData });
			assets.Save = ScriptableObject.CreateInstance<ControlBindingSaveDataHolder>();
			SerializedFields.Set(assets.Save, "_inputActionList", list);
			assets.Library = InputScene.NewLibrary();
			return assets;
		}

		private static InputActionData ActionData(InputActionAsset actions, string path, string label, InputActionBindingGroup group)
		{
			var data = ScriptableObject.CreateInstance<InputActionData>();
			SerializedFields.Set(data, "_action", InputScene.Ref(actions, path));
			SerializedFields.Set(data, "_actionText", GameText.FromText(label));
			SerializedFields.Set(data, "_bindingGroups", new[] { group });
			return data;
		}

		/// A start of the game: the save manager of the first scene loads the save data.
		private void StartGame(Assets assets)
		{
			// Storage goes back to its default before each start loads.
			SaveStorage.ResetToDefault();
			var list = ScriptableObject.CreateInstance<SaveDataList>();
			list.SetValue(new BasicSaveData[] { assets.Save });
			_saveObject = new GameObject("Save");
			var manager = _saveObject.AddComponent<SaveManager>();
			SerializedFields.Set(manager, "_saveDataList", list);
			// After this frame, bindings saved earlier are in effect; the second start in the
			// first test checks this.
			_saveObject.AddComponent<GameLoaderOnStart>();
			PlayerLoop.RunFrames(1);
		}

		private GameObject OpenScreen(Assets assets, PopupPrefab popup)
		{
			_screen = new GameObject("Controls", typeof(RectTransform));
			// Inactive while the rows and views are built, then enabled all at once.
			_screen.SetActive(false);
			SerializedFields.Set(_screen.AddComponent<BindingGroupDataContainer>(), "_bindingGroup", assets.Keyboard);
			Row(_screen, assets, assets.Interact);
			Row(_screen, assets, assets.Jump);
			var conflict = Child(_screen, "Conflict");
			conflict.AddComponent<TextMeshProUGUI>();
			var conflictView = conflict.AddComponent<ConflictInputErrorTextView>();
			SerializedFields.Set(conflictView, "_bindingData", assets.Current);
			SerializedFields.Set(conflictView, "_inputTextLibrary", assets.Library);
			// The placeholders fill as in "Cannot assign Space to Interact (already used in
			// Jump)".
			SerializedFields.Set(conflictView, "_errorText", GameText.FromText("Cannot assign #INPUT to #ACTION (already used in #CONFLICT_ACTION)"));
			var waiting = Child(_screen, "Waiting");
			waiting.AddComponent<TextMeshProUGUI>();
			var waitingView = waiting.AddComponent(typeof(ConflictInputErrorTextView).Assembly.GetType("InputSystemTools.Views.WaitingInputTextView"));
			SerializedFields.Set(waitingView, "_displayText", GameText.FromText("Press a key of the #DEVICE"));
			SerializedFields.Set(waitingView, "_currentBinding", assets.Current);
			// The waiting text starts hidden.
			waiting.SetActive(false);
			var resetAll = Child(_screen, "ResetAll");
			var resetAllButton = resetAll.AddComponent<ResetAllActionsBindingButton>();
			SerializedFields.Set(resetAllButton, "_saveData", assets.Save);
			// The popup blueprint comes from the PopupPrefab that the test passes in.
			SerializedFields.Set(resetAllButton, "_confirmationPopup", popup.Blueprint);
			SerializedFields.Set(resetAllButton, "_confirmationText", GameText.FromText("Reset every control?"));
			SerializedFields.Set(resetAllButton, "_yes", GameText.FromText("Yes"));
			SerializedFields.Set(resetAllButton, "_cancel", GameText.FromText("No"));
			_screen.SetActive(true);
			PlayerLoop.RunFrames(1);
			return _screen;
		}

		private static void Row(GameObject screen, Assets assets, InputActionData action)
		{
			// The row is named by the action's label, so paths such as "Interact/Rebind" find its
			// children.
			var row = Child(screen, action.Label);
			SerializedFields.Set(row.AddComponent<InputActionHolder>(), "_action", action);
			var rebind = Child(row, "Rebind").AddComponent<ControlSimpleRebindButton>();
			SerializedFields.Set(rebind, "_bindingData", assets.Current);
			SerializedFields.Set(rebind, "_saveData", assets.Save);
			SerializedFields.Set(rebind, "_cancelAction", InputScene.Ref(assets.Actions, "UI/Cancel"));
			SerializedFields.Set(rebind, "_allActions", assets.All);
			// Set to true so the cancel key abandons the rebind; CancelKeyAbandonsTheRebind also
			// checks false.
			SerializedFields.Set(rebind, "_cancelProcessOnCancelAction", true);
			var current = Child(row, "Current");
			current.AddComponent<TextMeshProUGUI>();
			var currentView = current.AddComponent<ControlRebindingForGroupTextView>();
			SerializedFields.Set(currentView, "_saveData", assets.Save);
			SerializedFields.Set(currentView, "_textLibrary", assets.Library);
			// Shown when the action has no binding in the group.
			SerializedFields.Set(currentView, "_notDefinedText", GameText.FromText("-"));
			var reset = Child(row, "Reset").AddComponent(typeof(ConflictInputErrorTextView).Assembly.GetType("InputSystemTools.Views.ResetActionBindingButton"));
			SerializedFields.Set(reset, "_saveData", assets.Save);
		}

		private static GameObject Child(GameObject parent, string name) => VirtualKeyboardScene.Child(parent, name);

		/// <summary>
		/// Reads the TMP text at a path under the screen, such as "Interact/Current".
		/// </summary>
		private string Text(string path) => _screen.transform.Find(path).GetComponent<TMP_Text>().text;

		private void Click(string path) => PointerInput.Click(_screen.transform.Find(path).gameObject);

		private static void Type(Key key) => VirtualKeyboardScene.Type(key);

		[Fact]
		public void RebindRefusesAConflictSavesAndTheNextStartRestoresIt()
		{
			var assets = NewAssets();
			StartGame(assets);
			OpenScreen(assets, new PopupPrefab());
			var interact = assets.Interact.Action;
			// Enabled so the test can later see K drive the action.
			interact.Enable();
			Assert.Equal("E", Text("Interact/Current"));

			// The click starts listening: the holder takes Interact and the action is disabled
			// until the rebind ends.
			Click("Interact/Rebind");
			Assert.Same(assets.Interact, assets.Current.CurrentAction.Value);
			Assert.False(interact.enabled);
			// Space is Jump's key in the same group, so it is refused, the message is shown and
			// listening continues.
			Type(Key.Space);
			Assert.Equal("Cannot assign Space to Interact (already used in Jump)", Text("Conflict"));
			Assert.Equal("E", Text("Interact/Current"));
			// K is free: only the keyboard binding gets the override, the holder is cleared and
			// the action is enabled again.
			Type(Key.K);

			Assert.Null(assets.Current.CurrentAction.Value);
			Assert.True(interact.enabled);
			Assert.Equal("<Keyboard>/k", interact.bindings[0].effectivePath);
			Assert.Equal("K", Text("Interact/Current"));
			// The gamepad binding at index 1 keeps its path.
			Assert.Equal("<Gamepad>/buttonWest", interact.bindings[1].effectivePath);

			// The rebound key now drives the action.
			var performed = 0;
			interact.performed += _ => performed++;
			// K performs the action once and E no longer does, so the count is 1.
			Type(Key.K);
			Type(Key.E);
			Assert.Equal(1, performed);

			// The next start of the game, on the same data folder.
			Object.Destroy(_screen);
			Object.Destroy(_saveObject);
			PlayerLoop.RunFrames(1);
			_folder.Restart();
			// Fresh assets still show the default E, so the K seen after StartGame comes from the
			// saved data.
			var next = NewAssets();
			Assert.Equal("<Keyboard>/e", next.Interact.Action.bindings[0].effectivePath);
			StartGame(next);
			Assert.Equal("<Keyboard>/k", next.Interact.Action.bindings[0].effectivePath);
			// Jump keeps its default, because only Interact was rebound.
			Assert.Equal("<Keyboard>/space", next.Jump.Action.bindings[0].effectivePath);
		}

		[Fact]
		public void CancelKeyAbandonsTheRebind()
		{
			var assets = NewAssets();
			StartGame(assets);
			OpenScreen(assets, new PopupPrefab());

			Click("Jump/Rebind");
			// Escape, bound to UI/Cancel, ends listening, so the J typed afterwards changes
			// nothing.
			Type(Key.Escape);
			Type(Key.J);

			Assert.Null(assets.Current.CurrentAction.Value);
			Assert.Equal("<Keyboard>/space", assets.Jump.Action.bindings[0].effectivePath);
			Assert.Equal("Space", Text("Jump/Current"));

			// A button set to only stop listening on the cancel key ends the rebind too.
			SerializedFields.Set(_screen.transform.Find("Jump/Rebind").GetComponent<ControlSimpleRebindButton>(), "_cancelProcessOnCancelAction", false);
			Click("Jump/Rebind");
			Type(Key.Escape);
			Assert.Null(assets.Current.CurrentAction.Value);
		}

		[Fact]
		public void ResetOneActionThenEveryActionThroughTheConfirmationPopup()
		{
			var assets = NewAssets();
			StartGame(assets);
			OpenScreen(assets, new PopupPrefab());
			Click("Interact/Rebind");
			Type(Key.K);
			Click("Jump/Rebind");
			Type(Key.J);
			Assert.Equal("K", Text("Interact/Current"));
			Assert.Equal("J", Text("Jump/Current"));

			// Resetting one row removes only Interact's override; Jump keeps J.
			Click("Interact/Reset");
			Assert.Equal("E", Text("Interact/Current"));
			Assert.Equal("J", Text("Jump/Current"));

			// Confirmation buttons taken before the click, so the popup's button is the single new
			// one.
			var earlier = Object.FindObjectsOfType<ConfirmationActionButton>(true);
			Click("ResetAll");
			PlayerLoop.RunFrames(2);
			var confirm = Object.FindObjectsOfType<ConfirmationActionButton>().Except(earlier).Single();
			Assert.Equal("Yes", confirm.transform.Find("Label").GetComponent<TMP_Text>().text);
			// The popup's button is invoked directly rather than clicked.
			confirm.GetComponent<Button>().onClick.Invoke();
			// After confirming, every override is gone and the stored binding string is empty.
			PlayerLoop.RunFrames(2);

			Assert.Equal("Space", Text("Jump/Current"));
			Assert.Equal("<Keyboard>/space", assets.Jump.Action.bindings[0].effectivePath);
			Assert.Equal("", LocalPrefs.Instance.GetString("player_binding"));
		}
	}
}
