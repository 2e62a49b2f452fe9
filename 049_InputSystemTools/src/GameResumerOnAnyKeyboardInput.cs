/*
 * Resumes a paused game on the first keyboard key press. While the component is enabled it
 * subscribes to the pause manager's pause stream. Each pause attaches a raw InputSystem.onEvent
 * handler, and that handler resumes the game and detaches itself once a state event shows any key
 * above zero.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

namespace InputSystemTools
{
    internal sealed class GameResumerOnAnyKeyboardInput : MonoBehaviour
    {
        private readonly SerialDisposable _diposable = new SerialDisposable();

        private void Awake()
        {
            // Ties the serial disposable to the GameObject so that the pause subscription ends
            // when the object is destroyed.
            _diposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Assigning a new subscription to the SerialDisposable disposes the one it held
            // before.
            _diposable.Disposable = Tools.GamePauseManager.Instance.OnGamePaused.Subscribe(_ => OnGamePaused());
        }

        private void OnDisable()
        {
            _diposable.Disposable?.Dispose();
            InputSystem.onEvent -= OnInputEvent;
        }

        private void OnGamePaused()
        {
            // Removing the handler before adding it keeps repeated pauses from stacking duplicate
            // handlers.
            InputSystem.onEvent -= OnInputEvent;
            InputSystem.onEvent += OnInputEvent;
        }

        private void OnInputEvent(InputEventPtr eventPtr, InputDevice device)
        {
            // Only state and delta-state events carry key values that ReadValueFromEvent can read,
            // so every other event type is ignored.
            if (!eventPtr.IsA<StateEvent>() && !eventPtr.IsA<DeltaStateEvent>())
                return;

            if (device is Keyboard keyboard)
            {
                float v;
                foreach (var key in keyboard.allKeys)
                {
                    if (key.ReadValueFromEvent(eventPtr, out v) && v > 0f)
                    {
                        OnAnyKeyboardInput();
                        return;
                    }
                }
            }
        }

        private void OnAnyKeyboardInput()
        {
            Tools.GamePauseManager.Instance.ResumeGame();
            InputSystem.onEvent -= OnInputEvent;
            // The pause subscription is kept, so a later pause re-arms the listener.
        }
    }
}
