/*
 * Text view that shows the first clock time of the current duration puzzle while enabled.
 */
using Puzzles;
using UnityEngine;
using TextTools;
using UniRx;
using Tools;

/// <summary>
/// Put first clock value as text
/// </summary>
internal sealed class ClockDurationFirstTimeTextView : BasicText
{
    [SerializeField]
    private PuzzleReactiveVariable _currentPuzzle;
    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable = _currentPuzzle.Property.Subscribe(OnPuzzleChanged);
    }

    private void OnPuzzleChanged(PuzzleData puzzle)
    {
        // A null puzzle, or any puzzle that is not a duration puzzle, leaves the previous text in
        // place.
        if (puzzle == null)
        {
            return;
        }

        if (puzzle is ClockDurationBasedPuzzleData durationPuzzle)
        {
            SetText(durationPuzzle.GetFirstClockText());
        }
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
