/*
 * Lets the back input leave a running battle. Update polls the back action each frame, but acts
 * only while the battle runs and the battle screen is the top of the UI stack, so any screen
 * opened above it blocks the exit. In the Test state the player must confirm in a popup, and
 * confirming flees the battle. In any other state the battle is finished directly.
 */
using InputSystemTools;
using Popups;
using Tools;
using Tools.Extensions;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(BattleDataContainer))]
public class BattleExitWithBackHandler : MonoBehaviour
{
    [SerializeField] private PopupBlueprint _confirmationPopup;
    [SerializeField] private GameText _confirmationText;
    [SerializeField] private GameText _yes;
    [SerializeField] private GameText _no;
    [SerializeField] private InputActionReference _backAction;
    [SerializeField] private UIScreenStack _stack;
    [SerializeField] private UIScreen _battleScreen;
    
    private BattleDataContainer _battleData;

    private void Awake()
    {
        _battleData = GetComponent<BattleDataContainer>();
    }

    private void Start()
    {
        // The referenced action is enabled here so that its presses can be read in Update.
        _backAction.action.Enable();
    }

    private void Update()
    {
        if (!_battleData.IsRunning)
        {
            return;
        }
        
        if (InputUtils.IsBackActionPressed(_backAction) && IsElligible())
        {
            if (_battleData.BattleStateProp.Value == BattleState.Test)
            {
                ShowConfirmationDuringTest();
            }
            else
            {
                EndBattle();
            }
        }
    }

    private bool IsElligible()
    {
        return _stack.GetLast() == _battleScreen;
    }

    private void ShowConfirmationDuringTest()
    {
        // The popup is created one frame later, so it does not exist yet in the frame in which the
        // back press was read.
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            MonoSingleton<PopupManager>.Instance.Create(_confirmationPopup)
                .SetDescription(_confirmationText)
                .SetCancelButtonText(_no)
                .SetConfirmationButtonText(_yes)
                .SetConfirmAction(LoseBattle)
                .Show();
        });
    }

    private void EndBattle()
    {
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            _battleData.FinishBattle();
        });
    }

    private void LoseBattle()
    {
        _battleData.FleeBattle();
    }
}
