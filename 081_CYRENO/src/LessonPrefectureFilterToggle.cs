/*
 * Toggle for one prefecture in the lesson filter. It stays active only while its prefecture is in
 * the existing list, and rechecks when either the list or its own prefecture changes. On enable it
 * syncs its state from the current filter. Toggling adds or removes the prefecture, and a click
 * applies the filter one frame later.
 */
using System.Linq;
using UnityEngine.EventSystems;
using UniRx;
using UITools;
using UnityEngine;


[RequireComponent(typeof(PrefectureDataContainer))]
sealed class LessonPrefectureFilterToggle : BasicToggle, IPointerClickHandler
{
    LessonFilterDataContainer _filterData;
    LessonExistingFiltersDataContainer _existingFiltersData;
    PrefectureDataContainer _data;

    PrefectureData Prefecture => _data.Property.Value;

    protected override void Awake()
    {
        _data = GetComponent<PrefectureDataContainer>();
        _filterData = GetComponentInParent<LessonFilterDataContainer>();
        _existingFiltersData = GetComponentInParent<LessonExistingFiltersDataContainer>();

        
        _existingFiltersData.ExistingPrefectures
            .Subscribe(OnExistingPrefecturesChanged)
            .AddTo(gameObject);

        _data.Property
          .Subscribe(_ => OnDataChanged())
          .AddTo(gameObject);

        base.Awake();
    }

    void OnDataChanged()
    {
        OnExistingPrefecturesChanged(_existingFiltersData.ExistingPrefectures.Value);
    }

    void OnExistingPrefecturesChanged(PrefectureData[] prefectures)
    {
        // When this reactivates the object, OnEnable runs again and resyncs the toggle with the
        // filter.
        var value = prefectures != null && prefectures.Contains(_data.Property.Value);
        gameObject.SetActive(value);
    }

    void OnEnable()
    {
        var isPrefectureActive = _filterData.Value.Prefectures.Contains(Prefecture);
        SetIsOnSafe(isPrefectureActive);
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        if (isEnabled)
        {
            _filterData.Value.AddPrefecture(Prefecture);
        }
        else
        {
            _filterData.Value.RemovePrefecture(Prefecture);
        }
    }

    /// <summary>
    /// The one-frame delay places the apply after this frame's value-change handling.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Observable.TimerFrame(1)
            .Subscribe(_ => _filterData.ApplyCurrentFilter());
    }
}
