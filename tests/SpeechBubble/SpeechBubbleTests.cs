/*
 * Tests BubbleSpeaker and the bubble it spawns on the BubbleScene fixture, where a frame is 1/30
 * s. The first Speak spawns the bubble under the NPC, and later lines reuse it. The displayer
 * shows Content, types the line, waits out the line's duration and plays a 0.2 s hide before
 * turning Content off. SpeakObservable completes when the bubble closes. Further tests cover
 * triggers and starters with their delays, cancel, an open UI screen holding the bubble back,
 * sounds, pause and its 30 s limit, image lines and game-text lines.
 */
using System.Collections.Generic;
using SpeechBubble;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;

namespace Tests.SpeechBubble
{
	public class SpeechBubbleTests
	{
		private const int Fps = BubbleScene.FramesPerSecond;

		[Fact]
		public void ASpeakerSpawnsItsBubbleAndTypesTheLineThenHidesItAfterItsDuration()
		{
			using var scene = new BubbleScene();
			Assert.Null(scene.Bubble);

			scene.Speaker.Speak(BubbleScene.TextLine("Hello there", durationSec: 1f));

			var bubble = scene.Bubble;
			Assert.NotNull(bubble);
			Assert.Same(scene.Npc.transform, bubble.transform.parent);
			// The spawned bubble sits at this fixed local offset under the NPC.
			Assert.Equal(new Vector3(-0.3f, 0.5f, 0f), bubble.transform.localPosition);
			Assert.True(scene.IsShown);
			// Half a second, 15 frames, is enough to finish typing the line.
			PlayerLoop.RunFrames(Fps / 2);
			Assert.Equal("Hello there", scene.TypedText);
			Assert.True(scene.Part("TextContent").activeSelf);
			Assert.False(scene.Part("ImagesContent").activeSelf);

			// 1 s of line, then the 0.2 s hide animation.
			PlayerLoop.RunFrames(Fps / 2 + 2);
			Assert.True(scene.IsShown);
			// 15 + 2 frames run past the 1 s line while the bubble is still up for its hide. Then
			// 6 + 3 more frames cover the 0.2 s hide, after which Content is off and scaled to
			// zero.
			PlayerLoop.RunFrames(Fps / 5 + 3);
			Assert.False(scene.IsShown);
			Assert.Equal(Vector3.zero, scene.Part("Content").transform.localScale);

			// The next line reuses the same bubble.
			scene.Speaker.Speak(BubbleScene.TextLine("Again"));
			Assert.Same(bubble, scene.Bubble);
			Assert.True(scene.IsShown);
		}

		[Fact]
		public void SpeakObservableCompletesWhenTheBubbleCloses()
		{
			using var scene = new BubbleScene();
			int closed = 0;

			scene.Speaker.SpeakObservable(BubbleScene.TextLine("Bye", durationSec: 0.5f)).Subscribe(_ => closed++);

			PlayerLoop.RunFrames(Fps / 2);
			Assert.Equal(0, closed);
			// Completion arrives after the 0.5 s line plus the hide, and only once.
			PlayerLoop.RunFrames(Fps / 5 + 3);
			Assert.Equal(1, closed);
			Assert.False(scene.IsShown);
		}

		[Fact]
		public void ATriggeredSpeakerSaysOneOfItsDefaultLinesAfterItsDelay()
		{
			var line = BubbleScene.TextLine("Nice weather");
			using var scene = new BubbleScene(triggerDelaySec: 0.5f, line);
			// HasNoEffect is false because the speaker was given a default line.
			Assert.False(scene.Speaker.HasNoEffect());

			scene.Speaker.Trigger(null);
			// 13 frames, under the 0.5 s delay, leave no bubble; 4 more pass it.
			PlayerLoop.RunFrames(Fps / 2 - 2);
			Assert.Null(scene.Bubble);
			PlayerLoop.RunFrames(4);
			Assert.True(scene.IsShown);
			// The bubble's data container holds the line it is showing.
			Assert.Same(line, scene.Bubble.GetComponent<BubbleDialogueDataContainer>().Value);
		}

