/*
 * Trigger that stops the player's movement, by default one frame later, and turns it back on after
 * _durationSec seconds when that is positive. Trigger schedules DisablePlayerMovement through the
 * SerialDisposable, and that method starts its own re-enable timer.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

public class PlayerMovementDisabler : MonoBehaviour, ITriggerable
{
    [Tooltip("If set to 0 or less, infinite.")]
    [SerializeField]
    private float _durationSec;
    [TagSelector, SerializeField]
    private string _playerTag;

    private readonly SerialDisposable _disposable = new SerialDisposable();
    /// <summary>
    /// This is static, so one lookup is shared by every instance. It is searched by the player tag
    /// whenever it is null, which includes after the found object is destroyed, since Unity
    /// compares destroyed objects equal to null.
    /// </summary>
    private static PlayerMovementController _playerMovement;

    private PlayerMovementController PlayerMovementController
    {
        get
        {
            if (_playerMovement == null)
            {
                _playerMovement = GameObject.FindGameObjectWithTag(_playerTag)
                    .GetComponent<PlayerMovementController>();
            }

            return _playerMovement;
        }
    }

    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    public bool HasNoEffect() => false;

    public void Trigger(GameObject source)
    {
        // With the default of 1, disabling happens at the end of the next frame; 0 or less
        // disables at once.
        if (_delayFrame > 0)
        {
            _disposable.Disposable = Observable
                .TimerFrame(_delayFrame, FrameCountType.EndOfFrame)
                .Subscribe(_ =>
                {
                    DisablePlayerMovement();
                })
                .AddTo(gameObject);
        }
        else
        {
            DisablePlayerMovement();
        }
    }

    private void DisablePlayerMovement()
    {
        EnablePlayerMovement(false);

        if (_durationSec > 0f)
        {
            // This timer is not held by the SerialDisposable, so each disable starts its own
            // re-enable timer.
            Observable
                .Timer(TimeSpan.FromSeconds(_durationSec))
                .Take(1)
                .Subscribe(_ => EnablePlayerMovement(true))
                .AddTo(gameObject);
        }
    }

    private void EnablePlayerMovement(bool enable)
    {
        if (PlayerMovementController == null)
            return;
        PlayerMovementController.Enable(enable);
    }

    /// <summary>
    /// This disposes only a pending frame delay; once movement is disabled, the re-enable timer
    /// still runs.
    /// </summary>
    public void Cancel()
    {
        _disposable.Disposable?.Dispose();
    }

    [SerializeField]
    private int _delayFrame = 1;
}
