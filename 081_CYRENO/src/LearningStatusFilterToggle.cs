/*
 * A toggle for one LearningStatus in the shared filter. It is shown only when some existing status
 * contains its flag. When it gets hidden while its status is still in the filter, it removes the
 * status and reapplies the filter at once. It also exposes its status through ILearningStatus, so
 * child views can read it.
 */
using System.Collections.Generic;
using System.Linq;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

public class LearningStatusFilterToggle : BasicToggle, IPointerClickHandler, ILearningStatus
{
    [SerializeField] private LearningStatus _learningStatus;
    private DictionaryEntryFilterDataContainer _filterData;
    public LearningStatus LearningStatus => _learningStatus;

    protected override void Awake()
    {
        _filterData = GetComponentInParent<DictionaryEntryFilterDataContainer>();
        base.Awake();

    }

    private void Start()
    {
        GetComponentInParent<DictionaryEntryExistingsFilterDataContainer>()
        .ExistingLearningStatus.Subscribe(OnLearningStatusChanged)
        .AddTo(gameObject);
    }
    private void OnLearningStatusChanged(LearningStatus[] status)
    {
        bool should = ShouldShow(status);
        gameObject.SetActive(should);

        // A hidden toggle must not leave its status filtering the list, since the user could no
        // longer turn it off.
        if (!should && IsFilterDataActive())
        {
            ForceDisable();
        }
    }

    /// <summary>
    /// The filter is applied at once here instead of a frame later, because no click is in
    /// progress.
    /// </summary>
    private void ForceDisable()
    {
        SetIsOnSafe(false);
        _filterData.Value.RemoveLearningStatus(_learningStatus);
        _filterData.ApplyCurrentFilter();
    }

    private void OnEnable()
    {
        SetIsOnSafe(IsFilterDataActive());
    }

    private bool IsFilterDataActive()
    {
        return _filterData.Value.LearningStatusList.Contains(_learningStatus);
    }

    private bool ShouldShow(IEnumerable<LearningStatus> status)
    {
        // HasFlag is true when every bit of this toggle's status is set in s. A toggle for flag A
        // therefore shows for an existing status of A, or A combined with other flags. A null
        // array hides the toggle.
        return status != null && status.Any(s => s.HasFlag(_learningStatus));
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        if (isEnabled)
        {
            _filterData.Value.AddLearningStatus(_learningStatus);
        }
        else
        {
            _filterData.Value.RemoveLearningStatus(_learningStatus);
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
