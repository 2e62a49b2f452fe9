using System;

namespace Tools
{
	/// <summary>
	/// One file of a save slot content: its path relative to the slot, its bytes and its last modification time
	/// (which is what the cloud sync uses to resolve a conflict).
	/// </summary>
	public sealed class SaveSlotFile
	{
		public string Path { get; }
		public byte[] Bytes { get; }
		public DateTime LastWriteTime { get; }

		public SaveSlotFile(string path, byte[] bytes, DateTime lastWriteTime)
		{
			Path = path;
			// Null bytes become an empty array, so a missing content and an empty file read the
			// same.
			Bytes = bytes ?? Array.Empty<byte>();
			LastWriteTime = lastWriteTime;
		}
	}
}
