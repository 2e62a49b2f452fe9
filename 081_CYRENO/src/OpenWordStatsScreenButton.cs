/*
 * Button that records which learning status, or all of them, to show, then opens the stats screen
 * with replace.
 */
using Localization;
using UITools;
using UIFlow;
using UnityEngine;

public class OpenWordStatsScreenButton : BasicButton, ILearningStatus
{
    [SerializeField]
    private bool _allStatus;

    [SerializeField]
    private LearningStatus _status;

    [SerializeField]
    private UIScreen _statsScreen;

    [SerializeField]
    private WordLearnStatusSelectionVariable _statusVariable;

    public LearningStatus LearningStatus => _status;

    protected override void ClickAction()
    {
        // The selection is written before the screen opens, so components that read the variable
        // on enable, such as WordLearnStatusDropdown, already see it.
        _statusVariable.SetSelectAll(_allStatus);
        _statusVariable.SetLearningStatus(_status);
        _statsScreen.OpenWithReplace();
    }
}
