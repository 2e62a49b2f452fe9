/*
 * Tests an HSV colour picker on a canvas with an event system. A shared container holds hue,
 * saturation and value, three sliders each edit one of them, and a square maps pointer x to
 * saturation and y to value. Views repaint the square's marker and the gradient materials from the
 * container. Setting the colour, moving sliders, and pressing or dragging on the square are each
 * checked against slider values, marker position and colour, and gradient colours.
 */
using System;
using ColorPicker;
using UITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.UITools.UIScene;

namespace Tests.ColorPicker
{
	public class ColorPickerTests : IDisposable
	{
		private readonly GameObject _root;
		private readonly GameObject _eventSystem;
		private readonly HSVColorPickerDataContainer _data;
		private readonly Slider _hue;
		private readonly Slider _saturation;
		private readonly Slider _value;
		private readonly RectTransform _square;
		private readonly Image _indicator;
		private readonly Material _squareGradient;
		private readonly Material _saturationGradient;
		private readonly Material _valueGradient;

		/// The picker as the 096 skin screen holds it: the HSV store on the root, three sliders, the
		/// saturation/value square (200 x 200, centred at 300, 300 on screen) with its marker, and the gradient
		/// backgrounds with their materials.
		public ColorPickerTests()
		{
			// The event system and the root's GraphicRaycaster are what let PointerInput presses
			// reach the square.
			_eventSystem = new GameObject("EventSystem");
			_eventSystem.AddComponent<EventSystem>();
			_root = NewCanvas();
			_root.AddComponent<GraphicRaycaster>();
			_data = _root.AddComponent<HSVColorPickerDataContainer>();
			_hue = Slider<HueSliderView>("Hue");
			_saturation = Slider<SaturationSliderView>("Saturation");
			_value = Slider<ValueSliderView>("Value");

			// The square spans 200 to 400 on both axes, so a pointer at (x, y) maps to saturation
			// (x - 200) / 200 and value (y - 200) / 200.
			var squareGo = NewUIObject("Square", _root.transform, new Vector2(200f, 200f));
			squareGo.transform.localPosition = new Vector3(300f, 300f, 0f);
			_squareGradient = Gradient(squareGo);
			squareGo.AddComponent<SaturationAndValueGradientColorView>();
			squareGo.AddComponent<GraphicCoordinateSelector>();
			squareGo.AddComponent<SaturationAndValueSelectorView>();
			_square = (RectTransform)squareGo.transform;
			var marker = NewUIObject("Marker", _square, new Vector2(10f, 10f));
			_indicator = marker.AddComponent<Image>();
			// Not a raycast target, so presses over the marker still land on the square.
			_indicator.raycastTarget = false;
			marker.AddComponent<SaturationAndValueSelectionIndicatorView>();

			var saturationBackground = NewUIObject("SaturationBackground", _saturation.transform, new Vector2(200f, 20f));
			_saturationGradient = Gradient(saturationBackground);
			saturationBackground.AddComponent<SaturationGradientColorView>();
			var valueBackground = NewUIObject("ValueBackground", _value.transform, new Vector2(200f, 20f));
			_valueGradient = Gradient(valueBackground);
			valueBackground.AddComponent<ValueGradientColorView>();
			// Two frames run before any test so the views have started.
			PlayerLoop.RunFrames(2);
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_root);
			UnityEngine.Object.DestroyImmediate(_eventSystem);
		}

		private Slider Slider<TView>(string name) where TView : Component
		{
			var go = NewUIObject(name, _root.transform, new Vector2(200f, 20f));
			// All three sliders share this spot, clear of the square, so pointer presses over the
			// square never hit a slider.
			go.transform.localPosition = new Vector3(-300f, -200f, 0f);
			var slider = go.AddComponent<Slider>();
			go.AddComponent<TView>();
			return slider;
		}

		/// An image whose material has the gradient shader's colour properties.
		private static Material Gradient(GameObject go)
		{
			var image = go.AddComponent<Image>();
			image.material = new Material();
			return image.material;
		}

		private static void AssertColor(Color expected, Color actual)
		{
			// Every channel, alpha included, must be within 0.001.
			Assert.True(Mathf.Abs(expected.r - actual.r) < 0.001f && Mathf.Abs(expected.g - actual.g) < 0.001f
				&& Mathf.Abs(expected.b - actual.b) < 0.001f && Mathf.Abs(expected.a - actual.a) < 0.001f, $"expected {expected}, got {actual}");
		}

