using DG.Tweening;
using Tools;
using UITools.Animation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UIToolsAnimation
{
	public class FeedbackAndScreenFaderTests
	{
		private const int FramesPerSecond = 30;

		private static (GameObject go, Button button, Image image, ButtonPressedAnimation animation) NewAnimatedButton()
		{
			var go = new GameObject("PlayButton", typeof(RectTransform));
			((RectTransform)go.transform).sizeDelta = new Vector2(200f, 100f);
			var image = go.AddComponent<Image>();
			var button = go.AddComponent<Button>();
			var animation = go.AddComponent<ButtonPressedAnimation>();
			PlayerLoop.RunFrames(1);
			return (go, button, image, animation);
		}

		[Fact]
		public void ButtonGrowsOnHoverShrinksWhilePressedAndIsBackAtRestOnRelease()
		{
			var (go, button, image, _) = NewAnimatedButton();
			int clicks = 0;
			button.onClick.AddListener(() => clicks++);

			PointerInput.Hover(go);
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.Equal(1.03f, go.transform.localScale.x, 3);

			PointerInput.Press();
			PlayerLoop.RunFrames(FramesPerSecond / 5);
			Assert.Equal(0.94f, go.transform.localScale.x, 3);
			// While pressed, the hit area is widened by what the graphic shrank: 6% of half its width each side.
			Assert.Equal(-6f, image.raycastPadding.x, 3);
			Assert.Equal(-3f, image.raycastPadding.y, 3);

			PointerInput.Release();
			Assert.Equal(1, clicks);
			Assert.Equal(Vector3.one, go.transform.localScale);
			Assert.Equal(Vector4.zero, image.raycastPadding);
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.Equal(Vector3.one, go.transform.localScale);

			PointerInput.Hover(null);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ButtonClickedWithoutAPressPulsesAndADisabledButtonDoesNotShrink()
		{
			var (go, button, _, _) = NewAnimatedButton();

			// A click from a submit key: no pointer press before it.
			button.onClick.Invoke();
			PlayerLoop.RunFrames(3);
			Assert.InRange(go.transform.localScale.x, 0.93f, 0.99f);
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.Equal(Vector3.one, go.transform.localScale);

			button.interactable = false;
			PointerInput.Hover(go);
			PointerInput.Press();
			PlayerLoop.RunFrames(FramesPerSecond / 5);
			Assert.Equal(Vector3.one, go.transform.localScale);
			PointerInput.Release();

			PointerInput.Hover(null);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ScreenFaderLoadedFromItsPrefabFadesOutWaitsAndFadesBackIn()
		{
			// The Resources prefab "Singletons/ScreenFader": a canvas group with its fade animator.
			var prefab = Prefabs.Create("ScreenFader");
			prefab.AddComponent<RectTransform>();
			var prefabAnimator = prefab.AddComponent<FadeAnimator>();
			SerializedFields.Set(prefabAnimator, "_showDuration", 0.5f);
			SerializedFields.Set(prefabAnimator, "_hideDuration", 0.5f);
			var prefabFader = prefab.AddComponent<ScreenFader>();
			SerializedFields.Set(prefabFader, "_fadeAnimator", prefabAnimator);
			Resources.Register("Singletons/ScreenFader", prefab);

			var fader = ScreenFader.Instance;
			Assert.NotNull(fader);
			Assert.NotSame(prefabFader, fader);
			var group = fader.GetComponent<CanvasGroup>();
			Assert.Equal(0.5f, fader.FadeOutDuration);

			// A scene object triggers the fade (out, stay out for _duration, back in), as an action sequence does.
			var triggerGo = new GameObject("FadeTrigger");
			var trigger = (ITriggerable)triggerGo.AddComponent(typeof(ScreenFader).Assembly.GetType("UITools.Animation.ScreenFaderTriggerable", true));
			SerializedFields.Set(trigger, "_duration", 1f);

			trigger.Trigger(triggerGo);
			Assert.True(trigger.HasNoEffect());
			PlayerLoop.RunFrames(FramesPerSecond / 4);
			Assert.InRange(group.alpha, 0.2f, 0.8f);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(1f, group.alpha);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(1f, group.alpha);
			PlayerLoop.RunFrames(FramesPerSecond / 2 + 1);
			Assert.False(trigger.HasNoEffect());
			Assert.InRange(group.alpha, 0.1f, 0.99f);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(0f, group.alpha);

			// The fader's own out-and-in: back in right after the fade out.
			fader.StartCoroutine(fader.FadeOutAndFadeIn());
			PlayerLoop.RunFrames(FramesPerSecond / 2 + 1);
			Assert.InRange(group.alpha, 0.8f, 1f);
			PlayerLoop.RunFrames(FramesPerSecond / 2 + 1);
			Assert.Equal(0f, group.alpha);

			// A direct fade in with an override duration of zero clears the screen at once.
			fader.FadeOut(0f);
			PlayerLoop.RunFrames(1);
			Assert.Equal(1f, group.alpha);
			fader.FadeIn(0f);
			PlayerLoop.RunFrames(1);
			Assert.Equal(0f, group.alpha);

			// A fade cancelled midway leaves the trigger ready for the next one.
			trigger.Trigger(triggerGo);
			PlayerLoop.RunFrames(2);
			trigger.Cancel();
			Assert.False(trigger.HasNoEffect());
			fader.FadeIn(0f);

			Object.Destroy(triggerGo);
			PlayerLoop.RunFrames(1);
		}
	}
}
