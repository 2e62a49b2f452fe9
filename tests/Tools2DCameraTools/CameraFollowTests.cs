/*
 * Checks the camera follower on a CameraScene level. The camera should centre on its target, stop
 * at the wall its trigger box touches, and stay on the centre of a level narrower than its view.
 * It should jump to a target far off screen, tween to a new target before following it, and keep
 * still with no target. Each test builds its own scene, sets the follower's target, then moves the
 * target and steps frames before reading the camera's position. The last tests check that the box
 * tracks orthographic size and window aspect, and that the bounds count their edges as inside.
 */
using DG.Tweening;
using UnityEngine;
using Xunit;

namespace Tests.Tools2DCameraTools
{
	public class CameraFollowTests
	{
		[Fact]
		public void CameraCentresOnItsTarget()
		{
			using var scene = new CameraScene(-20f, -10f, 20f, 10f);
			scene.Follower.SetTarget(scene.Target);

			scene.MoveTarget(3f, 2f);

			Assert.Equal(new Vector2(3f, 2f), scene.CameraPosition);
			// Following changes x and y only; z must stay at the -10 the scene gave the camera.
			Assert.Equal(-10f, scene.Camera.transform.position.z);
			Assert.Same(scene.Target, scene.Follower.Target);
		}

		[Fact]
		public void CameraEdgeStopsOnTheWallItReaches()
		{
			// The view is 16 by 10; the right wall stands at x 20.
			using var scene = new CameraScene(-20f, -10f, 20f, 10f);
			scene.Follower.SetTarget(scene.Target);
			scene.MoveTarget(10f, 0f);
			// At x 13 the 16-wide box reaches x 21, past the right wall's inner face at 20, so
			// Step reports the wall entering the camera box.
			scene.MoveTarget(13f, 0f);

			scene.MoveTarget(14f, 1f);
			// While the box touches the right wall, x is held at 20 − 8 = 12, and y still follows
			// the target.
			Assert.Equal(new Vector2(12f, 1f), scene.CameraPosition);
			scene.MoveTarget(16f, 2f);
			Assert.Equal(new Vector2(12f, 2f), scene.CameraPosition);

			// Walking back away from the wall, the camera follows again.
			scene.MoveTarget(5f, 2f);
			// Moving away from the wall is not held back: the camera reaches x 5 in the same
			// frame, and afterwards its box no longer touches the wall.
			Assert.Equal(new Vector2(5f, 2f), scene.CameraPosition);
		}

		[Fact]
		public void LevelNarrowerThanTheViewKeepsTheCameraOnItsCentre()
		{
			using var scene = new CameraScene(-5f, -30f, 5f, 30f);
			scene.Follower.SetTarget(scene.Target);
			scene.MoveTarget(1f, 3f);
			scene.MoveTarget(2f, 4f);

			// The level is 10 wide and the view 16, so x stays on the level's centre 0; the level
			// is 60 high, so y follows the target to 4.
			Assert.Equal(new Vector2(0f, 4f), scene.CameraPosition);
		}

		[Fact]
		public void TargetOffScreenIsJoinedWithoutLimits()
		{
			using var scene = new CameraScene(-20f, -10f, 20f, 10f);
			scene.Follower.SetTarget(scene.Target);
			// At x 13 the box touches the right wall, as in the wall test.
			scene.MoveTarget(13f, 0f);

			scene.MoveTarget(40f, 0f);

			// A target at x 40 lies beyond the view from x 12 (4 to 20), and the camera is
			// expected to go to it in one step rather than stop at the wall.
			Assert.Equal(new Vector2(40f, 0f), scene.CameraPosition);
		}

