/*
 * Queries on a TMP_Text's generated layout: visible character counts, whether a character's mesh
 * is shown, page position, and whether a point lies away from the text. The results read textInfo,
 * so they reflect the last mesh update.
 */
using TMPro;
using UnityEngine;

namespace TextTools
{
	public static class TMPTextExtensions
	{
		public static int GetVisibleCharacterCount(this TMP_Text text)
		{
			var count = 0;
			// Spaces count as not visible here, unlike IsTrullyVisible.
			for (var n = 0; n < text.textInfo.characterCount; n++)
			{
				if (text.textInfo.characterInfo[n].isVisible)
					count++;
			}

			return count;
		}

		public static bool IsCharacterMeshVisible(this TMP_Text text, int characterIndex)
		{
			// Only indices at or past the character count are rejected here.
			if (characterIndex >= text.textInfo.characterCount)
				return false;

			var charInfo = text.textInfo.characterInfo[characterIndex];
			if (!charInfo.isVisible)
				return false;

			var materialIndex = charInfo.materialReferenceIndex;
			// Reads the alpha of the character's first vertex in its material's mesh, so a
			// character faded out by vertex color counts as hidden even though the layout marks it
			// visible.
			var color = text.textInfo.meshInfo[materialIndex].colors32[charInfo.vertexIndex];

			return color.a > 0;
		}

		public static int TotalPages(this TMP_Text text)
		{
			// Pages exist only in page overflow mode; any other mode reports a single page.
			if (text.overflowMode == TextOverflowModes.Page)
				return text.textInfo.pageCount;

			return 1;
		}

		public static int CurrentPage(this TMP_Text text)
		{
			// pageToDisplay is 1-based, so 1 is the first page.
			if (text.overflowMode == TextOverflowModes.Page)
				return text.pageToDisplay;

			return 1;
		}

		public static int CurrentPageIndex(this TMP_Text text)
		{
			return text.CurrentPage() - 1;
		}

		public static TMP_PageInfo CurrentPageInfo(this TMP_Text text)
		{
			// Turns the 1-based page number into an index into pageInfo: page 2 reads pageInfo[1].
			return text.textInfo.pageInfo[text.CurrentPage() - 1];
		}

		public static bool HasOnlyOnePage(this TMP_Text text)
		{
			return text.TotalPages() == 1;
		}

		public static bool IsLastPage(this TMP_Text text)
		{
			// The >= here and the <= in IsFirstPage make both checks hold even when pageToDisplay
			// is out of range.
			return text.CurrentPage() >= text.TotalPages();
		}

		public static bool IsFirstPage(this TMP_Text text)
		{
			return text.CurrentPage() <= 1;
		}

		public static bool IsOutsideText(this TMP_Text text, Vector3 position)
		{
			// A point over a link never counts as outside.
			if (TMP_TextUtilities.FindIntersectingLink(text, position, null) != -1)
			{
				return false;
			}

			// Uses the character nearest the point; the point counts as outside only if it is far
			// from both bottom corners of that character.
			var charIndex = TMP_TextUtilities.FindNearestCharacter(text, position, null, false);
			var charInfo = text.textInfo.characterInfo[charIndex];

			return IsFarEnough(text, charInfo.bottomLeft, position) && IsFarEnough(text, charInfo.bottomRight, position);
		}

		private static bool IsFarEnough(TMP_Text text, Vector3 localPosition, Vector3 clickPosition)
		{
			// The corner is in the text's local space and is converted to world space before it is
			// compared with the given position, using x and y only.
			var transformPosition = text.transform.TransformPoint(localPosition);
			var distance = Vector2.Distance(clickPosition, transformPosition);
			// Fixed threshold: a corner at (0,0) and a position at (300,200) are about 360 apart,
			// which counts as far.
			return distance > 350f;
		}

		public static string GetNameFromTMPText(this GameObject go)
		{
			// Uses the first active TMP_Text on the object or its children; without one, the
			// GameObject's name is returned.
			var text = go.GetComponentInChildren<TMP_Text>();

			if (text != null)
				return text.text;

			return go.name;
		}
	}
}
