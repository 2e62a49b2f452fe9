/*
 * Base asset for a text animation. It holds a lookup key and a duration, and declares a per-vertex
 * Animation method that subclasses implement to change vertices or colors. When the key is left
 * empty, it is filled with the asset's name.
 */
using Tools;
using Tools.Extensions;
using TMPro;
using UnityEngine;

namespace TextTools
{
	public abstract class TextAnimationData : ScriptableObject, ITextAnimation
	{
		[SerializeField] private string _key;
		
		[Tooltip("0 means the animation will run indifinitely")]
		[SerializeField] private float _durationSec;
		
		public string Key => _key;
		public float DurationSec => _durationSec;
		
		public abstract void Animation(int vertexIndex, float time, int wordIndex, TMP_CharacterInfo charInfo, Vector3[] verts, Color32[] colors, int totalVisibleChars, TMP_TextInfo textInfo, int startAnimIndex, int endAnimIndex);

		private void OnValidate()
		{
			// OnValidate runs in the editor, so the key is filled when the asset is edited, not at
			// runtime.
			if (_key.IsNullOrEmpty())
				_key = name;
		}
	}
}
