/*
 * Radio-style toggle that picks one sort type and order on the shared kanji filter. Its on state
 * is refreshed from the filter each time it is enabled.
 */
using Tools;
using Tools.Enums;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KanjiModelSortFilterToggle : BasicToggle, IPointerClickHandler
{
  [SerializeField] private KanjiModelFitler.Sorting _sorting = KanjiModelFitler.Sorting.Index;
  [SerializeField] private SortingOrder _sortingOrder = SortingOrder.Asc;

  private KanjiFilterDataContainer _filterData;

  protected override void Awake()
  {
    _filterData = GetComponentInParent<KanjiFilterDataContainer>();
    base.Awake();
  }

  private void OnEnable()
    => Toggle.isOn = _sortingOrder == _filterData.Value.SortingOrder && _sorting == _filterData.Value.SortingType;

  /// <summary>
  /// Only switching on writes to the filter. Switching off leaves the current sorting as it is.
  /// </summary>
  protected override void OnValueChanged(bool isEnabled)
  {
    if (isEnabled)
    {
      _filterData.Value.SetSorting(_sorting);
      _filterData.Value.SetSortingOrder(_sortingOrder);
    }
  }

  /// <summary>
  /// The re-filter runs one frame later, so the value change from the same click has already
  /// updated the sorting.
  /// </summary>
  public void OnPointerClick(PointerEventData eventData) => UniRx.Observable.TimerFrame(1).Subscribe(_ => _filterData.ApplyCurrentFilter());
}
