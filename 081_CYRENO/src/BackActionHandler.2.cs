/*
 * Each frame, reads a back action and an exit action and turns them into closing the top UI screen
 * or asking to quit. The back action closes the last screen on the stack. The exit action shows a
 * confirmation popup only if a simultaneous back press closed nothing, or if nothing is pressing
 * back and the stack is already empty. Frames where a tutorial or an unskippable player action
 * sequence is running are ignored entirely.
 */
using InputSystemTools;
using UIFlow;
using Tools;
using UnityEngine;
using Popups;
using UnityEngine.InputSystem;
using UnityEngine.Events;

public class BackActionHandler : MonoBehaviour, IControlMapper
{
    [SerializeField]
    private UIScreenStack _stack = null;

    [SerializeField]
    private InputActionReference _backAction = null;

    [SerializeField]
    private InputActionReference _exitGameAction = null;

    [SerializeField]
    private bool _exitOnlyNotified = false;

    [Header("Popup")]
    [SerializeField]
    private PopupBlueprint _exitGamePopup = null;

    [SerializeField]
    private GameText _description = null;

    [SerializeField]
    private GameText _yes = null;

    [SerializeField]
    private GameText _no = null;

    public InputActionReference ActionRef => _backAction;

    private void Start()
    {
        // Enabled once here, because Update only polls these actions through InputUtils and
        // disabled Input System actions report no presses.
        _backAction.action.Enable();
        _exitGameAction.action.Enable();
    }

    private void Update()
    {
        // Both guards return before any input is read, so presses made during those frames are
        // dropped rather than handled later.
        if (IsTutorialRunning())
            return;

        if (IsUnskipableActionSequenceRunning())
            return;

        var backButtonIsPressed = InputUtils.IsBackActionPressed(_backAction);
        var exitGameIsPressed = InputUtils.IsBackActionPressed(_exitGameAction);

        if (backButtonIsPressed)
        {
            // When back and exit are pressed together, the popup appears only if there was no
            // screen to close; if a screen closed, the exit press is ignored this frame.
            if (!BackAction() && exitGameIsPressed)
                ShowExitGamePopup();
        }
        else if(exitGameIsPressed && _stack.Count == 0) // If nothing left to close, we can display the popup directly
            ShowExitGamePopup();
    }

    private bool BackAction()
    {
        return _stack.CloseLast();
    }

    private void ShowExitGamePopup()
    {
        MonoSingleton<PopupManager>.Instance.Create(_exitGamePopup)
            .SetDescription(_description)
            .SetCancelButtonText(_no)
            .SetConfirmationButtonText(_yes)
            .SetConfirmAction(new UnityAction(() => Utils.ExitGame(_exitOnlyNotified)))
            .Show();
    }

    private bool IsTutorialRunning() =>
        SingletonFromAsset<Tutorial.TutorialManager>.Instance != null && SingletonFromAsset<Tutorial.TutorialManager>.Instance.IsTutorialRunning;

    private bool IsUnskipableActionSequenceRunning() =>
        ActionSequence.ActionSequenceEvents.Instance.IsThereAnyUnskippableActionSequenceRelatedToPlayer();
}
