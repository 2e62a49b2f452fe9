/*
 * Checks the audio option views. Three sliders and a mute toggle read AudioOptions, write user
 * changes back to it, and through the mixer volume handlers change the mixer's parameters.
 * NewMixer runs four frames so the handlers have written their initial values before any view is
 * made. Saved values are checked by restarting the data folder and loading a fresh AudioOptions.
 */
using AudioTools;
using AudioTools.Views;
using Tests.AudioTools;
using Tests.UITools;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.AudioToolsViews
{
	public class AudioControlsTests
	{
		/// <summary>The audio object of the first scene: one volume handler per mixer group parameter.</summary>
		private static AudioMixer NewMixer(MusicScene scene)
		{
			var mixer = new AudioMixer();
			var group = new AudioMixerGroup();
			SerializedFields.Set(group, "_audioMixer", mixer);
			var audio = scene.NewObject("Audio");
			// The object stays inactive while the handlers receive their group and parameter, then
			// is activated so they start with both.
			audio.SetActive(false);
			foreach (var (handler, parameter) in new (AudioGroupMixerVolumeHandler, string)[]
			{
				(audio.AddComponent<GameMusicVolumeHandler>(), "MusicVolume"),
				(audio.AddComponent<GameSoundsVolumeHandler>(), "SoundVolume"),
				(audio.AddComponent<GameVoiceVolumeHandler>(), "VoiceVolume")
			})
			{
				SerializedFields.Set(handler, "_group", group);
				SerializedFields.Set(handler, "_volumeParameter", parameter);
			}
			audio.SetActive(true);
			// The handlers leave the mixer untouched for the first frames after start, and four
			// frames get past that.
			PlayerLoop.RunFrames(4);
			return mixer;
		}

		private static float Db(AudioMixer mixer, string parameter)
		{
			Assert.True(mixer.GetFloat(parameter, out float value), parameter);
			return value;
		}

		private static Slider NewSlider(MusicScene scene, string name, System.Type sliderType)
		{
			var go = scene.NewObject(name);
			// Adding a RectTransform replaces the object's plain Transform, which the UI
			// components expect.
			go.AddComponent<RectTransform>();
			var slider = go.AddComponent<Slider>();
			go.AddComponent(sliderType);
			return slider;
		}

		[Fact]
		public void TheVolumeSlidersSaveTheVolumesAndSetTheMixerGroups()
		{
			using var scene = new MusicScene();
			var mixer = NewMixer(scene);
			var music = NewSlider(scene, "Music", typeof(AudioMusicSlider));
			var sounds = NewSlider(scene, "Sounds", typeof(AudioSoundSlider));
			// AudioVoiceSlider is found by name in the assembly of AudioMusicSlider, and
			// throwOnError makes a wrong name fail here.
			var voice = NewSlider(scene, "Voice", typeof(AudioMusicSlider).Assembly.GetType("AudioTools.Views.AudioVoiceSlider", true));
			// Each slider starts at its saved default: 0.22 for music, 0.65 for sounds and 1 for
			// voice.
			Assert.Equal(0.22f, music.value);
			Assert.Equal(0.65f, sounds.value);
			Assert.Equal(1f, voice.value);

			music.value = 0.5f;
			sounds.value = 0.1f;
			voice.value = 0f;

			Assert.Equal(0.5f, AudioOptions.Instance.MusicVolume.Value);
			Assert.Equal(20f * Mathf.Log10(0.5f), Db(mixer, "MusicVolume"), 3);
			// 0.1 gives 20·log10(0.1) = -20 dB, and 0 has no logarithm, so it goes to the -80 dB
			// floor.
			Assert.Equal(-20f, Db(mixer, "SoundVolume"), 3);
			Assert.Equal(-80f, Db(mixer, "VoiceVolume"));
			scene.Folder.Restart();
			var nextStart = new AudioOptions();
			Assert.Equal(0.5f, nextStart.MusicVolume.Value);
			Assert.Equal(0.1f, nextStart.SoundVolume.Value);
			Assert.Equal(0f, nextStart.VoiceVolume.Value);

			// Changed elsewhere, the sliders follow.
			AudioOptions.Instance.MusicVolume.Value = 0.8f;
			// The slider follows the option at once, with no frame needed.
			Assert.Equal(0.8f, music.value);
		}

		[Fact]
		public void TheMuteToggleSilencesEveryGroupAndIsSaved()
		{
			using var scene = new MusicScene();
			var mixer = NewMixer(scene);
			var go = scene.NewObject("Mute");
			go.AddComponent<RectTransform>();
			var toggle = go.AddComponent<Toggle>();
			go.AddComponent<AudioMuteToggle>();
			Assert.False(toggle.isOn);

			PointerInput.Click(go);

			Assert.True(toggle.isOn);
			Assert.True(AudioOptions.Instance.Mute.Value);
			// Mute sends all three parameters to -80 dB, whatever their volumes are.
			Assert.Equal(-80f, Db(mixer, "MusicVolume"));
			Assert.Equal(-80f, Db(mixer, "SoundVolume"));
			Assert.Equal(-80f, Db(mixer, "VoiceVolume"));
			scene.Folder.Restart();
			Assert.True(new AudioOptions().Mute.Value);

			PointerInput.Click(go);

			Assert.False(toggle.isOn);
			Assert.False(AudioOptions.Instance.Mute.Value);
			// Unmuting brings the saved defaults back: 20·log10(0.22) ≈ -13.15 dB for music and 0
			// dB for voice at volume 1.
			Assert.Equal(20f * Mathf.Log10(0.22f), Db(mixer, "MusicVolume"), 3);
			Assert.Equal(0f, Db(mixer, "VoiceVolume"), 3);
		}
	}
}
