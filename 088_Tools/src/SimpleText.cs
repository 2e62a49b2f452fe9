using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
	/// <summary>
	/// Just a simple balise to hold a text.
	/// </summary>
	public class SimpleText : IGameText
	{
		#region private fields and properties

		private readonly string _text;

		#endregion
		#region interfaces

		/// <summary>
		/// Key and text are one string, and it never carries audio.
		/// </summary>
		public string Key => _text;

		public SimpleText(string text)
		{
			_text = text;
		}

		public string GetText() => _text;

		public bool HasAudio() => false;

		public void PlayAudio(AudioSource audioSource) { }

		#endregion

	}
}
