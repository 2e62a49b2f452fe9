/*
 * Builds the set of kana offered in play from the current options and passes it, with an upper
 * bound, to the shared NinjaKanaPool. Awake combines four inputs: selection mode, kana type,
 * digram option and custom list. Any change to them triggers a rebuild. GetPossibleKana picks the
 * source by mode, filters it by type, drops very unusual and small kana, and drops multi-character
 * entries unless digrams are allowed. The custom mode skips every filter.
 */
using Tools;
using Japanese;
using NinjaKana;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class KanaPoolGenerator : MonoBehaviour
{
    private const string _trainingMode = "onlyUnlocked";
    private const string _customMode = "custom";
    private const string _allKanaMode = "all";
    private const string _hiraganaMode = "Hiragana";
    private const string _katakanaMode = "Katakana";

    /// <summary>
    /// Expression-bodied, so each access builds a new array; these serve as the fallback pool when
    /// filtering leaves nothing.
    /// </summary>
    private static string[] _basicHiraganaList => new string[] { "な", "る", "と", "く", "ん" };
    private static string[] _basicKatakanaList => new string[] { "ナ", "ル", "ト", "ク", "ン" };

    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private NinjaKanaPool _possibleKana;
    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private StringArrayReactiveVariable _customKanaPool;

    private void Awake()
    {
        // CombineLatest emits once all four sources have a value and again on any later change;
        // the end-of-frame throttle merges changes made in the same frame into one rebuild, and
        // the subscription ends with the game object.
        NinjaKanaOptions.Instance.KanaSelectionOption.Property.
            CombineLatest
            (
                NinjaKanaOptions.Instance.KanaTypeOption.Property,
                NinjaKanaOptions.Instance.IncludeDigramsOption.Property,
                _customKanaPool.Property,
                (k, t, d, c) => (k, t, d, c)
            ).
            ThrottleFrame(0, FrameCountType.EndOfFrame).
            Subscribe(t =>
            {
                SelectPossibleKana(t.k, t.t, t.d, t.c);
            }).AddTo(gameObject);
    }

    private void SelectPossibleKana(string kanaSelectionMode, string kanaType, bool includeDigrams, string[] customKana)
    {
        // Null reaches here only from custom mode with a null list, and becomes an empty pool.
        string[] kanaPool = GetPossibleKana(kanaSelectionMode, kanaType, includeDigrams, customKana) ?? new string[0];
        _possibleKana.Set(kanaPool, GetMaxPossibleKana(kanaSelectionMode));
    }

    private string[] GetPossibleKana(string kanaSelectionMode, string kanaType, bool includeDigrams, string[] customKana)
    {
        string[] kanaAccordingToSelectionMode = GetKanaAccordingToSelectionMode(kanaSelectionMode, customKana);
        // Custom selections are returned as given: type, unusual-kana, small-kana and digram rules
        // do not apply to them.
        if (kanaSelectionMode == _customMode)
        {
            return kanaAccordingToSelectionMode;
        }

        kanaAccordingToSelectionMode = FilterKanaByType(kanaAccordingToSelectionMode, kanaType);

        // A null or empty result, e.g. training mode with nothing unlocked or an unrecognized
        // mode, falls back to the five basic kana. Katakana type gives katakana; any other type
        // gives hiragana.
        if (kanaAccordingToSelectionMode.IsNullOrEmpty())
        {
            return kanaType == _katakanaMode ? _basicKatakanaList : _basicHiraganaList;
        }

        // Removes very unusual kana, and any one-character entry that is small hiragana or small
        // katakana; longer entries pass the second filter whatever their characters.
        kanaAccordingToSelectionMode = kanaAccordingToSelectionMode
            .Where(c => !JapaneseConstants.VeryUnusualKanaList.Contains(c))
            .Where(c => c.Length != 1 || (!JapaneseConstants.SmallHiraganaList.Contains(c[0]) && !JapaneseConstants.SmallKatakanaList.Contains(c[0]))).ToArray();

        if (!includeDigrams)
        {
            return kanaAccordingToSelectionMode.Where(c => c.Length == 1).ToArray();
        }

        return kanaAccordingToSelectionMode;
    }

    private string[] GetKanaAccordingToSelectionMode(string kanaSelectionMode, string[] customKana)
    {
        switch (kanaSelectionMode)
        {
            // Returns null rather than an empty array when nothing is unlocked; both end in the
            // same fallback in GetPossibleKana.
            case _trainingMode:
                string[] kanaUnlocked = _wordSavedData.GetKanaUnlocked();
                if (kanaUnlocked.Length == 0)
                {
                    return null;
                }
                return kanaUnlocked;

            case _customMode:
                return customKana;

            case _allKanaMode:
                List<string> possibleKana = new List<string>();
                possibleKana.AddRange(JapaneseConstants.HiraganaRomanjiDict.Keys);
                possibleKana.AddRange(JapaneseConstants.KataKanaRomanjiDict.Keys);
                return possibleKana.ToArray();
        }

        return null;
    }

    private int GetMaxPossibleKana(string kanaSelectionMode)
    {
        // The bound is all hiragana plus katakana keys minus both small-kana lists. Non-custom
        // modes also subtract the very unusual kana, matching what GetPossibleKana removes for
        // them.
        int maxPossibleKana = JapaneseConstants.HiraganaRomanjiDict.Keys.Count + JapaneseConstants.KataKanaRomanjiDict.Keys.Count - JapaneseConstants.SmallHiraganaList.Count -
            JapaneseConstants.SmallKatakanaList.Count;
        if (kanaSelectionMode == _customMode)
        {
            return maxPossibleKana;
        }

        return maxPossibleKana - JapaneseConstants.VeryUnusualKanaList.Count;
    }

    private string[] FilterKanaByType(string[] candidates, string kanaType)
    {
        if (candidates.IsNullOrEmpty())
        {
            return candidates;
        }

        // Intersect keeps the candidates' order and drops duplicates; type "all" or any
        // unrecognized value returns the candidates unchanged.
        switch (kanaType)
        {
            case _hiraganaMode:
                return candidates.Intersect(JapaneseConstants.HiraganaRomanjiDict.Keys).ToArray();

            case _katakanaMode:
                return candidates.Intersect(JapaneseConstants.KataKanaRomanjiDict.Keys).ToArray();

            case _allKanaMode:
            default:
                return candidates;
        }
    }
}