		[Fact]
		public void ASpeakerWithoutDefaultLinesIgnoresTriggers()
		{
			using var scene = new BubbleScene();

			Assert.True(scene.Speaker.HasNoEffect());
			scene.Speaker.Trigger(null);
			PlayerLoop.RunFrames(2);

			Assert.Null(scene.Bubble);
		}

		[Fact]
		public void CancelClosesTheBubbleAtOnce()
		{
			using var scene = new BubbleScene();
			scene.Speaker.Speak(BubbleScene.TextLine("Wait for it"));
			PlayerLoop.RunFrames(2);

			// Cancel hides Content at once, with no hide frames.
			scene.Speaker.Cancel();

			Assert.False(scene.IsShown);
		}

		[Fact]
		public void NoBubbleShowsWhileAScreenIsOpen()
		{
			using var scene = new BubbleScene();
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(screen, "_stack", scene.Stack);
			// With a screen open on the shared stack, SpeakObservable completes at once and the
			// bubble holds no line.
			screen.Open();
			int closed = 0;

			scene.Speaker.SpeakObservable(BubbleScene.TextLine("Hidden")).Subscribe(_ => closed++);

			Assert.Equal(1, closed);
			Assert.False(scene.Bubble.GetComponent<BubbleDialogueDataContainer>().Value != null);
			Assert.False(scene.IsShown);
		}

		[Fact]
		public void ALineWithASoundPlaysItOnTheBubble()
		{
			// 4410 samples at 44100 Hz make a 0.1 s clip, registered under the addressable key the
			// GameSound points to.
			var clip = AudioClip.Create("hey", 4410, 1, 44100, false);
			Addressables.Register("bubble025-hey", clip);
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio("bubble025-hey"));
			using var scene = new BubbleScene();

			scene.Speaker.Speak(BubbleScene.TextLine("Hey!", sound: sound));
			PlayerLoop.RunFrames(1);

			// Exactly the line's clip was played as a one-shot on the bubble's AudioSource.
			Assert.Equal(new List<AudioClip> { clip }, scene.Bubble.GetComponent<AudioSource>().OneShots);
		}

		[Fact]
		public void PausingStopsTheCountdownAndResumingClosesTheBubble()
		{
			using var scene = new BubbleScene();
			int closed = 0;
			scene.Speaker.SpeakObservable(BubbleScene.TextLine("Read me slowly", durationSec: 1f)).Subscribe(_ => closed++);
			PlayerLoop.RunFrames(Fps / 2);
			var pauseImage = scene.Part("Pause").GetComponent<Image>();
			Assert.Null(pauseImage.material);

			// The click pauses the bubble and puts the pause material on the button's image.
			scene.Part("Pause").GetComponent<Button>().onClick.Invoke();

			Assert.True(scene.Bubble.IsPaused);
			Assert.Same(scene.PauseMaterial, pauseImage.material);
			// Three paused seconds, well past the 1 s duration, keep the bubble shown.
			PlayerLoop.RunFrames(3 * Fps);
			Assert.True(scene.IsShown);
			Assert.Equal(0, closed);

			// The second click resumes; the duration has already run out, so the bubble closes
			// with no frames in between.
			scene.Part("Pause").GetComponent<Button>().onClick.Invoke();

			Assert.False(scene.Bubble.IsPaused);
			Assert.Null(pauseImage.material);
			Assert.Equal(1, closed);
			Assert.False(scene.IsShown);
		}

		[Fact]
		public void APausedBubbleLeftAloneClosesAfterThirtySeconds()
		{
			using var scene = new BubbleScene();
			scene.Speaker.Speak(BubbleScene.TextLine("Paused"));
			scene.Bubble.Pause();

			// 29 paused seconds keep the bubble up, and one more second plus two frames closes it.
			PlayerLoop.RunFrames(29 * Fps);
			Assert.True(scene.IsShown);
			PlayerLoop.RunFrames(Fps + 2);
			Assert.False(scene.IsShown);
		}

