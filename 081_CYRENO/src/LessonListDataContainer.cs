/*
 * Holds the full lesson array, the filtered array derived from it and the selected lesson as
 * reactive values. SetLessonList stores the full array, filters it through the LessonFilter shared
 * with a LessonFilterDataContainer on the same GameObject, then signals OnInitDone. Each new
 * filtered array selects its first lesson, and each time the filter is pushed again the stored
 * full array is refiltered.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

public class LessonListDataContainer : MonoBehaviour
{
    [SerializeField] private JapaneseWordDictionary _wordDictionary = default;
    [SerializeField] private LessonFavoriteSavedDataHolder _favoriteData = default;

    private readonly ReactiveProperty<LessonData[]> _lessonList = new ReactiveProperty<LessonData[]>();
    private readonly ReactiveProperty<LessonData> _selectedLesson = new ReactiveProperty<LessonData>();
    private readonly Subject<LessonData[]> _onInitDone = new Subject<LessonData[]>();
    private LessonFilter _filter;
    private readonly ReactiveProperty<LessonData[]> _fullLessonList = new ReactiveProperty<LessonData[]>();

    #region Public properties
    
    public IReadOnlyReactiveProperty<LessonData[]> LessonList => _lessonList;
    public IReadOnlyReactiveProperty<LessonData> SelectedLesson => _selectedLesson;
    public IObservable<LessonData[]> OnInitDone => _onInitDone;
    public IReadOnlyReactiveProperty<LessonData[]> FullLessonList => _fullLessonList;
    
    #endregion
    private void Awake()
    {
        InitFilterIfNeeded();
        
        // The selection is reset on every new filtered list, including an empty one, where it
        // becomes null.
        _lessonList.Subscribe(_ => SelectFirstLesson()).AddTo(gameObject);
    }

    private void InitFilterIfNeeded()
    {
        // Called from both Awake and SetLessonList, so the filter exists whichever of them runs
        // first.
        if(_filter != null) return;
        
        _filter = new LessonFilter(_wordDictionary, _favoriteData);
        if (TryGetComponent(out LessonFilterDataContainer filterContainer))
        {
            filterContainer.SetValue(_filter);
            // Each time the container pushes the filter, the full list is filtered again.
            filterContainer.Property.Subscribe(OnFilterValueChanged).AddTo(gameObject);
        }
    }

    public void SetLessonList(LessonData[] lessons)
    {
        InitFilterIfNeeded();
        
        _fullLessonList.Value = lessons;
        RefreshLessonList();

        _onInitDone.OnNext(lessons);
    }

    private void RefreshLessonList()
    {        
        // Without a filter the full array is shown unchanged. LessonFilter.Apply returns null for
        // a null array.
        _lessonList.Value = _filter == null ? _fullLessonList.Value : _filter.Apply(_fullLessonList.Value);
    }

    private void OnFilterValueChanged(LessonFilter filter)
    {
        _filter = filter;

        if(_fullLessonList != null) RefreshLessonList();
    }

    public void SelectFirstLesson()
    {
        if (_lessonList.Value != null && _lessonList.Value.Length > 0) SelectLesson(_lessonList.Value[0]);
        else SelectLesson(null);
    }

    /// <summary>
    /// Forces a notification so subscribers react even when the same lesson is selected again.
    /// </summary>
    public void SelectLesson(LessonData lesson) => _selectedLesson.SetValueAndForceNotify(lesson);
}
