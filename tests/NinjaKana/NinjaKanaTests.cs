/*
 * Checks the Ninja Kana parts that work without a scene: options saved under a temporary data
 * folder and read back by a fresh instance, the pool's filtered views, the sounds that react to
 * typing results, and the drawing order of kunai canvases. Each test creates its own objects and
 * destroys those it made, running a frame so deferred destruction completes.
 */
using System.Collections.Generic;
using NinjaKana;
using Tests.Tools;
using Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Tests.NinjaKana
{
	/// <summary>
	/// The Ninja Kana pieces that stand without the minigame framework: the options the menu sets,
	/// the kana pool and its views, the typing-result hub and what listens to it (the romaji's
	/// pronunciation, the throw sound), and the kunai drawing order.
	/// </summary>
	public class NinjaKanaTests
	{
		[Fact]
		public void OptionsChosenInOneStartAreReadInTheNext()
		{
			using var folder = new TempDataFolder();
			var firstStart = new NinjaKanaOptions();
			// Defaults on a first start: only unlocked kana, both scripts, digrams included, zen
			// off.
			Assert.Equal(NinjaKanaOptions.KanaSelection.OnlyUnlocked, firstStart.KanaSelectionOption.Value);
			Assert.Equal(NinjaKanaOptions.KanaType.All, firstStart.KanaTypeOption.Value);
			Assert.True(firstStart.IncludeDigramsOption.Value);
			Assert.False(firstStart.ZenMode.Value);

			firstStart.KanaSelectionOption.Value = NinjaKanaOptions.KanaSelection.Custom;
			firstStart.KanaTypeOption.Value = NinjaKanaOptions.KanaType.Katakana;
			firstStart.ZenMode.Value = true;
			firstStart.SetCustomKana(new[] { "か", "きゃ", "ン" });
			folder.Restart();
			// After Restart, a new instance reads back the custom selection, the katakana type,
			// zen mode and the custom list with its digram, in order.
			var nextStart = new NinjaKanaOptions();

			Assert.Equal(NinjaKanaOptions.KanaSelection.Custom, nextStart.KanaSelectionOption.Value);
			Assert.Equal(NinjaKanaOptions.KanaType.Katakana, nextStart.KanaTypeOption.Value);
			Assert.True(nextStart.ZenMode.Value);
			Assert.Equal(new[] { "か", "きゃ", "ン" }, nextStart.GetCustomKana());
		}

		[Fact]
		public void AnEmptyCustomListReadsBackAsNoKana()
		{
			using var folder = new TempDataFolder();
			var options = new NinjaKanaOptions();
			Assert.Empty(options.GetCustomKana());

			options.SetCustomKana(new[] { "あ" });
			// Setting null after a list clears the list rather than keeping the last one.
			options.SetCustomKana(null);
			Assert.Empty(options.GetCustomKana());
		}

		[Fact]
		public void PoolGivesBasicDakutenOrFullViews()
		{
			var pool = ScriptableObject.CreateInstance<NinjaKanaPool>();
			Assert.Equal(0, pool.Length);

			// The second argument becomes MaxKana, which is kept apart from Length, the count of
			// all four kana.
			pool.Set(new[] { "か", "が", "ぱ", "きゃ" }, 3);

			Assert.Equal(4, pool.Length);
			Assert.Equal(3, pool.MaxKana);
			// With both flags off only か remains; the first flag adds が and ぱ, and the second
			// returns the whole pool, digram included.
			Assert.Equal(new[] { "か" }, pool.GetPool(false, false));
			Assert.Equal(new[] { "か", "が", "ぱ" }, pool.GetPool(true, false));
			Assert.Equal(new[] { "か", "が", "ぱ", "きゃ" }, pool.GetPool(false, true));
		}

		[Fact]
		public void PoolOfDigramsOnlyFallsBackToTheFullPool()
		{
			var pool = ScriptableObject.CreateInstance<NinjaKanaPool>();
			pool.Set(new[] { "きゃ", "しゅ" }, 2);

			// When filtering would leave nothing, both views return the whole pool.
			Assert.Equal(new[] { "きゃ", "しゅ" }, pool.GetPool(false, false));
			Assert.Equal(new[] { "きゃ", "しゅ" }, pool.GetPool(true, false));
		}

		[Fact]
		public void ASuccessSpeaksTheMatchedRomajiAndBothResultsThrowAShuriken()
		{
			var kaClip = AudioClip.Create("ka", 4410, 1, 44100, false);
			Resources.Register("Audio/Kana/ka", kaClip);
			var throwClip = AudioClip.Create("throw", 4410, 1, 44100, false);
			Addressables.Register("ninja069-throw", throwClip);
			var throwSound = ScriptableObject.CreateInstance<GameSound>();
			throwSound.SetValue(new AssetReferenceAudio("ninja069-throw"));

			var voice = new GameObject("Pronunciation");
			var voiceSource = voice.AddComponent<AudioSource>();
			voice.AddComponent<NinjaKanaPronunciationSoundHandler>();
			var thrower = new GameObject("ThrowSound");
			thrower.SetActive(false);
			var throwSource = thrower.AddComponent<AudioSource>();
			SerializedFields.Set(thrower.AddComponent<ShurikenThrowingSoundHandler>(), "_shurikenThrowSound", throwSound);
			thrower.SetActive(true);

			// A success plays the romaji's clip, registered under Audio/Kana, and the throw sound;
			// a failure plays only the throw sound.
			NinjaKanaEvents.Instance.InputSucceded("ka", "ka");
			PlayerLoop.RunFrames(1);
			Assert.Equal(new List<AudioClip> { kaClip }, voiceSource.OneShots);
			Assert.Equal(new List<AudioClip> { throwClip }, throwSource.OneShots);

			NinjaKanaEvents.Instance.InputFailed();
			PlayerLoop.RunFrames(1);
			Assert.Single(voiceSource.OneShots);
			Assert.Equal(2, throwSource.OneShots.Count);

			Object.Destroy(voice);
			Object.Destroy(thrower);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void EachKunaiEnabledDrawsAboveTheEarlierOnes()
		{
			var first = new GameObject("Kunai").AddComponent<KunaiDepthHandler>();
			var second = new GameObject("Kunai").AddComponent<KunaiDepthHandler>();
			var firstOrder = first.GetComponent<Canvas>().sortingOrder;

			// Sorting orders start at 2 or more, and each enable, a re-enable included, takes the
			// next number.
			Assert.True(firstOrder >= 2);
			Assert.Equal(firstOrder + 1, second.GetComponent<Canvas>().sortingOrder);
			second.gameObject.SetActive(false);
			second.gameObject.SetActive(true);
			Assert.Equal(firstOrder + 2, second.GetComponent<Canvas>().sortingOrder);

			Object.Destroy(first.gameObject);
			Object.Destroy(second.gameObject);
			PlayerLoop.RunFrames(1);
		}
	}
}
