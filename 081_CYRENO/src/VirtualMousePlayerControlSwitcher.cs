using InputSystemTools;
using InputSystemTools.Binding;
using SteamworksHelper;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Handle the conflicting situation between the mouse directional, gamepad directional and the mouse virtual control on pc.
/// WARNING: also only functional in game scene.
/// </summary>
[RequireComponent(typeof(PlayerMovementController))]
public class VirtualMousePlayerControlSwitcher : MonoBehaviour
{
    /// <summary>
    /// Seconds after the virtual mouse is disabled before Update fires the hide-cursor event a
    /// second time. For example, disabled at 10.0, it fires again on the first frame after 10.25.
    /// </summary>
    private const float DelayForNewVirtualMouseHidingFireEvent = .25f;

    [SerializeField]
    private InputActionReference _toggleVirtualMousePlayerControl;
    [SerializeField]
    private InputActionReference _virtualMouseMoveAction;
    [SerializeField]
    private InputActionReference _playerMoveAction;
    [SerializeField]
    private PlayerInputVariable _playerInput;
    [SerializeField]
    private ControlBindingSaveDataHolder _controlSavedData;
    [SerializeField]
    private BoolReactiveVariable _playerMoveModeDisabledVariable;
    [SerializeField]
    private BoolEventVariable _showCursorEvent;

    /// <summary>
    /// Indicator on when switching between player control and virtual mouse control should be possible.
    /// Special cases mark the situation as non conflicting, such as:
    ///     - You are using the mouse-keyboard scheme
    ///     - Your movement control & virtual mouse control do not share common mapping (currently checking common gamepad buttons/axis)
    /// </summary>
    private bool _isConflictingSituation;
    private PlayerMovementController _playerMovementController;
    /// <summary>
    /// Indicator whether key mapping is conflicting,
    /// IMPORTANT: do not use this in code as it holds no value about which control device is used.
    /// </summary>
    private bool _areControlConflicting;
    private InputControlScheme _lastControlScheme;
    private CancelableAction _cancelableAction;
    /// <summary>
    /// When the game is running on a console or steam deck always assume that the usage of the gamepad is always necessary regardless of last input
    /// </summary>
    private bool _isAlwaysGamepad;
    /// <summary>
    /// Time of the last hide. It stays above 0 while the second hide is armed, and is set to -1
    /// once that hide has fired.
    /// </summary>
    private float _lastShowFiredEvent;

    private bool IsPlayerControlModeEnabled => !_playerMoveModeDisabledVariable.Value;
    private bool IsInVirtualMouseMode => _playerMoveModeDisabledVariable.Value;

    private void Awake()
    {
        _playerMovementController = GetComponent<PlayerMovementController>();
        _isAlwaysGamepad = ConsiderAlwaysAsGamepad();
    }

    private void Start()
    {
        // The toggle action is enabled here and disabled only in OnDestroy, so it keeps working
        // while this component is disabled.
        _toggleVirtualMousePlayerControl.action.Enable();
        RefreshControlConflictCheck();
        _isConflictingSituation = IsConflictingSituation();
        // Initially player movement is always on, and the virtual mouse is on only when the
        // mappings do not conflict.
        EnableVirtualMouseMovement(!_isConflictingSituation);
        EnablePlayerMovement(true);
        _toggleVirtualMousePlayerControl.action.performed += OnTogglePressed;
        // A rebind of all actions or of one saved action can change which paths the two actions
        // share, so the mapping check is rerun.
        Observable.Merge(_controlSavedData.OnAllActionChanged, _controlSavedData.OnActionSaved.Select(x => Unit.Default))
            .Subscribe(_ => 
            {
                RefreshControlConflictCheck();
            })
            .AddTo(gameObject);
    }

    private void OnDisable()
    {
        // Leaves both action sets enabled so that neither input stays blocked after this component
        // stops updating.
        EnableBothSystems();
    }

    private void OnDestroy()
    {
        _toggleVirtualMousePlayerControl.action.performed -= OnTogglePressed;
        _toggleVirtualMousePlayerControl.action.Disable();
    }

    private void Update()
    {
        // Once virtual mouse mode is entered under these conditions, Update leaves it alone. Only
        // the toggle or the cancelable action switches it back.
        if (IsInVirtualMouseMode && IsPlayerMovementPossible())
        {
            return;
        }
        
        // _lastControlScheme starts at its default value, so the first frame with a scheme always
        // reruns the check.
        if (_playerInput.Value != null && _playerInput.Value.user.controlScheme != null && _lastControlScheme != _playerInput.Value.user.controlScheme)
        {
            RefreshControlConflictCheck();
            _lastControlScheme = _playerInput.Value.user.controlScheme.Value;
        }
        
        if (IsConflictingSituation())
        {
            // Only the first conflicting frame forces player control. Later frames only send the
            // delayed second hide, once.
            if (!_isConflictingSituation)
            {
                ToggleVirtualMouseMovement(false);
                _isConflictingSituation = true;
            }
            else
            {
                if (Time.time - _lastShowFiredEvent > DelayForNewVirtualMouseHidingFireEvent && _lastShowFiredEvent > 0)
                {
                    _showCursorEvent.Fire(false);
                    _lastShowFiredEvent = -1;
                }
            }
        }
        else
        {
            // Without a conflict both systems run together. This also ends virtual mouse mode when
            // the conflict disappears.
            if (_isConflictingSituation || IsInVirtualMouseMode)
            {
                EnableBothSystems();
            }
        }
    }

