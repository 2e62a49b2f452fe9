/*
 * A toggle for one mastery level in the dictionary filter. It labels itself with its level and
 * stays active only while that level is among the existing masteries. Toggling it adds the level
 * to the parent filter data or removes it. The filter is applied one frame after a click, and
 * applied at once when a selected level disappears.
 */
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UITools;

public class MasteryFilterToggle : BasicToggle, IPointerClickHandler
{
    [SerializeField] private int _mastery;

    private DictionaryEntryFilterDataContainer _filterData;

    protected override void Awake()
    {
        // _filterData has to be set before subscribing, because OnMasteriesChanged reads it if the
        // stream emits straight away.
        _filterData = GetComponentInParent<DictionaryEntryFilterDataContainer>();
        GetComponentInChildren<TMP_Text>().text = _mastery.ToString();
        GetComponentInParent<DictionaryEntryExistingsFilterDataContainer>()
            .ExistingMasteries
            .Subscribe(OnMasteriesChanged)
            .AddTo(gameObject);
        base.Awake();
    }

    private void OnMasteriesChanged(int[] masteries)
    {
        bool isActive = masteries != null && masteries.Contains(_mastery);
        gameObject.SetActive(isActive);
        // When a level that is still selected stops existing, it is cleared and the filter is
        // applied again so that no hidden toggle keeps filtering.
        if (!isActive && IsFilterDataActive())
        {
            ForceDisable();
        }
    }

    private void ForceDisable()
    {
        SetIsOnSafe(false);
        _filterData.Value.RemoveMastery(_mastery);
        _filterData.ApplyCurrentFilter();
    }

    private void OnEnable()
    {
        // The on state is taken from the filter data each time the object is enabled, so the
        // toggle matches filters changed while it was inactive.
        SetIsOnSafe(IsFilterDataActive());
    }

    private bool IsFilterDataActive()
    {
        return _filterData.Value.Masteries.Contains(_mastery);
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        if (isEnabled)
        {
            _filterData.Value.AddMastery(_mastery);
        }
        else
        {
            _filterData.Value.RemoveMastery(_mastery);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Waiting one frame lets the toggle's own value change, and with it AddMastery or
        // RemoveMastery, finish before the filter is applied.
        Observable.TimerFrame(1)
            .Subscribe(_ => _filterData.ApplyCurrentFilter());
    }
}
