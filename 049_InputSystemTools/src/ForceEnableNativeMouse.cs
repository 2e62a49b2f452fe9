/*
 * Removes itself unless the sibling VirtualMouseInput uses HardwareCursorIfAvailable. Otherwise it
 * calls InputUtils.EnableNativeMouse(true) one frame after Start, and the timer subscription is
 * disposed along with the game object.
 */
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem.UI;

namespace InputSystemTools
{
    [RequireComponent(typeof(VirtualMouseInput))]
    public class ForceEnableNativeMouse : MonoBehaviour
    {
        private VirtualMouseInput _virtualMouseInput;

        private void Awake()
        {
            _virtualMouseInput = GetComponent<VirtualMouseInput>();
            if (_virtualMouseInput.cursorMode != VirtualMouseInput.CursorMode.HardwareCursorIfAvailable)
            {
                Destroy(this);
            }
        }

        private void Start()
        {
            Observable.TimerFrame(1).Take(1).Subscribe(_ =>
            {
                InputUtils.EnableNativeMouse(true);
            }).AddTo(gameObject);
        }
    }
}
