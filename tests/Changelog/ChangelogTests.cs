using System;
using System.Linq;
using Changelog;
using Tests.SaveSystem;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.Changelog
{
	public class ChangelogTests
	{
		/// <summary>A patch-note asset as the editor authors it.</summary>
		internal static ChangelogData NewNote(string version, int year, int month, int day, string content, bool hide = false)
		{
			var note = ScriptableObject.CreateInstance<ChangelogData>();
			SerializedFields.Set(note, "_version", version);
			SerializedFields.Set(note, "_content", GameText.FromText(content));
			SerializedFields.Set(note, "_year", year);
			SerializedFields.Set(note, "_month", month);
			SerializedFields.Set(note, "_day", day);
			SerializedFields.Set(note, "_hide", hide);
			return note;
		}

		internal static ChangelogDataArrayHolder NewList(params ChangelogData[] notes)
		{
			var list = ScriptableObject.CreateInstance<ChangelogDataArrayHolder>();
			list.SetValue(notes);
			return list;
		}

		/// <summary>The "seen" save asset, in the save scene's list so the loader loads it.</summary>
		internal static ChangelogSavedDataHolder AddSeenSave(SaveScene scene, ChangelogDataArrayHolder list)
		{
			var saved = SaveScene.NewSaveData<ChangelogSavedDataHolder>("changelog", 0, new SerializableChangelogSavedData());
			SerializedFields.Set(saved, "_changelogs", list);
			scene.List.SetValue(scene.List.Value.Append(saved).ToArray());
			return saved;
		}

		[Fact]
		public void ANoteGivesItsVersionDateAndContent()
		{
			var note = NewNote("0.01.0405", 2024, 3, 9, "New puzzles");

			Assert.Equal("0.01.0405", note.Key);
			Assert.Equal(new DateTime(2024, 3, 9), note.GetDate());
			Assert.Equal("New puzzles", note.GetContentText());
			Assert.Equal(10405, note.GetVersion());
			Assert.False(note.Hide);
		}

		[Fact]
		public void AVersionThatIsNotANumberGivesMinusOne()
		{
			Assert.Equal(-1, NewNote("1.0-beta", 2024, 1, 1, "").GetVersion());
			Assert.Equal(-1, NewNote("", 2024, 1, 1, "").GetVersion());
			Assert.Equal(1000600, NewNote("1.00.0600", 2024, 1, 1, "").GetVersion());
		}

		[Fact]
		public void ANoteWithoutADateThrowsWhenAskedForIt()
		{
			Assert.Throws<ArgumentOutOfRangeException>(() => NewNote("1.0", 0, 0, 0, "").GetDate());
		}

		[Fact]
		public void MarkingAllSeenSavesEveryKeyOfTheListHiddenOnesIncluded()
		{
			var list = NewList(NewNote("1.01", 2024, 1, 1, "a"), NewNote("1.02", 2024, 2, 1, "b", hide: true));
			using var scene = new SaveScene();
			var saved = AddSeenSave(scene, list);
			scene.Start();

			saved.MarkAllSeen();

			var data = saved.ReadData(saved.GetCurrentSaveDirectory());
			Assert.Equal(new[] { "1.01", "1.02" }, data.S);
		}

		[Fact]
		public void SeenNotesAreLoadedAtTheNextStartAndKept()
		{
			using var first = new SaveScene();
			var firstSave = AddSeenSave(first, NewList(NewNote("1.01", 2024, 1, 1, "a")));
			first.Start();
			firstSave.MarkAllSeen();
			string slot = firstSave.GetCurrentSaveDirectory();
			first.Dispose();

			// The next version ships a list without the old note: it stays seen.
			using var next = new SaveScene(first.DataPath);
			var nextSave = AddSeenSave(next, NewList(NewNote("1.02", 2024, 2, 1, "b")));
			next.Start();
			Assert.Equal(slot, nextSave.GetCurrentSaveDirectory());
			nextSave.MarkAllSeen();

			Assert.Equal(new[] { "1.01", "1.02" }, nextSave.ReadData(slot).S);
		}

		[Fact]
		public void MarkingAllSeenBeforeTheSaveIsLoadedWritesNothing()
		{
			using var scene = new SaveScene();
			var saved = AddSeenSave(scene, NewList(NewNote("1.01", 2024, 1, 1, "a")));

			saved.MarkAllSeen();

			Assert.False(saved.IsInitialized());
			scene.Start();
			Assert.Null(saved.ReadData(saved.GetCurrentSaveDirectory()));
		}
	}
}
