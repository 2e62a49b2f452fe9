/*
 * Shows or hides the virtual keyboard container to match the current puzzle. While the component
 * is enabled, it listens to the current puzzle. When that puzzle is a clock puzzle that needs the
 * time written, it shows the container, sizes and clears the keyboard input, and listens for wrong
 * answers to that puzzle so it can report the expected text. Any other puzzle hides the container
 * and stops the wrong-answer listener. Disabling the component ends both subscriptions and clears
 * the input.
 */
using System.Linq;
using InputSystemTools.VirtualKeyboards;
using Tools;
using UniRx;
using UnityEngine;

/// <summary>
/// Update keyboard char limit according to the answer of the displayed clock based puzzle.
/// </summary>
public class ClockBasedPuzzleKeyboardInitializer : MonoBehaviour
{
    [SerializeField]
    private Puzzles.PuzzleReactiveVariable _currentPuzzle;

    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private VirtualKeyboardInputData _inputData;

    /// <summary>
    /// Each SerialDisposable disposes its previous subscription when a new one is assigned, so only
    /// one puzzle's subscription is active at a time.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();
    private readonly SerialDisposable _wrongAnswerDisposable = new SerialDisposable();

    private void Awake()
    {
        // AddTo also disposes both holders when the GameObject is destroyed, covering teardown
        // without OnDisable.
        _disposable.AddTo(gameObject);
        _wrongAnswerDisposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable = _currentPuzzle.Property.Subscribe(OnCurrentPuzzleChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
        _wrongAnswerDisposable.Disposable?.Dispose();
        // Clearing the input here means a later enable starts from an empty field.
        _inputData.SetValue("", true, false);
    }

    private void OnCurrentPuzzleChanged(Puzzles.PuzzleData puzzleData)
    {
        if (!IsElligible(puzzleData))
        {
            Show(false);
            _wrongAnswerDisposable.Disposable?.Dispose();
            return;
        }

        Show(true);
        var puzzle = (IClockPuzzle)puzzleData;
        InitKeyboard(puzzle);
        // The filter keeps only answer events for this exact puzzle whose second item is false,
        // meaning a wrong answer.
        _wrongAnswerDisposable.Disposable = Puzzles.PuzzleEvents.Instance.PuzzleAnswerEvent
            .Where(t => t.Item1 == puzzleData && !t.Item2)
            .Subscribe(_ =>
            {
                OnWrongAnswer(puzzle);
            });
    }

    private void OnWrongAnswer(IClockPuzzle puzzle)
    {
        string answer = _inputData.Value;
        string expectation = puzzle.DefaultTimeText;

        if (puzzle.HasSeveralPossibleTimeText)
        {
            // With several accepted texts, the expected text is the one with the lowest
            // GetStringDifferenceIndex against the typed answer. FirstOrDefault yields null if
            // TimeTexts is empty.
            expectation = puzzle.TimeTexts
                .OrderBy(t => t.GetStringDifferenceIndex(answer))
                .FirstOrDefault();
        }

        _inputData.NotifyWrongAnswer(answer, expectation);
    }

    private void InitKeyboard(IClockPuzzle puzzle)
    {
        // TimeTexts must not be empty, because Max throws on an empty sequence. For example,
        // "10:30" and "ten thirty" give a limit of 10.
        int maxCharCount = puzzle.TimeTexts.Max(a => a.Length);
        // The numbers-only keyboard is used only when exactly one answer text exists.
        bool showOnlyNumbers = !puzzle.HasSeveralPossibleTimeText;
        _inputData.SetCharLimit(maxCharCount, showOnlyNumbers);
        _inputData.SetValue("", true, false);
    }

    private bool IsElligible(Puzzles.PuzzleData puzzle)
    {
        return puzzle != null
            && puzzle is IClockPuzzle clockPuzzle
            && clockPuzzle.ShouldWriteTimeText;
    }

    private void Show(bool show)
    {
        _container.SetActive(show);
    }
}
