/*
 * Switches a virtual gamepad-driven mouse on and off and publishes that state. Start enables the
 * action asset and schedules Init two frames later. Init records the cursor mode, raises IsInit
 * and starts listening to stick input and to a per-frame inactivity check. Stick movement
 * auto-enables the mouse, and ten seconds without movement disable it again, but only when it was
 * auto-enabled.
 */
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

[RequireComponent(typeof(VirtualMouseInput))]
public class VirtualMouseEnabler : MonoBehaviour
{
    [SerializeField] 
    InputActionReference _moveVirtualMouseAction;
    [SerializeField]
    InputActionAsset _virtualMouseActions;
    [SerializeField]
    Image _cursor;
    
    VirtualMouseInput _virtualMouse;
    bool _isUsingSoftwareCursor;
    /// <summary>
    /// Starts false, so subscribers see the mouse as disabled until input arrives.
    /// </summary>
    readonly ReactiveProperty<bool>_enabled = new ReactiveProperty<bool>(false);
    public IReadOnlyReactiveProperty<bool>Enabled => _enabled;
    public bool IsUsingCustomCursor => _isUsingSoftwareCursor;
    readonly ReactiveProperty<bool>_isInit = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Set true once by Init; stays false if Start returns early.
    /// </summary>
    public IReactiveProperty<bool>IsInit => _isInit;
    float _lastInputTime;
    bool _autoEnabled;
    /// <summary>
    /// Seconds of stick silence before an auto-enabled virtual mouse is turned off.
    /// </summary>
    const float InactivityTimeout = 10f;

    void Awake()
    {
        _virtualMouse = GetComponent<VirtualMouseInput>();
    }

    void Start()
    {
        // On Android with the cursor hidden, nothing is enabled and Init never runs.
        if (Tools.Utils.IsAndroid(true) && !Cursor.visible)
        {
            return;
        }
        
        _virtualMouseActions.Enable();

        Observable.TimerFrame(2).Take(1).Subscribe(_ => Init()).AddTo(gameObject);
    }

    void OnDestroy()
    {
        _virtualMouseActions.Disable();
        _moveVirtualMouseAction.action.performed -= OnVirtualMouseInput;
    }

    void Init()
    {
        _isUsingSoftwareCursor = _virtualMouse.cursorMode == VirtualMouseInput.CursorMode.SoftwareCursor;
        _isInit.Value = true;
        _moveVirtualMouseAction.action.performed += OnVirtualMouseInput;
        
        Observable.EveryUpdate().Subscribe(_ => CheckInactivity()).AddTo(this);
    }
    
    void OnVirtualMouseInput(InputAction.CallbackContext context)
    {
        // Compares the squared length, so any stick deflection above about 0.032 counts as input.
        if (context.ReadValue<Vector2>().sqrMagnitude > 0.001f)
        {
            _lastInputTime = Time.time;

            if (!_enabled.Value)
            {
                EnableVirtualMouse(true);
                // Marks this activation as automatic so CheckInactivity may undo it.
                _autoEnabled = true;
            }
        }
    }

    void CheckInactivity()
    {
        // Example: last input at 5 s; once Time.time exceeds 15 s, the mouse is disabled.
        if (_enabled.Value && _autoEnabled && (Time.time - _lastInputTime > InactivityTimeout))
        {
            EnableVirtualMouse(false);
            _autoEnabled = false;
        }
    }

    /// <summary>
    /// Toggles the device when present, shows the cursor image only in hardware-cursor mode, and
    /// publishes the new state last.
    /// </summary>
    void EnableVirtualMouse(bool enable)
    {
        if (enable)
        {
            if (_virtualMouse.virtualMouse != null)
            {
                InputSystem.EnableDevice(_virtualMouse.virtualMouse);
            }
        }
        else
        {
            if (InputSystemTools.InputUtils.HasDevice(_virtualMouse.virtualMouse))
            {
                InputSystem.DisableDevice(_virtualMouse.virtualMouse);
            }
        }

        if (!_isUsingSoftwareCursor)
        {
            _cursor.enabled = enable;
        }

        _enabled.Value = enable;
    }
}
