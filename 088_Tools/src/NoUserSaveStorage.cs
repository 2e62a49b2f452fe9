// Writing before authentication is a programming mistake: log it so it gets caught in dev/QA.

using System;
using System.Collections.Generic;
using UniRx;

namespace Tools
{
	/// <summary>
	/// Safe fallback storage used before a user has made their choice (for example before the
	/// authentication at the start of the game). Every read returns "nothing" and every write is
	/// dropped, so saves are silently disabled instead of blowing up. Writes are programming
	/// mistakes anyway: they get logged so they can be caught in dev/QA.
	/// </summary>
	public sealed class NoUserSaveStorage : ISaveStorage
	{
		/// <summary>
		/// Never ready, so code that checks SaveStorage.IsReady, like the preferences service,
		/// keeps its writes in memory instead of sending them here.
		/// </summary>
		public bool IsReady => false;

		#region private methods

		/// <summary>
		/// DevLog calls are compiled only with the DEV symbol, so in other builds the dropped
		/// writes leave no trace at all.
		/// </summary>
		private static void LogWriteError(string action) => DevLog.LogError($"{nameof(NoUserSaveStorage)} cannot {action}: there is no user save storage yet.".ToColor("red"));

		#endregion

		#region ISaveStorage

		public IReadOnlyList<string> GetSaveSlots() => Array.Empty<string>();

		public bool SaveSlotExists(string slot) => false;

		public bool CreateSaveSlot(string slot)
		{
			LogWriteError($"create the slot {slot}");
			return false;
		}

		public bool DeleteSaveSlot(string slot)
		{
			LogWriteError($"delete the slot {slot}");
			return false;
		}

		public DateTime GetSaveSlotLastModified(string slot) => DateTime.MinValue;

		/// <summary>
		/// Unlike the other reads, opening a slot fails through the observable's error, so
		/// subscribers have to handle OnError.
		/// </summary>
		public IObservable<Unit> OpenSaveSlot(string slot) => Observable.Throw<Unit>(new InvalidOperationException($"Cannot open the slot {slot}: no user save storage yet."));

		/// <summary>
		/// Null, not an empty array, means no file here, so callers must test for it.
		/// </summary>
		public byte[] ReadFile(string slot, string file) => null;

		public void WriteFile(string slot, string file, byte[] bytes) => LogWriteError($"write {slot}/{file}");

		public bool FileExists(string slot, string file) => false;

		public void DeleteFile(string slot, string file) => LogWriteError($"delete {slot}/{file}");

		public IReadOnlyList<string> ListFiles(string slot, string folder) => Array.Empty<string>();

		public DateTime GetFileLastWriteTime(string slot, string file) => DateTime.MinValue;

		public bool BackupFile(string slot, string file) => false;

		public SaveSlotContent ReadSaveSlotContent(string slot) => null;

		public void ReplaceSaveSlotContent(string slot, SaveSlotContent content) => LogWriteError($"replace the slot {slot}");

		public byte[] ReadGlobalFile(string file) => null;

		public void WriteGlobalFile(string file, byte[] bytes) => LogWriteError($"write the global file {file}");

		public void Flush()
		{
			// Nothing is ever written, so there is nothing to flush.
		}

		#endregion
	}
}
