/*
 * Builds micro-message prefabs in code with the hierarchy the assets use, and checks what the view
 * components do with the model the manager puts in the root's container. NewToastBlueprint
 * assembles a root, a display view and its content, and the child views, with an optional scale
 * animator on the content. Instance and Find then reach the manager's clone and its children by
 * name. The tests step the player loop frame by frame to time the show and hide steps, then read
 * text, image, audio one-shots, particles and panel position off the clone. The last test feeds a
 * processor's success event to the feedback view.
 */
using System;
using System.Linq;
using Coffee.UIExtensions;
using MicroMessages;
using MicroMessages.Views;
using Tests.MicroMessages;
using Tools;
using Tools.Interfaces;
using TMPro;
using UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;

namespace Tests.MicroMessagesViews
{
	/// <summary>
	/// The micro-message prefab as the assets hold it: the model container and a canvas scaler on its root,
	/// the display view whose content holds the text, image, sounds, particles and the positioned panel.
	/// </summary>
	public class MicroMessagesViewsTests
	{
		private static MicroMessageManager Manager => MonoSingleton<MicroMessageManager>.Instance;

		/// <summary>
		/// Numbers each prefab, so every clone has a distinct name for Instance to find.
		/// </summary>
		private static int _prefabs;

		private static GameObject Child(GameObject parent, string name)
		{
			// Children get a RectTransform as UI objects do. SetParent with false keeps their
			// local layout instead of preserving the world position.
			var child = new GameObject(name, typeof(RectTransform));
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		private static MicroMessageBlueprint NewToastBlueprint(bool withAnimator = true)
		{
			var root = Prefabs.Create("MicroMessageView " + ++_prefabs);
			root.AddComponent<RectTransform>();
			((RectTransform)root.transform).sizeDelta = new Vector2(960f, 540f);
			root.AddComponent<CanvasScaler>();
			root.AddComponent<MicroMessageModelDataContainer>();
			var display = Child(root, "Display");
			var content = Child(display, "Content");
			var view = display.AddComponent<MicroMessageDisplayView>();
			// The display view switches _content on and off, and the animators it plays sit on
			// that same object.
			SerializedFields.Set(view, "_content", content);
			// With an empty array the content switches on and off with no animation, which the
			// tests passing false depend on.
			var animators = new BasicReversedAnimator[0];
			if (withAnimator)
			{
				var scale = content.AddComponent<ScaleAnimator>();
				// 0.3 s each way is 9 frames at 30 frames a second, and the first test's frame
				// counts rely on it.
				SerializedFields.Set(scale, "_showDuration", 0.3f);
				SerializedFields.Set(scale, "_hideDuration", 0.3f);
				animators = new BasicReversedAnimator[] { scale };
			}
			SerializedFields.Set(view, "_animators", animators);
			var text = Child(content, "Text");
			// 30 is the base size the model's multiplier scales: 1.25 gives 37.
			text.AddComponent<TextMeshProUGUI>().fontSize = 30f;
			text.AddComponent<MicroMessageTextView>();
			Child(content, "Image").AddComponent<MicroMessageImageView>();
			Child(content, "Sound").AddComponent<MicroMessageSoundHandler>();
			var secondary = Child(content, "SecondarySound").AddComponent<MicroMessageSoundHandler>();
			// This handler plays the model's secondary sound, while the handler on "Sound" plays
			// the main one.
			SerializedFields.Set(secondary, "_isSecondary", true);
			var particles = Child(content, "Particles");
			particles.AddComponent<MicroMessageParticleView>();
			// Order matters: the first system takes the model's particle colour and the second
			// stays white.
			Child(particles, "Burst").AddComponent<ParticleSystem>();
			Child(particles, "Sparks").AddComponent<ParticleSystem>();
			var panel = Child(content, "Panel");
			// GetType with true throws here if the type name does not resolve.
			panel.AddComponent(typeof(MicroMessageDisplayView).Assembly.GetType("MicroMessages.Views.MicroMessageMousePositionerView", true));

			var blueprint = ScriptableObject.CreateInstance<MicroMessageBlueprint>();
			SerializedFields.Set(blueprint, "_prefab", root);
			return blueprint;
		}

		/// <summary>
		/// Uses First, so it throws while the manager holds no clone of this blueprint.
		/// </summary>
		private static GameObject Instance(MicroMessageBlueprint blueprint)
			=> Manager.GetComponentsInChildren<MicroMessageModelDataContainer>(true)
				.First(c => c.name == blueprint.GetPrefab().name + "(Clone)").gameObject;

		private static GameObject Find(GameObject root, string name)
			=> root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

		private static GameSound NewSound(string key, out AudioClip clip)
		{
			// A tenth of a second of mono audio at 44.1 kHz, registered under the key so that the
			// AssetReferenceAudio made from that key loads this clip.
			clip = AudioClip.Create(key, 4410, 1, 44100, false);
			Addressables.Register(key, clip);
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio(key));
			return sound;
		}

