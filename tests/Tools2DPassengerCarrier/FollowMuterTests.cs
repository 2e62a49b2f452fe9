/*
 * Checks that a follower riding a carrier stops following. With the muter on a child of the cat,
 * boarding turns IsFollowing off and the cat stays put for ten frames. Unboarding turns following
 * back on, so the cat moves again. The muter type is fetched by name from the passenger carrier
 * assembly.
 */
using Tests.Tools2DWalk;
using Tools2D.Direction;
using Tools2D.PassengerCarrier;
using Tools2D.Walk;
using UnityEngine;
using Xunit;

namespace Tests.Tools2DPassengerCarrier
{
	public class FollowMuterTests
	{
		[Fact]
		public void AFollowerStopsFollowingWhileOnBoardAndFollowsAgainAfter()
		{
			using var walkers = new WalkScene();
			using var carriers = new CarrierScene();
			var leader = walkers.Walker("Player", Vector2.zero, Direction2D.Right);
			leader.gameObject.SetActive(true);
			var cat = walkers.Walker("Cat", new Vector2(-2f, 0f));
			var follower = cat.gameObject.AddComponent<TargetFollowWalkerAI>();
			var passenger = cat.gameObject.AddComponent<PotentialPassenger>();
			var muter = new GameObject("FollowMuter");
			muter.transform.SetParent(cat.transform, false);
			muter.AddComponent(typeof(PotentialPassenger).Assembly.GetType("Tools2D.PassengerCarrier.FollowMuterInsideCarrier", true));
			cat.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			follower.FollowTarget(leader.gameObject);
			var boat = carriers.NewCarrier("boat");

			passenger.Board(boat);
			Assert.False(follower.IsFollowing);
			var position = cat.transform.position;
			// Ten frames give a following walker time to move, so an unchanged position shows that
			// it really stopped.
			PlayerLoop.RunFrames(10);
			Assert.Equal(position, cat.transform.position);

			passenger.Unboard(boat);
			Assert.True(follower.IsFollowing);
			PlayerLoop.RunFrames(10);
			Assert.NotEqual(position, cat.transform.position);
		}
	}
}
