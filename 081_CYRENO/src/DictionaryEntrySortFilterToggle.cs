/*
 * A toggle for one sort type paired with one sort order. Turning it on writes both into the shared
 * filter, and a click reapplies the filter a frame later.
 */
using Tools.Enums;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

public class DictionaryEntrySortFilterToggle : BasicToggle, IPointerClickHandler
{
    [SerializeField] private DictionaryEntryFilter.Sorting _sorting;
    [SerializeField] private SortingOrder _sortingOrder;
    private DictionaryEntryFilterDataContainer _filterData;
    protected override void Awake()
    {
        _filterData = GetComponentInParent<DictionaryEntryFilterDataContainer>();
        base.Awake();
    }
    private void OnEnable()
    {
        // The toggle is on only when both the sort type and the order match the filter's current
        // values.
        Toggle.isOn = _sortingOrder == _filterData.Value.SortingOrder && _sorting == _filterData.Value.SortingType;
    }
    protected override void OnValueChanged(bool isEnabled)
    {
        // Turning the toggle off changes nothing, so the sorting stays as it was until another
        // toggle writes new values.
        if (isEnabled)
        {
            _filterData.Value.SetSorting(_sorting);
            _filterData.Value.SetSortingOrder(_sortingOrder);
        }
    }
    //Using this class, we are guaranteed to apply the filter after data was set. 
    public void OnPointerClick(PointerEventData eventData)
    {
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            _filterData.ApplyCurrentFilter();
        });
    }

}