    private void EnableBothSystems()
    {
        EnableVirtualMouseMovement(true);
        EnablePlayerMovement(true);
        _isConflictingSituation = false;
        // The toggle-off entry only applies to virtual mouse mode, so it is dropped here.
        if (_cancelableAction != null)
        {
            CancelableActionStack.Instance.Remove(_cancelableAction, false);
            _cancelableAction = null;
        }
    }

    private void ToggleVirtualMouseMovement(bool enable)
    {
        EnableVirtualMouseMovement(enable);
        EnablePlayerMovement(!enable);
    }

    private void OnTogglePressed(InputAction.CallbackContext context)
    {
        if (IsConflictingSituation())
        {
            // The toggle only enters virtual mouse mode. Leaving it goes through
            // SwitchBackToPlayerMode on the cancel stack. A previous entry is removed first, so at
            // most one is registered.
            if (IsPlayerControlModeEnabled)
            {
                EnableVirtualMouseMovement(true);
                EnablePlayerMovement(false);
                _showCursorEvent.Fire(true);
                if (_cancelableAction != null)
                {
                    CancelableActionStack.Instance.Remove(_cancelableAction, true);
                }
                _cancelableAction = CancelableActionStack.Instance.Add(new CancelableAction(SwitchBackToPlayerMode, "VirtualMouseModeToggleOff"));
            }
        }
        else
        {
            EnableBothSystems();
        }
    }

    private void SwitchBackToPlayerMode()
    {
        EnableVirtualMouseMovement(false);
        EnablePlayerMovement(true);
    }

    private void EnableVirtualMouseMovement(bool enable)
    {
        if (enable)
        {
            _virtualMouseMoveAction.action.Enable();
        }
        else
        {
            _virtualMouseMoveAction.action.Disable();
            _showCursorEvent.Fire(false);
            // Arms the delayed second hide in Update.
            _lastShowFiredEvent = Time.time;
        }
    }

    private void EnablePlayerMovement(bool enable)
    {
        // The shared variable is true while in virtual mouse mode, which IsInVirtualMouseMode
        // reads.
        _playerMoveModeDisabledVariable.SetValue(!enable, false);
        if (enable)
        {
            _playerMoveAction.action.Enable();
        } 
        else
        {
            _playerMoveAction.action.Disable();
        }
    }

    /// <summary>
    /// Indicator on wether the control mode should not be switched automatically.
    /// </summary>
    /// <returns></returns>
    private bool IsConflictingSituation()
    {
        // A conflict needs all three conditions: a shared mapping, a gamepad in use, and
        // IsPlayerMovementPossible.
        return _areControlConflicting && IsCurrentlyUsingGamepad() && IsPlayerMovementPossible();
    }

    private bool ConsiderAlwaysAsGamepad()
    {
        return SteamworkUtils.IsSteamDeck() || Utils.IsConsole(true);
    }

    private bool IsCurrentlyUsingGamepad()
    {
        if (_isAlwaysGamepad)
        {
            return true;
        }
        return _playerInput.Value != null && _playerInput.Value.IsGamepadCurrentControl();
    }

    private bool IsPlayerMovementPossible()
    {
        return _playerMovementController.IsMovementPossible() && !_playerMovementController.IsInUIContext();
    }

    /// <summary>
    /// Recheck common control mapping. IMPORTANT: this should also be done when current control device (scheme) changes (gamepad, keyboard/mouse...).
    /// </summary>
    private void RefreshControlConflictCheck()
    {
        _areControlConflicting = IsControlMappingConflicting();
    }

    private bool IsControlMappingConflicting()
    {
        // When a gamepad is always assumed, only gamepad controls are compared. Otherwise controls
        // from every device count.
        return ShareCommonControl(_playerMoveAction.action, _virtualMouseMoveAction.action, _isAlwaysGamepad);
    }

    /// <summary>
    /// Check if two inputs share common control under the path <see cref="InputControl.path"/>.
    /// </summary>
    private static bool ShareCommonControl(InputAction actionA, InputAction actionB, bool checkOnlyForGamepad)
    {
        if (actionA == null || actionB == null) { return false; }
        
        foreach (InputControl a in actionA.controls)
        {
            // Any single exact path match between the two actions counts as a conflict, for
            // example both bound to the gamepad left stick.
            if (checkOnlyForGamepad && a.device is not Gamepad)
            {
                continue;
            }

            var pathA = a.path;
            if (pathA != null)
            {
                foreach (InputControl b in actionB.controls)
                {
                    if (checkOnlyForGamepad && b.device is not Gamepad)
                    {
                        continue;
                    }

                    if (pathA == b.path)
                    {
                        return true;
                    }
                }
            }
        }
        
        return false;
    }
}
