/*
 * Toggle that adds or removes one stroke count, read from the sibling ReactiveIntDataContainer, in
 * the shared radical filter. Its on state is synced from the filter whenever the stroke value
 * changes, and its own value changes edit the filter's stroke-count list. A click re-applies the
 * filter one frame later. A stroke value of 0 is treated as unassigned, and in that case the
 * toggle neither reads nor writes the filter.
 */
using Japanese;
using System;
using System.Linq;
using Tools;
using TMPro;
using UITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

[RequireComponent(typeof(ReactiveIntDataContainer))]
public class KanjiRadicalStrokeCountFilterToggle : BasicToggle, IPointerClickHandler
{
    KanjiRadicalFilterDataContainer _filterData;

    ReactiveIntDataContainer _intData;
    /// <summary>
    /// The stroke count is read live from the int container, so if a cell is reused for another
    /// count, the toggle edits that new count.
    /// </summary>
    int StrokeCount => _intData.Value;

    protected override void Awake()
    {
        _filterData = GetComponentInParent<KanjiRadicalFilterDataContainer>();
        _intData = GetComponent<ReactiveIntDataContainer>();
        base.Awake();
    }

    void Start()
    {
        _intData.Property.Subscribe(OnDataChanged).AddTo(gameObject);
    }

    void OnDataChanged(int stroke)
    {
        // 0 means no stroke count is assigned yet, so the toggle state is left as it is.
        if(stroke == 0)
        {
            return;
        }

        // The on state reflects the filter's current selection, so a recycled toggle shows whether
        // its new count is already selected.
        var isOn = _filterData.Value.StrokeCounts.Contains(stroke);
        SetIsOnSafe(isOn);
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        if(StrokeCount == 0)
        {
            return;
        }

        if(isEnabled)
        {
            // AddStrokeCount ignores duplicates, so turning the toggle on twice still leaves a
            // single entry.
            _filterData.Value.AddStrokeCount(StrokeCount);
        }
        else
        {
            _filterData.Value.RemoveStrokeCount(StrokeCount);
        }
    }

    // Make the filter refresh after the frame has rendered, so the list updates after the toggle OnSelect/OnDeselect animations are done
    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the filter edit happens at toggle time; the list is filtered again on the next
        // frame.
        _ = Observable.TimerFrame(1).Subscribe(_ =>
        {
            _filterData.ApplyCurrentFilter();
        });
    }
}