		[Fact]
		public void TheToastShowsForItsDurationAndTheShowTimeThenReversesAndHides()
		{
			MicroMessageScene.NoMessageOnScreen();
			var blueprint = NewToastBlueprint();
			Manager.Create(blueprint).SetText("Saved").Show(1f);
			var content = Find(Instance(blueprint), "Content");
			// Right after Show the content is still inactive; the display reacts in a later frame.
			Assert.False(content.activeSelf);

			PlayerLoop.RunFrames(3);
			Assert.True(content.activeSelf);
			// By frame 3 the content is on and the scale animator is part-way in.
			Assert.InRange(content.transform.localScale.x, 0f, 0.99f);

			// 1 s of message and 0.3 s of show animation: the reverse starts near frame 41.
			PlayerLoop.RunFrames(36);
			// At frame 39 the 9-frame show has finished at full scale.
			Assert.Equal(Vector3.one, content.transform.localScale);
			PlayerLoop.RunFrames(6);
			Assert.True(content.activeSelf);
			// At frame 45 the reverse is under way and the content is still active.
			Assert.InRange(content.transform.localScale.x, 0.01f, 0.99f);

			// 0.3 s of reverse, then hidden, before the displayer closes the message at 2 s.
			PlayerLoop.RunFrames(10);
			// At frame 55, past the 9 frames of reverse, the content is off with its scale left at
			// zero.
			Assert.False(content.activeSelf);
			Assert.Equal(0f, content.transform.localScale.x);
		}

		[Fact]
		public void WithoutAnimatorsTheToastShowsForExactlyItsDuration()
		{
			MicroMessageScene.NoMessageOnScreen();
			var blueprint = NewToastBlueprint(false);
			Manager.Create(blueprint).SetText("Saved").Show(1f);
			var content = Find(Instance(blueprint), "Content");

			// Shown from the second frame (the model is throttled to the end of one frame) for 30 frames.
			PlayerLoop.RunFrames(31);
			// Frame 31 is the last of the 30 shown frames, and the content is off by frame 35.
			Assert.True(content.activeSelf);
			PlayerLoop.RunFrames(4);
			Assert.False(content.activeSelf);
		}

		[Fact]
		public void ANewMessageRestartsTheDisplayAndClosingHidesAtOnce()
		{
			MicroMessageScene.NoMessageOnScreen();
			var blueprint = NewToastBlueprint(false);
			Manager.Create(blueprint).SetText("First").Show(0.5f);
			var instance = Instance(blueprint);
			var content = Find(instance, "Content");
			// Writing to the container directly bypasses the manager and drives the views alone.
			var container = instance.GetComponent<MicroMessageModelDataContainer>();
			PlayerLoop.RunFrames(10);

			// A new model at frame 10 restarts the display with its 1 s duration.
			container.SetValue(new MicroMessageModel("Second", DurationSec: 1f));
			PlayerLoop.RunFrames(20);
			// The first message's 0.5 s have passed: the restarted display still shows.
			Assert.True(content.activeSelf);
			// The text view reads the same container, so it now holds the second model's text.
			Assert.Equal("Second", Find(instance, "Text").GetComponent<TMP_Text>().text);

			// A null model closes the message; with no animators the content is off within two
			// frames.
			container.SetValue(null);
			PlayerLoop.RunFrames(2);
			Assert.False(content.activeSelf);
		}

		[Fact]
		public void TheContentsFollowTheMessage()
		{
			MicroMessageScene.NoMessageOnScreen();
			var blueprint = NewToastBlueprint(false);
			// Separate keys and clips let each handler's one-shots be told apart.
			var sound = NewSound("micro015-sound", out var clip);
			var secondSound = NewSound("micro015-second", out var secondClip);
			var image = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			Manager.Create(blueprint).SetText("Gift received").SetTextColor(Color.green).SetFontSizeMultiplier(1.25f)
				.SetImage(image).SetSound(sound).SetSecondarySound(secondSound).SetShowParticle(true).SetParticleColor(new Color(0f, 0f, 1f, 1f)).Show(1f);
			var instance = Instance(blueprint);
			// Four frames give every view time to take the model.
			PlayerLoop.RunFrames(4);

			var text = Find(instance, "Text").GetComponent<TMP_Text>();
			Assert.Equal("Gift received", text.text);
			Assert.Equal(Color.green, text.color);
			// 30 × 1.25 truncated.
			Assert.Equal(37f, text.fontSize);
			Assert.True(text.gameObject.activeSelf);
			Assert.Same(image, Find(instance, "Image").GetComponent<Image>().sprite);
			// Each handler's AudioSource played its own clip once and nothing else.
			Assert.Equal(new[] { clip }, Find(instance, "Sound").GetComponent<AudioSource>().OneShots);
			Assert.Equal(new[] { secondClip }, Find(instance, "SecondarySound").GetComponent<AudioSource>().OneShots);
			var particles = Find(instance, "Particles").GetComponent<UIParticle>().particles;
			Assert.Equal(new Color(0f, 0f, 1f, 1f), particles[0].main.startColor.color);
			Assert.Equal(Color.white, particles[1].main.startColor.color);
			// With ShowParticle set, both systems play whatever colour they got.
			Assert.All(particles, p => Assert.True(p.isPlaying));
		}

