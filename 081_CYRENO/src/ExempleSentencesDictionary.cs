/*
 * Holds all example sentences by key and an index from each dictionary entry key to the sentences
 * mentioning it. Init must run before lookups: it loads sentences from the data source, then
 * builds the index from them. Queries filter by unlock state, either from save data (discovered
 * words, finished lessons) or from a prefecture/group limit, and optionally by the exact word form
 * used in the sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;
using UnityEngine;
[CreateAssetMenu(menuName = "Scriptables/Dictionary/Exemple Sentences Dictionary")]
public class ExempleSentencesDictionary : ScriptableObject
{
    [SerializeField]
    private ExempleSentencesData _source;
    [SerializeField]
    private WordsSavedDataHolder _wordSavedData;
    [SerializeField]
    private JapaneseWordDictionary _wordDictionary;
    [SerializeField]
    private ConjugationSaveDataHolder _conjugationSavedData;
    [SerializeField]
    private LessonsSavedDataHolder _lessonSavedData;
    [SerializeField]
    private JapaneseWordsDictionaries _wordDictionaries;
    [SerializeField]
    private LessonDataList _gameLessons;

    /// <summary>
    /// Sentence key to sentence; filled by RefreshLocalization.
    /// </summary>
    private readonly Dictionary<string, ExempleSentence> _dictionary = new Dictionary<string, ExempleSentence>();
    /// <summary>
    /// Entry key to sentence keys; main sentences for that entry sit at the front of each list.
    /// </summary>
    private readonly Dictionary<string, List<string>> _mappingWordSentenceKeys = new Dictionary<string, List<string>>();

    public void Init()
    {
        // Order matters: the index reads `_dictionary`, so it must be filled first.
        RefreshLocalization();
        InitMappingDictionary();
    }
    /// <summary>
    /// Rebuilds only the sentence table; the index is not refreshed, so keys that disappear would
    /// make later `_dictionary[k]` lookups throw.
    /// </summary>
    public void RefreshLocalization()
    {
        _dictionary.Clear();
        var exempleSentenceDictionary = _source.GenerateDictionary();
        foreach (var kPair in exempleSentenceDictionary)
        {
            var value = (ExempleSentence)kPair.Value;
            _dictionary[kPair.Key] = value;
        }
    }
    private void InitMappingDictionary()
    {
        _mappingWordSentenceKeys.Clear();
        // One sentence lists several entry keys and so appears under each of them.
        foreach (var sentence in _dictionary.Values)
        {
            foreach (var entryKey in sentence.AllDictionaryEntryKeys)
            {
                if (!_mappingWordSentenceKeys.ContainsKey(entryKey))
                {
                    _mappingWordSentenceKeys[entryKey] = new List<string>();
                }
                
                // Skips a sentence already listed for this entry, e.g. when an entry key is
                // extracted twice from the same sentence.
                if (!_mappingWordSentenceKeys[entryKey].Contains(sentence.Key))
                {
                    // Main sentences are inserted at index 0, so with two main sentences the later
                    // one processed ends up first.
                    if (sentence.IsMain(entryKey))
                    {
                        _mappingWordSentenceKeys[entryKey].Insert(0, sentence.Key);
                    }
                    else
                    {
                        _mappingWordSentenceKeys[entryKey].Add(sentence.Key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Default-unlocked sentences follow discovery of their main word; others require the lesson
    /// named in Unlock to be finished.
    /// </summary>
    private bool IsSentenceUnlocked(ExempleSentence exempleSentence)
    {
        if (exempleSentence.IsUnlockedByDefault)
        {
            return _wordSavedData.IsDiscovered(exempleSentence.MainWordKey);
        }
        return _lessonSavedData.IsLessonFinished(exempleSentence.Unlock);
    }
    /// <summary>
    /// With maxPrefecture 3 and maxGroup 2: a lesson in prefecture 2 of any group passes,
    /// prefecture 3 group 2 passes, and prefecture 3 group 3 fails. Unknown entries or lessons, and
    /// lessons without prefecture/group data, give false.
    /// </summary>
    private bool IsSentenceUnlocked(ExempleSentence exempleSentence, int maxPrefecture, int maxGroup)
    {
        if (exempleSentence.IsUnlockedByDefault)
        {
            var entry = _wordDictionary.Get(exempleSentence.MainWordKey);
            if (entry == null)
            {
                return false;
            }
            return entry.IsElligibleForTest(maxPrefecture, maxGroup);
        }

        var lesson = _gameLessons.GetLesson(exempleSentence.Unlock);
        if (lesson != null)
        {
            if (lesson is IPrefectureAndGroup lessonWithGroup)
            {
                return (lessonWithGroup.Prefecture < maxPrefecture) || (lessonWithGroup.Prefecture == maxPrefecture && lessonWithGroup.Group <= maxGroup);
            }
        }
        return false;
    }
    /// <summary>
    /// Returns null for an unknown key instead of throwing.
    /// </summary>
    public ExempleSentence Get(string sentenceKey)
    {
        if (_dictionary.TryGetValue(sentenceKey, out var result))
        {
            return result;
        }
        return null;
    }
    public ExempleSentence GetRandomExempleSentence(string wordKey, bool onlyUnlocked = true, IJapaneseWordWithMeaning japaneseWordWithMeaning = null)
    {
        return GetExempleSentences(wordKey, onlyUnlocked, japaneseWordWithMeaning).PickOneRandomElement();
    }
    /// <summary>
    /// Returns null, not an empty array, when no sentence mentions the word; callers must handle
    /// both.
    /// </summary>
    public ExempleSentence[] GetExempleSentences(string wordKey, bool onlyUnlocked = true, IJapaneseWordWithMeaning japaneseWordWithMeaning = null)
    {
        if (!_mappingWordSentenceKeys.ContainsKey(wordKey))
        {
            return null;
        }
        return _mappingWordSentenceKeys[wordKey].Select(k => _dictionary[k])
                                                .Where(s =>
                                                {
                                                    if (onlyUnlocked)
                                                    {
                                                        // A default-unlocked sentence whose main word is the
                                                        // requested one is always kept, since viewing that
                                                        // word implies it is known; every other sentence
                                                        // goes through the save-data check.
                                                        if (wordKey != s.MainWordKey || !s.IsUnlockedByDefault)
                                                        {
                                                            return IsSentenceUnlocked(s);
                                                        }

                                                    }
                                                    return true;
                                                })
                                                .Where(s => IsSentenceRelatedToJapaneseWordWithMeaning(s, japaneseWordWithMeaning, wordKey))
                                                .ToArray();
    }

    /// <summary>
    /// With no target word every sentence passes; otherwise the form found in the sentence for this
    /// key must equal the target under ==.
    /// </summary>
    private bool IsSentenceRelatedToJapaneseWordWithMeaning(ExempleSentence sentence, IJapaneseWordWithMeaning japaneseWordWithMeaning, string wordKey)
    {
        if (japaneseWordWithMeaning == null)
        {
            return true;
        }

        var wordFromSentence = sentence.ExtractWordFromSentenceFromKey(wordKey, _wordDictionaries);
        if (wordFromSentence != null)
        {
            if (wordFromSentence == japaneseWordWithMeaning)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the index order, so the first main sentence found is the one inserted last during
    /// indexing.
    /// </summary>
    public ExempleSentence GetMainExempleSentence(string wordKey)
    {
        if (!_mappingWordSentenceKeys.ContainsKey(wordKey))
        {
            return null;
        }
        var keys = _mappingWordSentenceKeys[wordKey];
        if (keys.IsNullOrEmpty())
        {
            return null;
        }
        return keys.Select(key => _dictionary[key])
                    .FirstOrDefault(s => s.IsMain(wordKey));
    }
    /// <summary>
    /// Scans every sentence, not just the index, applying the save-data unlock rule.
    /// </summary>
    public ExempleSentence[] GetUnlockedExempleSentences() 
    {
        return _dictionary.Select(e => e.Value).Where(s => IsSentenceUnlocked(s)).ToArray();
    }
    public ExempleSentence[] GetUnlockedExempleSentences(int maxPrefecture, int maxGroup) 
    {
        return _dictionary.Select(e => e.Value).Where(s => IsSentenceUnlocked(s, maxPrefecture, maxGroup)).ToArray();
    }
}
