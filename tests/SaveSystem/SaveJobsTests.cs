/*
 * Tests the save manager's start-up flow, the developer console save commands, play-time recording
 * and the cloud archive format. Each test runs on a SaveScene with its own data path. Tests that
 * need persistence close one scene and open another on the same path. Commands are created through
 * SaveScene.NewCommand, fed text through DeveloperConsole.ProcessCommand and checked by their
 * ErrorCodes result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DevConsole;
using SaveSystem;
using Tests.Tools;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using ZipTools;

namespace Tests.SaveSystem
{
	public class SaveJobsTests
	{
		[Fact]
		public void FirstStartStartsANewGameAndTheNextStartLoadsTheSameSlot()
		{
			// Declared outside the first using block, so the second scene can reopen the same
			// folder.
			string dataPath;
			string firstSlot;
			using (var scene = new SaveScene())
			{
				var manager = scene.Start();

				Assert.True(manager.DataLoadedAtLeastOnce);
				firstSlot = Assert.Single(manager.GetSaveSlots());
				Assert.Equal(firstSlot, scene.CurrentSlot);
				// A new game starts with the default character name.
				Assert.Equal("Player", scene.Name.CharacterName);
				scene.Name.ChangeName("Nori");
				// Renaming writes the name file into the slot folder at once.
				Assert.True(File.Exists(Path.Combine(scene.SlotFolder(firstSlot), "name.data")));
				dataPath = scene.DataPath;
			}

			using (var next = new SaveScene(dataPath))
			{
				var manager = next.Start();

				Assert.Equal(firstSlot, next.CurrentSlot);
				// The second start loads the existing slot instead of creating another, so there
				// is still exactly one.
				Assert.Equal(1, manager.GetSaveSlotNumber());
				Assert.Equal("Nori", next.Name.CharacterName);
			}
		}

		[Fact]
		public void NewGameCommandLoadsAFreshSlotWithTheDefaults()
		{
			using var scene = new SaveScene();
			var manager = scene.Start();
			scene.Name.ChangeName("Nori");
			string firstSlot = scene.CurrentSlot;
			int loads = 0;
			manager.OnDataLoaded.Subscribe(_ => loads++);
			// The console holds only this command. Running it is expected to load a new slot and
			// raise OnDataLoaded once.
			var console = new DeveloperConsole(new[] { SaveScene.NewCommand<NewGameCommand>("newgame") });

			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("newgame"));

			Assert.Equal(1, loads);
			// The old slot is kept. Two slots now exist, and the first still holds the renamed
			// character on disk.
			Assert.Equal(2, manager.GetSaveSlotNumber());
			Assert.NotEqual(firstSlot, scene.CurrentSlot);
			Assert.Equal("Player", scene.Name.CharacterName);
			Assert.Equal("Nori", scene.Name.ReadName(firstSlot));
		}

		[Fact]
		public void PlayerNameCommandRenamesAndSavesOrAsksForTheName()
		{
			using var scene = new SaveScene();
			scene.Start();
			var command = SaveScene.NewCommand<PlayerNameCommand>("playername");
			SerializedFields.Set(command, "_saveData", scene.Name);
			var console = new DeveloperConsole(new[] { command });

			// The quotes keep the space inside the name. With no argument, the command reports
			// MissingArgument and leaves the name as it was.
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("playername \"John Doe\""));
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("playername"));

			Assert.Equal("John Doe", scene.Name.CharacterName);
			Assert.Equal("John Doe", scene.Name.ReadName(scene.CurrentSlot));
		}

		[Fact]
		public void LoadSaveFolderCommandLoadsASlotByNameOrIndexAndListsThem()
		{
			using var scene = new SaveScene();
			var manager = scene.Start();
			string firstSlot = scene.CurrentSlot;
			scene.Name.ChangeName("First");
			manager.StartNewGame();
			string secondSlot = scene.CurrentSlot;
			var command = SaveScene.NewCommand<LoadSaveFolderCommand>("loadslot");
			// Preview elements are the data listed next to each slot; here that is the character
			// name.
			SerializedFields.Set(command, "_previewSaveElements", new BasicSaveData[] { scene.Name });
			var console = new DeveloperConsole(new[] { command });

			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("loadslot " + firstSlot));
			Assert.Equal(firstSlot, scene.CurrentSlot);
			Assert.Equal("First", scene.Name.CharacterName);

			// Slot indexes are expected to follow the slots sorted by name, so the test derives
			// the second slot's index the same way.
			var sorted = new[] { firstSlot, secondSlot }.OrderBy(s => s).ToArray();
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("loadslot " + Array.IndexOf(sorted, secondSlot)));
			Assert.Equal(secondSlot, scene.CurrentSlot);

			// The list output is expected to include an "index: slot" line for the first slot and
			// its preview name.
			var logs = Logs.Capture(() => Assert.Equal(ErrorCodes.OK, console.ProcessCommand("loadslot -list")));
			Assert.Contains($"{Array.IndexOf(sorted, firstSlot)}: {firstSlot}", logs);
			Assert.Contains(logs, line => line.Contains("First"));

			// An unknown name gives WrongArgument and a bare command gives MissingArgument.
			// Neither changes the loaded slot.
			Assert.Equal(ErrorCodes.WrongArgument, console.ProcessCommand("loadslot noSuchSlot"));
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("loadslot"));
			Assert.Equal(secondSlot, scene.CurrentSlot);
		}

		[Fact]
		public void DailyPlaySessionSetterCommandFillsTheDaysUpToTodayAndSavesThem()
		{
			using var scene = new SaveScene();
			scene.Start();
			var command = SaveScene.NewCommand<DailyPlaySessionSetterCommand>("playsession");
			SerializedFields.Set(command, "_saveData", scene.Sessions);
			var console = new DeveloperConsole(new[] { command });
			// The day is formatted as yyyyMMdd in the invariant culture, matching the form in
			// which stored days are compared.
			string twoDaysAgo = DateTime.Now.AddDays(-2).ToString("yyyyMMdd", CultureInfo.InvariantCulture);

			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("playsession " + twoDaysAgo));
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("playsession"));

			// Two days ago through today makes three consecutive days and three saved entries. The
			// day that was set holds 1000 in S.
			Assert.Equal(3, scene.Sessions.GetCurrentConsecutiveDaysPlayed());
			var saved = scene.Sessions.ReadData(scene.CurrentSlot);
			Assert.Equal(3, saved.D.Length);
			Assert.Contains(saved.D, day => day.D == twoDaysAgo && day.S == 1000);
		}

		[Fact]
		public void GameTimeRecorderRecordsPlayTimeAndDailySessionsAndSavesThem()
		{
			using var scene = new SaveScene();
			var recorderObject = scene.NewObject("Recorder", active: false);
			var recorder = recorderObject.AddComponent<GameTimeRecorder>();
			SerializedFields.Set(recorder, "_saveData", scene.Duration);
			SerializedFields.Set(recorder, "_playSessionSavedData", scene.Sessions);
			SerializedFields.Set(recorder, "_autoSave", true);
			recorderObject.SetActive(true);
			scene.Start();

			// Runs 30 * 12 frames. The played time is only checked to lie between 5 and 12
			// seconds, so exact frame timing does not matter.
			PlayerLoop.RunFrames(30 * 12);

			double played = scene.Duration.Duration.TotalSeconds;
			Assert.InRange(played, 5, 12);
			string slot = scene.CurrentSlot;
			// With autosave on, the stored duration equals the in-memory one. Today's session S
			// holds the played seconds cut to a whole number.
			Assert.Equal(played, scene.Duration.ReadDuration(slot).TotalSeconds);
			string today = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			var sessions = scene.Sessions.ReadData(slot);
			Assert.Contains(sessions.D, day => day.D == today && day.S == (long)played);

			// Unloading the slot flushes the time played since the last periodic save.
			PlayerLoop.RunFrames(30 * 2);
			scene.Duration.Unload();
			Assert.True(scene.Duration.ReadDuration(slot).TotalSeconds > played);
		}

		[Fact]
		public void CloudArchivePacksASlotIntoBytesAndBack()
		{
			using var scene = new SaveScene();
			var manager = scene.Start();
			scene.Name.ChangeName("Nori");
			string slot = scene.CurrentSlot;

			// Reads the slot's files, packs them to bytes and unpacks them again. The archive's
			// root folder name is the slot name.
			byte[] packed = CloudArchive.FromSlotContent(SaveStorage.Current.ReadSaveSlotContent(slot)).Pack();
			var archive = CloudArchive.Unpack(packed);

			Assert.Equal(slot, archive.RootFolderName);
			Assert.Equal("Nori", scene.Name.ReadDataFromArchive(archive).N);
			// Writes a changed name into the archive. A second Pack and Unpack round trip then
			// fills a fresh slot with that content.
			scene.Name.WriteDataToArchive(archive, new SerializableCharacterNameSavedData { N = "Cloud" });
			string copy = manager.GenerateNewSaveSlot(null);
			SaveStorage.Current.ReplaceSaveSlotContent(copy, CloudArchive.Unpack(archive.Pack()).ToSlotContent());
			Assert.Equal("Cloud", scene.Name.ReadName(copy));
			// A new PlayerIdSavedData instance reads the copied slot from disk, so a match shows
			// the id came through the archive.
			Assert.Equal(scene.PlayerId.Id, SaveScene.NewSaveData<PlayerIdSavedData>("id", 0, null).ReadData(copy).I);
		}
	}
}
