/*
 * Helpers on TMP character info that turn a vertex index into a per-character quad index and count
 * spaces as visible.
 */
using TMPro;

namespace TextTools
{
	public static class CharInfoExtensions
	{
		public static int VisibleIndex(this TMP_CharacterInfo characterInfo)
		{
			// Each character quad has four vertices, so vertex index 12 maps to 3.
			return characterInfo.vertexIndex / 4;
		}

		public static bool IsTrullyVisible(this TMP_CharacterInfo characterInfo)
		{
			return characterInfo.character == ' ' || characterInfo.isVisible;
		}
	}
}
