/*
 * An ISavingSystem that keeps everything in memory. Saves maps each save name to that save's own
 * map from file name to bytes. A reader works on the save's live file map. A writer starts from a
 * copy of that map, and its Commit stores the copy under the save name, replacing the old map.
 * When FailNextCommit is set, the next Commit fails with that exception, clears the field and
 * leaves Saves unchanged. Every method finishes inside the call and returns a completed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.PlatformToolkit;

namespace Tests.PlatformToolkitHelper
{
	/// <summary>
	/// The platform's side for the storage tests: a console's saving system holding its saves in
	/// memory; written files reach a save only on Commit. FailNextCommit plays a full disk.
	/// </summary>
	internal sealed class InMemorySavingSystem : ISavingSystem
	{
		/// <summary>
		/// Keyed first by save name, then by file name within the save.
		/// </summary>
		public readonly Dictionary<string, Dictionary<string, byte[]>> Saves = new Dictionary<string, Dictionary<string, byte[]>>();
		public Exception FailNextCommit;

		public Task<IReadOnlyList<string>> EnumerateSaveNames() => Task.FromResult<IReadOnlyList<string>>(Saves.Keys.ToList());

		/// <summary>
		/// For an unknown name, the Saves indexer throws KeyNotFoundException during the call
		/// itself, not as a faulted task.
		/// </summary>
		public Task<ISaveReadable> OpenSaveReadable(string name) => Task.FromResult<ISaveReadable>(new Readable(Saves[name]));

		public Task<ISaveWritable> OpenSaveWritable(string name) => Task.FromResult<ISaveWritable>(new Writable(this, name));

		public Task DeleteSave(string name)
		{
			Saves.Remove(name);
			return Task.CompletedTask;
		}

		private sealed class Readable : ISaveReadable
		{
			private readonly Dictionary<string, byte[]> _files;

			public Readable(Dictionary<string, byte[]> files) => _files = files;

			public Task<IEnumerable<string>> EnumerateFiles() => Task.FromResult<IEnumerable<string>>(_files.Keys.ToList());

			public Task<byte[]> ReadFile(string name) => Task.FromResult(_files[name]);

			public ValueTask DisposeAsync() => default;
		}

		private sealed class Writable : ISaveWritable
		{
			private readonly InMemorySavingSystem _system;
			private readonly string _name;
			private readonly Dictionary<string, byte[]> _files;

			public Writable(InMemorySavingSystem system, string name)
			{
				_system = system;
				_name = name;
				// Working on a copy keeps writes and deletes out of Saves, and out of any reader,
				// until Commit. A save that does not exist yet starts empty.
				_files = system.Saves.TryGetValue(name, out var files) ? new Dictionary<string, byte[]>(files) : new Dictionary<string, byte[]>();
			}

			public Task WriteFile(string name, byte[] bytes)
			{
				_files[name] = bytes;
				return Task.CompletedTask;
			}

			public Task DeleteFile(string name)
			{
				_files.Remove(name);
				return Task.CompletedTask;
			}

			public Task Commit()
			{
				// The exception is cleared before it is returned, so only one commit fails per
				// assignment. A later Commit on the same writer can still succeed.
				if (_system.FailNextCommit != null)
				{
					var failure = _system.FailNextCommit;
					_system.FailNextCommit = null;
					return Task.FromException(failure);
				}
				_system.Saves[_name] = _files;
				return Task.CompletedTask;
			}

			public ValueTask DisposeAsync() => default;
		}
	}
}
