/*
 * Text animation that scales one vertex at a time around a pivot, with a scale that swings between
 * a minimum and a maximum over time. Animation is called once per vertex. It scales around the
 * center of that vertex's own character or around the center of the whole animated range,
 * depending on the per-character flag. Only vertex positions change; the colors and counts passed
 * in are not used.
 */
using TMPro;
using UnityEngine;
using TMP_TextInfo = TMPro.TMP_TextInfo;

namespace TextTools
{
	[CreateAssetMenu(menuName = "Scriptables/Text Animation/Scale")]
	public class ScaleTextAnimation : TextAnimationData
	{
		[SerializeField] private float _minScale = 2;
		[SerializeField] private float _maxScale = 2;
		[SerializeField] private float _frequency = 2;
		[SerializeField] private bool _perCharacter;

		public override void Animation(int vertexIndex, float time, int wordIndex, TMP_CharacterInfo charInfo,
			Vector3[] verts, Color32[] colors, int totalVisibleChars, TMP_TextInfo textInfo, int startAnimIndex,
			int endAnimIndex)
		{
			// The absolute sine runs from 0 to 1, so the scale moves between _minScale and
			// _maxScale. For example, min 1, max 2, frequency 2 and time 0.25 give sin(0.5)≈0.479,
			// so the scale is about 1.48; with both bounds at their default of 2, the scale stays
			// at 2.
			var scale = _minScale + (_maxScale - _minScale) * Mathf.Abs(Mathf.Sin(time * _frequency));

			if (_perCharacter)
			{
				CharacterScaleAnimation(scale, vertexIndex, verts, charInfo);
				return;
			}

			FullScaleAnimation(scale, vertexIndex, verts, startAnimIndex, endAnimIndex, textInfo, charInfo, wordIndex);
		}

		private void FullScaleAnimation(float scale, int vertexIndex, Vector3[] verts, int startAnimIndex, int endAnimIndex, TMP_TextInfo textInfo, TMP_CharacterInfo charInfo, int wordIndex)
		{
			var startChar = textInfo.GetClosestVisibleCharacter(startAnimIndex);
			var endChar = textInfo.GetClosestVisibleCharacter(endAnimIndex, false);

			var startPos = startChar.bottomLeft;
			// The pivot is the midpoint between the first character's bottom-left corner and the
			// last character's top-right corner, read from the layout, not from the moved vertices.
			var endPos = endChar.topRight;
			
			// Midpoint of the two corners: corners (0,0) and (100,20) give the pivot (50,10), in
			// the text's local space.
			var v = ((startPos + endPos) / 2);
			ScaleAnimation(scale, vertexIndex, verts, v);
		}

		private void CharacterScaleAnimation(float scale, int vertexIndex, Vector3[] verts, TMP_CharacterInfo charInfo)
		{
			// Center of this character's layout box, so each character grows in place.
			var offset = (charInfo.bottomLeft + charInfo.topRight) / 2;
			ScaleAnimation(scale, vertexIndex, verts, offset);
		}

		private void ScaleAnimation(float scale, int vertexIndex, Vector3[] verts, Vector3 offset)
		{
			var origin = verts[vertexIndex];
			// Pushes the vertex away from the pivot by the scale factor: a vertex at (60,10) with
			// pivot (50,10) and scale 2 lands at (70,10).
			verts[vertexIndex] = scale * (origin - offset) + offset;
		}
	}
}
