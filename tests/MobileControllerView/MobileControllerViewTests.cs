/*
 * Builds the touch controls in a fresh scene and checks what their views show. Input comes from
 * simulated touches through the event system, or from a plugged gamepad's left stick feeding the
 * enabled "Move" action. The checks cover which control the mode option turns on, where the knob
 * sits, which cross arrows are lit and how opaque the control is. Each builder creates its objects
 * inactive, sets their serialized fields, activates them and runs one frame, so Awake, OnEnable
 * and Start already see the fields. Dispose undoes the input setup and the temporary data folder
 * after each test.
 */
using MobileController;
using MobileController.View;
using Tests.InputSystemTools;
using Tests.Tools;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Tests.MobileControllerView
{
	/// <summary>
	/// The on-screen controls' visuals as the game's touch canvas holds them: the joystick and the cross
	/// pad of 063 under an overlay canvas, each with its views, the shared direction asset and the
	/// player's "Move" action; touches come through the input module, the stick through the gamepad.
	/// </summary>
	public class MobileControllerViewTests : System.IDisposable
	{
		/// <summary>
		/// Deleted in Dispose.
		/// </summary>
		private readonly TempDataFolder _folder = new TempDataFolder();
		/// <summary>
		/// Stays null in tests that never call NewMoveAction, so Dispose uses ?. before disabling
		/// it.
		/// </summary>
		private InputActionAsset _actions;

		public void Dispose()
		{
			// Disabled before InputScene.Clear so the action stops reading devices before they are
			// removed.
			_actions?.Disable();
			InputScene.Clear();
			_folder.Dispose();
		}

		private static GameObject NewCanvas()
		{
			// Passing true also finds inactive objects. Every leftover EventSystem and Canvas from
			// an earlier test is removed, so only the new ones receive the simulated pointer.
			foreach (var system in Object.FindObjectsOfType<EventSystem>(true))
				Object.DestroyImmediate(system.gameObject);
			foreach (var left in Object.FindObjectsOfType<Canvas>(true))
				Object.DestroyImmediate(left.gameObject);
			new GameObject("EventSystem").AddComponent<EventSystem>();
			// The GraphicRaycaster lets the event system hit the Images of the controls placed
			// under this canvas.
			return new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
		}

		private InputActionReference NewMoveAction()
		{
			// Each call replaces _actions, so only the most recent asset is disabled in Dispose.
			_actions = InputScene.NewActions();
			_actions.Enable();
			return InputScene.Ref(_actions, "Player/Move");
		}

		/// An inactive child: its fields are set before it wakes, as a prefab's are.
		private static GameObject NewChild(Transform parent, string name, params System.Type[] components)
		{
			var go = new GameObject(name, components);
			// Deactivated before it is parented, so it never wakes under an active parent.
			go.SetActive(false);
			go.transform.SetParent(parent, false);
			return go;
		}

		/// The joystick prefab: the touch area with the controller and the idle fade, its knob with the knob view.
		private static (JoystickVirtualController joystick, RectTransform knob, CanvasGroup group) NewJoystick(GameObject canvas, Vector2ReactiveVariable direction, InputActionReference move)
		{
			var area = NewChild(canvas.transform, "Joystick", typeof(RectTransform), typeof(Image));
			// A 400 by 400 area centred at (200,200). The touch points in the tests below fall
			// inside it.
			var rect = (RectTransform)area.transform;
			rect.localPosition = new Vector2(200f, 200f);
			rect.sizeDelta = new Vector2(400f, 400f);
			var joystick = area.AddComponent<JoystickVirtualController>();
			var knob = NewChild(area.transform, "Knob", typeof(RectTransform));
			// Activating the knob wakes nothing yet, because the area above it is still inactive.
			knob.SetActive(true);
			var handle = NewChild(knob.transform, "Handle", typeof(RectTransform));
			var knobView = handle.AddComponent<JoystickView>();
			// The knob view gets the same direction asset and Move action as the controller. It
			// follows both touch and gamepad.
			SerializedFields.Set(knobView, "_direction", direction);
			SerializedFields.Set(knobView, "_moveAction", move);
			handle.SetActive(true);
			var fade = NewChild(area.transform, "Background", typeof(RectTransform));
			// The test adds no CanvasGroup itself. The group returned below is read from this
			// object only after the frame has run.
			fade.AddComponent<VirtualControllerView>();
			fade.SetActive(true);
			// The controller moves the knob object. The knob view sits on its Handle child, and
			// the Handle's anchoredPosition is what the tests check.
			SerializedFields.Set(joystick, "_joystick", knob.transform);
			SerializedFields.Set(joystick, "_direction", direction);
			// Activating the area last wakes the controller and both views with all their fields
			// already set.
			area.SetActive(true);
			// One frame lets Start run before the test sends any input.
			PlayerLoop.RunFrames(1);
			return (joystick, (RectTransform)handle.transform, fade.GetComponent<CanvasGroup>());
		}

		/// The cross pad prefab: the touch area with the controller and its four arrows with the feedback view.
		private static (CrossVirtualController cross, GameObject[] arrows) NewCross(GameObject canvas, Vector2ReactiveVariable direction, InputActionReference move)
		{
			var area = NewChild(canvas.transform, "Cross", typeof(RectTransform), typeof(Image));
			var rect = (RectTransform)area.transform;
			rect.localPosition = new Vector2(100f, 100f);
			rect.sizeDelta = new Vector2(200f, 200f);
			var cross = area.AddComponent<CrossVirtualController>();
			// The pad's own RectTransform serves as its touch container.
			SerializedFields.Set(cross, "_touchContainer", rect);
			SerializedFields.Set(cross, "_direction", direction);
			var feedback = NewChild(area.transform, "Arrows", typeof(RectTransform));
			var view = feedback.AddComponent<CrossControllerDirectionFeedbackView>();
			// These strings are used both as the arrows' object names and as the view's field
			// names. Their order, left, right, up, down, is the order Lit returns.
			var names = new[] { "_left", "_right", "_up", "_down" };
			var arrows = new GameObject[names.Length];
			for (var i = 0; i < names.Length; i++)
			{
				arrows[i] = NewChild(feedback.transform, names[i], typeof(RectTransform));
				SerializedFields.Set(view, names[i], arrows[i]);
			}
			SerializedFields.Set(view, "_movementDirection", direction);
			SerializedFields.Set(view, "_moveAction", move);
			feedback.SetActive(true);
			area.SetActive(true);
			PlayerLoop.RunFrames(1);
			return (cross, arrows);
		}

		/// <summary>
		/// Reads activeSelf rather than activeInHierarchy, so an arrow's own flag is still read
		/// while its parent is inactive.
		/// </summary>
		private static bool[] Lit(GameObject[] arrows) => System.Array.ConvertAll(arrows, a => a.activeSelf);

		[Fact]
		public void ModeOptionShowsTheJoystickTheCrossOrNothing()
		{
			// The option is a shared singleton, so values set here carry over to later tests in
			// the same process.
			var option = VirtualControllerOption.Instance.ControllerMode;
			option.Value = VirtualControllerOption.VirtualCross;
			var go = new GameObject("TouchControls");
			// Kept inactive so the enabler's fields are set before it wakes.
			go.SetActive(false);
			var joystick = new GameObject("Joystick");
			var cross = new GameObject("Cross");
			var enabler = go.AddComponent<PhoneControllerModeEnablerView>();
			SerializedFields.Set(enabler, "_virtualJoystick", joystick);
			SerializedFields.Set(enabler, "_crossDirectionalPad", cross);

			// On activation the enabler applies the current value, the cross pad, without waiting
			// for a change.
			go.SetActive(true);
			Assert.False(joystick.activeSelf);
			Assert.True(cross.activeSelf);

			option.Value = VirtualControllerOption.VirtualJoystick;
			Assert.True(joystick.activeSelf);
			Assert.False(cross.activeSelf);

			option.Value = VirtualControllerOption.None;
			Assert.False(joystick.activeSelf);
			Assert.False(cross.activeSelf);

			// Once the enabler is destroyed, changing the option no longer touches the objects, so
			// the joystick stays off.
			Object.DestroyImmediate(go);
			option.Value = VirtualControllerOption.VirtualJoystick;
			Assert.False(joystick.activeSelf);
		}

		[Fact]
		public void JoystickKnobFollowsTheSharedDirectionAndTheMoveStick()
		{
			var canvas = NewCanvas();
			var direction = ScriptableObject.CreateInstance<Vector2ReactiveVariable>();
			// The asset already holds (0.5,-1), yet the next assert expects a centred knob. The
			// view is not expected to apply the asset's value when it wakes.
			direction.SetValue(new Vector2(0.5f, -1f));
			var move = NewMoveAction();
			var (_, knob, _) = NewJoystick(canvas, direction, move);
			Assert.Equal(Vector2.zero, knob.anchoredPosition);

			PointerInput.MoveTo(new Vector2(150f, 120f));
			PointerInput.Press();
			// The drag moves (0,-60) from the press point and the knob is expected at (0,-100).
			// The next drag moves (70,-50) and expects (100,0). The expectations match the larger
			// axis of the drag taken at a length of 100.
			PointerInput.DragTo(new Vector2(150f, 60f));
			Assert.Equal(new Vector2(0f, -100f), knob.anchoredPosition);
			PointerInput.DragTo(new Vector2(220f, 70f));
			Assert.Equal(new Vector2(100f, 0f), knob.anchoredPosition);
			// On release the knob returns to the centre.
			PointerInput.Release();
			Assert.Equal(Vector2.zero, knob.anchoredPosition);

			var gamepad = InputScene.PlugGamepad();
			InputScene.Push(gamepad.leftStick, new Vector2(0.5f, -1f));
			// A stick value of (0.5,-1) is expected at (50,-100), which is the Move value scaled
			// by 100.
			Assert.Equal(new Vector2(50f, -100f), knob.anchoredPosition);
			InputScene.Push(gamepad.leftStick, Vector2.zero);
			Assert.Equal(Vector2.zero, knob.anchoredPosition);
		}

		[Fact]
		public void CrossArrowsLightThePressedDirection()
		{
			var canvas = NewCanvas();
			var direction = ScriptableObject.CreateInstance<Vector2ReactiveVariable>();
			var move = NewMoveAction();
			var (_, arrows) = NewCross(canvas, direction, move);
			Assert.Equal(new[] { false, false, false, false }, Lit(arrows));

			// Measured from the pad's centre at (100,100), this point is (-60,10), mostly to the
			// left, so only the left arrow is expected lit. The drag to (105,180) gives (5,80), so
			// only the up arrow is lit.
			PointerInput.MoveTo(new Vector2(40f, 110f));
			PointerInput.Press();
			Assert.Equal(new[] { true, false, false, false }, Lit(arrows));
			PointerInput.DragTo(new Vector2(105f, 180f));
			Assert.Equal(new[] { false, false, true, false }, Lit(arrows));
			PointerInput.Release();
			Assert.Equal(new[] { false, false, false, false }, Lit(arrows));

			var gamepad = InputScene.PlugGamepad();
			InputScene.Push(gamepad.leftStick, new Vector2(0.7f, -0.7f));
			// A diagonal lights two arrows at once: right and down for (0.7,-0.7).
			Assert.Equal(new[] { false, true, false, true }, Lit(arrows));
			InputScene.Push(gamepad.leftStick, Vector2.zero);
			Assert.Equal(new[] { false, false, false, false }, Lit(arrows));
		}

		[Fact]
		public void ControlIsOpaqueWhileTouchedAndFadedOtherwise()
		{
			var canvas = NewCanvas();
			var direction = ScriptableObject.CreateInstance<Vector2ReactiveVariable>();
			var (_, _, group) = NewJoystick(canvas, direction, NewMoveAction());
			// Idle alpha is 0.5, and it is already set after the builder's frame.
			Assert.Equal(0.5f, group.alpha);

			// The press lands on the centre of the joystick area, so it is a touch on the control.
			PointerInput.MoveTo(new Vector2(200f, 200f));
			PointerInput.Press();
			Assert.Equal(1f, group.alpha);
			PointerInput.Release();
			Assert.Equal(0.5f, group.alpha);
		}

		[Fact]
		public void DisabledViewsStopFollowingTheMoveAction()
		{
			var canvas = NewCanvas();
			var direction = ScriptableObject.CreateInstance<Vector2ReactiveVariable>();
			var move = NewMoveAction();
			var (_, arrows) = NewCross(canvas, direction, move);
			var gamepad = InputScene.PlugGamepad();
			var feedback = arrows[0].transform.parent.gameObject;

			// Deactivating the view's object stops it from reacting to the Move action. The arrows
			// stay off even while the stick points left.
			feedback.SetActive(false);
			InputScene.Push(gamepad.leftStick, new Vector2(-1f, 0f));
			Assert.Equal(new[] { false, false, false, false }, Lit(arrows));
			feedback.SetActive(true);
			// After reactivation the view picks up the next change. The left value pushed while it
			// was disabled does not appear.
			InputScene.Push(gamepad.leftStick, new Vector2(0f, 1f));
			Assert.Equal(new[] { false, false, true, false }, Lit(arrows));
		}
	}
}
