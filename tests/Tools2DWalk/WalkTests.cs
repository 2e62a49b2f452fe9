/*
 * Tests WalkManager and its helpers in a WalkScene. Each test builds a walker at the origin,
 * activates it, and drives it through WalkTo, StepTo, Pause, Resume, Stop or hand-sent trigger
 * messages. It then advances time with PlayerLoop.RunFrames and checks position, facing, moving
 * state and arrival counts. Every distance follows from the scene's 3 units a second at one 0.1
 * step per frame, so 10 frames move a walker one unit. The WalkOptions test works over a temporary
 * data folder, so a stored value can be read back.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.Tools;
using Tests.Tools2DInteraction;
using Tools;
using Tools2D.Direction;
using Tools2D.Walk;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using Xunit;

namespace Tests.Tools2DWalk
{
	public class WalkTests
	{
		/// <summary>
		/// Compares by distance rather than by exact equality, since frame stepping leaves float
		/// error. The default tolerance of 0.05 is half of one frame's 0.1 step, so a walker one
		/// frame early or late still fails. The message prints both points.
		/// </summary>
		private static void AssertAt(Vector2 expected, Component walker, float precision = 0.05f)
		{
			Assert.True(Vector2.Distance(expected, walker.transform.position) <= precision,
				$"expected {expected}, at {walker.transform.position}");
		}

		/// <summary>
		/// After 10 frames the walker is at x=1, halfway to 2: no arrival yet, moving and facing
		/// Right. The next 15 frames cover the last unit with 5 to spare, so arrival has fired once
		/// and the walker has stopped.
		/// </summary>
		[Fact]
		public void WalkToMovesTheWalkerAndCompletesOnArrival()
		{
			using var scene = new WalkScene();
			var walker = scene.Walker("Player", Vector2.zero);
			walker.gameObject.SetActive(true);
			var direction = walker.GetComponent<DirectionDataContainer>();
			int arrived = 0;

			// The same counter serves both walks, which is why it is expected to reach 2 after the
			// second one.
			walker.WalkTo(new Vector2(2f, 0f)).Subscribe(_ => arrived++);
			PlayerLoop.RunFrames(10);
			Assert.Equal(0, arrived);
			Assert.True(direction.IsMoving.Value);
			Assert.Equal(Direction2D.Right, direction.CurrentDirection);

			PlayerLoop.RunFrames(15);
			Assert.Equal(1, arrived);
			AssertAt(new Vector2(2f, 0f), walker);
			Assert.False(direction.IsMoving.Value);

			// Four times faster, a step of 0.4 would pass the destination: the last step lands on it.
			walker.WalkTo(new Vector2(3f, 0f), 4f).Subscribe(_ => arrived++);
			// At 4 times the speed, the unit left to x=3 takes three frames; 10 frames leave
			// plenty of room for arrival.
			PlayerLoop.RunFrames(10);
			Assert.Equal(2, arrived);
			AssertAt(new Vector2(3f, 0f), walker);
		}

		/// <summary>
		/// The environment factor 0.5 and the step's factor 2 cancel, so CurrentSpeed stays 3 and a
		/// 0.5 s step covers 1.5 units. The position is checked with no frames run, so StepTo moves
		/// at once, hence the tight 0.001 tolerance.
		/// </summary>
		[Fact]
		public void StepToMovesBySpeedTimesFactorsAndFacesTheStep()
		{
			using var scene = new WalkScene();
			var walker = scene.Walker("Player", Vector2.zero);
			walker.gameObject.SetActive(true);
			walker.SetEnvironmentSpeedFactor(0.5f);

			walker.StepTo(Vector2.up, 0.5f, speedFactor: 2f);

			Assert.Equal(3f, walker.CurrentSpeed);
			AssertAt(new Vector2(0f, 1.5f), walker, 0.001f);
			Assert.Equal(Direction2D.Up, walker.GetComponent<DirectionDataContainer>().CurrentDirection);
			// A step toward the zero vector leaves the walker marked as not moving.
			walker.StepTo(Vector2.zero, 0.5f);
			Assert.False(walker.GetComponent<DirectionDataContainer>().IsMoving.Value);
		}

		/// <summary>
		/// Thirty frames at 0.1 reach x=-3. The paused frames add nothing, the 10 resumed frames
		/// add one unit to reach -4, and Stop holds the walker there.
		/// </summary>
		[Fact]
		public void AnEndlessWalkPausesResumesAndStops()
		{
			using var scene = new WalkScene();
			var walker = scene.Walker("Player", Vector2.zero);
			walker.gameObject.SetActive(true);

			walker.WalkTo(Direction2D.Left);
			PlayerLoop.RunFrames(30);
			AssertAt(new Vector2(-3f, 0f), walker, 0.01f);
			walker.Pause();
			PlayerLoop.RunFrames(10);
			AssertAt(new Vector2(-3f, 0f), walker, 0.01f);
			walker.Resume();
			PlayerLoop.RunFrames(10);
			AssertAt(new Vector2(-4f, 0f), walker, 0.01f);
			walker.Stop();
			PlayerLoop.RunFrames(10);
			AssertAt(new Vector2(-4f, 0f), walker, 0.01f);
		}

		/// <summary>
		/// After 3 frames the first walk has the walker at y=0.3. The replacing walk then covers
		/// 0.8 units down to -0.5, well within 30 frames.
		/// </summary>
		[Fact]
		public void ANewWalkTakesOverAndBothCompleteOnTheNextArrival()
		{
			using var scene = new WalkScene();
			var walker = scene.Walker("Player", Vector2.zero);
			walker.gameObject.SetActive(true);
			int first = 0, second = 0;
			walker.WalkTo(new Vector2(0f, 3f)).Subscribe(_ => first++);
			PlayerLoop.RunFrames(3);

			walker.WalkTo(new Vector2(0f, -0.5f)).Subscribe(_ => second++);
			PlayerLoop.RunFrames(30);

			// The arrival signal is shared: the replaced walk completes with the new one.
			Assert.Equal(1, first);
			Assert.Equal(1, second);
			AssertAt(new Vector2(0f, -0.5f), walker);
		}

		/// <summary>
		/// The trigger messages are sent by hand. A modifier of 0.25 scales the speed of 3 to 0.75
		/// on enter, and exit restores 3.
		/// </summary>
		[Fact]
		public void ASpeedAreaSlowsTheWalkerWhileInside()
		{
			using var scene = new WalkScene();
			var walker = scene.Walker("Player", Vector2.zero);
			walker.gameObject.SetActive(true);
			var mud = scene.New("Mud", Vector2.zero);
			SerializedFields.Set(mud.AddComponent<WalkSpeedAreaModifier>(), "_speedModifier", 0.25f);

			mud.SendMessage("OnTriggerEnter2D", walker.GetComponent<Collider2D>());
			Assert.Equal(0.75f, walker.CurrentSpeed);
			mud.SendMessage("OnTriggerExit2D", walker.GetComponent<Collider2D>());
			Assert.Equal(3f, walker.CurrentSpeed);
		}

		/// <summary>
		/// The stranger's enter and exit do nothing, since only the collider set as _walkerCollider
		/// counts. The walker's own entry also does nothing while it faces Down, because the
		/// constraint asks for Up. One frame of walking Up fires the trigger once, and the 5 frames
		/// after it leave the position unchanged, so the walker was stopped.
		/// </summary>
		[Fact]
		public void AWalkerTriggerWaitsForTheFacingThenStopsTheWalkerAndFires()
		{
			using var scene = new WalkScene();
			var walker = scene.Walker("Player", Vector2.zero, Direction2D.Down);
			walker.gameObject.SetActive(true);
			var zone = scene.New("DoorZone", Vector2.zero, active: false);
			// GetType with throwOnError set makes a misspelt type name fail here, not later.
			var trigger = zone.AddComponent(WalkScene.GameType("Tools2D.Walk.TriggerOnWalkerEnter2D"));
			SerializedFields.Set(trigger, "_walkerCollider", walker.GetComponent<Collider2D>());
			var facingUp = new Optional<Direction2D>(Direction2D.Up);
			facingUp.SetEnabled(true);
			SerializedFields.Set(trigger, "_directionConstrain", facingUp);
			var fired = zone.AddComponent<CountingTriggerable>();
			// The zone is activated only after its serialized fields and the counter are in place,
			// so it starts with them.
			zone.SetActive(true);
			var stranger = scene.New("Stranger", Vector2.zero).AddComponent<BoxCollider2D>();

			zone.SendMessage("OnTriggerEnter2D", stranger);
			zone.SendMessage("OnTriggerEnter2D", walker.GetComponent<Collider2D>());
			zone.SendMessage("OnTriggerExit2D", stranger);
			Assert.Equal(0, fired.Count);

			walker.WalkTo(Direction2D.Up);
			PlayerLoop.RunFrames(1);
			Assert.Equal(1, fired.Count);
			var position = walker.transform.position;
			PlayerLoop.RunFrames(5);
			Assert.Equal(position, walker.transform.position);
		}

		/// <summary>
		/// Fast gives 1.75, Medium 1.5 and Slow 1.
		/// </summary>
		[Fact]
		public void WalkOptionsGiveTheSpeedMultiplierAndPersist()
		{
			using var folder = new TempDataFolder();
			var options = WalkOptions.Instance;

			options.WalkSpeed.Value = (int)WalkOptions.Speed.Fast;
			Assert.Equal(1.75f, options.WalkSpeedMultiplier);
			options.WalkSpeed.Value = (int)WalkOptions.Speed.Medium;
			Assert.Equal(1.5f, options.WalkSpeedMultiplier);
			// A fresh IntOption under the key walkSpeed reads Medium, which shows that the value
			// was stored and not only held by the instance.
			Assert.Equal((int)WalkOptions.Speed.Medium, new IntOption("walkSpeed", 0, false).Value);
			options.WalkSpeed.Value = (int)WalkOptions.Speed.Slow;
			Assert.Equal(1f, options.WalkSpeedMultiplier);
		}

		/// <summary>
		/// An offset of -1 puts the cat one unit behind a leader facing Right. Starting at x=-3, it
		/// is expected near (-1, 0) within 30 frames, with a looser 0.15 tolerance. While the cat
		/// follows, its collider is off, and Stop turns it back on.
		/// </summary>
		[Fact]
		public void AFollowerWalksBehindItsLeaderAndJumpsWhenTheLeaderTeleports()
		{
			using var scene = new WalkScene();
			var leader = scene.Walker("Player", Vector2.zero, Direction2D.Right);
			leader.gameObject.SetActive(true);
			var cat = scene.Walker("Cat", new Vector2(-3f, 0f));
			var follower = cat.gameObject.AddComponent<TargetFollowWalkerAI>();
			SerializedFields.Set(follower, "_offsetUnitPosition", -1f);
			cat.gameObject.SetActive(true);

			follower.FollowTarget(leader.gameObject);
			Assert.True(follower.IsFollowingTarget(leader.gameObject));
			Assert.False(cat.GetComponent<Collider2D>().enabled);
			PlayerLoop.RunFrames(30);
			AssertAt(new Vector2(-1f, 0f), cat, 0.15f);

			// A move to x=20 is far more than one frame's walk could cover, so passing x=15 after
			// a single frame shows that the follower jumped.
			leader.transform.position = new Vector3(20f, 0f, 0f);
			PlayerLoop.RunFrames(1);
			Assert.True(cat.transform.position.x > 15f);

			follower.Stop();
			Assert.False(follower.IsFollowing);
			Assert.True(cat.GetComponent<Collider2D>().enabled);
		}
	}
}
