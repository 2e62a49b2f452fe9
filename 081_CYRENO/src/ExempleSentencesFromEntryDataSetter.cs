/*
 * Fills a fixed set of sentence containers with example sentences for the dictionary entry held by
 * a parent container. Each entry change fetches all sentences for that entry, hides the object
 * when there are none, and shows the reroll control only when there are more sentences than
 * containers. Randomize and Refresh reshuffle and pick again, and Refresh also forces containers
 * to notify.
 */
using System.Collections;
using System.Linq;
using Tools;
using UnityEngine;
using UniRx;
public class ExempleSentencesFromEntryDataSetter : MonoBehaviour, IRefreshable
{
    [SerializeField]
    private ExempleSentenceDataContainer[] _dataList;
    [SerializeField]
    private GameObject _rerollContent;
    [SerializeField]
    private ExempleSentencesDictionary _exempleSentences;
    
    private ExempleSentence[] _currentSentences;
    private DictionaryEntryDataContainer _entryData;

    private void Awake()
    {
        // Resolved in Awake and subscribed in Start, so the parent container is found before any
        // value is observed.
        _entryData = GetComponentInParent<DictionaryEntryDataContainer>();
    }
    private void Start()
    {
        _entryData.Property.Subscribe(OnEntryChanged).AddTo(gameObject);
    }
    private void OnEntryChanged(DictionaryEntry dictionaryEntry)
    {
        if (dictionaryEntry == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Fetches every sentence for the entry without unlock filtering; a null result is treated
        // like an empty one below.
        _currentSentences = _exempleSentences.GetExempleSentences(dictionaryEntry?.Key);
        if (_currentSentences.IsNullOrEmpty())
        {
            // Clears containers before hiding so views bound to them drop stale sentences.
            _dataList.ForEach(d => d.SetValue(null));
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        var nSentences = _currentSentences.Length;
        // Example: 5 sentences and 3 containers show the reroll control; 3 sentences and 3
        // containers hide it.
        _rerollContent.SetActive(nSentences > _dataList.Length);

        var sentences = SelectSentences(dictionaryEntry, true);
        RefreshView(sentences);
    }

    /// <summary>
    /// Containers past the number of sentences are set to null; only filled slots pass forceNotify.
    /// </summary>
    private void RefreshView(ExempleSentence[] sentences, bool forceNotify = false)
    {
        var nSentences = sentences.Length;
        for (int i = 0; i < _dataList.Length; i++)
        {
            if (i >= nSentences)
            {
                _dataList[i].SetValue(null);
            }
            else
            {
                _dataList[i].SetValue(sentences[i], forceNotify);
            }
        }
    }

    /// <summary>
    /// On init no shuffle happens, so the first containers take the index order, which already has
    /// main sentences first.
    /// </summary>
    private ExempleSentence[] SelectSentences(DictionaryEntry entry, bool isInit)
    {
        if (!isInit)
        {
            _currentSentences.Shuffle();
        }

        // Takes the first N before sorting, so sorting only reorders the chosen ones: main
        // sentence first, then by DisplayOrder.
        return _currentSentences.Take(_dataList.Length)
                                .OrderBy(s => s.IsMain(entry.Key) ? 0 : 1)
                                .ThenBy(s => s.DisplayOrder)
                                .ToArray();
    }

    /// <summary>
    /// Does nothing until an entry with sentences has been received.
    /// </summary>
    public void Randomize()
    {
        if (_currentSentences.IsNullOrEmpty()) return;
        var entry = _entryData.Value;
        var sentences = SelectSentences(entry, false);
        RefreshView(sentences);
    }

    /// <summary>
    /// Same as Randomize, but containers are told to notify even if the value is unchanged.
    /// </summary>
    public void Refresh()
    {
        if (_currentSentences.IsNullOrEmpty()) return;
        var entry = _entryData.Value;
        var sentences = SelectSentences(entry, false);
        RefreshView(sentences, true);
    }
}
