/*
 * Checks the toolkit initializer on a desktop player and PlatformToolkitSaveStorage running over
 * InMemorySavingSystem. The storage holds writes back and commits them to the platform either when
 * its flush delay has passed as frames run, or when FlushAsync is called. It reports the outcome
 * through OnFlushSucceeded and OnError. Save names are converted by an internal codec, which is
 * reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PlatformToolkitHelper;
using Tools;
using UniRx;
using Unity.PlatformToolkit;
using UnityEngine;
using Xunit;

namespace Tests.PlatformToolkitHelper
{
	public class PlatformToolkitTests
	{
		/// <summary>
		/// Rounds up and adds one frame so that at least the given time passes. With a
		/// FrameDuration of 0.1 s, 1.5 s becomes 15 + 1 = 16 frames.
		/// </summary>
		private static void RunSeconds(float seconds) => PlayerLoop.RunFrames((int)Math.Ceiling(seconds / PlayerLoop.FrameDuration) + 1);

		private static PlatformToolkitSaveStorage NewStorage(ISavingSystem savingSystem) =>
			PlatformToolkitSaveStorage.CreateAsync(savingSystem, PlatformToolkitSaveStorage.DefaultFlushDelay).Result;

		[Fact]
		public void OnADesktopPlayerTheInitializerLeavesTheSavesAlone()
		{
			var storage = SaveStorage.Current;
			var go = new GameObject("Platform");
			go.AddComponent(typeof(PlatformToolkitManager).Assembly.GetType("PlatformToolkitHelper.PlatformToolkitInitializer"));
			PlayerLoop.RunFrames(1);

			Assert.False(PlatformToolkitManager.IsToolkitEnabled);
			Assert.False(PlatformToolkitManager.Instance.Initialized.Value);
			Assert.False(PlatformToolkitManager.Instance.IsAchievementSystemReady);
			// When the toolkit is disabled, the initializer must keep the current SaveStorage
			// instead of installing its own.
			Assert.Same(storage, SaveStorage.Current);
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void WritesAreCommittedTogetherAfterTheDelayAndReadBackByTheNextStart()
		{
			var platform = new InMemorySavingSystem();
			var storage = NewStorage(platform);
			int commits = 0;
			storage.OnFlushSucceeded.Subscribe(_ => commits++);

			storage.CreateSaveSlot("Slot_A");
			storage.WriteFile("Slot_A", "name.data", Encoding.UTF8.GetBytes("Ada"));
			storage.WriteGlobalFile("prefs.data", Encoding.UTF8.GetBytes("{}"));
			// After 1 s nothing is committed yet, and after 2.5 s in total everything is committed
			// in one go. These checks hold only while DefaultFlushDelay is above 1 s and no longer
			// than the full 2.5 s.
			RunSeconds(1f);
			Assert.Empty(platform.Saves);
			RunSeconds(1.5f);

			Assert.Equal(1, commits);
			// The slot is stored as a save whose name starts with "slot-" and is 13 characters
			// long. Its files drop their extension, and the save gains a "--meta" file. Global
			// files go into the save named "global".
			var slotSave = Assert.Single(platform.Saves.Keys, name => name.StartsWith("slot-"));
			Assert.Equal(13, slotSave.Length);
			Assert.Equal(new[] { "--meta", "name" }, platform.Saves[slotSave].Keys.OrderBy(k => k));
			Assert.Equal(new[] { "prefs" }, platform.Saves["global"].Keys);

			// A second storage over the same platform stands for the next start, and it reads the
			// committed data back under the original slot and file names.
			var next = NewStorage(platform);
			Assert.Equal(new[] { "Slot_A" }, next.GetSaveSlots());
			Assert.Equal("Ada", Encoding.UTF8.GetString(next.ReadFile("Slot_A", "name.data")));
			Assert.Equal("{}", Encoding.UTF8.GetString(next.ReadGlobalFile("prefs.data")));
			storage.Dispose();
			next.Dispose();
		}

		[Fact]
		public void AFailedCommitIsReportedOnceAndRetriedByTheNextFlush()
		{
			var platform = new InMemorySavingSystem();
			var storage = NewStorage(platform);
			var shown = new List<Exception>();
			var notifier = new SaveErrorNotifier(shown.Add);
			storage.OnError.Subscribe(notifier.OnSaveError);
			storage.OnFlushSucceeded.Subscribe(_ => notifier.OnSavesCommitted());
			storage.WriteGlobalFile("prefs.data", new byte[] { 1 });

			platform.FailNextCommit = new NotEnoughSpaceException("disk full");
			storage.FlushAsync().Wait();
			platform.FailNextCommit = new NotEnoughSpaceException("disk full");
			// Two failures in a row reach the notifier, yet only one error is shown, because
			// SaveErrorNotifier reports again only after OnSavesCommitted.
			storage.FlushAsync().Wait();
			Assert.IsType<NotEnoughSpaceException>(Assert.Single(shown));
			Assert.False(platform.Saves.ContainsKey("global"));

			// The failed flushes kept the write pending, so the third flush, which does not fail,
			// commits it.
			storage.FlushAsync().Wait();
			Assert.Equal(new byte[] { 1 }, platform.Saves["global"]["prefs"]);
			storage.Dispose();
		}

		[Fact]
		public void SaveFileNamesAreEncodedToLowerCaseDigitsAndDashes()
		{
			var codec = typeof(PlatformToolkitManager).Assembly.GetType("PlatformToolkitHelper.PlatformSaveNameCodec");
			string Encode(string name) => (string)codec.GetMethod("Encode").Invoke(null, new object[] { name });
			string Decode(string name)
			{
				var args = new object[] { name, null };
				// For an out parameter, reflection writes the value back into the args array, so
				// the decoded name is read from args[1] when TryDecode returns true.
				return (bool)codec.GetMethod("TryDecode").Invoke(null, args) ? (string)args[1] : null;
			}

			Assert.Equal("-save-21", Encode("Save_1.data"));
			Assert.Equal("a-0b-4", Encode("a.b"));
			Assert.Equal("-900e9-4", Encode("é"));
			foreach (var name in new[] { "Save_1.data", "a.b", "dir/Sub-File.json", "", "é.data" })
			{
				Assert.Equal(name, Decode(Encode(name)));
			}
			Assert.Null(Decode("bad-"));
			// The upper-case form of a valid encoding is rejected, so decoding is case-sensitive.
			Assert.Null(Decode("-900E9"));
		}
	}
}