		[Fact]
		public void NewTargetWithADurationIsReachedByATweenThenFollowed()
		{
			using var scene = new CameraScene(-20f, -10f, 20f, 10f);
			scene.Follower.SetTarget(scene.Target);
			scene.MoveTarget(0f, 0f);
			var npc = scene.NewObject("Npc");
			npc.transform.position = new Vector3(6f, 0f, 0f);

			// With a duration and an ease, the camera is expected to move to the new target over
			// that time instead of at once.
			scene.Follower.SetTarget(npc, 1f, Ease.Linear);
			scene.Step(15);
			// With a linear ease, 15 frames should leave the camera between 2 and 4, part way from
			// 0 to 6.
			Assert.InRange(scene.CameraPosition.x, 2f, 4f);

			scene.Step(20);
			// After 35 frames in all, the tween is over and x is 6 to three decimal places.
			Assert.Equal(6f, scene.CameraPosition.x, 3);
			npc.transform.position = new Vector3(7f, 1f, 0f);
			scene.Step();
			// Once the tween ends, the camera follows the new target directly again: one frame
			// puts it on the target's new point.
			Assert.Equal(new Vector2(7f, 1f), scene.CameraPosition);
		}

		[Fact]
		public void NoTargetLeavesTheCameraWhereItIs()
		{
			using var scene = new CameraScene(-20f, -10f, 20f, 10f);
			scene.Follower.SetTarget(scene.Target);
			scene.MoveTarget(3f, 0f);

			// A null target with a duration clears the target, and the camera stays put while the
			// old player moves.
			scene.Follower.SetTarget(null, 1f);
			scene.MoveTarget(-3f, 0f);

			Assert.Equal(new Vector2(3f, 0f), scene.CameraPosition);
			Assert.Null(scene.Follower.Target);
		}

		[Fact]
		public void CameraBoxFollowsTheCameraSize()
		{
			using var scene = new CameraScene(-20f, -10f, 20f, 10f);
			// Size 5 gives a view 10 high, and aspect 1.6 makes it 16 wide; the resizer already
			// sized the box in the scene's first Step.
			Assert.Equal(new Vector2(16f, 10f), scene.CameraBox.size);

			scene.Camera.orthographicSize = 3f;
			// The box follows the new size once a frame runs: 3 × 2 = 6 high and 6 × 1.6 = 9.6
			// wide.
			scene.Step();

			Assert.Equal(9.6f, scene.CameraBox.size.x, 3);
			Assert.Equal(6f, scene.CameraBox.size.y, 3);
		}

		[Fact]
		public void NarrowerWindowLetsTheCameraLeaveTheLevelsCentre()
		{
			// The window size is saved so the finally block can put the shared screen state back.
			int width = Screen.width, height = Screen.height;
			try
			{
				// 16:9 and size 5: the view is 17.8 wide, the level 16.
				Screen.SetResolution(1920, 1080, true);
				// With no aspect given, the camera takes its aspect from the screen resolution.
				using var scene = new CameraScene(-8f, -30f, 8f, 30f, aspect: null);
				scene.Follower.SetTarget(scene.Target);
				scene.MoveTarget(1f, 0f, frames: 3);
				// A 17.8-wide view is wider than the 16-wide level, so x is held on the level's
				// centre 0 even with the target at 1.
				Assert.Equal(0f, scene.CameraPosition.x, 3);

				// 4:3: the view is 13.3 wide, and follows the target within the walls again.
				Screen.SetResolution(1600, 1200, true);
				scene.MoveTarget(1f, 0f, frames: 3);
				// At 4:3, half the view is 10 × 4 / 3 / 2 ≈ 6.67, so x may reach 8 − 6.67 ≈ 1.33;
				// the camera may sit from the target at 1 up to that limit.
				Assert.InRange(scene.CameraPosition.x, 1f, 1.34f);
				scene.MoveTarget(-1f, 0f, frames: 3);
				// The same limit holds at the left wall, at about −1.33.
				Assert.InRange(scene.CameraPosition.x, -1.34f, -1f);
			}
			finally
			{
				Screen.SetResolution(width, height, true);
			}
		}

		[Fact]
		public void BoundsHoldTheirEdgesInside()
		{
			using var scene = new CameraScene(-4f, 0f, 16f, 10f);

			// A point on the right edge, x 16, counts as inside; one 0.1 past it does not.
			Assert.True(scene.Bounds.IsInside(new Vector2(16f, 0f)));
			Assert.False(scene.Bounds.IsInside(new Vector2(16.1f, 5f)));
		}
	}
}
