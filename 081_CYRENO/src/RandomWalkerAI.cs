using System;
using UIFlow;
using Tools2D.Walk;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

/// <summary>
/// Manages automatic walking when the UIStack is Empty
/// </summary>
[RequireComponent(typeof(WalkManager))]
public class RandomWalkerAI : MonoBehaviour, IMutable
{
    [SerializeField] private UIScreenStack _stack = null;
    
    [SerializeField] private float _areaLeft = 2.5f;
    [SerializeField] private float _areaRight = 2.5f;
    
    [SerializeField] private float _areaTop = 2.5f;
    [SerializeField] private float _areaDown = 2.5f;
    
    [SerializeField] private float _stopPeriodMinSecond = 1f;
    [SerializeField] private float _stopPeriodMaxSecond = 3f;

    [SerializeField] private float _speedModifier = 1f;

    private WalkManager _walkManager = null;
    private Rect _walkRect = default;
    private readonly SerialDisposable _disposable = new SerialDisposable();
    private bool _isMute = false;
    public bool IsMute => _isMute;

    private void Awake()
    {
        _walkManager = GetComponent<WalkManager>();
        _disposable.AddTo(gameObject);
        // The area is taken from the position at Awake, so it stays fixed even after the walker
        // moves.
        InitWalkRect();
    }

    private void OnEnable()
    {
        InitRandomWalk();
    }
    
    //Set the walking rect according to the component settings
    private void InitWalkRect()
    {
        var currentPosition = transform.position;
        
        // Rect origin is the bottom-left corner; e.g. at (0,0) with defaults it spans x -2.5..2.5
        // and y -2.5..2.5.
        _walkRect = new Rect(currentPosition.x - _areaLeft, 
            currentPosition.y - _areaDown, 
            _areaRight + _areaLeft, _areaTop + _areaDown);
    }
    
    //Set the loop of automatic walking
    private void InitRandomWalk()
    {
        // The result is discarded; the subscription only keeps the recursive walk loop running.
        _disposable.Disposable = RandomWalk().Subscribe(_ => { });
    }

    private void Update()
    {
        if (_isMute)
        {
            return;
        }

        // Walking pauses while any screen is on the stack, but the walk loop keeps its state and
        // resumes afterwards.
        if (!_stack.IsEmpty())
        {
            _walkManager.Pause();
            return;
        }
        _walkManager.Resume();
    }

    //Recursion representing walking around one spot, picking a new spot to walk to and repeat.
    //The walking spot are in one axis only (either up/down or left/right).
    private IObservable<Unit> RandomWalk()
    {
        // Take(1) ends each leg at the first arrival, then waits and recurses lazily, so the chain
        // does not grow the stack.
        return _walkManager
            .WalkTo(GetNewDestination(), _speedModifier)
            .Take(1)
            .ContinueWith(_ => Observable.Timer(TimeSpan.FromSeconds(GetWaitingTime())))
            .ContinueWith(_ => RandomWalk());
    }

    private float GetWaitingTime()
    {
        // Random.Range with floats may return any value between min and max, including both ends.
        return UnityEngine.Random.Range(_stopPeriodMinSecond, _stopPeriodMaxSecond);
    }

    private Vector2 GetNewDestination()
    {
        var randomPosition = _walkRect.PickRandomPoint();

        // Only one axis changes per leg, so the walker moves in straight horizontal or vertical
        // lines.
        if (PickIsHorizontal())
        {
            randomPosition.y = transform.position.y;
        }
        else
        {
            randomPosition.x = transform.position.x;
        }

        return randomPosition;
    }

    //Returns if the next walk should be planned along the x axis
    private bool PickIsHorizontal()
    {
        //if the walk area has no height, we walk horizontally
        if (_areaTop.IsAlmostZero() && _areaDown.IsAlmostZero())
        {
            // Checked first, so an area with neither width nor height always walks horizontally.
            return true;
        }
        
        //if the walk area has no width, we walk vertically
        if (_areaLeft.IsAlmostZero() && _areaRight.IsAlmostZero())
        {
            return false;
        }
        
        //else : random
        return UnityEngine.Random.Range(0, 2) == 1;
    }

    public void Mute()
    {
        // Mute also stops the loop; Unmute must restart it rather than just clear the flag.
        _isMute = true;
        Stop();
    }

    private void OnDisable()
    {
        Stop();
    }

    private void Stop()
    {
        _walkManager.Stop();
        _disposable.Disposable?.Dispose();
    }

    public void Unmute()
    {
        _isMute = false;
        InitRandomWalk();
    }
}
