/*
 * Recomputes the pool of kana the game may draw from whenever the selection mode, kana type,
 * digram option or custom kana list changes. It stores that pool, with a maximum count, in the
 * NinjaKana pool asset. CombineLatest merges the four streams, and ThrottleFrame at end of frame
 * collapses several changes in one frame into a single recomputation. The pool is built in stages:
 * pick the source list by mode, filter by script, drop very unusual kana and single small kana,
 * then optionally drop digrams. A custom list skips every stage after the first.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;
using NinjaKana;
using Tools;
using UniRx;
using UnityEngine;

public class KanaPoolGenerator : MonoBehaviour
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private NinjaKanaPool _possibleKana;
    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private StringArrayReactiveVariable _customKanaPool;

    private void Awake() => NinjaKanaOptions.Instance.KanaSelectionOption.Property.CombineLatest(
            NinjaKanaOptions.Instance.KanaTypeOption.Property,
            NinjaKanaOptions.Instance.IncludeDigramsOption.Property,
            _customKanaPool.Property,
            (kanaSelectionMode, type, digrams, customKana) =>
                (kanaSelectionMode, type, digrams, customKana))
        .ThrottleFrame(0, FrameCountType.EndOfFrame).Subscribe(t =>
       SelectPossibleKana(t.kanaSelectionMode, t.type, t.digrams, t.customKana)).AddTo(gameObject);
    
    private void SelectPossibleKana(string kanaSelectionMode, string kanaType, bool includeDigrams, string[] customKana)
    {
        // Only the custom path can yield null here, when the custom list itself is null; it
        // becomes an empty array so Set never receives null.
        var kanaPool = GetPossibleKana(kanaSelectionMode, kanaType, includeDigrams, customKana) ?? new string[]{};
        var maxPossibleKana = GetMaxPossibleKana(kanaSelectionMode);
        
        _possibleKana.Set(kanaPool, maxPossibleKana);
    }

    private string[] GetPossibleKana(string kanaSelectionMode, string kanaTypeMode, bool includeDigrams, string[] customKana)
    {
        string[] candidates = GetKanaAccordingToSelectionMode(kanaSelectionMode, customKana);
        // Custom lists are returned as given, with no type filter, no fallback and no removal of
        // unusual or small kana.
        if (kanaSelectionMode == "custom") return candidates;

        candidates = FilterKanaByType(candidates, kanaTypeMode);

        // When nothing is left (no unlocked kana, an unknown mode, or no match for the chosen
        // script), a fixed five-kana list is used. That list is in katakana only when the type is
        // exactly "Katakana", and it is returned before the later filters.
        if (candidates.IsNullOrEmpty())
        {
            return kanaTypeMode == "Katakana"
                ? new[] { "ナ", "ル", "ト", "ク", "ン" }
                : new[] { "な", "る", "と", "く", "ん" };
        }

        // Removes entries found in the very-unusual list and any one-character entry that is a
        // small hiragana or katakana. Longer strings are kept even if they contain small kana.
        candidates = candidates
            .Where(c => !JapaneseConstants.VeryUnusualKanaList.Contains(c))
            .Where(c => c.Length != 1 || (!JapaneseConstants.SmallHiraganaList.Contains(c[0])
                                          && !JapaneseConstants.SmallKatakanaList.Contains(c[0])))
            .ToArray();

        // Without digrams, every entry longer than one character is dropped.
        if (!includeDigrams) return candidates.Where(c => c.Length == 1).ToArray();
        return candidates;
    }


    private string[] GetKanaAccordingToSelectionMode(string kanaSelectionMode, string[] customKana)
    {
        switch (kanaSelectionMode)
        {
            case "onlyUnlocked":
                var kanaUnlocked = _wordSavedData.GetKanaUnlocked();
                // An empty unlocked list becomes null so the caller falls through to the fixed
                // fallback.
                if (kanaUnlocked.Length == 0) return null;
                return kanaUnlocked;
            case "custom":
                return customKana;
            case "all":
                var allKana = new List<string>();
                allKana.AddRange(JapaneseConstants.HiraganaRomanjiDict.Keys);
                allKana.AddRange(JapaneseConstants.KataKanaRomanjiDict.Keys);
                return allKana.ToArray();
        }

        // Any other mode string yields null.
        return null;
    }

    private int GetMaxPossibleKana(string kanaSelectionMode)
    {
        var hiraganaCharactersNumber = JapaneseConstants.HiraganaRomanjiDict.Keys.Count;
        var kataKanaCharactersNumber = JapaneseConstants.KataKanaRomanjiDict.Keys.Count;
        var ratherSmallHiraganaCharactersNumber = JapaneseConstants.SmallHiraganaList.Count;
        var ratherSmallKataKanaCharactersNumber = JapaneseConstants.SmallKatakanaList.Count;
        
        // Counts every key of both scripts minus the small kana, independent of type or digrams.
        // For example, 70 hiragana + 70 katakana − 10 − 10 small gives 120; outside custom mode
        // the very-unusual count is also subtracted.
        var totalPossibleKana = hiraganaCharactersNumber + kataKanaCharactersNumber 
                                                         - ratherSmallHiraganaCharactersNumber 
                                                         - ratherSmallKataKanaCharactersNumber;
        if (kanaSelectionMode == "custom") return totalPossibleKana;
        return totalPossibleKana - JapaneseConstants.VeryUnusualKanaList.Count;
    }

    private string[] FilterKanaByType(string[] candidates, string kanaType)
    {
        // Null or empty input passes through unchanged, so the caller's fallback check still sees
        // it.
        if (candidates.IsNullOrEmpty()) return candidates;

        // Intersect also removes duplicates; any type other than these two names keeps all
        // candidates.
        return kanaType switch
        {
            "Hiragana" => candidates.Intersect(JapaneseConstants.HiraganaRomanjiDict.Keys).ToArray(),
            "Katakana" => candidates.Intersect(JapaneseConstants.KataKanaRomanjiDict.Keys).ToArray(),
            _ => candidates,
        };
    }
}
