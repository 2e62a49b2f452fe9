/*
 * Runs ContinuousRotator, OscillationAnimator and SpriteContinuousAnimator through PlayerLoop
 * frames and checks the transform or sprite after a known number of frames. The oscillator and
 * sprite animator are built on an inactive object, so their serialized fields are set before the
 * object is enabled. Each test destroys its object and runs one more frame so the destruction
 * completes before the next test.
 */
using System.Collections.Generic;
using DG.Tweening;
using Tools;
using Tools.Animation;
using UnityEngine;
using Xunit;

namespace Tests.Tools
{
	public class LoopingAnimatorsTests
	{
		// The player loop advances time by PlayerLoop.FrameDuration (1/30 s) per frame.
		private const int FramesPerSecond = 30;

		// What a tween of these tests moves in one frame, at most: tweens may start a frame late.
		private const float Step = 0.07f;

		[Fact]
		public void RotatorSpinsAroundZAtItsSpeed()
		{
			var go = new GameObject("Windmill");
			var rotator = go.AddComponent<ContinuousRotator>();
			SerializedFields.Set(rotator, "_degreePerSecond", 90f);

			// 15 frames at 90 degrees a second is 15 × 3 = 45 degrees around z. The tolerance of
			// 3.1 allows one frame more or less.
			PlayerLoop.RunFrames(FramesPerSecond / 2);

			// One frame is 3 degrees.
			AssertNear(45f, go.transform.localEulerAngles.z, 3.1f);
			AssertNear(0f, go.transform.localEulerAngles.x, 0.01f);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void OscillatorGoesToTheAmplitudeAndBackPausesWhileDisabledAndRestarts()
		{
			var go = new GameObject("Arrow");
			go.SetActive(false);
			var animator = go.AddComponent<OscillationAnimator>();
			// Period 1 and amplitude 2 with a linear ease give these checks: y is 1 after 15
			// frames and 2 after 30. It is then 1.5 after 7 more frames (30 / 4 rounds down),
			// since 0.23 s on the way back is about 2 − 0.47.
			SerializedFields.Set(animator, "_oscillationPeriod", 1f);
			SerializedFields.Set(animator, "_oscillationAmplitude", 2f);
			SerializedFields.Set(animator, "_ease", Ease.Linear);
			go.SetActive(true);

			PlayerLoop.RunFrames(FramesPerSecond / 2);
			AssertNear(1f, go.transform.localPosition.y, Step);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			AssertNear(2f, go.transform.localPosition.y, Step);
			PlayerLoop.RunFrames(FramesPerSecond / 4);
			AssertNear(1.5f, go.transform.localPosition.y, Step);

			var pausedAt = go.transform.localPosition;
			// Checked with exact equality: while the object is inactive for half a second, the
			// position does not move at all.
			go.SetActive(false);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.Equal(pausedAt, go.transform.localPosition);

			// Enabled again, it restarts from its first start position, not from where it paused.
			go.SetActive(true);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			AssertNear(1f, go.transform.localPosition.y, Step);
			AssertNear(0f, go.transform.localPosition.x, Step);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void HorizontalOscillatorMovesOnlyX()
		{
			var go = new GameObject("Cloud");
			go.SetActive(false);
			var animator = go.AddComponent<OscillationAnimator>();
			SerializedFields.Set(animator, "_oscillationPeriod", 1f);
			// A negative amplitude moves the other way, so x is near −0.5 after half the period. y
			// stays at 0 because _isVertical is false.
			SerializedFields.Set(animator, "_oscillationAmplitude", -1f);
			SerializedFields.Set(animator, "_isVertical", false);
			SerializedFields.Set(animator, "_ease", Ease.Linear);
			go.SetActive(true);

			PlayerLoop.RunFrames(FramesPerSecond / 2);

			AssertNear(-0.5f, go.transform.localPosition.x, Step);
			AssertNear(0f, go.transform.localPosition.y, Step);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void SpriteAnimatorCyclesItsSpritesAtItsSpeed()
		{
			var sprites = new[] { NewSprite("walk0"), NewSprite("walk1"), NewSprite("walk2") };
			var go = new GameObject("Torch");
			go.SetActive(false);
			var animator = go.AddComponent<SpriteContinuousAnimator>();
			SerializedFields.Set(animator, "_sprites", sprites);
			SerializedFields.Set(animator, "_animationSpeed", 12f);
			go.SetActive(true);
			var spriteRenderer = go.GetComponent<SpriteRenderer>();

			var shown = new List<Sprite> { spriteRenderer.sprite };
			// Runs one second frame by frame and records a sprite only when it differs from the
			// last one recorded, so a sprite held over several frames counts once.
			for (var i = 0; i < FramesPerSecond; i++)
			{
				PlayerLoop.RunFrame();
				if (spriteRenderer.sprite != shown[shown.Count - 1])
					shown.Add(spriteRenderer.sprite);
			}

			// 12 sprites a second wait 1/12 s each, more than 2 frames: a new sprite every 3rd frame,
			// in order, wrapping after the last.
			Assert.InRange(shown.Count, 10, 11);
			// Index modulo 3 checks the order walk0, walk1, walk2, walk0 and so on, starting from
			// the sprite shown before the first frame.
			for (var i = 0; i < shown.Count; i++)
				Assert.Same(sprites[i % sprites.Length], shown[i]);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// Inclusive on both ends: passes when actual lies within tolerance of expected on either
		/// side.
		/// </summary>
		private static void AssertNear(float expected, float actual, float tolerance)
			=> Assert.InRange(actual, expected - tolerance, expected + tolerance);

		private static Sprite NewSprite(string name)
		{
			// A blank 4×4 texture is enough to make a distinct sprite; the name only tells the
			// sprites apart.
			var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}
	}
}
