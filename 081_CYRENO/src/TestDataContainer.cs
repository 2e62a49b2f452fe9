/*
 * Runs the current language test and publishes its state through reactive properties and subjects.
 * The expected order is SetTest, then StartTest, which serves the first question. Each answer
 * updates LastAnswer and ends the question, and GoToNextQuestion then serves another or finishes.
 * Advancing is automatic after a short timer when the auto-skipper allows it, otherwise the caller
 * must do it. FinishTest notifies subscribers and then disposes the test.
 */
using System;
using UniRx;
using UnityEngine;

public class TestDataContainer : MonoBehaviour, Japanese.IExceptionInKanaPronunciation
{
    [SerializeField] [Tooltip("In case of auto")] private float _delayBetweenQuestionsSec = 0.5f;

    private readonly ReactiveProperty<LanguageTest> _currentTest = new (null);
    public IReadOnlyReactiveProperty<LanguageTest> CurrentTest => _currentTest;

    private readonly ReactiveProperty<TestQuestion> _currentQuestion = new (null);
    public IReadOnlyReactiveProperty<TestQuestion> CurrentQuestion => _currentQuestion;

    private readonly ReactiveProperty<TestAnswer> _lastAnswer = new (null);
    public IReadOnlyReactiveProperty<TestAnswer> LastAnswer => _lastAnswer;

    /// <summary>
    /// True while a question is shown and not yet answered.
    /// </summary>
    private readonly ReactiveProperty<bool> _isDuringAQuestion = new ();
    public IReadOnlyReactiveProperty<bool> IsDuringAQuestion => _isDuringAQuestion;

    private readonly Subject<LanguageTest> _onTestFinished = new ();
    public IObservable<LanguageTest> OnTestFinished => _onTestFinished;

    private readonly Subject<LanguageTest> _onTestStarted = new ();
    public IObservable<LanguageTest> OnTestStarted => _onTestStarted;

    private DictionaryEntry _currentTestedWord;
    public DictionaryEntry CurrentTestedWord => _currentTestedWord;

    private readonly ReactiveProperty<LanguageTestResult> _result = new ();
    public IReadOnlyReactiveProperty<LanguageTestResult> TestResult => _result;

    /// <summary>
    /// Optional; without it, answers never advance automatically.
    /// </summary>
    private ITestGoToNextQuestionAutoSkipper _goToNextQuestionAutoSkipper;

    public bool IsTestRunning => _currentTest.Value != null && !_currentTest.Value.IsFinished;

    private void Awake()
    {
        _goToNextQuestionAutoSkipper = GetComponent<ITestGoToNextQuestionAutoSkipper>();
    }

    public void SetTest(LanguageTest test)
    {
        _currentTest.Value = test;
    }

    /// <summary>
    /// Forces subscribers to receive the same test again, which assigning an equal value would not
    /// trigger.
    /// </summary>
    public void ResumeTest()
    {
        _currentTest.SetValueAndForceNotify(_currentTest.Value);
    }

    public void StartTest()
    {
        LanguageTest curTest = _currentTest.Value;

        curTest.StartTest();

        _onTestStarted.OnNext(curTest);

        // A test with no questions finishes right away, after the started event has fired.
        if (curTest.TotalQuestions == 0)
        {
            FinishTest();
            return;
        }

        // NextQuestion sets the test's current question, so it is called once and its result
        // reused.
        var firstQuestion = curTest.NextQuestion();
        if (firstQuestion == null)
        {
            FinishTest();
            return;
        }

        SetQuestion(firstQuestion);
    }

    public void SetQuestion(TestQuestion question)
    {
        _currentTestedWord = question.Topic as DictionaryEntry;

        // Forced so the same question served twice in a row, as when it is the last one left,
        // still reaches subscribers.
        _currentQuestion.SetValueAndForceNotify(question);
        _isDuringAQuestion.Value = true;
    }

    public void DontKnowAnswerOfQuestion()
    {
        AnswerCurrentQuestion("");
    }

    public void AnswerCurrentQuestion(string answer, bool waitBeforeGoingToNextQuestion = false)
    {
        bool correct = _currentTest.Value.AnswerCurrentQuestion(answer);

        // The caller can ask to wait; otherwise the skipper decides from whether the answer was
        // correct.
        bool shouldDirectlyGoToNextQuestion = !waitBeforeGoingToNextQuestion
                                              && _goToNextQuestionAutoSkipper != null
                                              && _goToNextQuestionAutoSkipper.ShouldGoToNextQuestionAuto(correct);

        var allowRetry = !shouldDirectlyGoToNextQuestion; 
        // Sentence answers never reveal the correct answer, and nothing is revealed when the test
        // moves on automatically.
        var showCorrectAnswer = allowRetry && !(_currentQuestion.Value.Answer is ISentenceAnswer);
        
        TestAnswer answerData = new (correct, answer, allowRetry, showCorrectAnswer , _currentQuestion.Value.Topic);
        _lastAnswer.SetValueAndForceNotify(answerData);

        _isDuringAQuestion.Value = false;

        if (shouldDirectlyGoToNextQuestion)
        {
            Observable.Timer(TimeSpan.FromSeconds(_delayBetweenQuestionsSec))
                .Subscribe(_ => { GoToNextQuestion(); }).AddTo(gameObject);
        }
    }

    /// <summary>
    /// Subscribers get the finished event before the test's questions are disposed.
    /// </summary>
    public void FinishTest()
    {
        _currentTest.Value?.FinishTest();

        _isDuringAQuestion.Value = false;

        _onTestFinished.OnNext(_currentTest.Value);

        TestEvents.Instance.FinishTest(_currentTest.Value);

        DisposeTestAudio(_currentTest.Value);
    }

    private void DisposeTestAudio(LanguageTest languageTest)
    {
        languageTest.Dispose();
    }

    public void SetTestResult(LanguageTestResult result)
    {
        _result.Value = result;
    }

    public void GoToNextQuestion()
    {
        var currentTest = CurrentTest.Value;

        // A test that cannot fail counts as having 1 attempt left, so only finishing every
        // question ends it; a battle with 3 lives ends on its third wrong answer.
        if (!currentTest.AreAllQuestionsAnswered()
            && ((currentTest as IFailableTest)?.GetRemainingAttemptNumber() ?? 1) > 0)
        {
            SetQuestion(CurrentTest.Value.NextQuestion());
        }
        else
        {
            FinishTest();
        }
    }

    public bool IsHaException()
    {
        var exception = GetCurrentRelatedException();
        return exception != null && exception.IsHaException();
    }

    public bool IsHeException()
    {
        var exception = GetCurrentRelatedException();
        return exception != null && exception.IsHeException();
    }

    /// <summary>
    /// Null when there is no question or its topic lacks kana exceptions, making both checks above
    /// return false.
    /// </summary>
    private Japanese.IExceptionInKanaPronunciation GetCurrentRelatedException()
    {
        var topic = _currentQuestion.Value?.Topic;
        if (topic == null) return null;

        if (topic is Japanese.IExceptionInKanaPronunciation exception) return exception;

        return null;
    }
}
