/*
 * Checks MaterialSwitcherAccordingToDirection on a UI Image. The arrow should show its selected
 * material while the walker faces Up. When the switcher counts only movement, the walker must also
 * be moving. Otherwise the image goes back to the material it started with.
 */
using Tests.Tools2DDirection;
using Tools2D.Direction;
using Tools2D.Direction.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Tools2DDirectionView
{
	public class MaterialSwitcherTests
	{
		private static (Image arrow, Material normal, Material lit) NewArrow(DirectionScene scene, bool onlyIfMoving)
		{
			var normal = new Material();
			var lit = new Material();
			var child = scene.NewChild("UpArrow");
			var arrow = child.AddComponent<Image>();
			arrow.material = normal;
			var switcher = child.AddComponent<MaterialSwitcherAccordingToDirection>();
			SerializedFields.Set(switcher, "_direction", Direction2D.Up);
			SerializedFields.Set(switcher, "_selectedMaterial", lit);
			SerializedFields.Set(switcher, "_onlyIfMoving", onlyIfMoving);
			child.SetActive(true);
			// One frame runs so the switcher has started before the test checks the image.
			PlayerLoop.RunFrames(1);
			return (arrow, normal, lit);
		}

		[Fact]
		public void ArrowIsLitWhileTheCharacterFacesItsDirection()
		{
			using var scene = new DirectionScene(Direction2D.Down);
			var (arrow, normal, lit) = NewArrow(scene, onlyIfMoving: false);
			// Assert.Same compares material instances, so the image must hold these exact objects.
			Assert.Same(normal, arrow.material);

			scene.Direction.SetDirection(Direction2D.Up);
			Assert.Same(lit, arrow.material);

			scene.Direction.SetDirection(new Vector2(1f, 0.2f));
			// (1, 0.2) gives Right, so the lit material is dropped.
			Assert.Same(normal, arrow.material);
		}

		[Fact]
		public void ArrowForMovesIsLitOnlyWhileMoving()
		{
			using var scene = new DirectionScene(Direction2D.Up);
			var (arrow, normal, lit) = NewArrow(scene, onlyIfMoving: true);
			// Facing Up is not enough while the walker stands still.
			Assert.Same(normal, arrow.material);

			scene.Direction.SetIsMoving(true);
			Assert.Same(lit, arrow.material);

			scene.Direction.SetIsMoving(false);
			Assert.Same(normal, arrow.material);
		}
	}
}
