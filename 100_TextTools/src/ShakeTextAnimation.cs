/*
 * Text animation that jitters each vertex by a Perlin noise offset that changes over time,
 * computed either per character or once for every character of a word.
 */
using UnityEngine;

namespace TextTools
{
	[CreateAssetMenu(menuName = "Scriptables/Text Animation/Shake")]
	public class ShakeTextAnimation : TextAnimationData
	{
		[SerializeField] private float _scale = 10;
		[SerializeField] private float _frequency = 15;
		[SerializeField] private bool _perWord;

		public override void Animation(int vertexIndex, float time, int wordIndex, TMPro.TMP_CharacterInfo charInfo,
			Vector3[] verts, Color32[] colors, int totalVisibleChars, TMPro.TMP_TextInfo textInfo, int startAnimIndex,
			int endAnimIndex)
		{
			// In per-character mode, the seed is the character's first vertex index, so all four
			// vertices of a quad move together.
			var index = _perWord? wordIndex : charInfo.vertexIndex;
			var x = (Mathf.PerlinNoise((index + time) * _frequency, 0) - 0.5f) * _scale;
			// A second noise row far from the first gives y its own pattern. Subtracting 0.5
			// centers each offset, so it spans about ±_scale/2.
			var y = (Mathf.PerlinNoise((index + time) * _frequency, 1000) - 0.5f) * _scale;

			verts[vertexIndex] += new Vector3(x, y, 0);
		}
	}
}
