/*
 * A toggle for one JLPT level string. It is shown only when that level exists in the data and adds
 * or removes the level in the shared filter. A click reapplies the filter a frame later.
 */
using System.Linq;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

public class JLPTFilterToggle : BasicToggle, IPointerClickHandler
{
    [SerializeField] private string _jlpt;
    private DictionaryEntryFilterDataContainer _filterData;
    protected override void Awake()
    {
        _filterData = GetComponentInParent<DictionaryEntryFilterDataContainer>();
        // This subscription is made in Awake and lasts until destruction, so the toggle keeps
        // showing or hiding itself even while inactive.
        GetComponentInParent<DictionaryEntryExistingsFilterDataContainer>()
        .ExistingJLPTLevels.Subscribe(OnJLPTLevelsChanged)
        .AddTo(gameObject);
        base.Awake();
    }
    private void OnJLPTLevelsChanged(string[] levels)
    {
        // A null array, or one without this level, hides the toggle.
        bool show = levels != null && levels.Contains(_jlpt);
        gameObject.SetActive(show);
    }
    private void OnEnable()
    {
        // Each time the toggle becomes active, its state is read back from the filter's level
        // list.
        bool value = _filterData.Value.JLPTLevels.Contains(_jlpt);
        SetIsOnSafe(value);
    }
    protected override void OnValueChanged(bool isEnabled)
    {
        if (isEnabled)
        {
            _filterData.Value.AddJlpt(_jlpt);
        }
        else
        {
            _filterData.Value.RemoveJLPT(_jlpt);
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // One frame of delay lets OnValueChanged update the level list before the filter is
        // applied.
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            _filterData.ApplyCurrentFilter();
        });
    }

}
