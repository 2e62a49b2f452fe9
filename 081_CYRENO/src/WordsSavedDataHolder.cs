/*
 * Keeps the player's unlocked word keys and derives from them the unlocked kana, kanji and kanji
 * readings, answering menu queries against the shared dictionaries. UnlockWord ignores known keys,
 * calls AddWord to update every set, then raises OnWordUnlocked. SaveProcess writes nothing.
 * LoadProcess rebuilds the state from the lessons save data by adding each word of each listed
 * word lesson, then expands the kana set with dakuten forms. Kanji unlock dates are estimated from
 * the prefecture and group of the word that first unlocked each reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Save/Words")]
public class WordsSavedDataHolder : BasicSaveData
{
	/// <summary>
	/// Target for AreAllHiraganaUnlocked, compared for equality with the number of unlocked kana
	/// strings whose first character is hiragana.
	/// </summary>
	private const int MaxHiraganaCount = 116;

	public int WordCount => _wordKeys.Count;

	public IObservable<string> OnWordUnlocked => _onWordUnlocked;
	public IReadOnlyReactiveCollection<char> KanjiUnlockedReactiveCollection => _kanjiUnlocked;
	public IReadOnlyReactiveProperty<bool> AreAllHiraganaUnlocked => _areAllHiraganaUnlocked;

	public override int LoadPriority => 0;

	// -------------------------------------------------------------------------
	public void UnlockWord(string key, bool save)
	{
		// Known keys return early, so duplicates neither emit OnWordUnlocked nor trigger a save.
		if (_wordKeys.Contains(key))
			return;

		// State is updated before the event fires, so subscribers querying this holder already see
		// the word's kana and kanji.
		AddWord(key);
		_onWordUnlocked.OnNext(key);
		if (save)
			Save();
	}

	// -------------------------------------------------------------------------
	private void AddWord(string key)
	{
		// No duplicate check here because LoadProcess calls this directly; the HashSet and the
		// checks inside both refresh steps absorb repeats.
		_wordKeys.Add(key);
		RefreshKanaUnlockedList(key);
		RefreshKanjiUnlockedList(key);
	}

	// -------------------------------------------------------------------------
	public IEnumerable<DictionaryEntry> GetWordsUsingKanji(char kanji)
	{
		// Lazily evaluated: each enumeration looks every unlocked word up again and keeps those
		// whose written form contains the character.
		return _wordKeys
		       .Select(p => _wordDictionary.Get(p))
		       .Where(e => e.Word.Word.Contains(kanji));
	}

	// -------------------------------------------------------------------------
	public DictionaryEntry[] GetWords(bool includeBonus = false)
	{
		// Bonus keys are dropped by key before lookup unless includeBonus is true.
		return _wordKeys
		       .Where(k => includeBonus || !DictionaryEntry.IsBonus(k))
		       .Select(k => _wordDictionary.Get(k))
		       .ToArray();
	}

	// -------------------------------------------------------------------------
	public DictionaryEntry[] GetGrammarWords()
	{
		// Unlike GetVocabularyWords, bonus words are kept here.
		return _wordKeys
		       .Select(k => _wordDictionary.Get(k))
		       .Where(e => e.IsGrammar)
		       .ToArray();
	}

	// -------------------------------------------------------------------------
	public DictionaryEntry[] GetVocabularyWords()
	{
		// Vocabulary means neither bonus nor grammar; bonus keys are filtered before the
		// dictionary lookup.
		return _wordKeys
		       .Where(k => !DictionaryEntry.IsBonus(k))
		       .Select(k => _wordDictionary.Get(k))
		       .Where(e => !e.IsGrammar)
		       .ToArray();
	}

	// -------------------------------------------------------------------------
	public DictionaryEntry[] GetConjugableWordsFromTypeAndForms(ConjugableEntryType conjugableEntryType,
	                                                            UnlockableConjugationForm[] origins,
	                                                            UnlockableConjugationForm[] destinations)
	{
		return _wordKeys
		       .Select(k => _wordDictionary.Get(k))
		       .Where(e =>
		              {
			              // Only conjugable entries of the requested type pass.
			              if (!e.HasConjugation() || e.ConjugableEntry.Type != conjugableEntryType)
				              return false;

			              // A null or empty origins array accepts any entry; otherwise at least
			              // one listed form must exist, e.g. origins [A, B] keeps an entry having
			              // only B.
			              if (!origins.IsNullOrEmpty()
			               && !origins.Any(f => e.HasConjugationForm(f.Form))) //One of the origin forms is mendatory and not present
				              return false;
			              // Destinations follow the same any-of rule independently, so an entry
			              // must satisfy both lists.
			              if (!destinations.IsNullOrEmpty()
			               && !destinations.Any(f => e.HasConjugationForm(f.Form)))
				              return false;

			              return true;
		              })
		       .ToArray();
	}

	// -------------------------------------------------------------------------
	public KanjiModel[] GetAllKanjis(bool onlyIncludeUnlockedKanji = false)
	{
		List<KanjiModel> res = new List<KanjiModel>();
		// Walks the whole kanjidex, so locked kanji are returned too, as models without readings,
		// unless the flag is set.
		foreach (var kanji in _kanjidex.Values)
		{
			bool kanjiUnlocked = IsKanjiUnlocked(kanji.Kanji);
			if (onlyIncludeUnlockedKanji && !kanjiUnlocked)
				continue;

			var model = GenerateKanjiModel(kanji, kanjiUnlocked);
			res.Add(model);
		}

		return res.ToArray();
	}

	// -------------------------------------------------------------------------
	private KanjiModel GenerateKanjiModel(KanjiEntry kanji, bool isUnlocked)
	{
		// Locked kanji get null readings and a date of 0; unlocked ones get their unlocked
		// readings and an estimated date.
		if (isUnlocked)
		{
			var readings = GetUnlockedReadingsFromKanji(kanji.Kanji);
			return new KanjiModel(kanji, readings, true, GetEstimatedKanjiUnlockedDate(kanji.Kanji, readings));
		}
		else
			return new KanjiModel(kanji, null, false, 0);
	}

	// -------------------------------------------------------------------------
	public KanjiRadicalModel[] GetAllRadicals(bool onlyIncludeUnlockedRadicals)
	{
		// Keyed by radical so each radical appears once even when many kanji share it.
		Dictionary<string, KanjiRadicalModel> res = new Dictionary<string, KanjiRadicalModel>();
		foreach (KanjiEntry kanji in _kanjidex.Values)
		{
			bool kanjiUnlocked = IsKanjiUnlocked(kanji.Kanji);
			// With the flag set, only radicals of unlocked kanji are collected.
			if (onlyIncludeUnlockedRadicals && !kanjiUnlocked)
				continue;

			foreach (string kanjiRadical in kanji.Radicals)
			{
				if (!res.ContainsKey(kanjiRadical))
				{
					var radicalEntry = _radicals.Get(kanjiRadical);

					res[kanjiRadical] = new KanjiRadicalModel(radicalEntry);
				}
			}
		}

		return res.Values.ToArray();
	}

	// -------------------------------------------------------------------------
	public KanjiModel[] GetKanjiFromRadical(string radical, bool onlyUnlockedKanji)
	{
		List<KanjiModel> res = new List<KanjiModel>();
		foreach (KanjiEntry kanji in _kanjidex.Values)
		{
			// Kanji lacking the radical are skipped before the unlock check.
			if (!kanji.Radicals.Contains(radical))
				continue;

			bool kanjiUnlocked = IsKanjiUnlocked(kanji.Kanji);
			if (onlyUnlockedKanji && !kanjiUnlocked)
				continue;

			var model = GenerateKanjiModel(kanji, kanjiUnlocked);
			res.Add(model);
		}

		return res.ToArray();
	}

	// -------------------------------------------------------------------------
	private int GetEstimatedKanjiUnlockedDate(char kanji, KanjiReadingEntry[] readings)
	{
		// Kanji unlocked only through the "-1" path have no recorded readings and get
		// int.MinValue.
		if (readings.IsNullOrEmpty())
			return int.MinValue;

		// Takes the smallest prefecture*100+group among the words that first unlocked each
		// reading: prefecture 2 group 5 and prefecture 1 group 12 give min(205, 112) = 112.
		// Prefecture order holds while groups stay below 100.
		return readings.Min(r =>
		                    {
			                    DictionaryEntry word = _kanjiReadingsUnlocked[r.Key];
			                    return word.Prefecture * 100 + word.Group;
		                    });
	}

	// -------------------------------------------------------------------------
	public bool IsKanjiUnlocked(char kanji) => _kanjiUnlocked.Contains(kanji);

	// -------------------------------------------------------------------------
	private KanjiReadingEntry[] GetUnlockedReadingsFromKanji(char kanji)
	{
		List<KanjiReadingEntry> res = new List<KanjiReadingEntry>();

		// Scans every unlocked reading, so cost grows with the number of readings unlocked
		// overall, not with this kanji's readings.
		foreach (string key in _kanjiReadingsUnlocked.Keys)
		{
			KanjiReadingEntry re = _kanjiReadingData.Get(key);
			if (re.Kanji == kanji)
				res.Add(re);
		}

		return res.ToArray();
	}

	// -------------------------------------------------------------------------
	public bool IsDiscovered(string key) => _wordKeys.Contains(key);

	// -------------------------------------------------------------------------
	public (int unlockedAmount, int totalAmount) GetWordDiscoveringProgress(int prefecture, int[] groups)
	{
		int unlockedCount = 0;
		int totalCount = 0;

		// totalCount counts every word the dictionary returns for the prefecture and groups;
		// unlockedCount counts those whose key is unlocked.
		foreach (var comparedEntry in _wordDictionary.GetAllWordsFromPrefecture(prefecture, groups))
		{
			if (IsDiscovered(comparedEntry.Key))
				unlockedCount++;

			totalCount++;
		}

		return (unlockedCount, totalCount);
	}

	// -------------------------------------------------------------------------
	public int GetMaxPrefecture()
	{
		// Stays -1 when no word is unlocked.
		int res = -1;

		foreach (var key in _wordKeys)
		{
			DictionaryEntry entry = _wordDictionary.Get(key);
			if (entry.Prefecture > res)
				res = entry.Prefecture;
		}

		return res;
	}

	// -------------------------------------------------------------------------
	public int GetMaxGroupOfWordUnlockedFromPrefecture(int prefecture)
	{
		// Stays 0 when no unlocked word belongs to the prefecture.
		int res = 0;

		foreach (var key in _wordKeys)
		{
			DictionaryEntry entry = _wordDictionary.Get(key);
			if (entry.Prefecture == prefecture && entry.Group > res)
				res = entry.Group;
		}

		return res;
	}

// =====================================================================
	/// <summary>
	/// should be returned in this order: hiragana, katakana, special ones(small i, etc.)
	/// </summary>
	public string[] GetKanaUnlocked()
	{
		// Returns a copy, so callers cannot modify the unlocked set.
		return _kanaUnlocked.ToArray();
	}

	// -------------------------------------------------------------------------
	public HashSet<char> GetCharKanaUnlocked()
	{
		// Only each string's first character is kept, so a multi-character kana contributes just
		// its leading char.
		return _kanaUnlocked.Select(k => k[0]).Distinct().ToHashSet();
	}

	// -------------------------------------------------------------------------
	public bool IsKanaUnlocked(string kana) => _kanaUnlocked.Contains(kana);

	// -------------------------------------------------------------------------
	private void RefreshKanaUnlockedList(string wordKeyAdded)
	{
		List<string> kanaList = _wordDictionary.Get(wordKeyAdded).GetUniqueKanaList();
		foreach (string kana in kanaList)
		{
			// Known kana are skipped, so the hiragana flag is recomputed only when a new
			// hiragana-led string arrives.
			if (_kanaUnlocked.Contains(kana))
				continue;

			_kanaUnlocked.Add(kana);
			// Equality means the flag turns true only at exactly MaxHiraganaCount hiragana-led
			// strings.
			if (kana[0].IsHiragana())
				_areAllHiraganaUnlocked.Value = GetHiraganaUnlockedCount() == MaxHiraganaCount;
		}
	}

	// -------------------------------------------------------------------------
	private int GetHiraganaUnlockedCount()
	{
		return _kanaUnlocked.Count(k => k[0].IsHiragana());
	}

	// -------------------------------------------------------------------------
	public HashSet<char> GetCharKanaUpToPrefectureAndGroup(int maxPrefecture, int maxGroup)
	{
		// Uses every word up to the given prefecture and group regardless of unlock state, reduced
		// to first characters.
		return _wordDictionary.GetWordsUpToPrefecture(maxPrefecture, maxGroup)
		                      .SelectMany(w => w.GetUniqueKanaList())
		                      .Distinct()
		                      .Select(k => k[0])
		                      .Distinct()
		                      .ToHashSet();
	}

	// -------------------------------------------------------------------------
	[Header("Dakuten")]
	[SerializeField] private LessonData _dakutenLesson;

	// -------------------------------------------------------------------------
	private bool AreDakutenUnlocked()
	{
		// Dakuten forms count only once the configured dakuten lesson is finished in the lessons
		// save data.
		return _lessonSavedData.IsLessonFinished(_dakutenLesson);
	}

	// -------------------------------------------------------------------------
	public void RefreshDakutenInKanaListIfNeeded()
	{
		if (!AreDakutenUnlocked())
			return;

		// First pass: every unlocked kana plus the dakuten variants of its first character.
		HashSet<string> kanaToAdd = new HashSet<string>();
		foreach (string kana in _kanaUnlocked)
		{
			kanaToAdd.Add(kana);

			//If h -> k dakuten exists -> Add it as it is related to it
			char[] dakutenArray = kana[0].GetRelatedDakutenArray();
			// A null array means the character has no related dakuten forms.
			if (dakutenArray != null)
			{
				foreach (char dakuten in dakutenArray)
				{
					string dakutenString = dakuten.ToString();
					if (!kanaToAdd.Contains(dakutenString))
						kanaToAdd.Add(dakutenString);
				}
			}
		}

		//We add all remaining kanas that do not have any dakuten to add
		foreach (string k in JapaneseConstants.GetAllKana())
		{
			// Second pass: any kana string whose characters are all already present is added, so
			// combinations of unlocked single kana unlock too; single kana added earlier in this
			// loop can enable later strings.
			if (kanaToAdd.Contains(k))
				continue;

			if (k.All(c => kanaToAdd.Contains(c.ToString())))
				kanaToAdd.Add(k);
		}

		// The set is replaced wholesale, then the hiragana flag is recomputed because dakuten
		// hiragana may have been added.
		_kanaUnlocked.Clear();
		foreach (string kana in kanaToAdd.Distinct())
		{
			_kanaUnlocked.Add(kana);
		}

		_areAllHiraganaUnlocked.Value = GetHiraganaUnlockedCount() == MaxHiraganaCount;
	}
	// =====================================================================


	// -------------------------------------------------------------------------
	public int GetKanjiUnlockedNumber()
	{
		return _kanjiUnlocked.Count;
	}

	// -------------------------------------------------------------------------
	private void RefreshKanjiUnlockedList(string wordKeyAdded)
	{
		// Each reading key of the word unlocks its kanji; the key "-1" takes the kanji from the
		// written word instead.
		DictionaryEntry entry = _wordDictionary.Get(wordKeyAdded);
		var readings = entry.KanjiReadings;
		foreach (string key in readings)
		{
			if (key == "-1")
			{
				//we directly add kanjis from writting in this case
				foreach (var kanji in entry.Word.Word.GetUniqueKanjiInsideString())
				{
					// The reactive collection accepts duplicates, so each Add is guarded; every
					// Add notifies KanjiUnlockedReactiveCollection subscribers.
					if (!_kanjiUnlocked.Contains(kanji))
						_kanjiUnlocked.Add(kanji);
				}

				continue;
			}

			// A reading already unlocked keeps its first word, so later words never move its
			// estimated date.
			if (!_kanjiReadingsUnlocked.ContainsKey(key))
			{
				_kanjiReadingsUnlocked[key] = entry;
				char kanji = _kanjiReadingData.Get(key).Kanji;
				if (!_kanjiUnlocked.Contains(kanji))
					_kanjiUnlocked.Add(kanji);
			}
		}
	}

	// -------------------------------------------------------------------------
	public Dictionary<char, KanjiEntry> GetUnlockedKanjisDictionary()
	{
		// Keyed by character; ToDictionary throws if the kanjidex holds two entries for one
		// character.
		return _kanjidex.Value.Select(e => e.Value)
		                .Where(e => IsKanjiUnlocked(e.Kanji))
		                .ToDictionary(e => e.Kanji);
	}

	// -------------------------------------------------------------------------
	public Dictionary<char, KanjiEntry> GetAllKanjisDictionary()
	{
		return _kanjidex.Value.Select(e => e.Value)
		                .ToDictionary(e => e.Kanji);
	}

	// -------------------------------------------------------------------------
	public Dictionary<char, KanjiEntry> GetKanjiDictionaryUpToPrefectureAndGroup(int maxPrefecture, int maxGroup)
	{
		// Covers every word up to the given prefecture and group whether unlocked or not; "-1"
		// readings are dropped, so kanji from those words are absent.
		return _wordDictionary.GetWordsUpToPrefecture(maxPrefecture, maxGroup)
		                      .SelectMany(w => w.KanjiReadings)
		                      .Where(r => r != "-1")
		                      .Select(r => _kanjiReadingData.Get(r).Kanji)
		                      .Distinct()
		                      .Select(k => _kanjidex.Get(k))
		                      .ToDictionary(k => k.Kanji);
	}

	// -------------------------------------------------------------------------
	[SerializeField] private KanjidexDictionary _kanjidex;
	[SerializeField] private KanjiRadicalDictionary _radicals;
	[SerializeField] private KanjiReadingDictionary _kanjiReadingData;
	[SerializeField] private JapaneseWordDictionary _wordDictionary;

	[SerializeField] private LessonDataList _lessonsList;
	[SerializeField] private LessonsSavedDataHolder _lessonSavedData;

	/// <summary>
	/// Unlocked kana strings; replaced entirely when dakuten are refreshed.
	/// </summary>
	private readonly HashSet<string> _kanaUnlocked = new HashSet<string>();
	/// <summary>
	/// Reactive so views can follow kanji unlocks as they happen.
	/// </summary>
	private readonly ReactiveCollection<char> _kanjiUnlocked = new ReactiveCollection<char>();
	/// <summary>
	/// Maps each unlocked reading key to the first word that unlocked it, the source of unlock
	/// dates.
	/// </summary>
	private readonly Dictionary<string, DictionaryEntry> _kanjiReadingsUnlocked = new Dictionary<string, DictionaryEntry>();
	/// <summary>
	/// Unlocked word keys, from which all other unlocked state is derived.
	/// </summary>
	private readonly HashSet<string> _wordKeys = new HashSet<string>();

	private readonly Subject<string> _onWordUnlocked = new Subject<string>();
	private readonly ReactiveProperty<bool> _areAllHiraganaUnlocked = new ReactiveProperty<bool>();

	// -------------------------------------------------------------------------
	protected override void SaveProcess(string saveFolder)
	{
	}

	// -------------------------------------------------------------------------
	protected override void LoadProcess(string saveFolder)
	{
		// State comes from the lessons save data; a missing file or key list leaves the holder as
		// it is.
		SerializableLessonsSavedData data = _lessonSavedData.ReadData(saveFolder);
		if (data == null || data.C == null)
			return;

		foreach (string key in data.C)
		{
			// Only WordLessonData lessons contribute; unknown keys and other lesson types give
			// null and are skipped.
			var lesson = _lessonsList.Value.FirstOrDefault(l => l.Key == key) as WordLessonData;
			if (lesson != null)
			{
				var words = _wordDictionary.GetWordsFromLesson(lesson);
				if (words != null)
				{
					foreach (var word in words)
					{
						// AddWord rather than UnlockWord, so loading emits no OnWordUnlocked
						// events and no saves.
						AddWord(word.Key);
					}
				}
			}
		}

		// Runs after all words are added so the dakuten pass sees the full kana set.
		RefreshDakutenInKanaListIfNeeded();
	}

	// -------------------------------------------------------------------------
	public override void LoadDefaultData()
	{
		// Default data is the empty state.
		ClearContent();
	}

	public override bool SaveFileExists(string saveFolder)
	{
		// Reports a save as present for any folder.
		return true;
	}

	public override bool CanDisplaySavefeedback()
	{
		return false;
	}

	// -------------------------------------------------------------------------
	public override string ReadSaveFileContent(string saveFolder)
	{
		// Empty because the holder writes no file of its own.
		return "";
	}

	// -------------------------------------------------------------------------

	protected override void ClearContent()
	{
		// Word keys and all derived sets are cleared together, and the hiragana flag is lowered to
		// match.
		_wordKeys.Clear();
		_kanaUnlocked.Clear();
		_kanjiUnlocked.Clear();
		_kanjiReadingsUnlocked.Clear();
		_areAllHiraganaUnlocked.Value = false;
	}

	// -------------------------------------------------------------------------
	protected override void BackupSaveWithError(string saveDirectory)
	{
	}
}
