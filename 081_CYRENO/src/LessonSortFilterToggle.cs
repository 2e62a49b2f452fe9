/*
 * Toggle for one pair of sort type and sort order in the lesson filter. Turning it on writes both
 * values into the filter, and a click applies the filter one frame later.
 */
using UnityEngine.EventSystems;
using UniRx;
using TextTools;
using UnityEngine.UI;
using UITools;
using UnityEngine;

public class LessonSortFilterToggle : BasicToggle, IPointerClickHandler
{
    [SerializeField] LessonFilter.Sorting _sorting = default;
    [SerializeField] Tools.Enums.SortingOrder _sortingOrder = default;

    LessonFilterDataContainer _filterData;

    protected override void Awake()
    {
        _filterData = GetComponentInParent<LessonFilterDataContainer>();
        base.Awake();
    }

    void OnEnable()
    {
        // On only when both the filter's sort order and its sort type match this toggle's pair.
        Toggle.isOn = _sortingOrder == _filterData.Value.SortingOrder && _sorting == _filterData.Value.SortingType;
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        // Turning off changes nothing; the sorting stays until another toggle sets a new one.
        if (isEnabled)
        {
            _filterData.Value.SetSorting(_sorting);
            _filterData.Value.SetSortingOrder(_sortingOrder);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Observable.TimerFrame(1)
            .Subscribe(_ => _filterData.ApplyCurrentFilter());
    }
}
