/*
 * A toggle that controls either the filter's grammar flag or its vocabulary flag, as chosen by
 * _isGrammar. A click reapplies the filter a frame later.
 */
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

public class IsGrammarFilterToggle : BasicToggle, IPointerClickHandler
{
    [SerializeField] private bool _isGrammar = false;
    private DictionaryEntryFilterDataContainer _filterData;
    protected override void Awake()
    {
        _filterData = GetComponentInParent<DictionaryEntryFilterDataContainer>();
        base.Awake();
    }
    private void OnEnable()
    {
        bool value = _isGrammar ? _filterData.Value.IsGrammar : _filterData.Value.IsVocabulary;
        // The toggle is synced from the filter on each enable, using SetIsOnSafe.
        SetIsOnSafe(value);
    }
    protected override void OnValueChanged(bool isEnabled)
    {
        if (_isGrammar)
        {
            _filterData.Value.SetIsGrammar(isEnabled);
        }
        else
        {
            _filterData.Value.SetIsVocabulary(isEnabled);
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Waiting one frame lets OnValueChanged write the flag before the filter is applied.
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            _filterData.ApplyCurrentFilter();
        });
    }

}
