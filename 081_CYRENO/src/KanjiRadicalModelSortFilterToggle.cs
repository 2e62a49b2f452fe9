/*
 * Toggle for one pair of sort type and sort order in the radical list. When it is enabled it shows
 * as on if the shared filter already uses its pair. Turning it on writes the pair into the filter,
 * which also persists it. A click then re-applies the filter one frame later, so editing the
 * filter and refreshing the list are separate steps.
 */
using Tools.Enums;
using UITools;
using UniRx;
using UnityEngine.EventSystems;

public class KanjiRadicalModelSortFilterToggle : BasicToggle, IPointerClickHandler
{
    [UnityEngine.SerializeField]
    KanjiRadicalModelFitler.Sorting _sorting;
    [UnityEngine.SerializeField]
    SortingOrder _sortingOrder;

    KanjiRadicalFilterDataContainer _filterData;

    protected override void Awake()
    {
        _filterData = GetComponentInParent<KanjiRadicalFilterDataContainer>();
        base.Awake();
    }

    void OnEnable()
    {
        // Both the sort type and the sort order must match, so only the toggle for the active pair
        // shows as on.
        Toggle.isOn = _sortingOrder == _filterData.Value.SortingOrder && _sorting == _filterData.Value.SortingType;
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        // Turning the toggle off changes nothing; only the toggle being turned on sets the sort.
        if(isEnabled)
        {
            _filterData.Value.SetSorting(_sorting);
            _filterData.Value.SetSortingOrder(_sortingOrder);
        }
    }

    // Make the filter refresh after the frame has rendered, so the list updates after the toggle OnSelect/OnDeselect animations are done
    public void OnPointerClick(PointerEventData eventData)
    {
        // The frame timer completes after a single emission, and the filter is republished then
        // through ApplyCurrentFilter.
        _ = Observable.TimerFrame(1).Subscribe(_ =>
        {
            _filterData.ApplyCurrentFilter();
        });
    }
}
