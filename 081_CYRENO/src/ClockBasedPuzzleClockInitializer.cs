/*
 * Sets up the clock whenever the current puzzle changes. For clock puzzles it shows the increment
 * controls only when the player must guess the time, then writes the puzzle's starting time into
 * the six digit containers. The puzzle subscription is replaced on each enable and dropped on
 * disable, and the SerialDisposable itself is disposed with the GameObject.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

public class ClockBasedPuzzleClockInitializer : MonoBehaviour
{
    [SerializeField]
    private Puzzles.PuzzleReactiveVariable _currentPuzzle;

    [SerializeField]
    private GameObject _incrementTopContainer;

    [SerializeField]
    private GameObject _incrementBottomContainer;

    [Header("House / Minutes / Seconds Containers")]
    [SerializeField] private ReactiveIntDataContainer _hours_10;
    [SerializeField] private ReactiveIntDataContainer _hours_1;
    [SerializeField] private ReactiveIntDataContainer _minutes_10;
    [SerializeField] private ReactiveIntDataContainer _minutes_1;
    [SerializeField] private ReactiveIntDataContainer _seconds_10;
    [SerializeField] private ReactiveIntDataContainer _seconds_1;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable = _currentPuzzle.Property.Subscribe(OnCurrentPuzzleChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnCurrentPuzzleChanged(Puzzles.PuzzleData puzzleData)
    {
        // Non-clock puzzles leave the increment controls and the digits as they were.
        if (puzzleData == null || puzzleData as IClockPuzzle == null)
        {
            return;
        }

        IClockPuzzle clockPuzzle = (IClockPuzzle) puzzleData;
        bool isInteractive = IsInteractive(clockPuzzle);
        ShowIncrements(isInteractive);
        InitTimeContainers(clockPuzzle.GenerateClockInitTime());
    }

    private bool IsInteractive(IClockPuzzle puzzle)
    {
        return puzzle != null && puzzle.ShouldGuessTime;
    }

    private void ShowIncrements(bool show)
    {
        _incrementBottomContainer.SetActive(show);
        _incrementTopContainer.SetActive(show);
    }

    /// <summary>
    /// Splits each time component into tens and ones digits; for example, 14:07:35 gives hours 1
    /// and 4, minutes 0 and 7, and seconds 3 and 5. TimeSpan.Hours drops whole days, so an init
    /// time of 90000 seconds (25 h) shows 01:00:00.
    /// </summary>
    private void InitTimeContainers(TimeSpan timeSpan)
    {
        int seconds = timeSpan.Seconds;
        int minutes = timeSpan.Minutes;
        int hours = timeSpan.Hours;
        _seconds_1.SetValue(seconds % 10, false);
        _seconds_10.SetValue(seconds / 10, false);
        _minutes_1.SetValue(minutes % 10, false);
        _minutes_10.SetValue(minutes / 10, false);
        _hours_1.SetValue(hours % 10, false);
        _hours_10.SetValue(hours / 10, false);
    }

    private void ShowSeconds(bool show)
    {
        _seconds_1.gameObject.SetActive(show);
        _seconds_10.gameObject.SetActive(show);
    }
}
