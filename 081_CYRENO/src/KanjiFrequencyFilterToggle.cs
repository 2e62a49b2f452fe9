/*
 * One toggle per frequency rating. Its label shows the rating as plus signs, and the toggle hides
 * itself when no loaded kanji has that rating. Switching it on or off only edits the shared filter
 * in place. The filter is applied on the frame after a click, so that change is already recorded
 * when the filter runs again.
 */
using System.Linq;
using UITools;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

public class KanjiFrequencyFilterToggle : BasicToggle, IPointerClickHandler
{
    [SerializeField] private int _frequency;
    private KanjiFilterDataContainer _filterData;

    protected override void Awake()
    {
        GetComponentInChildren<TMP_Text>(true).SetText(KanjiEntryUtils.GetKanjiFrequencyDisplayText(_frequency));
        _filterData = GetComponentInParent<KanjiFilterDataContainer>();
        GetComponentInParent<KanjidexExistingFilterDataContainer>().ExistingFrequencies.Subscribe(OnFrequencyChanged).AddTo(gameObject);
        base.Awake();
    }

    private void OnFrequencyChanged(int[] frequencies)
    {
        // ReactiveProperty sends its current value when subscribed, so the toggle starts hidden
        // while the list is still null.
        var isPresent = frequencies != null && frequencies.Contains(_frequency);
        gameObject.SetActive(isPresent);
    }

    private void OnEnable()
    {
        // Resyncs the toggle each time it is shown, for example after OnFrequencyChanged has
        // hidden it and shown it again.
        var shouldBeOn = _filterData.Value.Frequencies.Contains(_frequency);
        SetIsOnSafe(shouldBeOn);
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        if (isEnabled)
        {
            _filterData.Value.AddFrequency(_frequency);
        }
        else
        {
            _filterData.Value.RemoveFrequency(_frequency);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Waiting one frame lets OnValueChanged from the same click reach the filter before it is
        // applied.
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            _filterData.ApplyCurrentFilter();
        });
    }
}
