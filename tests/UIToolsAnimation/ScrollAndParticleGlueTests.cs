/*
 * Tests for UI components that react to animation, run frame by frame through PlayerLoop at 30
 * frames per second. They cover a scroll view that is locked while its parent popup scales in, a
 * recycling list that is refilled afterwards, particles started after a delay, and an image whose
 * alpha pulses. Each test builds a GameObject hierarchy, advances frames, checks the state, and
 * then destroys the root. One more frame is run after the destroy so that it takes effect.
 */
using DG.Tweening;
using Coffee.UIExtensions;
using UITools;
using UITools.Animation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UIToolsAnimation
{
	public class ScrollAndParticleGlueTests
	{
		private const int FramesPerSecond = 30;

		[Fact]
		public void ScrollViewIsLockedWhileItsPopupScalesInAndItsListIsFilledAgainAfter()
		{
			var popup = new GameObject("ListPopup", typeof(RectTransform));
			var scale = popup.AddComponent<ScaleAnimator>();
			var view = new GameObject("ScrollView", typeof(RectTransform));
			view.transform.SetParent(popup.transform, false);
			var content = new GameObject("Content", typeof(RectTransform));
			content.transform.SetParent(view.transform, false);
			var scroll = view.AddComponent<ScrollRect>();
			scroll.content = (RectTransform)content.transform;
			var rowPrefab = Prefabs.Create("Row");
			var list = view.AddComponent<RecyclingListView>();
			list.ChildObj = rowPrefab.AddComponent<RecyclingListViewItem>();
			int filled = 0;
			list.ItemCallback = (item, row) => { filled++; item.name = "Row " + row; };
			list.RowCount = 3;
			Assert.Equal(3, content.transform.childCount);
			Assert.Equal("Row 2", content.transform.GetChild(2).name);
			// The disabler is added only after the first fill, and the counter is reset, so filled
			// counts just the refill that follows the scale animation.
			view.AddComponent<ScrollViewDisablerDuringScaleAnimation>();
			filled = 0;

			scale.Animate();
			// Two frames into the scale-in, the scroll rect should be off and no rows refilled
			// yet.
			PlayerLoop.RunFrames(2);
			Assert.False(scroll.enabled);
			Assert.Equal(0, filled);
			// Fifteen frames is half a second, which the test expects to be long enough for the
			// scale-in to finish, unlock the scroll and refill all three rows.
			PlayerLoop.RunFrames(FramesPerSecond / 2);

			Assert.True(scroll.enabled);
			Assert.Equal(3, filled);
			Object.Destroy(popup);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ParticlesStarterPlaysTheUIParticlesAfterItsDelay()
		{
			var go = new GameObject("Stars", typeof(RectTransform));
			// The object is kept inactive so the auto-start fields are set before enabling
			// triggers the start.
			go.SetActive(false);
			var burst = new GameObject("Burst");
			burst.transform.SetParent(go.transform, false);
			var particles = burst.AddComponent<ParticleSystem>();
			go.AddComponent<UIParticle>();
			var starter = go.AddComponent<UIParticlesStarter>();
			SerializedFields.Set(starter, "_autoStartOnEnable", true);
			SerializedFields.Set(starter, "_autoStartDelay", 0.5f);

			go.SetActive(true);
			// Ten frames is 1/3 s, short of the 0.5 s delay; after ten more frames (2/3 s) the
			// particles should be playing.
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.False(particles.isPlaying);
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.True(particles.isPlaying);

			particles.Stop();
			// Play starts the particles at once, without waiting for the delay.
			starter.Play();
			Assert.True(particles.isPlaying);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ContinuousFadingGraphicPulsesBetweenClearAndItsAuthoredAlpha()
		{
			var go = new GameObject("Hint", typeof(RectTransform));
			go.SetActive(false);
			var image = go.AddComponent<Image>();
			image.color = new Color(1f, 0.5f, 0f, 0.8f);
			var animator = go.AddComponent<ContinuousFadingAnimator>();
			// With linear ease the alpha changes in proportion to elapsed time, which keeps the
			// range checks below predictable.
			SerializedFields.Set(animator, "_ease", Ease.Linear);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.InRange(image.color.a, 0f, 0.1f);
			Assert.Equal(0.5f, image.color.g);

			// One second later the alpha should be near its authored 0.8, and after another second
			// back near zero. The green channel stays 0.5 because only alpha is animated.
			PlayerLoop.RunFrames(FramesPerSecond);
			Assert.InRange(image.color.a, 0.7f, 0.8f);
			PlayerLoop.RunFrames(FramesPerSecond);
			Assert.InRange(image.color.a, 0f, 0.1f);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