		[Fact]
		public void AnImagesLineFillsTheImageSlotsAndHidesTheText()
		{
			using var scene = new BubbleScene();
			var line = BubbleScene.Line<ImagesBubbleDialogue>();
			var heart = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
			var star = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
			// Two images for three slots.
			SerializedFields.Set(line, "_images", new[] { new SpriteWithColor(heart, Color.red), new SpriteWithColor(star, Color.yellow) });

			scene.Speaker.Speak(line);
			PlayerLoop.RunFrames(1);

			Assert.True(scene.Part("ImagesContent").activeSelf);
			Assert.False(scene.Part("TextContent").activeSelf);
			var first = scene.Part("Image0").GetComponent<Image>();
			var second = scene.Part("Image1").GetComponent<Image>();
			Assert.Same(heart, first.sprite);
			Assert.Equal(Color.red, first.color);
			Assert.Same(star, second.sprite);
			Assert.Equal(Color.yellow, second.color);
			// The unused third slot is turned off.
			Assert.False(scene.Part("Image2").activeSelf);
		}

		[Fact]
		public void AGameTextLineTypesItsText()
		{
			using var scene = new BubbleScene();
			var line = BubbleScene.Line<GameTextBasedBubbleDialogue>();
			SerializedFields.Set(line, "_gameText", GameText.FromText("From the table"));

			scene.Speaker.Speak(line);
			// One second of frames is enough to type this short text.
			PlayerLoop.RunFrames(Fps);

			Assert.Equal("From the table", scene.TypedText);
		}

		[Fact]
		public void AStarterMakesTheSpeakerInItsParentsSayItsLineAfterItsDelay()
		{
			using var scene = new BubbleScene();
			var line = BubbleScene.TextLine("Over here");
			var zone = new GameObject("Zone");
			// The zone is placed under the NPC so the starter finds the speaker among its parents.
			// It is configured while inactive.
			zone.transform.SetParent(scene.Npc.transform, false);
			zone.SetActive(false);
			var starter = zone.AddComponent<BubbleDialogueStarter>();
			SerializedFields.Set(starter, "_dialogue", line);
			SerializedFields.Set(starter, "_delaySec", 0.5f);
			zone.SetActive(true);

			// After the starter's 0.5 s delay, the line shows on the NPC's bubble.
			starter.Trigger(zone);
			PlayerLoop.RunFrames(Fps / 2 - 2);
			Assert.Null(scene.Bubble);
			PlayerLoop.RunFrames(4);

			Assert.True(scene.IsShown);
			Assert.Same(line, scene.Bubble.GetComponent<BubbleDialogueDataContainer>().Value);
		}

		[Fact]
		public void AStarterReachesASpeakerElsewhereThroughASpeakerContainer()
		{
			using var scene = new BubbleScene();
			var line = BubbleScene.TextLine("Hi from afar");
			var sign = new GameObject("Sign");
			sign.SetActive(false);
			// The container type is looked up by name and pointed at the NPC's speaker.
			var container = sign.AddComponent(typeof(BubbleSpeaker).Assembly.GetType("SpeechBubble.BubbleSpeakerContainer", true));
			SerializedFields.Set(container, "_bubbleSpeaker", scene.Speaker);
			var starter = sign.AddComponent<BubbleDialogueStarter>();
			SerializedFields.Set(starter, "_dialogue", line);
			sign.SetActive(true);

			// No delay is set, so the bubble is shown right after Trigger, without running any
			// frames.
			starter.Trigger(sign);

			Assert.True(scene.IsShown);
			Assert.Same(line, scene.Bubble.GetComponent<BubbleDialogueDataContainer>().Value);
			Object.Destroy(sign);
		}
	}
}
