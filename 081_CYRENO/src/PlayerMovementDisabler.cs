/*
 * A trigger that turns off the tagged player's movement controller. The disable happens after an
 * optional frame delay, and movement is turned back on after an optional duration. Cancel stops
 * only a pending delayed disable, not the later re-enable timer.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

public class PlayerMovementDisabler : MonoBehaviour, ITriggerable
{
    [SerializeField, Tooltip("If set to 0 or less, infinite.")]
    private float _durationSec;
    [SerializeField, TagSelector]
    private string _playerTag;
    [SerializeField]
    private int _delayFrame = 1;

    /// <summary>
    /// Static, so every disabler shares the controller found first by tag. The null check lets a
    /// destroyed controller be looked up again.
    /// </summary>
    private static PlayerMovementController _playerMovement;
    private PlayerMovementController PlayerMovementController
    {
        get
        {
            if (_playerMovement == null)
            {
                _playerMovement = GameObject.FindGameObjectWithTag(_playerTag).GetComponent<PlayerMovementController>();
            }

            return _playerMovement;
        }
    }

    private readonly SerialDisposable _disposable = new();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    /// <summary>
    /// Always reports that triggering has an effect.
    /// </summary>
    public bool HasNoEffect()
    {
        return false;
    }

    public void Trigger(GameObject source)
    {
        if (_delayFrame > 0)
        {
            // A new trigger replaces any pending delayed disable, because the SerialDisposable
            // disposes the previous timer.
            _disposable.Disposable = Observable.TimerFrame(_delayFrame, FrameCountType.EndOfFrame).Subscribe(_ =>
            {
                DisablePlayerMovement();
            }).AddTo(gameObject);
        }
        else
        {
            DisablePlayerMovement();
        }
    }
    
    private void DisablePlayerMovement()
    {
        EnablePlayerMovement(false);
        // A duration of 0 or less leaves movement off until other code turns it back on.
        if (_durationSec > 0)
        {
            // This re-enable timer is not held by the SerialDisposable, so Cancel does not stop
            // it. Only destroying the GameObject does.
            Observable.Timer(TimeSpan.FromSeconds(_durationSec)).Take(1).Subscribe(_ =>
            {
                EnablePlayerMovement(true);
            }).AddTo(gameObject);
        }
    }

    private void EnablePlayerMovement(bool enable)
    {
        // Does nothing when no controller is available.
        if (PlayerMovementController == null)
        {
            return;
        }
        
        PlayerMovementController.Enable(enable);
    }

    /// <summary>
    /// Stops a delayed disable that has not run yet. It has no effect once movement is already off.
    /// </summary>
    public void Cancel()
    {
        _disposable.Disposable?.Dispose();
    }
}
