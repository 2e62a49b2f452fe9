/*
 * Contract for a keyed, playable Japanese word; it has kanji whenever its reading differs from its
 * word.
 */
using Tools;
using Tools.Interfaces;

namespace Japanese
{
	public interface IJapaneseWordWithMeaning : IGameText, IHasText, IKey, IPlayableAudio, IMeaning, IReading
	{
		string Word { get; }
		string Furigana { get; }
		string ToDisplayString(bool withFurigana, bool withColor = false);
		bool HasKanji() => Reading != Word;
	}
}
