/*
 * Completes the joystick tutorial automatically. It finishes at once when the virtual controller
 * is not in joystick mode; otherwise it finishes on the first nonzero player direction. It
 * destroys itself in either case.
 */
using System;
using Tutorial;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

internal sealed class JoystickTutorialAutoCompleter : TutorialFinisher
{
    [SerializeField] private Vector2ReactiveVariable _playerDirection;

    private void Awake()
    {
        if (MobileController.VirtualControllerOption.Instance.ControllerMode.Value != MobileController.VirtualControllerOption.VirtualJoystick)
        {
            FinishTutorial();
            Destroy(gameObject);
        }
        else
        {
            // Skipping the current value means only a new movement after Awake can finish the
            // tutorial.
            _playerDirection.Property.SkipLatestValueOnSubscribe().Subscribe(OnPlayerMoved).AddTo(gameObject);
        }
    }
    
    private void OnPlayerMoved(Vector2 direction)
    {
        // A zero vector, such as a released stick, does not count as movement.
        if (direction == Vector2.zero) return;
        FinishTutorial();
        Destroy(gameObject);
    }
}
