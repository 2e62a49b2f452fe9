/*
 * Tests click-to-move on a player walker. Each test starts from reset input devices with the
 * option on, a main camera at the origin and a controller whose raycast covers every layer. The
 * controller's move-start and completion streams are recorded in two lists. Click turns world
 * units into screen pixels with the scale given in the constructor comment, presses the left
 * button for one frame, then releases it. Dispose turns the shared option off again and resets the
 * devices so the next test starts clean.
 */
using System;
using System.Collections.Generic;
using Tests.Tools;
using Tools.Interfaces;
using Tools2D.Walk;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using Xunit;

namespace Tests.Tools2DWalk
{
	public class ClickToMoveTests : IDisposable
	{
		private readonly TempDataFolder _folder = new TempDataFolder();
		private readonly WalkScene _scene = new WalkScene();
		private readonly WalkManager _walker;
		private readonly ClickToMoveController _controller;
		private readonly List<Vector2> _targets = new List<Vector2>();
		private readonly List<bool> _completed = new List<bool>();

		/// The player with click-to-move on, under a 16:9 orthographic camera of size 5 centred on the
		/// origin: on the 1920 x 1080 screen one unit is 108 pixels from the centre (960, 540).
		public ClickToMoveTests()
		{
			// Clears mouse state left by earlier tests before any click.
			InputSystem.ResetDevices();
			WalkScene.ClearLeftoverInput();
			// A shared options instance; Dispose sets it back to false.
			WalkOptions.Instance.ClickToMoveEnabled.Value = true;
			var camera = _scene.New("Camera", Vector2.zero);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().aspect = 16f / 9f;
			_walker = _scene.Walker("Player", Vector2.zero);
			_controller = _walker.gameObject.AddComponent<ClickToMoveController>();
			// -1 sets every bit of the mask, so raycasts hit all layers.
			SerializedFields.Set(_controller, "_layersForRaycast", (LayerMask)(-1));
			_walker.gameObject.SetActive(true);
			_controller.StartsToMoveToObservable.Subscribe(_targets.Add);
			_controller.WalkCompleted.Subscribe(_completed.Add);
			PlayerLoop.RunFrames(1);
		}

		public void Dispose()
		{
			WalkOptions.Instance.ClickToMoveEnabled.Value = false;
			_scene.Dispose();
			InputSystem.ResetDevices();
			_folder.Dispose();
		}

		private static void Click(float x, float y)
		{
			// Example: x = 1 gives pixel 960 + 108 = 1068, one unit right of the centre.
			InputState.Change(Mouse.current.position, new Vector2(960f + x * 108f, 540f + y * 108f));
			InputState.Change(Mouse.current.leftButton, 1f);
			PlayerLoop.RunFrames(1);
			// The release is not followed by a frame; the next test step runs it.
			InputState.Change(Mouse.current.leftButton, 0f);
		}

		private void AssertAt(Vector2 expected)
		{
			// Positions within 0.05 units count as arrived.
			Assert.True(Vector2.Distance(expected, _walker.transform.position) <= 0.05f,
				$"expected {expected}, at {_walker.transform.position}");
		}

		[Fact]
		public void AClickOnAClearWayWalksStraightToTheRoundedPoint()
		{
			Click(1.13f, 0.9f);
			// The target is rounded to 0.25 steps: 1.13 becomes 1.25 and 0.9 becomes 1.
			Assert.Equal(new[] { new Vector2(1.25f, 1f) }, _targets);
			Assert.True(_controller.IsMoving);

			PlayerLoop.RunFrames(30);
			AssertAt(new Vector2(1.25f, 1f));
			Assert.Equal(new[] { true }, _completed);
			Assert.False(_controller.IsMoving);
		}

