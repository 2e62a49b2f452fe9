/*
 * Holds the full lesson list, a filtered view of it and the current selection as reactive values.
 * SetLessonList stores the full list, filters it into LessonList, then raises OnInitDone. Each new
 * LessonList value reselects its first entry, or null when it is empty. A sibling
 * LessonFilterDataContainer, if present, receives the filter and pushes later changes back, which
 * re-filter the stored list.
 */
using System;
using UniRx;
using UnityEngine;

public class LessonListDataContainer : MonoBehaviour
{
    #region Fields
    [SerializeField] private JapaneseWordDictionary _wordDictionary;
    
    private readonly ReactiveProperty<LessonData[]> _lessonList = new ReactiveProperty<LessonData[]>();
    private readonly ReactiveProperty<LessonData> _selectedLesson = new ReactiveProperty<LessonData>();
    private readonly Subject<LessonData[]> _onInitDone = new Subject<LessonData[]>();
    private readonly ReactiveProperty<LessonData[]> _fullLessonList = new ReactiveProperty<LessonData[]>();
    private LessonFilter _filter;
    #endregion

    #region Public Properties
    public IReadOnlyReactiveProperty<LessonData[]> LessonList => _lessonList;
    public IReadOnlyReactiveProperty<LessonData> SelectedLesson => _selectedLesson;
    public IObservable<LessonData[]> OnInitDone => _onInitDone;
    
    public IReadOnlyReactiveProperty<LessonData[]> FullLessonList => _fullLessonList;
    #endregion

    #region MonoBehaviour
    private void Awake()
    {
        InitFilterIfNeeded();

        // Any change to the filtered list resets the selection to its first lesson, so a selection
        // that was filtered out is not kept.
        _lessonList.Subscribe(_ => SelectFirstLesson()).AddTo(gameObject);
    }
    #endregion

    #region Main Logic
    /// <summary>
    /// The null guard lets both Awake and SetLessonList call this. Only the first call creates the
    /// default filter and hands it to a sibling filter container.
    /// </summary>
    private void InitFilterIfNeeded()
    {
        if (_filter != null) return;
        
        // At minima one filter must be set
        _filter = new LessonFilter(_wordDictionary);
        
        //Filter Search
        if (TryGetComponent<LessonFilterDataContainer>(out var dataContainer))
        {
            dataContainer.SetValue(_filter);
            dataContainer.Property.Subscribe(OnFilterValueChanged).AddTo(gameObject);
        }
    }

    public void SetLessonList(LessonData[] lessons)
    {
        InitFilterIfNeeded();
        _fullLessonList.Value = lessons;
        RefreshLessonList();

        // Raised after LessonList is updated, so listeners already see the filtered list and the
        // reset selection.
        _onInitDone.OnNext(lessons);
    }

    private void RefreshLessonList()
    {
        _lessonList.Value = _filter == null ? _fullLessonList.Value : _filter.Apply(_fullLessonList.Value);
    }
    
    private void OnFilterValueChanged(LessonFilter filter)
    {
        _filter = filter;

        if (_fullLessonList != null)
        {
            RefreshLessonList();
        }
    }

    public void SelectFirstLesson()
    {
        if (_lessonList.Value != null && _lessonList.Value.Length > 0)
        {
            SelectLesson(_lessonList.Value[0]);
        }
        else
        {
            SelectLesson(null);
        }
    }

    public void SelectLesson(LessonData lesson)
    {
        // Forces a notification even when the same lesson is chosen again.
        _selectedLesson.SetValueAndForceNotify(lesson);
    }
    #endregion
}
