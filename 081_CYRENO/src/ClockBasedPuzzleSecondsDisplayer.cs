/*
 * Turns a set of seconds-related objects on or off, depending on whether the current clock puzzle
 * uses seconds. The component follows the current puzzle only while it is enabled.
 */
using Tools;
using UniRx;
using UnityEngine;

internal sealed class ClockBasedPuzzleSecondsDisplayer : MonoBehaviour
{
    [SerializeField]
    private Puzzles.PuzzleReactiveVariable _currentPuzzle;

    [SerializeField]
    private GameObject[] _secondsRelatedObjects;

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
        // For a null or non-clock puzzle, the objects keep whatever state they already had.
        if (puzzleData == null || !(puzzleData is IClockPuzzle))
        {
            return;
        }

        var puzzle = (IClockPuzzle)puzzleData;
        Show(puzzle.HasSeconds);
    }

    private void Show(bool show)
    {
        _secondsRelatedObjects.ForEach(o =>
        {
            o.SetActive(show);
        });
    }
}
