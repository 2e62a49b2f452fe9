// Stand-in for TextMesh Pro's style sheets: a style names the tags that <style=Name> opens and </style>
// closes; a sheet finds its styles by name; TMP_Settings.defaultStyleSheet is the sheet of the TMP Settings
// asset, set by whoever plays the engine's part.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	[Serializable]
	public class TMP_Style
	{
		[SerializeField] private string m_Name;
		[SerializeField] private string m_OpeningDefinition;
		[SerializeField] private string m_ClosingDefinition;

		public string name => m_Name;
		public string styleOpeningDefinition => m_OpeningDefinition ?? string.Empty;
		public string styleClosingDefinition => m_ClosingDefinition ?? string.Empty;
	}

	public class TMP_StyleSheet : ScriptableObject
	{
		[SerializeField] private List<TMP_Style> m_StyleList = new List<TMP_Style>();

		/// <summary>Finds a style by name (case-insensitive, as TMP compares name hashes); null if none.</summary>
		public TMP_Style GetStyle(string name)
			=> m_StyleList.Find(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
	}

	public static class TMP_Settings
	{
		public static TMP_StyleSheet defaultStyleSheet { get; set; }
	}
}
