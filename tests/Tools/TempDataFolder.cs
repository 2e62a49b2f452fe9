using System;
using System.IO;
using UnityEngine;

namespace Tests.Tools
{
	/// <summary>
	/// Points Application.persistentDataPath (GAME_DATA_PATH) at a fresh temp folder for one test.
	/// Restart() plays a new start of the game on the same folder: PlayerPrefs read their file again.
	/// </summary>
	internal sealed class TempDataFolder : IDisposable
	{
		private readonly string _previous;

		public string Path { get; }

		public TempDataFolder()
		{
			_previous = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tools088-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path);
		}

		public void Restart()
		{
			// The prefs stand-in keeps its store per folder: reading from another folder and coming
			// back loads the file from disk, as the next start of the game does.
			string elsewhere = Path + "-elsewhere";
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", elsewhere);
			PlayerPrefs.HasKey("");
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path);
			Directory.Delete(elsewhere, true);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", _previous);
			PlayerPrefs.HasKey("");
			try
			{
				Directory.Delete(Path, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
