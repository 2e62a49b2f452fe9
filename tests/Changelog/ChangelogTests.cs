/*
 * Builds changelog fixtures shared with the view tests: note assets with version, date, content
 * and hide flag written into private fields, array holders of notes, and a seen-notes save
 * registered in a save scene. It also checks how a note turns its version string into a number.
 */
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
			// The save under key changelog starts from empty data and is pointed at the note list.
			// It is appended so that the scene's existing saves stay listed.
			var saved = SaveScene.NewSaveData<ChangelogSavedDataHolder>("changelog", 0, new SerializableChangelogSavedData());
			SerializedFields.Set(saved, "_changelogs", list);
			scene.List.SetValue(scene.List.Value.Append(saved).ToArray());
			return saved;
		}

		[Fact]
		public void AVersionThatIsNotANumberGivesMinusOne()
		{
			// Text such as -beta, and the empty string, give -1; the third case shows the dots
			// dropping out, so 1.00.0600 reads as the digits 1000600.
			Assert.Equal(-1, NewNote("1.0-beta", 2024, 1, 1, "").GetVersion());
			Assert.Equal(-1, NewNote("", 2024, 1, 1, "").GetVersion());
			Assert.Equal(1000600, NewNote("1.00.0600", 2024, 1, 1, "").GetVersion());
		}
	}
}
