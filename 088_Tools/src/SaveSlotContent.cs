// A portable snapshot of a whole save slot: every file with its bytes and modification time, plus the empty folders which contain
// no file. This is the unit handed over by a storage migration between two backends.

using System;
using System.Collections.Generic;

namespace Tools
{
	/// <summary>
	/// A portable snapshot of a whole save slot. Used to move a slot from one storage backend to another (when a user logs in and
	/// their save becomes an online one) without losing anything: every file with its bytes and modification time, plus the empty
	/// folders which contain no file and would otherwise be lost.
	/// </summary>
	public sealed class SaveSlotContent
	{
		public string SlotName { get; }
		public IReadOnlyList<SaveSlotFile> Files { get; }
		public IReadOnlyList<string> EmptyFolders { get; }

		public SaveSlotContent(string slotName, IReadOnlyList<SaveSlotFile> files, IReadOnlyList<string> emptyFolders)
		{
			SlotName = slotName;
			// Null lists become empty ones, so Files and EmptyFolders can always be enumerated;
			// SlotName is kept as given, null included.
			Files = files ?? Array.Empty<SaveSlotFile>();
			EmptyFolders = emptyFolders ?? Array.Empty<string>();
		}
	}
}
