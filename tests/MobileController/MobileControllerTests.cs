/*
 * Tests the on-screen controllers by sending pointer input through the event system onto UI areas
 * under a canvas. NewScene clears event systems and canvases left by earlier tests, and Dispose
 * clears the input scene after each test. Each controller writes its axis into a shared Vector2
 * asset and exposes an IsActive flag. The tests press, drag and release at set points and check
 * the direction, the flag and the notifications. Other tests cover the stored controller mode and
 * the axis helpers.
 */
using MobileController;
using UniRx;
using Tests.Tools;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.MobileController
{
	/// <summary>
	/// The on-screen controls as a scene holds them: an overlay canvas with a raycaster, the control's
	/// touch area (an Image) and the shared direction asset; touches come through the input module.
	/// </summary>
	public class MobileControllerTests : System.IDisposable
	{
		/// <summary>
		/// xUnit calls Dispose after each test, clearing the input that test left.
		/// </summary>
		public void Dispose() => Tests.InputSystemTools.InputScene.Clear();

		private static (GameObject canvas, Vector2ReactiveVariable direction) NewScene()
		{
			// Inactive objects are included, so no leftover event system or canvas from an earlier
			// test takes part in the raycasts.
			foreach (var system in Object.FindObjectsOfType<EventSystem>(true))
				Object.DestroyImmediate(system.gameObject);
			foreach (var left in Object.FindObjectsOfType<Canvas>(true))
				Object.DestroyImmediate(left.gameObject);
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
			var direction = ScriptableObject.CreateInstance<Vector2ReactiveVariable>();
			return (canvas, direction);
		}

		private static RectTransform NewArea(GameObject canvas, string name, Vector2 centre, Vector2 size)
		{
			var area = new GameObject(name, typeof(RectTransform), typeof(Image));
			var rect = (RectTransform)area.transform;
			// Parenting with worldPositionStays false makes localPosition relative to the canvas.
			rect.SetParent(canvas.transform, false);
			rect.localPosition = centre;
			rect.sizeDelta = size;
			return rect;
		}

		private static JoystickVirtualController NewJoystick(GameObject canvas, Vector2ReactiveVariable direction)
		{
			var area = NewArea(canvas, "Joystick", new Vector2(200f, 200f), new Vector2(400f, 400f));
			var knob = new GameObject("Knob", typeof(RectTransform));
			knob.transform.SetParent(area, false);
			var joystick = area.gameObject.AddComponent<JoystickVirtualController>();
			SerializedFields.Set(joystick, "_joystick", knob.transform);
			SerializedFields.Set(joystick, "_direction", direction);
			// A frame lets the joystick start before the test touches it.
			PlayerLoop.RunFrames(1);
			return joystick;
		}

		[Fact]
		public void JoystickTurnsATouchIntoOneAxisDirection()
		{
			var (canvas, direction) = NewScene();
			var joystick = NewJoystick(canvas, direction);
			var knob = joystick.transform.GetChild(0);

			// The touch hits the joystick's area. The knob moves to the touch minus the area's
			// centre, (150,120) − (200,200) = (−50,−80), while the direction stays zero.
			Assert.Same(joystick.gameObject, PointerInput.MoveTo(new Vector2(150f, 120f)));
			PointerInput.Press();
			Assert.True(joystick.IsActive.Value);
			Assert.Equal(Vector2.zero, direction.Value);
			Assert.Equal(new Vector3(-50f, -80f, 0f), knob.localPosition);

			// The direction comes from the drag relative to the press point: (40,−10) gives right,
			// (−10,70) gives up, and (−30,−30) gives zero while the joystick stays active.
			PointerInput.DragTo(new Vector2(190f, 110f));
			Assert.Equal(Vector2.right, direction.Value);
			PointerInput.DragTo(new Vector2(140f, 190f));
			Assert.Equal(Vector2.up, direction.Value);
			PointerInput.DragTo(new Vector2(120f, 90f));
			Assert.Equal(Vector2.zero, direction.Value);
			Assert.True(joystick.IsActive.Value);

			// Release clears the direction and recentres the knob.
			PointerInput.Release();
			Assert.False(joystick.IsActive.Value);
			Assert.Equal(Vector2.zero, direction.Value);
			Assert.Equal(Vector3.zero, knob.localPosition);
		}

		[Fact]
		public void CrossPadGivesTheDirectionOfTheTouchFromItsCentreOutsideTheDeadZone()
		{
			var (canvas, direction) = NewScene();
			var container = NewArea(canvas, "Cross", new Vector2(100f, 100f), new Vector2(200f, 200f));
			var cross = container.gameObject.AddComponent<CrossVirtualController>();
			SerializedFields.Set(cross, "_touchContainer", container);
			SerializedFields.Set(cross, "_direction", direction);
			PlayerLoop.RunFrames(1);
			var seen = 0;
			using var subscription = direction.Property.Subscribe(_ => seen++);

			// Offsets from the pad's centre (100,100): (−60,10) gives left, (10,15) falls in the
			// dead zone and gives zero, and (5,−80) gives down.
			PointerInput.MoveTo(new Vector2(40f, 110f));
			PointerInput.Press();
			Assert.Equal(Vector2.left, direction.Value);
			Assert.True(cross.IsActive.Value);

			PointerInput.DragTo(new Vector2(110f, 115f));
			Assert.Equal(Vector2.zero, direction.Value);
			PointerInput.DragTo(new Vector2(105f, 20f));
			Assert.Equal(Vector2.down, direction.Value);

			PointerInput.Release();
			Assert.Equal(Vector2.zero, direction.Value);
			Assert.False(cross.IsActive.Value);

			PointerInput.MoveTo(new Vector2(190f, 100f));
			PointerInput.Press();
			Assert.Equal(Vector2.right, direction.Value);
			var before = seen;
			// Disabling the component while pressed at offset (90,0), which is right, clears the
			// direction and the active flag with exactly one more notification.
			cross.enabled = false;
			Assert.Equal(Vector2.zero, direction.Value);
			Assert.False(cross.IsActive.Value);
			Assert.Equal(before + 1, seen);
		}

		[Fact]
		public void DisablingTheJoystickWhileHeldClearsTheDirectionAndNotifies()
		{
			var (canvas, direction) = NewScene();
			var joystick = NewJoystick(canvas, direction);
			PointerInput.MoveTo(new Vector2(200f, 200f));
			PointerInput.Press();
			// A drag of (0,−50) from the press point gives down.
			PointerInput.DragTo(new Vector2(200f, 150f));
			Assert.Equal(Vector2.down, direction.Value);
			var notified = 0;
			using var subscription = direction.Property.Subscribe(_ => notified++);

			joystick.gameObject.SetActive(false);

			Assert.Equal(Vector2.zero, direction.Value);
			Assert.False(joystick.IsActive.Value);
			// Two notifications are counted across the subscription and the single clear.
			Assert.Equal(2, notified);
			// Releasing after the disable leaves the pointer up for the next test.
			PointerInput.Release();
		}

		[Fact]
		public void ControllerModeOptionPicksJoystickCrossOrNoneAndIsKeptOnThisDevice()
		{
			// The temporary data folder holds what the option stores; after Restart, a new option
			// reads VirtualCross back.
			using var folder = new TempDataFolder();
			var option = new VirtualControllerOption();
			Assert.Equal(VirtualControllerOption.None, option.ControllerMode.Value);

			option.ControllerMode.Value = VirtualControllerOption.VirtualCross;
			folder.Restart();

			Assert.Equal(VirtualControllerOption.VirtualCross, new VirtualControllerOption().ControllerMode.Value);
		}

		[Fact]
		public void AxialDirectionsGiveUnitVectorsAndMatchOnTheirOwnAxis()
		{
			Assert.Equal(Vector2.left, AxialDirection.Left.ToVector2());
			// An undefined value, 9, maps to zero.
			Assert.Equal(Vector2.zero, ((AxialDirection)9).ToVector2());
			// Matching looks only at the sign on the direction's own axis: (0.2,−5) is Right
			// because x is positive, and (3,−0.1) is Down, not Up, because y is negative, however
			// small.
			Assert.True(AxialDirection.Right.HasSameDirection(new Vector2(0.2f, -5f)));
			Assert.False(AxialDirection.Up.HasSameDirection(new Vector2(3f, -0.1f)));
			Assert.True(AxialDirection.Down.HasSameDirection(new Vector2(3f, -0.1f)));
		}
	}
}
