/*
 * Tests the rules SaveManager follows when loading: the data load order, versioning and integrity
 * checks before data, backup of a corrupt file, rejection of bad archives, and slot deletion.
 * RecordingVersioning and RecordingIntegrityChecker write to one shared log list, so a single
 * ordered assertion shows which step ran first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using ZipTools;

namespace Tests.SaveSystem
{
	/// <summary>
	/// A game's versioning asset: records each upgrade it is asked to run.
	/// </summary>
	public class RecordingVersioning : BaseVersioning
	{
		/// <summary>
		/// Shared with RecordingIntegrityChecker and the test's own handler, so entries from all
		/// three land in one ordered list.
		/// </summary>
		public readonly List<string> Log = new List<string>();

		protected override void VersioningProcess(int version, int applicationVersion, string saveDirectory)
		{
			// Records the two numbers it is given. The test expects 90 and 100 for save version
			// 0.9.0 and application version 1.0.0.
			Log.Add($"versioning {version} -> {applicationVersion}");
		}
	}

	/// <summary>
	/// A game's integrity asset: records the save version it finds, as a real checker reads it.
	/// </summary>
	public class RecordingIntegrityChecker : BaseSaveIntegrityChecker
	{
		public RecordingVersioning Versioning;

		public override void CheckIntegrity(string saveDirectory)
		{
			// Logs the save version as read when the check runs. The expected 0.9.0 shows it still
			// sees the old version at that point.
			Versioning.Log.Add("integrity of version " + Versioning.GetSaveVersion(saveDirectory, out _));
		}
	}

	public class SaveRulesTests
	{
		[Fact]
		public void SaveDataLoadInLoadPriorityOrderThenTheManagerReportsTheLoad()
		{
			using var scene = new SaveScene();
			var order = new List<string>();
			scene.Duration.OnDataLoaded.Subscribe(_ => order.Add("duration"));
			scene.Name.OnDataLoaded.Subscribe(_ => order.Add("name"));
			scene.Sessions.OnDataLoaded.Subscribe(_ => order.Add("sessions"));
			// The list order differs from the expected load order, so the result has to come from
			// each data's load priority rather than its position in the list.
			scene.List.SetValue(new BasicSaveData[] { scene.Sessions, scene.Duration, scene.Name });
			var save = scene.NewObject("Save");
			var manager = save.AddComponent<SaveManager>();
			SerializedFields.Set(manager, "_saveDataList", scene.List);
			manager.OnDataLoaded.Subscribe(_ => order.Add("manager"));

			manager.Load();

			// The manager's own OnDataLoaded comes after every data has loaded.
			Assert.Equal(new[] { "name", "duration", "sessions", "manager" }, order);
		}

		[Fact]
		public void VersioningAndIntegrityRunOnTheSlotBeforeItsDataLoad()
		{
			string dataPath;
			using (var first = new SaveScene())
			{
				first.Start();
				dataPath = first.DataPath;
				// Marks the slot as an older save by writing 0.9.0 into its version file before
				// the first scene closes.
				File.WriteAllText(Path.Combine(first.SlotFolder(first.CurrentSlot), "version.data"), "0.9.0");
			}

			using var scene = new SaveScene(dataPath);
			var versioning = ScriptableObject.CreateInstance<RecordingVersioning>();
			var checker = ScriptableObject.CreateInstance<RecordingIntegrityChecker>();
			checker.Versioning = versioning;
			scene.Name.OnDataLoaded.Subscribe(_ => versioning.Log.Add("data loaded"));
			// Makes the running version 1.0.0, newer than the stored one.
			Application.version = "1.0.0";

			scene.Start(versioning, checker);

			Assert.Equal(new[] { "versioning 90 -> 100", "integrity of version 0.9.0", "data loaded" }, versioning.Log);
			// After loading, the version file holds the application version.
			Assert.Equal("1.0.0", versioning.GetSaveVersion(scene.CurrentSlot, out bool found));
			Assert.True(found);
		}

		[Fact]
		public void CorruptSaveFileIsBackedUpAndItsDataStartsFromTheDefault()
		{
			string dataPath;
			string slot;
			using (var first = new SaveScene())
			{
				first.Start();
				first.Duration.IncrementGameDuration(42);
				dataPath = first.DataPath;
				slot = first.CurrentSlot;
			}
			string file = Path.Combine(dataPath, "Save", slot, "duration.data");
			// Replaces the saved duration with text that cannot be read as data.
			File.WriteAllText(file, "!corrupt!");

			using var scene = new SaveScene(dataPath);
			var errors = new List<BasicSaveData>();
			using var subscription = BasicSaveData.LoadExceptionObservable.Subscribe(error => errors.Add(error.data));
			scene.Start();

			// Only the duration data raises a load exception. It falls back to zero, and the bad
			// content is kept in a single duration.data.bak.* file.
			Assert.Equal(new BasicSaveData[] { scene.Duration }, errors);
			Assert.Equal(TimeSpan.Zero, scene.Duration.Duration);
			string backup = Assert.Single(Directory.GetFiles(Path.GetDirectoryName(file), "duration.data.bak.*"));
			Assert.Equal("!corrupt!", File.ReadAllText(backup));
		}

		[Fact]
		public void CloudArchiveRejectsEntriesOutsideItsRootAndEmptyInput()
		{
			byte[] unsafeArchive;
			using (var zip = new MemoryStream())
			{
				using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
				{
					// The entry name climbs out of its root folder through "..".
					using (var writer = new StreamWriter(archive.CreateEntry("slot/../../evil.data").Open()))
					{
						writer.Write("x");
					}
				}
				using var gzipped = new MemoryStream();
				using (var gzip = new GZipStream(gzipped, CompressionLevel.Fastest, true))
				{
					// The archive was opened with leaveOpen, so the zip stream is still usable
					// here. It is rewound before being gzipped into the bytes passed to Unpack.
					zip.Position = 0;
					zip.CopyTo(gzip);
				}
				unsafeArchive = gzipped.ToArray();
			}

			// Each of the three inputs must throw InvalidDataException: a path-escaping entry,
			// empty input, and three bytes that are not an archive.
			Assert.Throws<InvalidDataException>(() => CloudArchive.Unpack(unsafeArchive));
			Assert.Throws<InvalidDataException>(() => CloudArchive.Unpack(Array.Empty<byte>()));
			Assert.Throws<InvalidDataException>(() => CloudArchive.Unpack(new byte[] { 1, 2, 3 }));
		}

		[Fact]
		public void DeletingASlotRemovesItAndTellsTheListeners()
		{
			using var scene = new SaveScene();
			var manager = scene.Start();
			string firstSlot = scene.CurrentSlot;
			manager.StartNewGame();
			int deleted = 0;
			manager.OnSaveDeleted.Subscribe(_ => deleted++);

			// Deletes the first slot while the second, made by StartNewGame, stays loaded. The
			// listener is told once, and only the current slot remains.
			manager.DeleteSave(firstSlot);

			Assert.Equal(1, deleted);
			Assert.Equal(new[] { scene.CurrentSlot }, manager.GetSaveSlots());
			Assert.False(Directory.Exists(scene.SlotFolder(firstSlot)));
		}
	}
}
