// Stand-in for UnityEngine.Font: no glyphs are rasterized; a font made from an OS font file keeps its
// path, and GetPathsToOSFonts lists the font files installed on this machine (none where the
// system has no font folders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Font : Object
	{
		private static readonly string[] FontExtensions = { ".ttf", ".otf", ".ttc" };

		public Font(string name)
		{
			this.name = Path.GetFileNameWithoutExtension(name);
			path = name;
		}

		/// <summary>The OS font file this font was made from, null for a font asset.</summary>
		public string path { get; }

		public static string[] GetPathsToOSFonts()
		{
			var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			var folders = new List<string>
			{
				Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
				"/usr/share/fonts",
				"/usr/local/share/fonts",
				"/Library/Fonts",
				"/System/Library/Fonts"
			};
			if (!string.IsNullOrEmpty(home))
			{
				folders.Add(Path.Combine(home, ".fonts"));
				folders.Add(Path.Combine(home, ".local", "share", "fonts"));
			}
			return folders
				.Where(folder => !string.IsNullOrEmpty(folder) && Directory.Exists(folder))
				.SelectMany(folder => Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
				.Where(file => FontExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
				.Distinct()
				.OrderBy(file => file, StringComparer.Ordinal)
				.ToArray();
		}
	}
}
