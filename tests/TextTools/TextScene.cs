using System.Text;
using TextTools;
using TMPro;
using UnityEngine;

namespace Tests.TextTools
{
	/// <summary>
	/// Text objects as the scenes hold them, and what a player sees of them.
	/// </summary>
	internal static class TextScene
	{
		/// <summary>
		/// A TMP text cut into pages of one line of 20 characters (font 36: characters 18 wide, lines 43.2 high).
		/// </summary>
		public static TextMeshProUGUI PagedText(string name = "Text")
		{
			var go = new GameObject(name);
			var text = go.AddComponent<TextMeshProUGUI>();
			((RectTransform)go.transform).sizeDelta = new Vector2(360f, 45f);
			text.overflowMode = TextOverflowModes.Page;
			return text;
		}

		/// <summary>
		/// The characters drawn on screen: laid out on the shown page and not transparent.
		/// </summary>
		public static string Shown(TMP_Text text)
		{
			var shown = new StringBuilder();
			for (int i = 0; i < text.textInfo.characterCount; i++)
			{
				if (text.IsCharacterMeshVisible(i))
					shown.Append(text.textInfo.characterInfo[i].character);
			}
			return shown.ToString();
		}

		/// <summary>
		/// Runs frames until the condition holds; false if it still does not after maxFrames.
		/// </summary>
		public static bool RunFramesUntil(System.Func<bool> condition, int maxFrames = 300)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				PlayerLoop.RunFrame();
			}
			return condition();
		}
	}
}
