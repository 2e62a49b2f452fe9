/*
 * Builds TextMeshPro inline sprite tags by sprite name, optionally tinted with the color's RGB hex
 * code; the alpha is not written.
 */
using TMPro;
using UnityEngine;

namespace TextTools
{
	public static class SpriteUtils
	{
		public static string GetSprite(string spriteName)
		{
			return $"<sprite name=\"{spriteName}\">";
		}

		public static string GetSprite(string spriteName, Color color)
		{
			return $"<sprite name=\"{spriteName}\" color=#{ColorUtility.ToHtmlStringRGB(color)}>";
		}
	}
}
