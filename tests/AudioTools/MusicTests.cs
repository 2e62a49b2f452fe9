/*
 * Exercises the music player as a stack of music references. Playing pushes a reference and
 * switches the audio source's clip, stopping the top resumes the music beneath it, and the scene
 * components (starter, stopper, muter, unmuter) drive the player through Trigger. Each test gets a
 * MusicScene, which supplies the player from its prefab, registers clips under Addressables keys
 * and resets the audio options on dispose.
 */
using AudioTools;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.AudioTools
{
	public class MusicTests
	{
		[Fact]
		public void PlaysAMusicReference()
		{
			using var scene = new MusicScene();
			var (town, townClip) = scene.NewMusic("town");

			scene.Player.PlayMusic(town);

			Assert.Same(townClip, scene.Source.clip);
			Assert.True(scene.Source.isPlaying);
			// The source plays at 0.7, the level that RestoreDefaultVolume fades back to at the
			// end of this file.
			Assert.Equal(0.7f, scene.Source.volume);
			Assert.True(scene.Player.IsMusicRunning(town));
			// A new reference built from the same GUID counts as the same music, so matching is by
			// key and not by object.
			Assert.True(scene.Player.IsMusicRunning(new AssetReferenceAudio(town.AssetGUID)));
		}

		[Fact]
		public void StacksMusicsAndResumesThePreviousOneWhenTheTopStops()
		{
			using var scene = new MusicScene();
			var (town, townClip) = scene.NewMusic("town");
			var (battle, battleClip) = scene.NewMusic("battle");
			var starter = scene.NewObject("BattleZone").AddComponent<MusicStarter>();
			SerializedFields.Set(starter, "_music", battle);
			scene.Player.PlayMusic(town);

			// After two triggers, one Stop(battle) returns to town, which shows that triggering
			// the music already on top does not push it a second time.
			starter.Trigger(null);
			starter.Trigger(null);

			Assert.Same(battleClip, scene.Source.clip);
			Assert.Same(battle, scene.Player.GetCurrentMusic());

			scene.Player.Stop(battle);

			Assert.Same(townClip, scene.Source.clip);
			Assert.True(scene.Source.isPlaying);
			Assert.Same(town, scene.Player.GetCurrentMusic());
			// Stopping releases the loaded asset, so the reference's Asset is null afterwards.
			Assert.Null(battle.Asset);

			scene.Player.StopCurrentMusic();

			Assert.Null(scene.Player.GetCurrentMusic());
			Assert.False(scene.Source.isPlaying);
		}

		[Fact]
		public void OnlyTheTopMusicCanBeStopped()
		{
			using var scene = new MusicScene();
			var (town, _) = scene.NewMusic("town");
			var (battle, battleClip) = scene.NewMusic("battle");
			scene.Player.PlayMusic(town);
			scene.Player.PlayMusic(battle);

			// town lies below battle, so this call leaves both the stack and the playing clip
			// unchanged.
			scene.Player.Stop(town);

			Assert.Same(battleClip, scene.Source.clip);
			Assert.True(scene.Source.isPlaying);
		}

		[Fact]
		public void AllMusicStopperStopsAndClearsTheStack()
		{
			using var scene = new MusicScene();
			var (town, _) = scene.NewMusic("town");
			var (battle, _) = scene.NewMusic("battle");
			scene.Player.PlayMusic(town);
			scene.Player.PlayMusic(battle);
			// The stopper is internal to its part: the scene adds it by its type, as Unity does.
			var stopperType = typeof(GameMusicPlayer).Assembly.GetType("AudioTools.AllGameMusicStopper");
			var stopper = (ITriggerable)scene.NewObject("End").AddComponent(stopperType);

			stopper.Trigger(null);

			Assert.False(scene.Source.isPlaying);
			Assert.Null(scene.Player.GetCurrentMusic());
		}

		[Fact]
		public void AMissingMusicPlaysNothing()
		{
			using var scene = new MusicScene();

			// The key was never registered, so nothing loads and nothing is pushed or played.
			scene.Player.PlayMusic(new AssetReferenceAudio("no-such-music"));

			Assert.Null(scene.Source.clip);
			Assert.Null(scene.Player.GetCurrentMusic());
		}

		[Fact]
		public void MutesAndUnmutes()
		{
			using var scene = new MusicScene();
			var (town, townClip) = scene.NewMusic("town");
			scene.Player.PlayMusic(town);

			// Mute only sets the source's mute flag, and the clip stays loaded.
			scene.Player.Mute();
			Assert.True(scene.Source.mute);
			Assert.Same(townClip, scene.Source.clip);

			scene.Player.UnMute();
			Assert.False(scene.Source.mute);
			Assert.True(scene.Source.isPlaying);
		}

		[Fact]
		public void MusicMuterClearsTheClipAndMusicUnmuterResumesTheTop()
		{
			using var scene = new MusicScene();
			var (town, townClip) = scene.NewMusic("town");
			scene.Player.PlayMusic(town);
			var muter = scene.NewObject("Muter").AddComponent<MusicMuter>();
			var unmuter = scene.NewObject("Unmuter").AddComponent<MusicUnmuter>();

			// The muter clears the clip instead of muting the source, while the stack is kept, so
			// the unmuter can reload its top.
			muter.Trigger(null);
			Assert.Null(scene.Source.clip);

			unmuter.Trigger(null);
			Assert.Same(townClip, scene.Source.clip);
			Assert.True(scene.Source.isPlaying);
			Assert.Same(town, scene.Player.GetCurrentMusic());
		}

		[Fact]
		public void BackgroundModeFadesTheVolumeDownAndBack()
		{
			using var scene = new MusicScene();
			var (town, _) = scene.NewMusic("town");
			scene.Player.PlayMusic(town);

			scene.Player.StartBackgroundMode();
			// Sixty frames give the fade time to reach its background target of 0.1.
			PlayerLoop.RunFrames(60);
			Assert.Equal(0.1f, scene.Source.volume, 3);

			scene.Player.RestoreDefaultVolume();
			// RestoreDefaultVolume fades back to 0.7 over the same number of frames.
			PlayerLoop.RunFrames(60);
			Assert.Equal(0.7f, scene.Source.volume, 3);
		}
	}
}
