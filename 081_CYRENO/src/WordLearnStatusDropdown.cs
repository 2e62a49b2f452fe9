/*
 * Dropdown that filters the parent word list by learning status. Option 0 is All, with the total
 * saved count. After it come only the statuses that have at least one word, in
 * LearningStatusOrder. Each enable rebuilds the options, restores the selection from the shared
 * status variable and reapplies the filter.
 */
using System;
using System.Collections.Generic;
using Localization;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Dropdown))]
public class WordLearnStatusDropdown : MonoBehaviour
{
    private const string AllKey = "Basic/All";

    [SerializeField]
    private LearningStatusDataLibrary _library;

    [SerializeField]
    private LearningWordsSaveDataHolder _learningWordsSavedData;

    [SerializeField]
    private WordLearnStatusSelectionVariable _statusVariable;

    [SerializeField]
    private bool _unselectCurrentWordOnChange;

    private static readonly LearningStatus[] LearningStatusOrder = new[]
    {
        LearningStatus.Difficult,
        LearningStatus.ToReviewToday,
        LearningStatus.New,
        LearningStatus.Mastered,
        LearningStatus.Learning
    };


    /// <summary>
    /// Rebuilt by FillOptions; entry i belongs to dropdown option i + 1.
    /// </summary>
    private readonly List<LearningStatus> _learningStatusInDropdown = new List<LearningStatus>();

    private TMP_Dropdown _dropdown;
    private DictionaryEntryFilterDataContainer _filterData;
    private WordListDataContainer _wordListData;
    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _filterData = GetComponentInParent<DictionaryEntryFilterDataContainer>();
        _wordListData = GetComponentInParent<WordListDataContainer>();
        _dropdown = GetComponent<TMP_Dropdown>();
    }

    /// <summary>
    /// Example: counts of Difficult 0, ToReviewToday 4, New 0, Mastered 2 and Learning 0 give the
    /// options All, ToReviewToday (4) and Mastered (2). The map becomes [ToReviewToday, Mastered],
    /// so option 2 resolves to Mastered.
    /// </summary>
    private void FillOptions()
    {
        _learningStatusInDropdown.Clear();
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>
        {
            new TMP_Dropdown.OptionData((string) new LocalizedString(AllKey) + $" ({_learningWordsSavedData.Count})")
        };

        foreach (LearningStatus learningStatus in LearningStatusOrder)
        {
            int elementsCount = _learningWordsSavedData.GetElementsCount(learningStatus, true);

            if (elementsCount > 0)
            {
                GameText statusName = _library.GetLabel(learningStatus);
                options.Add(new TMP_Dropdown.OptionData(statusName.ToString() + $" ({elementsCount})"));
                _learningStatusInDropdown.Add(learningStatus);
            }
        }

        _dropdown.options = options;
    }

    private void OnEnable()
    {
        FillOptions();
        // The value is set before subscribing, and the handler is called by hand afterwards, so
        // the filter is applied here even when the value did not change.
        _dropdown.value = GetIndexFromVariable();
        _disposable.Disposable = _dropdown.OnValueChangedAsObservable().Subscribe(OnValueChanged);
        OnValueChanged(_dropdown.value);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private int GetIndexFromVariable()
    {
        if (_statusVariable.SelectAll)
        {
            return 0;
        }
        else
        {
            // A status with no option gives IndexOf -1, so the selection falls back to 0, which is
            // All.
            return _learningStatusInDropdown.IndexOf(_statusVariable.LearningStatus) + 1;
        }
    }

    private LearningStatus GetLearningStatus(int index)
    {
        return _learningStatusInDropdown[index - 1];
    }

    private void OnValueChanged(int value)
    {
        // Clearing first keeps at most one status in the filter; option 0 adds none.
        _filterData.Value.RemoveAllLearningStatus();

        if (value > 0)
        {
            _filterData.Value.AddLearningStatus(GetLearningStatus(value));
        }

        _filterData.ApplyCurrentFilter();

        if (_unselectCurrentWordOnChange)
        {
            _wordListData.UnSelectWord();
        }
    }
}
