using System;
using UILineDrawing;
using UnityEngine;
using Xunit;
using static Tests.UITools.UIScene;

namespace Tests.UILineDrawing
{
	public class UILineDrawingTests : IDisposable
	{
		private readonly GameObject _root;
		private readonly RectTransform _area;
		private readonly UILineRendererPoolHandler _pool;

		/// The drawing area of the 081 calligraphy and matching screens: a 400 x 300 area centred at 400, 300 on
		/// screen that holds the lines, and the inactive "Drawer" with the pool of lines (a prefab: red, 10 thick) filling it.
		internal static (GameObject root, RectTransform area, GameObject drawer) DrawingArea()
		{
			var prefab = Prefabs.Create("Line");
			var line = prefab.AddComponent<UILineRenderer>();
			SerializedFields.Set(line, "_color", Color.red);
			((RectTransform)prefab.transform).sizeDelta = new Vector2(400f, 300f);

			var root = NewCanvas();
			var area = (RectTransform)NewUIObject("Area", root.transform, new Vector2(400f, 300f)).transform;
			area.localPosition = new Vector3(400f, 300f, 0f);
			var drawer = NewUIObject("Drawer", root.transform, new Vector2(400f, 300f));
			drawer.SetActive(false);
			var pool = drawer.AddComponent<UILineRendererPoolHandler>();
			SerializedFields.Set(pool, "_prefab", line);
			SerializedFields.Set(pool, "_container", area.gameObject);
			return (root, area, drawer);
		}

		public UILineDrawingTests()
		{
			(_root, _area, var poolGo) = DrawingArea();
			_pool = poolGo.GetComponent<UILineRendererPoolHandler>();
			poolGo.SetActive(true);
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_root);
		}

		[Fact]
		public void DrawLineAnimatesALineBetweenTwoScreenPoints()
		{
			var line = _pool.Get();
			var mesh = line.GetComponent<CanvasRenderer>();

			// Ten steps over one second: a point every 0.1 s (three or four 1/30 s frames), the last one on arrival.
			line.DrawLine(new Vector2(400f, 300f), new Vector2(500f, 300f), 1f, 10);
			PlayerLoop.RunFrames(1);
			Assert.Empty(mesh.vertices);
			PlayerLoop.RunFrames(15);
			var halfway = mesh.vertices.Count;
			Assert.InRange(halfway, 3 * 4, 5 * 4);
			PlayerLoop.RunFrames(30);

			// Ten segments of four vertices, from the area's centre to 100 to its right, 10 thick, in red.
			Assert.Equal(40, mesh.vertices.Count);
			AssertNear(new Vector2(0f, 0f), Middle(mesh, 0));
			AssertNear(new Vector2(10f, 0f), Middle(mesh, 2));
			AssertNear(new Vector2(100f, 0f), Middle(mesh, 38));
			Assert.Equal(10f, Vector3.Distance(mesh.vertices[0].position, mesh.vertices[1].position), 3);
			Assert.Equal((Color32)Color.red, mesh.vertices[0].color);
		}

		[Fact]
		public void DrawLineJoinsTwoUIElementsAtOnce()
		{
			var line = _pool.Get();
			var first = NewUIObject("Answer", _root.transform, new Vector2(50f, 50f)).transform;
			first.localPosition = new Vector3(350f, 250f, 0f);
			var second = NewUIObject("Match", _root.transform, new Vector2(50f, 50f)).transform;
			second.localPosition = new Vector3(450f, 350f, 0f);

			line.DrawLine((RectTransform)first, (RectTransform)second);
			PlayerLoop.RunFrames(1);

			var mesh = line.GetComponent<CanvasRenderer>();
			Assert.Equal(4, mesh.vertices.Count);
			AssertNear(new Vector2(-50f, -50f), Middle(mesh, 0));
			AssertNear(new Vector2(50f, 50f), Middle(mesh, 2));
		}

		[Fact]
		public void ReleasedLinesAreClearedAndComeBackEmpty()
		{
			var line = _pool.Get();
			Assert.Same(_area, line.transform.parent);
			line.AddScreenPoint(new Vector2(350f, 300f));
			line.AddScreenPoint(new Vector2(400f, 320f));
			line.AddScreenPoint(new Vector2(450f, 300f));
			var other = _pool.Get();
			other.AddScreenPoint(new Vector2(300f, 200f));
			other.AddScreenPoint(new Vector2(300f, 400f));
			PlayerLoop.RunFrames(1);
			Assert.Equal(8, line.GetComponent<CanvasRenderer>().vertices.Count);
			AssertNear(new Vector2(0f, 20f), Middle(line.GetComponent<CanvasRenderer>(), 2));

			// What the clear button does: every line drawn goes back to the pool.
			_pool.ReleaseActiveElements();
			PlayerLoop.RunFrames(1);

			Assert.False(line.gameObject.activeSelf);
			Assert.False(other.gameObject.activeSelf);
			Assert.Empty(line.GetComponent<CanvasRenderer>().vertices);
			var again = _pool.Get();
			PlayerLoop.RunFrames(1);
			Assert.True(again == line || again == other);
			Assert.True(again.gameObject.activeSelf);
			Assert.Empty(again.GetComponent<CanvasRenderer>().vertices);
		}
	}
}
