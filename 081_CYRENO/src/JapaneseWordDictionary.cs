/*
 * Holds word entries as a ScriptableObject and lazily caches, for each word lesson, the entries
 * matching its prefecture and group. The cache fills on the first lesson lookup while empty and is
 * cleared whenever the base marks the data dirty, so the next lookup rebuilds it from current
 * values. Lessons can be queried by object or key, or words by prefecture range.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvizo;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Word Dictionary Variable")]
public class JapaneseWordDictionary : GameTextDictionaryVariable
{
    /// <summary>
    /// Cache keyed by lesson object; an empty map means it has not been built since the last dirty
    /// mark.
    /// </summary>
    private readonly Dictionary<LessonData, DictionaryEntry[]> _wordsInLessons = new();

    [SerializeField] private LessonDataList _gameLessons;
    
    
    private void MapWordsFromLessons()
    {
        foreach (var lesson in _gameLessons.Value)
        {
            // Only word lessons get a cache entry; other lesson types are left out.
            if (lesson is WordLessonData prefLesson)
            {
                _wordsInLessons[lesson] = GetAllWordsFromPrefecture(prefLesson.Prefecture, prefLesson.Group);
            }
        }
    }
    
    
    [System.Obsolete]
    public Dictionary<string, DictionaryEntry> WordDictionary => Dictionary.ToDictionary((pair) => pair.Key, (pair) => (DictionaryEntry)pair.Value);


    public DictionaryEntry Get(string key) => Get<DictionaryEntry>(key);


    private DictionaryEntry[] GetAllWordsFromPrefecture(int prefecture, int group) => GetValues().GetAllWordsFromPrefecture(prefecture, group);

    public DictionaryEntry[] GetWordsFromLesson(WordLessonData lesson)
    {
        // A count of zero is the only rebuild trigger, covering both first use and a clear.
        if (_wordsInLessons.Count == 0)
        {
            MapWordsFromLessons();
        }
        // A lesson missing from the map when it was built makes the indexer throw
        // KeyNotFoundException.
        return _wordsInLessons[lesson];
    }

    protected override void OnMarkedAsDirty()
    {
        base.OnMarkedAsDirty();
        _wordsInLessons.Clear();
    }


    public int GetUnlockableWordCount()
    {
        int count = 0;
        foreach (var pair in Dictionary)
        {
            var entry = (DictionaryEntry)pair.Value;
            // Proper nouns and entries flagged as outside any lesson are not counted as
            // unlockable.
            if (entry.IsProperNoun() || entry.IsNotInLesson)
                continue;
            
            count++;
        }
        return count;
    }

    public HashSet<string> GetWordsKeysFromLessons(string[] lessonsKeys)
    {
        HashSet<string> keys = new HashSet<string>();
        if (lessonsKeys.IsNullOrEmpty())
            return keys;

        foreach (var lesson in _gameLessons.Value)
        {
            if(lessonsKeys.Contains(lesson.Key) == false)
                continue;
            
            var words = GetWordsFromLesson(lesson.Key);
            // The key overload returns null for a key that matches no lesson or a non-word lesson.
            if(words == null)
                continue;

            foreach (var word in words)
            {
                keys.Add(word.Key);
            }
        }

        return keys;
    }

    public DictionaryEntry[] GetWordsFromLesson(string lessonKey)
    {
        // With duplicate keys, only the first matching lesson is used.
        var lesson = _gameLessons.Value.FirstOrDefault((l) => l.Key == lessonKey);
        if (lesson != null)
        {
            if (lesson is WordLessonData prefLesson)
            {
                return GetWordsFromLesson(prefLesson);
            }
        }
        return null;
    }

    /// <summary>
    /// Hides the base method so callers get entries already typed as DictionaryEntry.
    /// </summary>
    public new IEnumerable<DictionaryEntry> GetValues() => base.GetValues<DictionaryEntry>();

    public DictionaryEntry[] GetAllWordsFromPrefecture(int prefecture, int[] groups = null) => GetValues().GetAllWordsFromPrefecture(prefecture, groups);


    public DictionaryEntry[] GetWordsUpToPrefecture(int maxPrefecture, int maxGroup, bool includeProperNoun = false)
    {
        return GetValues().GetAllWordsUpToPrefectureAndGroup(maxPrefecture, maxGroup, includeProperNoun);
    }
}
