/*
 * Handles back and exit-game input every frame, but ignores both while a tutorial or an
 * unskippable player action sequence is running. A back press first tries to cancel the last
 * cancelable action and then to close the top screen of the stack. If neither succeeds and the
 * exit key is also down, an exit confirmation popup appears. An exit press on its own opens that
 * popup only when the screen stack is empty.
 */
using ActionSequence;
using InputSystemTools;
using Popups;
using Tools;
using Tutorial;
using UIFlow;
using UnityEngine;
using UnityEngine.InputSystem;

public class BackActionHandler : MonoBehaviour, IControlMapper
{
    [SerializeField]
    private UIScreenStack _stack;
    [SerializeField]
    private InputActionReference _backAction;
    [SerializeField]
    private InputActionReference _exitGameAction;
    [SerializeField]
    private bool _exitOnlyNotified;

    [Header("Popup")]
    [SerializeField]
    private PopupBlueprint _exitGamePopup;
    [SerializeField]
    private GameText _description;
    [SerializeField]
    private GameText _yes;
    [SerializeField]
    private GameText _no;

    public InputActionReference ActionRef => _backAction;
    
    /// <summary>
    /// Both actions are enabled at start, because an Input System action reports no input until it
    /// is enabled.
    /// </summary>
    private void Start()
    {
        _backAction.action.Enable();
        _exitGameAction.action.Enable();
    }

    private void Update()
    {
        if (IsTutorialRunning())
        {
            return;
        }
        
        if (IsUnskipableActionSequenceRunning())
        {
            return;
        }
        
        var isBackKeyPressed = InputUtils.IsBackActionPressed(_backAction);
        var isExitGameKeyPressed = InputUtils.IsBackActionPressed(_exitGameAction);
        
        if (isBackKeyPressed)
        {
            // When both keys fire in the same frame, back wins; the exit popup appears only if
            // back found nothing to cancel or close.
            var backActionDone = BackAction();
            if (!backActionDone && isExitGameKeyPressed)
            {
                ShowExitGamePopup();
            }
        }
        else if (isExitGameKeyPressed
            && _stack.Count == 0)
        {
            ShowExitGamePopup();
        }
    }

    /// <summary>
    /// Cancelable actions are tried before the screen stack, so an open action is undone without
    /// closing the screen beneath it. The method returns the stack's result only when nothing was
    /// cancelled.
    /// </summary>
    private bool BackAction()
    {
        if(CancelableActionStack.Instance.CancelLastAction())
        {
            return true;
        }
        return _stack.CloseLast(isReplace: false, isBack: true);
    }

    private void ShowExitGamePopup()
    {
        MonoSingleton<PopupManager>.Instance
        .Create(_exitGamePopup)
        .SetDescription(_description)
        .SetConfirmationButtonText(_yes)
        .SetCancelButtonText(_no)
        .SetConfirmAction(
            () => {
                Utils.ExitGame(_exitOnlyNotified);
            }
        ).Show();
    }
    
    private bool IsTutorialRunning()
    {
        // A missing tutorial manager counts as no tutorial running, so input is not blocked.
        if (SingletonFromAsset<TutorialManager>.Instance == null)
        {
            return false;
        }
        return SingletonFromAsset<TutorialManager>.Instance.IsTutorialRunning;
    }

    private bool IsUnskipableActionSequenceRunning()
    {
        return ActionSequenceEvents.Instance.IsThereAnyUnskippableActionSequenceRelatedToPlayer();
    }
}
