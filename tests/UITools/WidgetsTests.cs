/*
 * Checks the UITools widgets, one fact each. URL and e-mail buttons open links that appear in
 * Application.OpenedUrls. An exit button in notify-only mode raises an event. A scroll-to-value
 * button tweens a ScrollRect, then disables or hides itself. Progress bars tween an Image fill or
 * a Slider value. A button's sound is played through a singleton player. Facts click through
 * PointerInput, advance time with PlayerLoop.RunFrames, and destroy what they built. NewScrollView
 * is shared with the option-control facts.
 */
using System.Collections.Generic;
using DG.Tweening;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UITools
{
	public class WidgetsTests
	{
		[Fact]
		public void OpenUrlButtonOpensItsUrlOnClickAndNotWhileDisabled()
		{
			var go = UIScene.NewUIObject("Website");
			var button = go.AddComponent<OpenUrlButton>();
			SerializedFields.Set(button, "_url", "https://example.org/game");
			PlayerLoop.RunFrames(1);
			// Counts are compared against this starting count rather than zero, so entries already
			// in OpenedUrls do not matter.
			int opened = Application.OpenedUrls.Count;

			PointerInput.Click(go);
			Assert.Equal(opened + 1, Application.OpenedUrls.Count);
			Assert.Equal("https://example.org/game", Application.OpenedUrls[^1]);

			// A disabled button reports IsDisabled and is not interactable, and a click on it
			// opens nothing. After re-enabling, TriggerAction opens the URL with no pointer click.
			button.Enable(false);
			Assert.True(button.IsDisabled);
			Assert.False(button.IsInteractable());
			PointerInput.Click(go);
			Assert.Equal(opened + 1, Application.OpenedUrls.Count);

			button.Enable(true);
			button.TriggerAction();
			Assert.Equal(opened + 2, Application.OpenedUrls.Count);
			UIScene.Destroy(go);
		}

		[Fact]
		public void SendEmailButtonOpensAMailtoLinkWithTheEscapedSubjectAndBody()
		{
			var go = UIScene.NewUIObject("Contact");
			var button = go.AddComponent<SendEmailButton>();
			SerializedFields.Set(button, "_destinationEmail", "support@example.org");
			SerializedFields.Set(button, "_defaultSubject", "Bug report");
			SerializedFields.Set(button, "_defaultBody", "Hello & bye");
			PlayerLoop.RunFrames(1);

			go.GetComponent<Button>().onClick.Invoke();

			string url = Application.OpenedUrls[^1];
			// Subject and body are escaped: the URL holds no raw spaces, and the body does not
			// appear as plain "Hello & bye". An unescaped '&' would split the query, so "&body="
			// is the only separator between the two parameters.
			Assert.StartsWith("mailto:support@example.org?subject=Bug", url);
			Assert.DoesNotContain(" ", url);
			Assert.DoesNotContain("Hello & bye", url);
			Assert.Contains("&body=Hello", url);
			UIScene.Destroy(go);
		}

		[Fact]
		public void ExitGameButtonThatOnlyNotifiesRaisesTheExitEvent()
		{
			var go = UIScene.NewUIObject("Exit");
			var button = (BasicButton)UIScene.AddPartComponent(go, "UITools.ExitGameButton");
			// With _onlyNotify set, a click raises MainEvents.Instance.ExitGame once and
			// Application.IsQuitting stays false.
			SerializedFields.Set(button, "_onlyNotify", true);
			PlayerLoop.RunFrames(1);
			int exits = 0;
			using var subscription = MainEvents.Instance.ExitGame.Subscribe(_ => exits++);

			PointerInput.Click(go);

			Assert.Equal(1, exits);
			Assert.False(Application.IsQuitting);
			UIScene.Destroy(go);
		}

		[Fact]
		public void ScrollToValueButtonScrollsToItsValueThenTurnsItselfOff()
		{
			var (scroll, view) = NewScrollView(contentHeight: 1000f);
			// A ScrollRect's verticalNormalizedPosition runs from 1 at the top to 0 at the bottom,
			// so the button scrolls from the top down to the bottom.
			scroll.verticalNormalizedPosition = 1f;
			var go = UIScene.NewUIObject("ToBottom");
			var button = (BasicButton)UIScene.AddPartComponent(go, "UITools.ScrollToValueButton");
			SerializedFields.Set(button, "_scroll", scroll);
			SerializedFields.Set(button, "_value", 0f);
			PlayerLoop.RunFrames(2);
			Assert.True(button.IsInteractable());

			PointerInput.Click(go);
			PlayerLoop.RunFrames(3);
			float midway = scroll.verticalNormalizedPosition;
			// A position strictly between the ends after three frames shows the scroll is tweened,
			// not set at once. Ten more frames bring it to 0 within three decimals.
			Assert.InRange(midway, 0.01f, 0.99f);
			PlayerLoop.RunFrames(10);

			Assert.Equal(0f, scroll.verticalNormalizedPosition, 3);
			// Once at its value, the button disables itself but stays active. A move to 0.5 makes
			// it clickable again after one frame.
			Assert.True(button.IsDisabled);
			Assert.True(go.activeSelf);

			// Scrolled away from its value, it can be clicked again.
			scroll.verticalNormalizedPosition = 0.5f;
			PlayerLoop.RunFrames(1);
			Assert.False(button.IsDisabled);
			UIScene.Destroy(go, view);
		}

		[Fact]
		public void ScrollToValueButtonHidesWhenTheContentFitsTheView()
		{
			var (scroll, view) = NewScrollView(contentHeight: 100f);
			var bar = UIScene.NewUIObject("Scrollbar", view.transform).AddComponent<Scrollbar>();
			scroll.verticalScrollbar = bar;
			PlayerLoop.RunFrames(1);
			// Content 100 tall in a view 100 tall fits exactly, so the scrollbar size is 1.
			Assert.Equal(1f, bar.size);
			var go = UIScene.NewUIObject("ToTop");
			var button = (BasicButton)UIScene.AddPartComponent(go, "UITools.ScrollToValueButton");
			SerializedFields.Set(button, "_scroll", scroll);
			SerializedFields.Set(button, "_value", 1f);

			PlayerLoop.RunFrames(1);

			// With nothing to scroll, the button deactivates its own GameObject after a frame.
			Assert.False(go.activeSelf);
			UIScene.Destroy(go, view);
		}

		[Fact]
		public void ProgressBarFillsItsImageOverTimeAndALaterValueReplacesARunningOne()
		{
			var go = UIScene.NewUIObject("Progress");
			var bar = go.AddComponent<ProgressBarView>();
			SerializedFields.Set(bar, "_withAnimation", true);
			var image = go.GetComponent<Image>();
			image.fillAmount = 0f;

			bar.SetValue(0.8f);
			PlayerLoop.RunFrames(6);
			// After 6 frames the fill is only part of the way to 0.8. After 16 frames it has
			// arrived.
			Assert.InRange(image.fillAmount, 0.05f, 0.75f);
			PlayerLoop.RunFrames(10);
			Assert.Equal(0.8f, image.fillAmount, 4);

			bar.SetValue(0.2f);
			PlayerLoop.RunFrames(3);
			bar.SetValue(0.5f);
			PlayerLoop.RunFrames(15);
			// A tween to 0.2 is started, and 0.5 is set three frames later. The fill ends at 0.5,
			// so the later value replaces the running tween.
			Assert.Equal(0.5f, image.fillAmount, 4);

			// Zero is set at once, with no tween.
			bar.SetValue(0f);
			Assert.Equal(0f, image.fillAmount);
			UIScene.Destroy(go);
		}

		[Fact]
		public void SliderProgressBarMovesItsSlider()
		{
			var go = UIScene.NewUIObject("SliderProgress");
			var slider = go.AddComponent<Slider>();
			var bar = go.AddComponent<ProgressBarSliderView>();

			// Without _withAnimation, SetValue sets slider.value at once. With it, 1 is reached
			// only over several frames.
			bar.SetValue(0.6f);
			Assert.Equal(0.6f, slider.value);

			SerializedFields.Set(bar, "_withAnimation", true);
			bar.SetValue(1f);
			PlayerLoop.RunFrames(3);
			Assert.InRange(slider.value, 0.6f, 0.99f);
			PlayerLoop.RunFrames(12);
			Assert.Equal(1f, slider.value, 4);
			UIScene.Destroy(go);
		}

		[Fact]
		public void ClickOnAButtonWithASoundPlaysItThroughTheButtonSoundPlayer()
		{
			// 4410 samples at 44100 Hz make a mono clip of 0.1 s.
			var clip = AudioClip.Create("click", 4410, 1, 44100, false);
			// The same key is registered here and referenced by the GameSound, so the sound
			// resolves to this clip.
			Addressables.Register("ui064-click", clip);
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio("ui064-click"));
			var playerGo = new GameObject("UIButtonSoundPlayer");
			var player = playerGo.AddComponent<UIButtonSoundPlayer>();
			var source = playerGo.GetComponent<AudioSource>();
			var go = UIScene.NewUIObject("Play");
			go.AddComponent<Button>();
			var handler = go.AddComponent<ButtonSoundHandler>();
			SerializedFields.Set(handler, "_sound", sound);

			PointerInput.Click(go);
			PlayerLoop.RunFrames(1);

			Assert.Same(player, Singleton<UIButtonSoundPlayer>.Instance);
			// The player added here is the singleton instance. Its AudioSource holds exactly this
			// one clip, so the click played the sound once through it.
			Assert.Equal(new List<AudioClip> { clip }, source.OneShots);
			UIScene.Destroy(go, playerGo);
		}

		/// <summary>
		/// Builds a 100 x 100 view with a content rect 100 wide and contentHeight tall. Content
		/// taller than 100 scrolls vertically; content of 100 fits. No viewport is set, so the
		/// ScrollRect uses its own rect as the viewport.
		/// </summary>
		internal static (ScrollRect scroll, GameObject view) NewScrollView(float contentHeight)
		{
			var view = UIScene.NewUIObject("ScrollView");
			((RectTransform)view.transform).sizeDelta = new Vector2(100f, 100f);
			var content = UIScene.NewUIObject("Content", view.transform);
			var contentRect = (RectTransform)content.transform;
			contentRect.sizeDelta = new Vector2(100f, contentHeight);
			var scroll = view.AddComponent<ScrollRect>();
			scroll.content = contentRect;
			return (scroll, view);
		}
	}
}
