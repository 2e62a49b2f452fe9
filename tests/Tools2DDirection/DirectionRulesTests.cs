/*
 * Checks the Direction2D rules. They cover which direction a vector gives, turning a direction
 * into a vector or its opposite, comparing along one axis and facing a point. The container should
 * also keep its last facing on zero movement.
 */
using Tools2D.Direction;
using UnityEngine;
using Xunit;

namespace Tests.Tools2DDirection
{
	public class DirectionRulesTests
	{
		/// <summary>
		/// The larger absolute axis decides; ties are expected to give Right for (1, 1), Left for
		/// (−1, 1) and Down for (1, −1), and zero gives Down.
		/// </summary>
		[Theory]
		[InlineData(2f, -1f, Direction2D.Right)]
		[InlineData(0.5f, -3f, Direction2D.Down)]
		[InlineData(-4f, 1f, Direction2D.Left)]
		[InlineData(0f, 2f, Direction2D.Up)]
		[InlineData(1f, 1f, Direction2D.Right)]
		[InlineData(-1f, 1f, Direction2D.Left)]
		[InlineData(1f, -1f, Direction2D.Down)]
		[InlineData(0f, 0f, Direction2D.Down)]
		public void LargerAxisGivesTheDirection(float x, float y, Direction2D expected)
		{
			Assert.Equal(expected, new Vector2(x, y).ToDirection());
			// The Vector3 form ignores z.
			Assert.Equal(expected, new Vector3(x, y, 5f).ToDirection());
		}

		[Fact]
		public void DirectionsTurnToVectorsAndOpposites()
		{
			Assert.Equal(Vector2.left, Direction2D.Left.ToVector2());
			Assert.Equal(Direction2D.Down, Direction2D.Up.GetOpposite());
			Assert.Equal(Direction2D.Right, Direction2D.Left.GetOpposite());
		}

		[Fact]
		public void SameDirectionLooksOnlyAtTheDirectionsAxis()
		{
			// Only the sign of x counts for Right, so the large y of (0.1, −5) does not stop the
			// match.
			Assert.True(Direction2D.Right.HasSameDirection(new Vector2(0.1f, -5f)));
			Assert.False(Direction2D.Right.HasSameDirection(new Vector2(-0.1f, 5f)));
			Assert.True(Direction2D.Down.HasSameDirection(new Vector2(3f, -0.2f)));
		}

		[Fact]
		public void FacingCountsAPointSlightlyOffTheAxis()
		{
			var me = new Vector2(1f, 1f);
			// From (1, 1), the offset (0.5, 3) is mostly up, so it counts; (3, 0.5) is mostly to
			// the right and does not.
			Assert.True(Direction2D.Up.IsFacing(me, new Vector2(1.5f, 4f)));
			Assert.False(Direction2D.Up.IsFacing(me, new Vector2(4f, 1.5f)));
		}

		[Fact]
		public void ZeroMovementKeepsTheLastFacing()
		{
			using var scene = new DirectionScene(Direction2D.Right);
			scene.Direction.SetDirection(Vector2.zero);
			Assert.Equal(Direction2D.Right, scene.Direction.CurrentDirection);
			// MovementProperty keeps Vector2.right too, not zero.
			Assert.Equal(Vector2.right, scene.Direction.MovementProperty.Value);
		}
	}
}
