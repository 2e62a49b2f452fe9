/*
 * Console command that loads the game from a chosen save folder, or lists the folders. It returns
 * 5 with no arguments, 1 when a path does not exist and 0 otherwise.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DevConsole;
using Tools;
using UnityEngine;

namespace SaveSystem
{
	[CreateAssetMenu(menuName = "Scriptables/Dev Commands/Load Save Folder")]
	public class LoadSaveFolderCommand : ConsoleCommand
	{
		[SerializeField] private BasicSaveData[] _previewSaveElements;

		private const string ListArgument = "-list";
		
		public override string Help
		{
			get
			{
				var sb = new StringBuilder();
				sb.AppendLine("Load a specific save folder.")
				  .AppendLine("Ex: " + CommandWord + " folderPath")
				  .AppendLine("Ex: " + CommandWord + " folderIndex")
				  .AppendLine("To check the list of the folders available in the main save directory: " + CommandWord + " -list");
				return sb.ToString();
			}
		}

		public override int Process(string[] args)
		{
			if (args.IsNullOrEmpty()) return 5;

			if (args[0] == ListArgument)
			{
				ShowSaveFolderList();
				return 0;
			}
			
			
			var argString = args[0];

			//Try an index mode
			if (int.TryParse(argString, out var stringIndex))
			{
				LoadFolderFromIndex(stringIndex);
				return 0;
			}
			
			//Try a specific directory mode
			if (!Directory.Exists(argString)) return 1;
			LoadFolderFromPath(argString);
			
			return 0;
		}

		private void LoadFolderFromIndex(int index)
		{
			// Paths are sorted by string, as the -list output is, so index 0 is the first path in
			// that order.
			var dirs = SaveManager.Instance.GetSaveFilesPaths().OrderBy(s => s).ToArray();
			var saveFolderPath = dirs[index];
			LoadFolderFromPath(saveFolderPath);
		}

		private void LoadFolderFromPath(string saveFolder)
		{
			SaveManager.Instance.LoadFromFullDirectory(saveFolder);
		}

		private void ShowSaveFolderList()
		{
			var dir = SaveManager.Instance.CurrentSaveDirectory;
			Debug.Log("Save folders in " + dir);

			var index = 0;
			foreach (var folder in Directory.GetDirectories(dir).OrderBy(s => s))
			{
				// The main directory prefix is removed so only the folder part shows; then each
				// preview asset prints its raw file text for that folder.
				Debug.Log($"{index}: {folder.Replace(dir, "")}");
				foreach (var saveElement in _previewSaveElements)
				{
					Debug.Log(saveElement.ReadSaveFileContent(folder));
				}
				
				Debug.Log("");
				index++;
			}
		}
	}
}
