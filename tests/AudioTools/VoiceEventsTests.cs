/*
 * Checks the voice events that VoiceAudioSourceHandler reports. A voice start is counted when its
 * source plays, and the all-stopped event fires only once no voice is left running. Events are
 * observed through UniRx subscriptions that are disposed at the end of each test.
 */
using AudioTools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.AudioTools
{
	public class VoiceEventsTests
	{
		[Fact]
		public void VoiceStartAndStopAreReported()
		{
			using var scene = new MusicScene();
			var voiceObject = scene.NewObject("Voice");
			var source = voiceObject.AddComponent<AudioSource>();
			voiceObject.AddComponent<VoiceAudioSourceHandler>();
			// 4410 samples at 44100 Hz make a 0.1 second clip, short enough to have ended by the
			// later 30-frame run.
			source.clip = AudioClip.Create("line", 4410, 1, 44100, false);
			int started = 0, stopped = 0;
			using var onStarted = AudioEvents.Instance.OnVoiceStarted.Subscribe(_ => started++);
			using var onStopped = AudioEvents.Instance.OnAllVoiceStopped.Subscribe(_ => stopped++);

			source.Play();
			PlayerLoop.RunFrames(2);

			Assert.Equal(1, started);
			Assert.Equal(0, stopped);
			Assert.Equal(1, AudioEvents.Instance.CurrentVoicesRunningCount);

			PlayerLoop.RunFrames(30);

			Assert.Equal(1, stopped);
			Assert.Equal(0, AudioEvents.Instance.CurrentVoicesRunningCount);
		}

		[Fact]
		public void AllStoppedIsSentOnlyWhenTheLastVoiceStops()
		{
			using var scene = new MusicScene();
			var first = NewVoice(scene, "First");
			var second = NewVoice(scene, "Second");
			int stopped = 0;
			using var onStopped = AudioEvents.Instance.OnAllVoiceStopped.Subscribe(_ => stopped++);
			first.Play();
			second.Play();
			PlayerLoop.RunFrames(1);

			first.Stop();
			PlayerLoop.RunFrames(1);
			Assert.Equal(0, stopped);

			// Deactivating the object reports the stop at once, with no frame run, and because it
			// was the last running voice the all-stopped count reaches 1.
			second.gameObject.SetActive(false);
			Assert.Equal(1, stopped);
		}

		private static AudioSource NewVoice(MusicScene scene, string name)
		{
			var voiceObject = scene.NewObject(name);
			var source = voiceObject.AddComponent<AudioSource>();
			voiceObject.AddComponent<VoiceAudioSourceHandler>();
			// Ten-second clips keep playing through the test, so only the explicit Stop and the
			// deactivation end them.
			source.clip = AudioClip.Create(name, 44100 * 10, 1, 44100, false);
			return source;
		}
	}
}
