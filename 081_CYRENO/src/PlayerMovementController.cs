/*
 * Turns move-action input, or a shared direction value, into walking for the player and
 * coordinates an optional click-to-move controller. Update picks the direction and switches click
 * movement on or off; FixedUpdate then applies that direction through the walk manager, so the
 * direction field is state shared between the two. Input is ignored while disabled, while a
 * non-default input type is active, while an action sequence blocks movement, while spinning, or
 * while a UI screen or tutorial is showing. Starting an interaction stops the player, snaps it
 * back to the last physics position and locks movement for one second.
 */
using System;
using System.Collections;
using ActionSequence;
using InputSystemTools;
using InputTools;
using JetBrains.Annotations;
using Tools;
using Tools2D.Direction;
using Tools2D.Interaction;
using Tools2D.Walk;
using Tutorial;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;


public class PlayerMovementController : MonoBehaviour, IControlMapper
{
    private const float PreventMovementAfterInteractionDurationSec = 1f;
    [SerializeField] private WalkManager _walkManager;
    [SerializeField] private Vector2ReactiveVariable _direction;
    [SerializeField] private UIScreenStack _stack;
    [SerializeField] private InputType _defaultInput;
    [SerializeField] private ReactiveInputTypeVariable _currentInput;
    [SerializeField] private InputActionReference _moveAction;

    /// <summary>
    /// Cleared by Enable(false), including during the timed lockout after an interaction; every
    /// input check reads it.
    /// </summary>
    bool _enabled = true;
    private Interactor _interactor;
    private Vector2 _walkDirection;
    /// <summary>
    /// Saved at the start of each FixedUpdate and restored when an interaction starts.
    /// </summary>
    private Vector2 _lastPosition;
    private TargetFollowWalkerAI _targetFollower;
    private DirectionDataContainer _directionDataContainer;

    [CanBeNull] private ClickToMoveController _clickController;

    private bool _hasClickController;

    public InputActionReference ActionRef => _moveAction;

    private void Awake()
    {
        // The action must be enabled for the ReadValue polling in Update to return input.
        _moveAction.action.Enable();
        _clickController = GetComponent<ClickToMoveController>();
        // This null test is cached and reused by every click-controller check below.
        _hasClickController = _clickController != null;
        _directionDataContainer = GetComponent<DirectionDataContainer>();
        _targetFollower = GetComponent<TargetFollowWalkerAI>();
        _interactor = GetComponent<Interactor>();
        _interactor.OnInteractionStarted.Subscribe(_ => OnInteractionStarted()).AddTo(gameObject);
        // Sequences that prevent movement clear the pending direction and stop walking at once,
        // without waiting for the next Update.
        ActionSequenceEvents.Instance.OnActionSequenceStarted.Subscribe(sequence =>
        {
            if (sequence.PreventPlayerMovement)
            {
                _walkDirection = Vector2.zero;
                _walkManager.Stop();
            }
        }).AddTo(gameObject);
    }
    
    private void Start()
    {
        if (_targetFollower != null)
        {
            // While the follower AI is following, this component is disabled, so Unity stops
            // calling its Update and FixedUpdate.
            _targetFollower.IsFollowingProperty
                .Subscribe(isFollowing => { enabled = !isFollowing; })
                .AddTo(gameObject);
        }
    }


    private void Update()
    {
        
        // When input is not allowed, the direction is left as is; FixedUpdate runs the same check
        // and skips the step, so that direction is not applied.
        if (!IsElligibleForInput())
        {
            if (_hasClickController)
            {
                _clickController.Enable(false);
            }

            return;
        }

        // Reset before the UI check, so an open screen or tutorial leaves a zero direction for
        // FixedUpdate.
        _walkDirection = Vector2.zero;
        if (IsInUIContext())
        {
            if (_hasClickController)
            {
                _clickController.Enable(false);
            }

            return;
        }
        
        if (_hasClickController)
        {
            // Click movement follows _enabled only when no UI is open.
            _clickController.Enable(_enabled);
        }

        var moveInput = GetMoveActionValue();
        // Direct input takes priority over the shared direction variable and is normalized, so
        // (1,1) becomes about (0.71,0.71) and diagonals are no faster.
        if (moveInput != Vector2.zero)
        {
            _walkDirection = moveInput.normalized;
        }
        else
        {
            _walkDirection = _direction.Value;
        }

        // Any direct direction cancels a click-to-move path that is in progress.
        if (_walkDirection != Vector2.zero && _hasClickController && _clickController.IsMoving)
        {
            _clickController.Cancel();
        }
    }

    Vector2 GetMoveActionValue() => _moveAction.action.ReadValue<Vector2>();

    private void FixedUpdate()
    {
        // Recorded before any checks, so it always holds the position from before this step.
        _lastPosition = transform.position;
        if (!IsElligibleForInput()) return;
        
        // With no direction while a click path is active, the walk manager is not stepped, and
        // movement is left to the click controller.
        if (_walkDirection == Vector2.zero && _hasClickController && _clickController.IsMoving)
        {
            return;
        }

        _walkManager.StepTo(_walkDirection, Time.fixedDeltaTime, WalkOptions.Instance.WalkSpeedMultiplier, true);
    }

    public bool IsElligibleForInput()
    {
        return IsMovementPossible() && !_directionDataContainer.IsSpinning.Value;
    }

    public bool IsMovementPossible()
    {
        return _enabled &&
               _currentInput.Value == _defaultInput &&
               !ActionSequenceEvents.Instance.ShouldPreventPlayerMovementInput;
    }
    
    public bool IsInUIContext()
    {
        // A non-empty screen stack or a running tutorial counts as UI; the tutorial singleton may
        // be null.
        return !_stack.IsEmpty() ||
               (SingletonFromAsset<TutorialManager>.Instance != null && SingletonFromAsset<TutorialManager>.Instance.IsTutorialRunning);
    }

    private void OnInteractionStarted()
    {
        Stop();
        ResetSpinIfNeeded();
        // Moves back to the position saved at the start of the last FixedUpdate.
        transform.position = _lastPosition;
        StartCoroutine(DisableForSeveralSeconds(PreventMovementAfterInteractionDurationSec));
    }

    private IEnumerator DisableForSeveralSeconds(float duration)
    {
        Enable(false);
        yield return new WaitForSeconds(duration);
        Enable(true);
    }

    public void Enable(bool enable)
    {
        _enabled = enable;
        // Disabling also clears the direction and stops the walk manager.
        if (!enable) Stop();
        if (_hasClickController)
        {
            _clickController.Enable(enable);
        }

    }

    private void Stop()
    {
        _walkDirection = Vector2.zero;
        _walkManager.Stop();
    }
    
    private void ResetSpinIfNeeded()
    {
        // If the interaction began mid-spin, spinning is cleared and the collider, if there is
        // one, is switched from trigger back to solid.
        if (!_directionDataContainer.IsSpinning.Value) return;
        _directionDataContainer.SetIsSpinning(false);
        if (_directionDataContainer.TryGetComponent(out Collider2D c))
        {
            c.isTrigger = false;
        }
    }
}
