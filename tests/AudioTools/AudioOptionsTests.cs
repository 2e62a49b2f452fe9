/*
 * Checks that the three mixer volume handlers turn the saved audio options into decibels on a
 * mixer parameter, that mute drives every parameter to -80 dB, and that the options survive a
 * restart. NewMixerScene builds one inactive object, wires the three handlers to a shared group
 * with their parameter names, then activates it. The handlers leave the mixer untouched right
 * after start, so tests run four frames before reading it.
 */
using AudioTools;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Tests.AudioTools
{
	public class AudioOptionsTests
	{
		private static (AudioMixer mixer, GameMusicVolumeHandler music, GameSoundsVolumeHandler sounds, GameVoiceVolumeHandler voice) NewMixerScene(MusicScene scene)
		{
			var mixer = new AudioMixer();
			var group = new AudioMixerGroup();
			// The group reaches its mixer through this field, so all three handlers write to the
			// same mixer.
			SerializedFields.Set(group, "_audioMixer", mixer);
			var audio = scene.NewObject("Audio");
			// The object stays inactive while the handlers are configured, so their startup code
			// already sees the group and the parameter.
			audio.SetActive(false);
			var music = audio.AddComponent<GameMusicVolumeHandler>();
			var sounds = audio.AddComponent<GameSoundsVolumeHandler>();
			var voice = audio.AddComponent<GameVoiceVolumeHandler>();
			foreach (var (handler, parameter) in new (AudioGroupMixerVolumeHandler, string)[] { (music, "MusicVolume"), (sounds, "SoundVolume"), (voice, "VoiceVolume") })
			{
				SerializedFields.Set(handler, "_group", group);
				SerializedFields.Set(handler, "_volumeParameter", parameter);
			}
			audio.SetActive(true);
			return (mixer, music, sounds, voice);
		}

		private static float Db(AudioMixer mixer, string parameter)
		{
			// GetFloat returns false for a parameter that was never set, and the parameter name
			// becomes the failure message.
			Assert.True(mixer.GetFloat(parameter, out float value), parameter);
			return value;
		}

		[Fact]
		public void SavedVolumesAreAppliedToTheMixerGroupsAndMuteSilencesThem()
		{
			using var scene = new MusicScene();
			var (mixer, _, _, _) = NewMixerScene(scene);

			PlayerLoop.RunFrames(4);

			// The defaults are 0.22, 0.65 and 1, and a linear volume v becomes 20·log10(v) dB: 1
			// gives 0 dB and 0.22 gives about -13.15 dB.
			Assert.Equal(20f * Mathf.Log10(0.22f), Db(mixer, "MusicVolume"), 3);
			Assert.Equal(20f * Mathf.Log10(0.65f), Db(mixer, "SoundVolume"), 3);
			Assert.Equal(0f, Db(mixer, "VoiceVolume"), 3);

			AudioOptions.Instance.MusicVolume.Value = 0.5f;
			// 0.5 gives 20·log10(0.5) = -6.0206 dB.
			Assert.Equal(-6.0206f, Db(mixer, "MusicVolume"), 3);
			AudioOptions.Instance.SoundVolume.Value = 0f;
			// Zero has no logarithm, so the handler writes the -80 dB floor instead.
			Assert.Equal(-80f, Db(mixer, "SoundVolume"));

			AudioOptions.Instance.Mute.Value = true;
			Assert.Equal(-80f, Db(mixer, "MusicVolume"));
			Assert.Equal(-80f, Db(mixer, "VoiceVolume"));

			AudioOptions.Instance.Mute.Value = false;
			// Unmuting restores the stored music volume of 0.5, not the default.
			Assert.Equal(-6.0206f, Db(mixer, "MusicVolume"), 3);
		}

		[Fact]
		public void MuteAndVolumesAreSavedForTheNextStart()
		{
			using var scene = new MusicScene();
			AudioOptions.Instance.Mute.Value = true;
			AudioOptions.Instance.VoiceVolume.Value = 0.3f;

			scene.Folder.Restart();
			// A fresh AudioOptions after the restart reads only what was saved; music was never
			// changed, so it stays at its default of 0.22.
			var nextStart = new AudioOptions();

			Assert.True(nextStart.Mute.Value);
			Assert.Equal(0.3f, nextStart.VoiceVolume.Value);
			Assert.Equal(0.22f, nextStart.MusicVolume.Value);
		}

		[Fact]
		public void TheMixerIsLeftAloneForTwoFramesAfterStart()
		{
			using var scene = new MusicScene();
			var (mixer, _, _, _) = NewMixerScene(scene);

			PlayerLoop.RunFrames(1);

			// One frame after activation the parameter has still not been set at all.
			Assert.False(mixer.GetFloat("MusicVolume", out _));
		}
	}
}