		[Fact]
		public void EmptyTextAndNoImageHideTheirViewsAndNoParticlesPlay()
		{
			MicroMessageScene.NoMessageOnScreen();
			var blueprint = NewToastBlueprint(false);
			Manager.Create(blueprint).SetText("With text").Show(0.5f);
			var instance = Instance(blueprint);
			PlayerLoop.RunFrames(50);
			// Sent after the first message and its gap (15 + 30 frames) are over, so the views go
			// from a message with text to one without.
			Manager.Create(blueprint).SetText("").Show(0.5f);
			PlayerLoop.RunFrames(3);

			Assert.True(Find(instance, "Content").activeSelf);
			// Empty text hides the text object while the content stays shown. The missing image,
			// sound and particle flag leave the image view hidden and nothing playing.
			Assert.False(Find(instance, "Text").activeSelf);
			Assert.False(Find(instance, "Image").activeSelf);
			Assert.Empty(Find(instance, "Sound").GetComponent<AudioSource>().OneShots);
			Assert.All(Find(instance, "Particles").GetComponent<UIParticle>().particles, p => Assert.False(p.isPlaying));
		}

		[Fact]
		public void TheToastIsPlacedAtTheMouseInCanvasUnitsOrCentred()
		{
			MicroMessageScene.NoMessageOnScreen();
			var blueprint = NewToastBlueprint(false);
			UnityEngine.InputSystem.InputSystem.ResetDevices();
			var mouse = UnityEngine.InputSystem.Mouse.current;
			// Devices are reset so the mouse starts from a known state, then its position is set
			// to 960, 270 screen pixels.
			UnityEngine.InputSystem.LowLevel.InputState.Change(mouse.position, new Vector2(960f, 270f));
			Manager.Create(blueprint).SetText("Here").SetShowAtMousePosition(true).Show(0.5f);
			var panel = (RectTransform)Find(Instance(blueprint), "Panel").transform;
			PlayerLoop.RunFrames(3);

			// A 1920 x 1080 screen on a 960 x 540 canvas: half the pixels.
			Assert.Equal(new Vector2(480f, 135f), panel.anchoredPosition);

			PlayerLoop.RunFrames(50);
			Manager.Create(blueprint).SetText("Centre").Show(0.5f);
			PlayerLoop.RunFrames(1);
			// Without SetShowAtMousePosition, the next message puts the panel back at the origin
			// one frame after it shows.
			Assert.Equal(Vector2.zero, panel.anchoredPosition);
			// Reset again so the moved pointer does not carry into other tests.
			UnityEngine.InputSystem.InputSystem.ResetDevices();
		}

		/// <summary>
		/// Starts available and raises its success event on each Process call; it does nothing
		/// else.
		/// </summary>
		private sealed class SavingProcessor : MonoBehaviour, IProcessor
		{
			private readonly Subject<Unit> _success = new Subject<Unit>();
			public IObservable<Unit> SuccessEvent => _success;
			public IReadOnlyReactiveProperty<bool> IsProcessAvailable { get; } = new ReactiveProperty<bool>(true);
			public void Process() => _success.OnNext(Unit.Default);
		}

		[Fact]
		public void ASuccessfulProcessShowsItsFeedbackForOneAndAHalfSeconds()
		{
			MicroMessageScene.NoMessageOnScreen();
			var blueprint = NewToastBlueprint(false);
			var color = ScriptableObject.CreateInstance<GameColor>();
			SerializedFields.Set(color, "_color", Color.yellow);
			var go = new GameObject("Save button");
			var processor = go.AddComponent<SavingProcessor>();
			// The feedback view type is resolved by name in the views' assembly, as the positioner
			// is.
			var view = go.AddComponent(typeof(MicroMessageDisplayView).Assembly.GetType("MicroMessages.Views.ProcessSuccessFeedbackView", true));
			SerializedFields.Set(view, "_blueprint", blueprint);
			SerializedFields.Set(view, "_text", GameText.FromText("Saved!"));
			SerializedFields.Set(view, "_color", color);
			// One frame is run so the view's start-up has happened before Process fires.
			PlayerLoop.RunFrames(1);

			processor.Process();
			// No frames run between Process and Shown, so the feedback appears within the same
			// frame as the success.
			var shown = MicroMessageScene.Shown(blueprint);
			Assert.Equal("Saved!", shown.Text);
			Assert.Equal(Color.yellow, shown.TextColor);
			// Text and colour come from the serialized GameText and GameColor, and the duration
			// comes out as 1.5 s.
			Assert.Equal(1.5f, shown.DurationSec);
			UnityEngine.Object.Destroy(go);
		}
	}
}
