/*
 * At start, warns the player once the number of new words learnt today reaches the configured
 * daily review number. The warning is skipped if the option is off, a player-related action
 * sequence is running, or the save data says the advice popup can't be shown. The warning lets the
 * player keep playing or quit. Quitting opens a second confirmation popup whose confirm action
 * notifies game exit.
 */
using Popups;
using TextTools;
using Tools;
using UnityEngine;

public class LearntTooMuchWarningDisplayer : MonoBehaviour
{
    [SerializeField] private LearningWordsSaveDataHolder _learningWordSavedData;
    
    [Header("Warning Popup")]
    [SerializeField] private PopupBlueprint _warningPopup;
    [SerializeField] private Sprite _senseiImage;
    [SerializeField] private GameText _warningDescription;
    [SerializeField] private GameText _quitTheGame;
    [SerializeField] private GameText _continueToPlay;
    [SerializeField] private string _wordCountStyle;

    [Header("Exit Game Popup")] 
    [SerializeField] private PopupBlueprint _exitGamePopup;
    [SerializeField] private GameText _exitGameDescription;
    [SerializeField] private GameText _yes;
    [SerializeField] private GameText _no;
    
    private void Start()
    {
        if (!GameOptions.Instance.DisplayLearntTooMuchWarning.Value)
            return;
        var numberOfWordsLearntToday = _learningWordSavedData.GetNewWordsLearntTodayCount();
        if (ShouldShow(numberOfWordsLearntToday))
            ShowPopup(numberOfWordsLearntToday);
    }

    private bool ShouldShow(int numberOfWordsLearntToday)
    {
        if (ActionSequence.ActionSequenceEvents.Instance.IsActionSequenceRelatedToPlayerRunning)
            return false;
        // Inclusive threshold: with a daily number of 20, exactly 20 new words today already
        // triggers the warning.
        return _learningWordSavedData.CanShowRestAdvicePopup() && 
               numberOfWordsLearntToday >= GameOptions.Instance.NumberOfReviewPerDay.Value;
    }

    private void ShowPopup(int numberOfWordsLearntToday)
    {
        // Marked before the popup is built, so the warning counts as shown whatever the player
        // then chooses.
        _learningWordSavedData.MarkAdvicePopupAsShown();
        
        PopupManager.Instance.Create(_warningPopup)
            .SetImage(_senseiImage)
            .SetDescription(_warningDescription.Replace("#VALUE",numberOfWordsLearntToday.ToString().WithStyle(_wordCountStyle)))
            .SetCancelButtonText(_continueToPlay)
            .SetConfirmationButtonText(_quitTheGame)
            .SetClosePopupOnConfirmation(false)
            .SetClosePopupOnBackground(false)
            .SetConfirmAction(ShowExitGameConfirmationPopup)
            .Show();
    }
    
    private void ShowExitGameConfirmationPopup()
    {
        PopupManager.Instance.Create(_exitGamePopup)
            .SetDescription(_exitGameDescription)  
            .SetCancelButtonText(_no)
            .SetConfirmationButtonText(_yes)
            .SetConfirmAction(() => Utils.NotifyExitGame())
            .Show();
    }
}
