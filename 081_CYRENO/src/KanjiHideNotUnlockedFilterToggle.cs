/*
 * Keeps a toggle and the parent filter's HideNotUnlocked flag in step: enabling copies the flag
 * into the toggle, value changes write back to it, and each click reapplies the filter one frame
 * later.
 */
using UITools;
using UnityEngine.EventSystems;
using UniRx;

public class KanjiHideNotUnlockedFilterToggle : BasicToggle, IPointerClickHandler
{
    KanjiFilterDataContainer _filterData;

    protected override void Awake()
    {
        base.Awake();
        _filterData = GetComponentInParent<KanjiFilterDataContainer>();
    }

    private void OnEnable()
    {
        SetIsOnSafe(_filterData.Value.HideNotUnlocked);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        //ListContentChanger側でToggleの値を参照しているので
        //フレーム内では反映が間に合わない、ので1フレーム遅延させる。
        Observable.TimerFrame(1)
                  .Subscribe(_ => _filterData.ApplyCurrentFilter());
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        _filterData.Value.SetHideNotUnlocked(isEnabled);
    }
}
