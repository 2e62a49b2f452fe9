/*
 * Checks two UI helpers. A coordinate selector reports where the pointer was pressed and dragged
 * inside its rect, as a fraction from 0 to 1 on each axis. A content widget turns a child object
 * on and off and calls its show and hide hooks. Each fact builds its own objects and destroys them
 * at the end.
 */
using System;
using UITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UITools
{
	public class LayoutHelpersTests
	{
		[Fact]
		public void CoordinateSelectorGivesThePressedAndDraggedPointInsideItsRectFromZeroToOne()
		{
			// Unity routes pointer events to the selector through an EventSystem, a canvas with a
			// GraphicRaycaster, and a raycast target (the Image) on the area.
			var systemGo = new GameObject("EventSystem");
			systemGo.AddComponent<EventSystem>();
			var canvasGo = UIScene.NewUIObject("Canvas");
			canvasGo.AddComponent<Canvas>();
			canvasGo.AddComponent<GraphicRaycaster>();
			var area = UIScene.NewUIObject("SaturationValueArea", canvasGo.transform);
			((RectTransform)area.transform).sizeDelta = new Vector2(200f, 100f);
			area.AddComponent<Image>();
			var selector = area.AddComponent<GraphicCoordinateSelector>();

			// Before any press, RelativePosition stays at zero even with the pointer over the
			// area.
			PointerInput.MoveTo(new Vector2(0f, 0f));
			Assert.Equal(Vector2.zero, selector.RelativePosition.Value);
			PointerInput.Press();
			Assert.Equal(new Vector2(0.5f, 0.5f), selector.RelativePosition.Value);
			PointerInput.MoveTo(new Vector2(50f, -25f));
			// The area is 200 x 100, centred on the pointer origin. The point (50, -25) gives x =
			// 0.5 + 50/200 = 0.75 and y = 0.5 - 25/100 = 0.25.
			Assert.Equal(new Vector2(0.75f, 0.25f), selector.RelativePosition.Value);
			PointerInput.Release();

			// Moves without a press leave it where it was.
			PointerInput.MoveTo(new Vector2(-90f, 40f));
			Assert.Equal(new Vector2(0.75f, 0.25f), selector.RelativePosition.Value);

			// Moves the pointer far outside the area before the objects are destroyed.
			PointerInput.MoveTo(new Vector2(1000f, 1000f));
			UIScene.Destroy(canvasGo, systemGo);
		}

		[Fact]
		public void WidgetWithoutContentNamesItsPlaceInTheHierarchy()
		{
			var screen = UIScene.NewUIObject("OptionsScreen");
			var widgetGo = UIScene.NewUIObject("Credits", screen.transform);
			var widget = widgetGo.AddComponent<TestWidget>();

			// Show on a widget whose _content was never set throws a NullReferenceException. Its
			// message names the widget's place as parent and child names joined by '/'.
			var error = Assert.Throws<NullReferenceException>(() => widget.Show(true));

			Assert.Equal("Content missing from widget: OptionsScreen/Credits", error.Message);
			UIScene.Destroy(screen);
		}

		[Fact]
		public void WidgetShowsAndHidesItsContentAndCallsItsHooks()
		{
			var widgetGo = UIScene.NewUIObject("Credits");
			var content = UIScene.NewUIObject("Content", widgetGo.transform);
			var widget = widgetGo.AddComponent<TestWidget>();
			// _content is a private serialized field, so it is set by name, as the inspector would
			// set it.
			SerializedFields.Set(widget, "_content", content);

			// Hide is called first, so each of the two hooks is seen to run after the other state.
			widget.Hide();
			Assert.False(content.activeSelf);
			Assert.Equal("hide", widget.LastHook);
			widget.Show(true);
			Assert.True(content.activeSelf);
			Assert.Equal("show", widget.LastHook);
			UIScene.Destroy(widgetGo);
		}

		/// <summary>A widget as the game's widgets derive it.</summary>
		private sealed class TestWidget : WidgetWithContent
		{
			/// <summary>
			/// Holds the name of the override called most recently, so a fact can tell which hook
			/// ran.
			/// </summary>
			public string LastHook;

			public override void OnShow() => LastHook = "show";

			public override void OnHide() => LastHook = "hide";
		}
	}
}
