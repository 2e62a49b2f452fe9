using TextTools;
using UnityEngine;

namespace Tests.TextTools
{
	public class TextAnimationTests
	{
		internal static TextAnimationLibrary Library(params TextAnimationData[] animations)
		{
			var library = ScriptableObject.CreateInstance<TextAnimationLibrary>();
			library.SetValue(animations);
			return library;
		}

		internal static WaveTextAnimation Wave(string key)
		{
			var wave = ScriptableObject.CreateInstance<WaveTextAnimation>();
			SerializedFields.Set(wave, "_key", key);
			return wave;
		}
	}
}
