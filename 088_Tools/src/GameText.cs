/*
 * A serializable text made of a key resolved in an optional GameTextDictionaryVariable, or used
 * literally as a SimpleText when no dictionary is set. ToString resolves the key, substitutes the
 * parameters, each resolved the same way with its own dictionary and formatters, and then runs
 * this text's formatters in array order. The implicit string conversion and Replace both go
 * through ToString, while GetText returns the resolved text without parameters or formatters.
 * Audio calls are passed on to the resolved IGameText, and do nothing or return false when it
 * resolves to null.
 */
using System;
using System.Linq;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools
{
	[Serializable]
	public class GameText: IGameText
	{
		#region private classes

		[Serializable]
		private class Parameter
		{
			#region private fields

			[SerializeField]
			private string _key;


			[SerializeField]
			private GameTextDictionaryVariable _dictionary;

			[SerializeField]
			private string _replacementKey;

			[SerializeField]
			private TextFormatter[] _formatters;

			#endregion

			#region public methods

			/// <summary>
			/// Formatters run in array order, each getting the previous output, and null entries
			/// are skipped. If the key resolves to null, the first formatter receives null.
			/// </summary>
			public (string, string) ToTuple()
			{
				string replacement = GetGameText(_replacementKey, _dictionary)?.GetText();
				if (!_formatters.IsNullOrEmpty())
				{
					foreach (TextFormatter formatter in _formatters)
					{
						if (formatter == null)
							continue;
						replacement = formatter.ProcessString(replacement);
					}
				}
				return (_key, replacement);
			}

			#endregion
		}

		#endregion
		#region private fields and properties

		/// <summary>
		/// Key in the <see cref="GameTextDictionaryVariable"/>.
		/// </summary>
		[SerializeField]
		private string _key;

		/// <summary>
		/// Dictionary holding the key.
		/// </summary>
		[SerializeField]
		private GameTextDictionaryVariable _dictionary;

		/// <summary>
		/// If true, the text is only used for the audio, so the text data won't update when changing language, and the subtitle won't show on screen.
		/// </summary>
		[SerializeField]
		private bool _onlyAudioText;

		[SerializeField]
		private TextFormatter[] _formatters;

		[SerializeField]
		private Parameter[] _parameters;

		#endregion
		#region interfaces

		public bool OnlyAudioText => _onlyAudioText;

		public IReadOnlyReactiveProperty<bool> IsDictionaryDirty
		{
			get
			{
				// Without a dictionary, each read returns a new property holding false, so it
				// never reports a change.
				if (_dictionary == null)
					return new ReactiveProperty<bool>(false);
				return _dictionary.IsDirtyProperty;
			}
		}

		public string Key => _key;

		public GameText() { }

		public GameText(string key, GameTextDictionaryVariable dictionary = null)
		{
			_key = key;
			_dictionary = dictionary;
		}

		private static IGameText GetGameText(string key, GameTextDictionaryVariable dictionary)
			=> dictionary == null ? new SimpleText(key) : dictionary.GetText(key);

		public IGameText GetIGameText()
			=> GetGameText(_key, _dictionary);

		public static GameText FromText(string text) => new GameText(text, null);

		private string ConvertToString()
		{ 
			IGameText text = GetIGameText();
			if (text == null)
				return "";
			if (_parameters.IsNullOrEmpty())
				return text.GetText();
			// Each parameter becomes a (key, replacement) pair. The substitution itself is done by
			// the resolved text's WithParameters.
			return text.WithParameters(_parameters.Select(p => p.ToTuple()).ToArray());
		}
		public static implicit operator string(GameText s)
			=> s.ToString();

		public override string ToString()
		{
			string result = ConvertToString();
			if(!_formatters.IsNullOrEmpty())
			{
				foreach(TextFormatter formatter in _formatters.Where(f => f != null))
				{
					result = formatter.ProcessString(result);
				}
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Unlike ToString, this skips parameters and formatters, and gives an empty string instead
		/// of null when nothing resolves.
		/// </summary>
		public string GetText()
			=> GetIGameText()?.GetText() ?? "";

		public void PlayAudio(AudioSource audioSource)
			=> GetIGameText()?.PlayAudio(audioSource);

		public bool HasAudio()
		{
			IGameText text = GetIGameText();
			if(text == null)
				return false;
			return text.HasAudio();
		}

		/// <summary>
		/// The text (as the implicit string gives it) with the parameter replaced by the value.
		/// </summary>
		public string Replace(string parameter, string value)
			=> ToString().Replace(parameter, value);

		/// <summary>
		/// Literal texts and empty keys count as present, so only a dictionary-backed key can be
		/// reported missing.
		/// </summary>
		public bool IsKeyExistingInDictionary()
			=> _dictionary == null || string.IsNullOrEmpty(_key) ? true : _dictionary.Contains(_key);
	}
}
