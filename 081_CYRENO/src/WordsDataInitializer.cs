/*
 * Builds the shared Japanese word data at startup and refreshes it after each language change.
 * Awake loads only when the singleton base accepts it. It then starts a coroutine that fills the
 * kanji dictionary from the kanjidex data, flags the word dictionary dirty and initialises the
 * example sentences. Last, it subscribes to the language property. The subscription skips the
 * current value, waits one frame, then regenerates kanji and refreshes or dirties the other
 * dictionaries, and it ends when this GameObject is destroyed.
 */
using System.Collections;
using Japanese;
using Localization;
using UniRx;
using UnityEngine;

public class WordsDataInitializer : Tools.Singleton<WordsDataInitializer>
{
	[SerializeField] private KanjidexData _kanjidexData;

	[SerializeField] private KanjidexDictionary _kanjidexDictionary;
	[SerializeField] private JapaneseWordDictionary _wordDictionary;
	[SerializeField] private ExempleSentencesDictionary _sentencesDictionary;
	[SerializeField] private ConjugatedEntriesDictionaryVariable _conjugatedVerbsDictionary;
	[SerializeField] private ConjugatedEntriesDictionaryVariable _conjugatedAdjectivesDictionary;
	[SerializeField] private KanjiRadicalDictionary _kanjiRadicalDictionary;

	// -------------------------------------------------------------------------
	protected override bool Awake()
	{
		// When the base Awake returns false, no loading starts and false is passed on.
		if (!base.Awake())
			return false;

		StartCoroutine(LoadDictionaryRoutine());
		return true;
	}

	// -------------------------------------------------------------------------
	private IEnumerator LoadDictionaryRoutine()
	{
		_kanjidexDictionary.SetValue(_kanjidexData.GenerateDictionary<KanjiEntry>());
		_wordDictionary.MarkAsDirty();
		_sentencesDictionary.Init();

		ListenToLocalizationchanges();
		// All the work happens in the first step, so the routine ends in the frame it starts.
		yield break;
	}

	// -------------------------------------------------------------------------
	private void ListenToLocalizationchanges()
	{
		LanguageOptions.Instance.Language.Property.SkipLatestValueOnSubscribe()
		               .DelayFrame(1)
		               .Subscribe((string language) =>
		                          {
			                          _kanjidexDictionary.SetValue(_kanjidexData.GenerateDictionary<KanjiEntry>());

			                          _wordDictionary.MarkAsDirty();
			                          _sentencesDictionary.RefreshLocalization();
			                          _conjugatedVerbsDictionary.MarkAsDirty();
			                          _conjugatedAdjectivesDictionary.MarkAsDirty();
			                          _kanjiRadicalDictionary.MarkAsDirty();
		                          })
		               .AddTo(gameObject);
	}
}
