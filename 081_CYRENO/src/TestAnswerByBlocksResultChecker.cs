/*
 * Connects the block exercise to the surrounding test: each confirmation records the current
 * answer with TestDataContainer, and each completion moves to the next question after a delay
 * chosen by correctness.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlocksDataContainer))]
public class TestAnswerByBlocksResultChecker : MonoBehaviour
{

    [SerializeField] private float _goToNextQuestionDelayAfterSuccess = 0.5f;

    /// <summary>
    /// Defaults to zero, so after a failed answer the next question follows with no delay unless
    /// set in the inspector.
    /// </summary>
    [SerializeField] private float _goToNextQuestionDelayAfterFail;

    private TestDataContainer _testData;
    private AnswerByBlocksDataContainer _answerByBlockData;

    private void Awake()
    {
        _testData =GetComponentInParent<TestDataContainer>();
        _answerByBlockData = GetComponent<AnswerByBlocksDataContainer>();
    }

    private void Start()
    {
        _answerByBlockData.OnAnswerConfirmed
            .Subscribe(t=>AnswerCurrentQuestion(t.didntKnow))
            .AddTo(gameObject);

        _answerByBlockData.OnCompleted
            .Subscribe(t=>OnCompleted(t.isCorrect))
            .AddTo(gameObject);
    }

    private void OnCompleted(bool isCorrect)
    {
        Observable.Timer(System.TimeSpan.FromSeconds(isCorrect ?_goToNextQuestionDelayAfterSuccess : _goToNextQuestionDelayAfterFail))
            .Subscribe(_ =>
            {
                 _testData.GoToNextQuestion();
            })
            .AddTo(gameObject);
    }

    private void AnswerCurrentQuestion(bool didntKnow)
    {
        // A didn't-know confirmation records an empty answer instead of the blocks that were
        // placed automatically.
        string currentAnswer = didntKnow ? "" : _answerByBlockData.GetCurrentAnswer();
        _testData.AnswerCurrentQuestion(currentAnswer, true);
    }
}
