// Stand-in for TextMesh Pro's hit tests on a text's characters. A position is taken as a world position
// (camera null: a Screen Space Overlay canvas, where screen and world points are the same) and brought into
// the text's local space, where TMP_TextLayout placed the character quads.
// FindIntersectingLink: the link that owns a visible character whose quad holds the position, else -1.
// FindNearestCharacter: the character whose quad holds the position, else the one whose quad centre is
// nearest; -1 when there is none.
using UnityEngine;

namespace TMPro
{
	public static class TMP_TextUtilities
	{
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			var info = text.textInfo;
			var local = text.transform.InverseTransformPoint(position);
			for (var l = 0; l < info.linkInfo.Length; l++)
			{
				var link = info.linkInfo[l];
				for (var i = link.linkTextfirstCharacterIndex; i < link.linkTextfirstCharacterIndex + link.linkTextLength; i++)
					if (info.characterInfo[i].isVisible && Contains(info.characterInfo[i], local))
						return l;
			}
			return -1;
		}

		public static int FindNearestCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly)
		{
			var info = text.textInfo;
			var local = text.transform.InverseTransformPoint(position);
			var nearest = -1;
			var best = float.PositiveInfinity;
			for (var i = 0; i < info.characterCount; i++)
			{
				var c = info.characterInfo[i];
				if (visibleOnly && !c.isVisible)
					continue;
				if (Contains(c, local))
					return i;
				var centre = (c.bottomLeft + c.topRight) / 2f;
				var distance = ((Vector2)(centre - local)).sqrMagnitude;
				if (distance < best)
				{
					best = distance;
					nearest = i;
				}
			}
			return nearest;
		}

		private static bool Contains(TMP_CharacterInfo c, Vector3 point)
			=> point.x >= c.bottomLeft.x && point.x <= c.topRight.x && point.y >= c.bottomLeft.y && point.y <= c.topRight.y;
	}
}
