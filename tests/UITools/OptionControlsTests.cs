/*
 * Checks option controls that are bound to saved option singletons. A toggle drives the
 * colour-blind option. A slider drives scroll sensitivity, which an applier multiplies into a
 * ScrollRect's sensitivity. A brightness slider sets an overlay's CanvasGroup alpha. Each fact
 * runs inside a TempDataFolder and calls Restart, then reads a newly built options object to check
 * that the value was saved. Each fact puts the option back to its starting value before destroying
 * its objects. The controls are internal components, so they are added by type name.
 */
using Tests.Tools;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UITools
{
	public class OptionControlsTests
	{
		[Fact]
		public void OptionToggleSavesTheOptionAndFollowsItWhenChangedElsewhere()
		{
			using var folder = new TempDataFolder();
			// The option is fixed to false first, so the toggle's starting isOn is known to be
			// false.
			AccessibilityOptions.Instance.ColorBlind.Value = false;
			var go = UIScene.NewUIObject("ColorBlind");
			var toggle = go.AddComponent<Toggle>();
			var optionToggle = (ReactiveToggle)UIScene.AddPartComponent(go, "UITools.ColorBlindOptionToggle");
			Assert.False(toggle.isOn);

			PointerInput.Click(go);

			Assert.True(toggle.isOn);
			Assert.True(AccessibilityOptions.Instance.ColorBlind.Value);
			folder.Restart();
			// A freshly built AccessibilityOptions reads true after Restart, which shows the click
			// was saved.
			Assert.True(new AccessibilityOptions().ColorBlind.Value);

			// Changed from elsewhere (the dev console, another screen), the toggle follows.
			AccessibilityOptions.Instance.ColorBlind.Value = false;
			// Setting the option from code turns the toggle off, so the binding runs in both
			// directions.
			Assert.False(toggle.isOn);

			// TriggerAction flips the option as a click does.
			optionToggle.TriggerAction();
			Assert.True(AccessibilityOptions.Instance.ColorBlind.Value);
			Assert.True(toggle.isOn);

			AccessibilityOptions.Instance.ColorBlind.Value = false;
			UIScene.Destroy(go);
		}

		[Fact]
		public void ScrollSensitivitySliderSavesTheOptionAndTheApplierScalesTheScrollViews()
		{
			using var folder = new TempDataFolder();
			UIOptions.Instance.ScrollSensitivity.Value = 3f;
			var (scroll, view) = WidgetsTests.NewScrollView(contentHeight: 1000f);
			scroll.scrollSensitivity = 10f;
			// The view is inactive while the applier is added, so _isDynamic is set before Unity
			// runs the component's Awake and OnEnable on activation.
			view.SetActive(false);
			var applier = view.AddComponent<ScrollSensitivityApplier>();
			SerializedFields.Set(applier, "_isDynamic", true);
			view.SetActive(true);
			// The base sensitivity 10 is multiplied by the option 3, giving 30.
			Assert.Equal(30f, scroll.scrollSensitivity);

			var sliderGo = UIScene.NewUIObject("Sensitivity");
			var slider = sliderGo.AddComponent<Slider>();
			// The slider's range, as set in the scene.
			SerializedFields.Set(slider, "m_MinValue", 1f);
			// Unity's default Slider range is 0 to 1, and values are clamped to it. Widening the
			// range to 1..5 lets 1.5 and 4 stand.
			SerializedFields.Set(slider, "m_MaxValue", 5f);
			UIScene.AddPartComponent(sliderGo, "UITools.Views.ScrollSensitivityOptionSlider");
			// On being added, the slider takes the option's current value, 3.
			Assert.Equal(3f, slider.value);

			slider.value = 1.5f;

			Assert.Equal(1.5f, UIOptions.Instance.ScrollSensitivity.Value);
			// The base 10 times 1.5 gives 15. Later, 10 times 4 gives 40, because a dynamic
			// applier follows option changes.
			Assert.Equal(15f, scroll.scrollSensitivity);
			folder.Restart();
			Assert.Equal(1.5f, new UIOptions().ScrollSensitivity.Value);

			UIOptions.Instance.ScrollSensitivity.Value = 4f;
			Assert.Equal(4f, slider.value);
			Assert.Equal(40f, scroll.scrollSensitivity);

			UIOptions.Instance.ScrollSensitivity.Value = 3f;
			UIScene.Destroy(sliderGo, view);
		}

		[Fact]
		public void BrightnessSliderDimsTheOverlay()
		{
			using var folder = new TempDataFolder();
			DisplayOptions.Instance.Brightness.Value = 1f;
			var overlay = UIScene.NewUIObject("BrightnessOverlay");
			var group = overlay.AddComponent<CanvasGroup>();
			UIScene.AddPartComponent(overlay, "UITools.Views.BrightnessCanvasView");
			// The overlay's alpha is read only after one frame has run.
			PlayerLoop.RunFrames(1);
			// At full brightness the overlay is fully transparent. At half brightness its alpha is
			// 0.35, so the overlay darkens as brightness drops.
			Assert.Equal(0f, group.alpha);

			var sliderGo = UIScene.NewUIObject("Brightness");
			var slider = sliderGo.AddComponent<Slider>();
			UIScene.AddPartComponent(sliderGo, "UITools.Views.BrightnessOptionSlider");
			slider.value = 0.5f;

			Assert.Equal(0.5f, DisplayOptions.Instance.Brightness.Value);
			Assert.Equal(0.35f, group.alpha, 4);

			DisplayOptions.Instance.Brightness.Value = 1f;
			UIScene.Destroy(sliderGo, overlay);
		}
	}
}
