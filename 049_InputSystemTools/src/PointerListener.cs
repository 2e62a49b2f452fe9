/*
 * Polls the current mouse, the first virtual mouse and the current touchscreen after each Input
 * System update and turns their changes into events. StartListening hooks Poll onto
 * InputSystem.onAfterUpdate and StopListening unhooks it. Both are guarded by _isListening, so
 * repeated calls do nothing. Each poll raises the specific events first, then OnAnyPointerEvent if
 * anything happened, then OnAnyPointerEventExceptMobileTouch when the activity was not touch on a
 * mobile platform.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace InputSystemTools
{
    public class PointerListener
    {
        public event Action OnPrimaryPressed;

        public event Action<Vector2> OnPointerMoved;

        public event Action<Vector2> OnScroll;

        public event Action OnAnyPointerEvent;

        public event Action OnAnyPointerEventExceptMobileTouch;

        private bool _isListening;

        private Vector2 _lastPointerPosition;

        /// <summary>
        /// Stops the first poll from reporting a move when there is no previous position to compare
        /// against.
        /// </summary>
        private bool _hasPointerPosition;

        private Vector2 _lastVirtualPointerPosition;

        /// <summary>
        /// Unlike _hasPointerPosition, this flag is never reset by StartListening or StopListening,
        /// so the virtual baseline carries over a restart.
        /// </summary>
        private bool _hasVirtualPointerPosition;

        public bool IsListening => _isListening;

        public PointerListener()
        {
            _isListening = false;
        }

        public void StartListening()
        {
            if (_isListening)
            {
                return;
            }
            _isListening = true;
            // Clearing the flag makes the first poll only record the mouse position, so listening
            // does not begin with a spurious move event.
            _hasPointerPosition = false;
            // Removing Poll before adding it keeps it from being subscribed twice.
            InputSystem.onAfterUpdate -= Poll;
            InputSystem.onAfterUpdate += Poll;
        }

        public void StopListening()
        {
            if (!_isListening)
            {
                return;
            }
            _isListening = false;
            _hasPointerPosition = false;
            InputSystem.onAfterUpdate -= Poll;
        }

        private void Poll()
        {
            bool anyEvent = false;
            bool anyEventExceptTouch = false;
            Mouse mouse = Mouse.current;
            if (mouse != null)
            {
                Vector2 pointerPosition = mouse.position.ReadValue();
                if (!_hasPointerPosition)
                {
                    _lastPointerPosition = pointerPosition;
                    _hasPointerPosition = true;
                }
                else if (pointerPosition != _lastPointerPosition)
                {
                    _lastPointerPosition = pointerPosition;
                    this.OnPointerMoved?.Invoke(pointerPosition);
                    anyEvent = true;
                }
                if (mouse.leftButton.wasPressedThisFrame)
                {
                    this.OnPrimaryPressed?.Invoke();
                    anyEvent = true;
                }
                Vector2 scrollDelta = mouse.scroll.ReadValue();
                if (scrollDelta.sqrMagnitude > 0f)
                {
                    this.OnScroll?.Invoke(scrollDelta);
                    anyEvent = true;
                }
            }
            Mouse virtualMouse = InputUtils.GetVirtualMouse();
            // Skips the virtual mouse when it is the same device as Mouse.current, so one move is
            // not reported twice.
            if (virtualMouse != null && virtualMouse != mouse)
            {
                Vector2 virtualPosition = virtualMouse.position.ReadValue();
                if (!_hasVirtualPointerPosition)
                {
                    _lastVirtualPointerPosition = virtualPosition;
                    _hasVirtualPointerPosition = true;
                }
                else if (virtualPosition != _lastVirtualPointerPosition)
                {
                    _lastVirtualPointerPosition = virtualPosition;
                    this.OnPointerMoved?.Invoke(virtualPosition);
                    anyEvent = true;
                }
            }
            // Taken before touches are read, so this snapshot holds only mouse and virtual-mouse
            // activity.
            anyEventExceptTouch = anyEvent;
            Touchscreen touchscreen = Touchscreen.current;
            if (touchscreen != null)
            {
                foreach (TouchControl touch in touchscreen.touches)
                {
                    if (touch.press.wasPressedThisFrame)
                    {
                        this.OnPrimaryPressed?.Invoke();
                        anyEvent = true;
                    }
                    // A touch counts as moving only in the Moved phase and away from where it
                    // started; touch moves use no stored baseline, so a held moving finger can
                    // report on every poll.
                    if (touch.position.ReadValue() != touch.startPosition.ReadValue() && touch.phase.ReadValue() == UnityEngine.InputSystem.TouchPhase.Moved)
                    {
                        Vector2 touchPosition = touch.position.ReadValue();
                        this.OnPointerMoved?.Invoke(touchPosition);
                        anyEvent = true;
                    }
                }
            }
            // Off mobile, touch activity is folded back in. For example, a desktop touch press
            // makes both aggregate events fire, while the same press on mobile fires only
            // OnAnyPointerEvent.
            if (!Tools.Utils.IsMobilePlateform(true))
            {
                anyEventExceptTouch = anyEvent;
            }
            if (anyEvent)
            {
                this.OnAnyPointerEvent?.Invoke();
            }
            if (anyEventExceptTouch)
            {
                this.OnAnyPointerEventExceptMobileTouch?.Invoke();
            }
        }
    }
}
