/*
 * Builds one pooled toggle per existing stroke count and keeps each toggle in sync with the shared
 * kanji filter's stroke list. The instantiator subscribes, only while it is enabled, to the
 * existing stroke counts. On every change it releases all pooled toggles and hands out one per
 * count in ascending order. Each toggle reads its stroke count from a sibling integer container.
 * When that value changes, the toggle copies its on state from the filter. When the user flips it,
 * the toggle adds that count to the filter or removes it, and it re-filters one frame after a
 * click.
 */
using System.Linq;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ReactiveIntDataContainer))]
public class KanjiStrokeCountFilterToggle : BasicToggle, IPointerClickHandler
{
  private KanjiFilterDataContainer _filterData;
  private ReactiveIntDataContainer _intData;
  private int StrokeCount => _intData.Value;

  protected override void Awake()
  {
    _filterData = GetComponentInParent<KanjiFilterDataContainer>();
    _intData = GetComponent<ReactiveIntDataContainer>();
    base.Awake();
  }

  private void Start()
    => _intData.Property.Subscribe(OnDataChanged).AddTo(this.gameObject);

  private void OnDataChanged(int stroke)
  {
    // Zero is treated as no stroke count assigned, so it neither syncs the toggle nor, below,
    // changes the filter.
    if (stroke == 0) return;

    bool isOn = _filterData.Value.StrokeCounts.Contains(stroke);
    this.SetIsOnSafe(isOn);

  }

  protected override void OnValueChanged(bool isEnabled)
  {
    if (StrokeCount == 0) return;

    if (isEnabled) _filterData.Value.AddStrokeCount(StrokeCount);
    else _filterData.Value.RemoveStrokeCount(StrokeCount);
  }

  public void OnPointerClick(PointerEventData eventData) => Observable.TimerFrame(1).Subscribe(_ => _filterData.ApplyCurrentFilter());
}

[RequireComponent(typeof(PrefabBasedPoolHandler))]
public class KanjiStrokeCountFilterToggleInstantier : MonoBehaviour
{
  private readonly SerialDisposable _disposable = new();
  private PrefabBasedPoolHandler _pool;

  private void Awake()
  {
    _disposable.AddTo(this.gameObject);
    _pool = GetComponent<PrefabBasedPoolHandler>();
  }

  /// <summary>
  /// The SerialDisposable holds one subscription at a time. It is renewed on each enable and
  /// disposed on disable, so a disabled instantiator does not rebuild toggles.
  /// </summary>
  private void OnEnable()
    => _disposable.Disposable = GetComponentInParent<KanjidexExistingFilterDataContainer>().ExistingStrokeCounts.Subscribe(OnStrokeCountChanged);

  private void OnDisable()
    => _disposable.Disposable?.Dispose();

  private void OnStrokeCountChanged(int[] strokes)
  {
    // Every active toggle is released first, so a stroke count that has disappeared from the list
    // loses its toggle.
    _pool.ReleaseActiveElements();
    foreach (int stroke in strokes.OrderBy(s => s))
    {
      var toggle = _pool.Get();
      toggle.GetComponent<ReactiveIntDataContainer>().SetValue(stroke, false);
      // Counts are visited in ascending order and each toggle's sibling index is its stroke count.
      // For example, counts 3 and 1 are placed as 1 and then 3.
      toggle.transform.SetSiblingIndex(stroke);
    }
  }
}
