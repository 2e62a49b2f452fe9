/*
 * Tests for the show and hide animators (scale, fade, translation and shaking). They check
 * intermediate and final values, when completion callbacks run, delay and duration overrides,
 * Kill, and the close delay worked out over several animators. NewUIObject makes a RectTransform
 * object, optionally inactive so fields can be set before OnEnable. Destroy removes it and runs a
 * frame. The shaking test changes the shared AccessibilityOptions.Instance.ScreenShakeDisabled
 * setting and restores it to false before it ends.
 */
using DG.Tweening;
using Tests.Tools;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.UIToolsAnimation
{
	public class ShowHideAnimatorsTests
	{
		// The player loop advances time by 1/30 s per frame.
		private const int FramesPerSecond = 30;

		private static GameObject NewUIObject(string name, bool active = true)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// Object.Destroy is deferred to the end of the frame, so one frame is run to complete it.
		/// </summary>
		private static void Destroy(GameObject go)
		{
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ScaleAnimatorGrowsTheWidgetThenShrinksItAndRunsTheActionsAfter()
		{
			var go = NewUIObject("Panel");
			var animator = go.AddComponent<ScaleAnimator>();
			// With linear easing the scale grows in proportion to time, so after six frames (0.2
			// s) x is expected between 0.3 and 0.8, with y equal to x.
			SerializedFields.Set(animator, "_easeCurveShow", Ease.Linear);
			SerializedFields.Set(animator, "_easeCurveHide", Ease.Linear);
			int shown = 0, hidden = 0;

			animator.Animate(() => shown++);
			PlayerLoop.RunFrames(1);
			Assert.True(animator.IsAnimating.Value);
			Assert.InRange(go.transform.localScale.x, 0f, 0.2f);
			PlayerLoop.RunFrames(5);
			Assert.InRange(go.transform.localScale.x, 0.3f, 0.8f);
			Assert.Equal(go.transform.localScale.x, go.transform.localScale.y);
			Assert.Equal(0, shown);
			// Fifteen more frames finish the show. The callback runs once at completion, never
			// during the animation.
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(Vector3.one, go.transform.localScale);
			Assert.False(animator.IsAnimating.Value);
			Assert.Equal(1, shown);

			// Hiding shrinks the object to zero and runs only the hide callback; shown stays at 1.
			animator.ReverseAnimate(() => hidden++);
			PlayerLoop.RunFrames(3);
			Assert.InRange(go.transform.localScale.x, 0.2f, 0.8f);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(Vector3.zero, go.transform.localScale);
			Assert.Equal(1, hidden);
			Assert.Equal(1, shown);
			Destroy(go);
		}

		[Fact]
		public void ScaleAnimatorOnOneAxisWaitsItsDelayAndTakesAnOverrideDuration()
		{
			var go = NewUIObject("Bar");
			var animator = go.AddComponent<ScaleAnimator>();
			// With _y off, only x animates and y stays at 1. At 1/3 s the 0.5 s delay is still
			// running and x is 0. The zero override duration then makes x jump straight to 1 once
			// the delay ends.
			SerializedFields.Set(animator, "_y", false);

			animator.Animate(null, delay: 0.5f, overrideDuration: 0f);
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.Equal(new Vector3(0f, 1f, 1f), go.transform.localScale);
			PlayerLoop.RunFrames(FramesPerSecond / 3);

			Assert.Equal(Vector3.one, go.transform.localScale);
			Destroy(go);
		}

		[Fact]
		public void KillStopsTheRunningAnimationWhereItIsWithoutItsAction()
		{
			var go = NewUIObject("Screen");
			var animator = go.AddComponent<ScaleAnimator>();
			int closed = 0;

			animator.ReverseAnimate(() => closed++);
			PlayerLoop.RunFrames(3);
			// Killed partway through hiding, the scale freezes where it is and the hide callback
			// never runs.
			animator.Kill();
			var stoppedAt = go.transform.localScale;
			Assert.InRange(stoppedAt.x, 0.01f, 0.99f);
			PlayerLoop.RunFrames(FramesPerSecond);

			Assert.Equal(stoppedAt, go.transform.localScale);
			Assert.Equal(0, closed);

			// Reopened, it shows again from nothing.
			animator.Animate();
			PlayerLoop.RunFrames(FramesPerSecond);
			Assert.Equal(Vector3.one, go.transform.localScale);
			Destroy(go);
		}

		[Fact]
		public void FadeAnimatorOnEnableFadesInAndHidesAtOnceWithAZeroDuration()
		{
			var go = NewUIObject("Tooltip", active: false);
			var animator = go.AddComponent<FadeAnimator>();
			SerializedFields.Set(animator, "_startOnEnable", true);
			// The test relies on a CanvasGroup being present on the object once the fade animator
			// has been added.
			var group = go.GetComponent<CanvasGroup>();

			go.SetActive(true);
			// The alpha drops to zero as soon as the object is activated, before any frame runs.
			Assert.Equal(0f, group.alpha);
			PlayerLoop.RunFrames(4);
			Assert.InRange(group.alpha, 0.2f, 0.8f);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(1f, group.alpha);

			int hidden = 0;
			// A zero delay and a zero duration finish the hide within one frame and fire its
			// callback.
			animator.ReverseAnimate(() => hidden++, 0f, 0f);
			PlayerLoop.RunFrames(1);
			Assert.Equal(0f, group.alpha);
			Assert.Equal(1, hidden);

			// Disabled, it stays transparent for its next fade in.
			group.alpha = 1f;
			go.SetActive(false);
			Assert.Equal(0f, group.alpha);
			Destroy(go);
		}

		[Fact]
		public void TranslationAnimatorSlidesInFromTheLeftByOneSpanAndOutAgain()
		{
			var go = NewUIObject("SidePanel");
			var rect = (RectTransform)go.transform;
			// The horizontal anchor span is 0.4. Animate shifts both anchors left by that span at
			// once (0.2→-0.2, 0.6→0.2), then slides them back to the authored values over half a
			// second. The y anchors are left untouched.
			rect.anchorMin = new Vector2(0.2f, 0f);
			rect.anchorMax = new Vector2(0.6f, 1f);
			var animator = go.AddComponent<TranslationAnimator>();

			animator.Animate();
			Assert.Equal(-0.2f, rect.anchorMin.x, 4);
			Assert.Equal(0.2f, rect.anchorMax.x, 4);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(0.2f, rect.anchorMin.x, 4);
			Assert.Equal(0.6f, rect.anchorMax.x, 4);
			Assert.Equal(0f, rect.anchorMin.y);

			int hidden = 0;
			animator.ReverseAnimate(() => hidden++);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(-0.2f, rect.anchorMin.x, 4);
			Assert.Equal(1, hidden);
			Destroy(go);
		}

		[Fact]
		public void ShakingAnimatorShakesSidewaysAndComesBackUnlessScreenShakeIsOff()
		{
			// The using statement disposes the temporary data folder when the test ends.
			using var folder = new TempDataFolder();
			AccessibilityOptions.Instance.ScreenShakeDisabled.Value = false;
			var go = NewUIObject("Answer");
			var rect = (RectTransform)go.transform;
			var animator = go.AddComponent<ShakingAnimator>();
			int done = 0;

			// Records the largest horizontal offset over ten frames, while checking that y never
			// moves. After the shake, both position values must return exactly to zero.
			animator.Animate(() => done++, 0f, 0.5f);
			var maxOffset = 0f;
			for (int i = 0; i < FramesPerSecond / 3; i++)
			{
				PlayerLoop.RunFrames(1);
				maxOffset = Mathf.Max(maxOffset, Mathf.Abs(rect.anchoredPosition.x));
				Assert.Equal(0f, rect.anchoredPosition.y);
			}
			Assert.True(maxOffset > 1f);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(Vector2.zero, rect.anchoredPosition);
			Assert.Equal(Vector3.zero, rect.localPosition);
			Assert.Equal(1, done);

			// With screen shake off, the position never moves, but the completion callback still
			// runs, so done reaches 2.
			AccessibilityOptions.Instance.ScreenShakeDisabled.Value = true;
			animator.Animate(() => done++, 0.2f);
			for (int i = 0; i < FramesPerSecond; i++)
			{
				PlayerLoop.RunFrames(1);
				Assert.Equal(Vector2.zero, rect.anchoredPosition);
			}
			Assert.Equal(2, done);

			// Restored so that later tests see shaking enabled.
			AccessibilityOptions.Instance.ScreenShakeDisabled.Value = false;
			Destroy(go);
		}

		[Fact]
		public void CloseDelayIsTheLongestHideOfTheAnimators()
		{
			var go = NewUIObject("Popup");
			var scale = go.AddComponent<ScaleAnimator>();
			var fade = go.AddComponent<FadeAnimator>();
			SerializedFields.Set(fade, "_hideDuration", 0.5f);

			// The close delay is the longest hide duration among the animators: 0.5 from the fade,
			// or 0.2 for a lone scale animator. An empty array or a null array gives 0.
			Assert.Equal(0.5f, new BasicReversedAnimator[] { scale, fade }.GetCloseDelay());
			Assert.Equal(0.2f, new BasicReversedAnimator[] { scale }.GetCloseDelay());
			Assert.Equal(0f, new BasicReversedAnimator[0].GetCloseDelay());
			Assert.Equal(0f, ((BasicReversedAnimator[])null).GetCloseDelay());
			Destroy(go);
		}
	}
}
