using System;
using System.Linq;
using UILineDrawing;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;
using Xunit;
using static Tests.UITools.UIScene;

namespace Tests.UILineDrawing
{
	public class UILineDrawerTests : IDisposable
	{
		private readonly GameObject _root;
		private readonly RectTransform _area;
		private readonly UILineDrawer _drawer;

		/// The free-hand drawing of the 081 calligraphy screen: a 400 x 300 area centred at 400, 300 on screen
		/// (x 200..600, y 150..450) that holds the lines, the drawer with its pool of lines (a prefab, 10 thick).
		public UILineDrawerTests()
		{
			InputSystem.ResetDevices();
			(_root, _area, var drawerGo) = UILineDrawingTests.DrawingArea();
			_drawer = drawerGo.AddComponent<UILineDrawer>();
			drawerGo.SetActive(true);
			PlayerLoop.RunFrames(1);
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_root);
			InputSystem.ResetDevices();
		}

		private static void MoveTo(float x, float y)
		{
			InputState.Change(Mouse.current.position, new Vector2(x, y));
			PlayerLoop.RunFrames(1);
		}

		private static void Press(float x, float y)
		{
			InputState.Change(Mouse.current.position, new Vector2(x, y));
			InputState.Change(Mouse.current.leftButton, 1f);
			PlayerLoop.RunFrames(1);
		}

		private static void Release()
		{
			InputState.Change(Mouse.current.leftButton, 0f);
			PlayerLoop.RunFrames(1);
		}

		private UILineRenderer[] Lines() => _area.GetComponentsInChildren<UILineRenderer>();

		[Fact]
		public void APressAndDragInsideTheAreaDrawsALineFromThePool()
		{
			Press(300f, 300f);
			MoveTo(350f, 300f);
			MoveTo(350f, 350f);
			Release();

			var line = Assert.Single(Lines());
			var mesh = line.GetComponent<CanvasRenderer>();
			// Press point, two moves, and the release point again: three segments, the last one of no length.
			Assert.Equal(12, mesh.vertices.Count);
			AssertNear(new Vector2(-100f, 0f), Middle(mesh, 0));
			AssertNear(new Vector2(-50f, 0f), Middle(mesh, 2));
			AssertNear(new Vector2(-50f, 50f), Middle(mesh, 6));

			// A second stroke takes a second line.
			Press(500f, 200f);
			MoveTo(520f, 200f);
			Release();
			Assert.Equal(2, Lines().Length);
		}

		[Fact]
		public void LeavingTheAreaEndsTheStrokeAndAPressOutsideDrawsNothing()
		{
			Press(500f, 300f);
			MoveTo(550f, 300f);
			MoveTo(700f, 300f);
			MoveTo(700f, 100f);
			Release();

			// The stroke ends at the first point outside the area; moves after it add nothing.
			var mesh = Assert.Single(Lines()).GetComponent<CanvasRenderer>();
			Assert.Equal(8, mesh.vertices.Count);
			AssertNear(new Vector2(300f, 0f), Middle(mesh, 6));

			Press(100f, 100f);
			MoveTo(150f, 150f);
			Release();
			Assert.Single(Lines());
		}

		[Fact]
		public void TheClearButtonClearsTheDrawing()
		{
			var buttonGo = NewUIObject("Clear", _root.transform, new Vector2(80f, 30f));
			buttonGo.SetActive(false);
			var button = buttonGo.AddComponent<Button>();
			var clear = buttonGo.AddComponent<UILineDrawerClearButton>();
			SerializedFields.Set(clear, "_lineDrawer", _drawer);
			buttonGo.SetActive(true);
			Press(300f, 300f);
			MoveTo(350f, 300f);
			Release();
			Press(300f, 200f);
			MoveTo(350f, 200f);
			Release();
			var drawn = Lines();
			Assert.Equal(2, drawn.Length);

			button.onClick.Invoke();
			PlayerLoop.RunFrames(1);

			Assert.Empty(Lines());
			Assert.All(drawn, l => Assert.Empty(l.GetComponent<CanvasRenderer>().vertices));
			// Drawing again reuses a cleared line: it holds only the new stroke.
			Press(400f, 300f);
			MoveTo(450f, 300f);
			Release();
			var line = Assert.Single(Lines());
			Assert.Contains(line, drawn);
			Assert.Equal(8, line.GetComponent<CanvasRenderer>().vertices.Count);
		}
	}
}
