// Stand-in for Unity.PlatformToolkit's saving interfaces: a saving system that lists, opens and
// deletes named saves; a save opened to read its files, or to write and delete files then commit.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.PlatformToolkit
{
	public interface ISavingSystem
	{
		Task<IReadOnlyList<string>> EnumerateSaveNames();
		Task<ISaveReadable> OpenSaveReadable(string name);
		Task<ISaveWritable> OpenSaveWritable(string name);
		Task DeleteSave(string name);
	}

	public interface ISaveReadable : IAsyncDisposable
	{
		Task<IEnumerable<string>> EnumerateFiles();
		Task<byte[]> ReadFile(string name);
	}

	public interface ISaveWritable : IAsyncDisposable
	{
		Task WriteFile(string name, byte[] bytes);
		Task DeleteFile(string name);
		Task Commit();
	}
}
