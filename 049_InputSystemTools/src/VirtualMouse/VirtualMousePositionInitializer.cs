using UniRx;
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.UI;

namespace InputSystemTools.VirtualMouse
{
    /// <summary>
    /// Fix the issue that on Nintendo Switch, the start position of virtual mouse is bottom left corner of the screen.
    /// </summary>
    [RequireComponent(typeof(VirtualMouseInput))]
    internal sealed class VirtualMousePositionInitializer : MonoBehaviour
    {
        private bool _init;

        private void OnEnable()
        {
            // Centres only once: after the first centring, re-enabling leaves the position alone.
            if (_init)
            {
                return;
            }

            // Waits a frame so the virtual mouse device exists whatever order the components were
            // enabled in.
            Observable.TimerFrame(1).Take(1).Subscribe(_ =>
            {
                CenterMousePosition();
            }).AddTo(gameObject);
        }

        private void CenterMousePosition()
        {
            var virtualMouseInput = GetComponent<VirtualMouseInput>();
            // At 1920x1080 this is (960, 540).
            var centerPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
            InputState.Change(virtualMouseInput.virtualMouse.position, centerPosition);
            _init = true;
        }
    }
}