		[Fact]
		public void SetColorMovesTheSlidersTheSquareAndTheGradients()
		{
			// Orange: hue 30 degrees (1/12), saturation 0.8, value 0.5.
			var orange = Color.HSVToRGB(1f / 12f, 0.8f, 0.5f);

			_data.SetColor(orange);
			PlayerLoop.RunFrames(1);

			AssertColor(orange, _data.CurrentColor.Value);
			Assert.Equal(1f / 12f, _hue.value, 4);
			Assert.Equal(0.8f, _saturation.value, 4);
			Assert.Equal(0.5f, _value.value, 4);
			var selector = _square.GetComponent<GraphicCoordinateSelector>();
			Assert.Equal(0.8f, selector.RelativePosition.Value.x, 4);
			Assert.Equal(0.5f, selector.RelativePosition.Value.y, 4);
			// The marker sits at (s, v) of the square, from its bottom-left corner; black over a bright colour.
			Assert.Equal(60f, _indicator.transform.localPosition.x, 3);
			Assert.Equal(0f, _indicator.transform.localPosition.y, 3);
			Assert.Equal(Color.black, _indicator.color);

			// The square's gradient depends only on hue: white, the hue at full saturation and
			// value, and black twice.
			AssertColor(Color.white, _squareGradient.GetColor("_ColorA"));
			AssertColor(Color.HSVToRGB(1f / 12f, 1f, 1f), _squareGradient.GetColor("_ColorB"));
			AssertColor(Color.black, _squareGradient.GetColor("_ColorC"));
			AssertColor(Color.black, _squareGradient.GetColor("_ColorD"));
			// The saturation bar runs from s 0 to s 1 at the current value, and the value bar runs
			// from v 1 at the current saturation down to black.
			AssertColor(Color.HSVToRGB(1f / 12f, 0f, 0.5f), _saturationGradient.GetColor("_Color1"));
			AssertColor(Color.HSVToRGB(1f / 12f, 1f, 0.5f), _saturationGradient.GetColor("_Color2"));
			AssertColor(Color.HSVToRGB(1f / 12f, 0.8f, 1f), _valueGradient.GetColor("_Color1"));
			// Black times the opaque colour: opaque black (the code's comment says transparent, but HSVToRGB gives alpha 1).
			AssertColor(Color.black, _valueGradient.GetColor("_Color2"));
		}

		[Fact]
		public void EachSliderSetsItsComponentOfTheColour()
		{
			_data.SetColor(Color.HSVToRGB(0f, 1f, 1f));

			// Slider changes reach CurrentColor without a frame; only the square and marker wait
			// for RunFrames.
			_hue.value = 1f / 3f;
			AssertColor(Color.HSVToRGB(1f / 3f, 1f, 1f), _data.CurrentColor.Value);
			_saturation.value = 0.25f;
			AssertColor(Color.HSVToRGB(1f / 3f, 0.25f, 1f), _data.CurrentColor.Value);
			_value.value = 0.2f;
			AssertColor(Color.HSVToRGB(1f / 3f, 0.25f, 0.2f), _data.CurrentColor.Value);
			PlayerLoop.RunFrames(1);

			// The square follows the sliders; the marker turns white over a dark colour.
			var selector = _square.GetComponent<GraphicCoordinateSelector>();
			Assert.Equal(new Vector2(0.25f, 0.2f), selector.RelativePosition.Value);
			// With s 0.25 and v 0.2: (0.25 - 0.5) x 200 = -50 and (0.2 - 0.5) x 200 = -60.
			Assert.Equal(-50f, _indicator.transform.localPosition.x, 3);
			Assert.Equal(-60f, _indicator.transform.localPosition.y, 3);
			Assert.Equal(Color.white, _indicator.color);
			AssertColor(Color.HSVToRGB(1f / 3f, 1f, 1f), _squareGradient.GetColor("_ColorB"));
		}

		[Fact]
		public void PressingAndDraggingOnTheSquareSetsSaturationAndValue()
		{
			_data.SetColor(Color.HSVToRGB(0.5f, 0.1f, 0.9f));

			// Down at three quarters across and one quarter up the square, then dragged to its top-left corner.
			PointerInput.MoveTo(new Vector2(350f, 250f));
			PointerInput.Press();
			// The container and sliders update during the press itself, with no frame run.
			Assert.Equal(0.75f, _data.S.Value, 4);
			Assert.Equal(0.25f, _data.V.Value, 4);
			AssertColor(Color.HSVToRGB(0.5f, 0.75f, 0.25f), _data.CurrentColor.Value);
			Assert.Equal(0.75f, _saturation.value, 4);
			Assert.Equal(0.25f, _value.value, 4);

			PointerInput.MoveTo(new Vector2(200f, 400f));
			Assert.Equal(0f, _data.S.Value, 4);
			Assert.Equal(1f, _data.V.Value, 4);
			PointerInput.Release();

			// Once released, moving over the square changes nothing; the hue was kept throughout.
			PointerInput.MoveTo(new Vector2(300f, 300f));
			Assert.Equal(0f, _data.S.Value, 4);
			Assert.Equal(0.5f, _data.H.Value, 4);
			PlayerLoop.RunFrames(1);
			// Marker at s 0 and v 1: (0 - 0.5) x 200 = -100 and (1 - 0.5) x 200 = 100.
			Assert.Equal(-100f, _indicator.transform.localPosition.x, 3);
			Assert.Equal(100f, _indicator.transform.localPosition.y, 3);
		}
	}
}
