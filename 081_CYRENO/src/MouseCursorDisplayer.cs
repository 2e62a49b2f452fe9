/*
 * Keeps the hardware cursor in step with the sibling virtual mouse. Once that component reports it
 * is initialized, and unless it draws a software cursor, each throttled change of its enabled
 * state hides or shows the system cursor while a gamepad is active. Every frame, a real mouse
 * movement while hidden brings the cursor back.
 */
using InputSystemTools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(VirtualMouseEnabler))]
public class MouseCursorDisplayer : MonoBehaviour
{
    VirtualMouseEnabler _virtualMouseEnabler;

    void Awake()
    {
        _virtualMouseEnabler = GetComponent<VirtualMouseEnabler>();
        // Seeded here so the first Update compares against a real position.
        _lastMousePosition = InputUtils.GetMouseUIPosition();
    }

    void Start()
    {
        _virtualMouseEnabler.IsInit.Where(i => i).Take(1).Subscribe(_ => OnVirtualMouseInit()).AddTo(gameObject);
    }

    void OnVirtualMouseInit()
    {
        if (_virtualMouseEnabler.IsUsingCustomCursor)
        {
            return;
        }
        
        // Throttle waits for 0.2 s without further changes before passing on the latest state.
        _virtualMouseEnabler.Enabled.Throttle(System.TimeSpan.FromSeconds(0.2f)).Subscribe(OnVirtualMouseEnabled).AddTo(gameObject);
    }

    bool _isHidden;
    Vector3 _lastMousePosition;

    void Update()
    {
        Vector3 currentMousePosition = InputUtils.GetMouseUIPosition();
        if (currentMousePosition != _lastMousePosition && _isHidden)
        {
            Show(true);
        }

        _lastMousePosition = currentMousePosition;
    }

    void Show(bool show)
    {
        Cursor.visible = show;
        _isHidden = !show;
    }

    void OnVirtualMouseEnabled(bool enabled)
    {
        if (InputUtils.IsGamepadEnabled())
        {
            Show(enabled);
        }
        else
        {
            Show(true);
        }
    }
}
