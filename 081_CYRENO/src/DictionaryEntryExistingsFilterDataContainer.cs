/*
 * Works out which filter choices actually occur in the full word list and exposes them as
 * read-only reactive arrays for a filter UI. Start subscribes to the sibling
 * WordListDataContainer's FullWordList and skips null values. Each non-null list recomputes all
 * four arrays together. JLPT levels and tags come from the entries themselves, while learning
 * statuses and mastery levels are looked up in the learnt-words save data by entry key. AddTo ties
 * the subscription to this GameObject's lifetime.
 */
using Japanese; using Newtonsoft.Json; using Tools; using UITools.Animation; using System.Collections; using System.Collections.Generic; using System; using System.Linq; using UnityEngine; using UnityEngine.UI; using UnityEngine.EventSystems; using System.Collections.ObjectModel; using UniRx;
using Dialogue;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

/// <summary>
/// Guarantees that the GetComponent call in Start finds a word list on the same GameObject.
/// </summary>
[RequireComponent(typeof(WordListDataContainer))]
public class DictionaryEntryExistingsFilterDataContainer : MonoBehaviour
{
    private readonly ReactiveProperty<string[]> _existingJLPTLevels = new();
    private readonly ReactiveProperty<int[]> _existingMasteries = new();
    private readonly ReactiveProperty<WordTagData[]> _existingTags = new();
    private readonly ReactiveProperty<LearningStatus[]> _existingLearningStatus = new();

    public IReadOnlyReactiveProperty<string[]> ExistingJLPTLevels => _existingJLPTLevels;
    public IReadOnlyReactiveProperty<int[]> ExistingMasteries => _existingMasteries;
    public IReadOnlyReactiveProperty<WordTagData[]> ExistingTags => _existingTags;
    public IReadOnlyReactiveProperty<LearningStatus[]> ExistingLearningStatus => _existingLearningStatus;

    [SerializeField]
    private LearningWordsSaveDataHolder _learntWords;

    private void Start()
    {
        GetComponent<WordListDataContainer>().FullWordList
            .Where(l => l != null)
            .Subscribe(OnWordListInit)
            .AddTo(gameObject);
    }

    private void OnWordListInit(DictionaryEntry[] entries)
    {
        InitPossibleFiltersData(entries);
    }

    private void InitPossibleFiltersData(DictionaryEntry[] entries)
    {
        // Each assignment notifies its own subscribers, so observers of one array may run before
        // the later arrays are updated.
        _existingJLPTLevels.Value = GetJLPT(entries);
        _existingTags.Value = GetTags(entries);
        _existingLearningStatus.Value = GetLearntStatus(entries);
        _existingMasteries.Value = GetMasteries(entries);
    }

    private string[] GetJLPT(DictionaryEntry[] entries)
    {
        return entries
                .Select(e => e.JLPT)
                .Distinct()
                .OrderBy(j => j)
                .ToArray();
    }

    private WordTagData[] GetTags(DictionaryEntry[] entries)
    {
        // Entries with several tags contribute each tag once after Distinct. The result is sorted
        // by tag text.
        return entries
                .SelectMany(e => e.Tags)
                .Distinct()
                .OrderBy(t => t.Text)
                .ToArray();
    }

    /// <summary>
    /// Words with no save record are dropped, so the result only holds statuses of words the
    /// learner has data for. It is unsorted and in first-occurrence order.
    /// </summary>
    private LearningStatus[] GetLearntStatus(DictionaryEntry[] entries)
    {
        return entries
                .Select(e => _learntWords.Get(e.Key))
                .Where(e => e != null)
                .Select(e => e.GetLearntStatus())
                .Distinct()
                .ToArray();
    }

    /// <summary>
    /// Proper nouns are skipped, which matches the mastery filter rejecting them. Negative levels
    /// are removed after Distinct, and the result is left unsorted.
    /// </summary>
    private int[] GetMasteries(DictionaryEntry[] entries)
    {
        return entries
                .Where(e => !e.IsProperNoun())
                .Select(e => _learntWords.GetMasteryLevel(e.Key))
                .Distinct()
                .Where(m => m >= 0)
                .ToArray();
    }
}
