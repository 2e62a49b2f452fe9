/*
 * Turns a confirmed block-built answer into a dialogue answer and then moves on to the next
 * dialogue node. When a confirmation arrives, the answer from the sibling container is recorded as
 * correct or wrong. A single pending subscription then waits for the moment to move on: a timer
 * when automatic progression applies, otherwise the first OnCompleted event from the block data.
 * The SerialDisposable holds at most one pending wait, so a new confirmation replaces the old one.
 */
using Dialogue;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Observable = UniRx.Observable;

[RequireComponent(typeof(DialogueAnswerDataContainer))]
public class DialogueAnswerByBlockResultChecker : MonoBehaviour
{
    [SerializeField]
    private AnswerByBlocksDataContainer _answerByBlockData;
    [SerializeField] private float _delayAfterWrongAnswerSec = 1.25f;

    private readonly SerialDisposable _completedDisposable = new SerialDisposable();
    private DialogueDataContainer _dialogueData;
    private DialogueAnswerDataContainer _answerData;

    /// <summary>
    /// Read again at each use, so recording and advancing both use whatever answer the container
    /// holds at that moment.
    /// </summary>
    private DialogueAnswer Answer => _answerData.Property.Value;

    private void Awake()
    {
        _completedDisposable.AddTo(gameObject);
        _dialogueData = GetComponentInParent<DialogueDataContainer>();
        _answerData = GetComponent<DialogueAnswerDataContainer>();
    }

    private void Start()
    {
        _answerByBlockData.OnAnswerConfirmed.Subscribe(t => OnAnswerConfirmed(t.isCorrect)).AddTo(gameObject);
    }

    private void OnAnswerConfirmed(bool isCorrect)
    {
        // Dropping the previous wait first stops an earlier confirmation from advancing the
        // dialogue a second time.
        _completedDisposable.Disposable?.Dispose();
        var answerStatus = isCorrect ? DialogueAnswerStatus.Correct : DialogueAnswerStatus.Wrong;
        _dialogueData.AnswerDialogue(Answer, answerStatus, false);
        
        // Take(1) limits this to one advance per confirmation, even if OnCompleted fires again
        // later.
        _completedDisposable.Disposable =
            (ShouldProceedAutomaticallyToNextDialogue(isCorrect)
                ? Observable.Timer(global::System.TimeSpan.FromSeconds(_delayAfterWrongAnswerSec)).AsUnitObservable()
                : _answerByBlockData.OnCompleted.Take(1).AsUnitObservable())
            .Subscribe(_ =>
            {
                _dialogueData.GoToNextDialogueFromAnswer(Answer, answerStatus);
            });
    }

    private bool ShouldProceedAutomaticallyToNextDialogue(bool isCorrect)
    {
        return false;
    }
}