		[Fact]
		public void AWallOnTheWayIsWalkedAroundThroughThePathfinder()
		{
			// A wall 0.5 wide and 1 tall centred at x 1.5, short enough to walk around.
			_scene.Wall("Post", new Vector2(1.5f, 0f), new Vector2(0.5f, 1f));
			var positions = new List<Vector2>();

			Click(3f, 0f);
			for (int i = 0; i < 120; i++)
			{
				PlayerLoop.RunFrames(1);
				positions.Add(_walker.transform.position);
			}

			AssertAt(new Vector2(3f, 0f));
			Assert.Equal(new[] { true }, _completed);
			// The walker's half-size box never entered the wall.
			Assert.All(positions, p => Assert.False(Mathf.Abs(p.x - 1.5f) < 0.49f && Mathf.Abs(p.y) < 0.74f, $"went through at {p}"));
		}

		[Fact]
		public void AWallTooLongToGoAroundStopsTheWalkerBeforeIt()
		{
			_scene.Wall("Wall", new Vector2(1.5f, 0f), new Vector2(0.5f, 6f));

			Click(3f, 0f);
			PlayerLoop.RunFrames(30);

			// The hit point on the wall's face (x 1.25), minus the 0.5 safe distance, rounded to 0.25.
			Assert.Equal(new Vector2(0.75f, 0f), _targets[0]);
			// The walker ends short of the wall, whose face is at x 1.25.
			Assert.True(_walker.transform.position.x < 1f);
		}

		[Fact]
		public void TriggersAndMoveableObjectsDoNotBlockTheWay()
		{
			_scene.Wall("Zone", new Vector2(1f, 0f), new Vector2(0.5f, 0.5f)).isTrigger = true;
			var box = _scene.Wall("Crate", new Vector2(2f, 0f), new Vector2(0.5f, 0.5f));
			// Tagged "moveable", the crate does not shorten the target either.
			box.tag = "moveable";

			Click(3f, 0f);

			// Neither the trigger nor the crate changes the target from the clicked point.
			Assert.Equal(new[] { new Vector2(3f, 0f) }, _targets);
		}

		[Fact]
		public void ATeleporterAtTheEndTakesTheWalker()
		{
			var door = _scene.New("Door", new Vector2(1f, 0f));
			door.AddComponent<BoxCollider2D>().isTrigger = true;
			var teleporter = door.AddComponent<TestTeleporter>();

			Click(1f, 0f);
			// Walking onto the door's trigger hands the walker to the teleporter.
			PlayerLoop.RunFrames(20);

			Assert.Same(_walker.gameObject, teleporter.Teleported);
		}

		[Fact]
		public void CancelAndDisableStopTheWalkAndReportItUnfinished()
		{
			Click(3f, 0f);
			PlayerLoop.RunFrames(5);
			_controller.Enable(false);
			var stoppedAt = _walker.transform.position;
			PlayerLoop.RunFrames(5);
			Assert.Equal(stoppedAt, _walker.transform.position);
			// Disabling reports the walk as unfinished, and the walker stays where it stopped.
			Assert.Equal(new[] { false }, _completed);

			Click(-1f, 0f);
			// Clicks are ignored while the controller is disabled.
			Assert.Single(_targets);
		}

		[Fact]
		public void AWalkerStuckAgainstSomethingGivesUp()
		{
			Click(3f, 0f);
			// The paused walker cannot progress, so after some frames the controller gives up and
			// reports false.
			_walker.Pause();
			PlayerLoop.RunFrames(20);
			Assert.Equal(new[] { false }, _completed);
			Assert.False(_controller.IsMoving);
		}

		[Fact]
		public void NothingHappensWhileTheOptionIsOff()
		{
			WalkOptions.Instance.ClickToMoveEnabled.Value = false;
			Click(2f, 0f);
			// With the option off, a click starts no walk.
			Assert.Empty(_targets);
		}
	}

	/// <summary>
	/// Accepts any target and records the last one passed to Teleport.
	/// </summary>
	internal sealed class TestTeleporter : MonoBehaviour, ITeleporter
	{
		public GameObject Teleported;

		public bool CanBeTeleported(GameObject target) => true;

		public void Teleport(GameObject target) => Teleported = target;
	}
}
