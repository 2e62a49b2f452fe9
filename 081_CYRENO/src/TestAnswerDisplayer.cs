/*
 * Switches between question and answer views. A new non-null question hides the answer container
 * and plays the question animators. A qualifying answer shows the container and plays the answer
 * animations. Subscriptions are made in OnEnable and disposed in OnDisable, so nothing reacts
 * while the object is disabled.
 */
using System.Linq;
using DG.Tweening;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

public class TestAnswerDisplayer : MonoBehaviour
{
    [SerializeField] private BasicAnimator[] _questionAnimators;

    [SerializeField] private GameObject _answerContainer;
    [SerializeField] private BasicAnimator[] _answerAnimations;

    private void OnEnable()
    {
        // Disposing the previous set before creating a new one stops repeated enables from
        // stacking duplicate subscriptions.
        _disposable?.Dispose();
        _disposable = new CompositeDisposable();
        var testData = GetComponentInParent<TestDataContainer>();
        testData.LastAnswer.Where(answer => ShouldDisplayAnswer(testData, answer)).Subscribe(_ => ShowAnswer()).AddTo(_disposable);
        testData.CurrentQuestion.Where(question => question != null).Subscribe(_ => ShowQuestion()).AddTo(_disposable);
    }

    /// <summary>
    /// Shows the answer only when it is non-null and has DisplayResult set, and never while the
    /// current question is a sentence-ordering one; the question is read at the moment the answer
    /// arrives.
    /// </summary>
    private bool ShouldDisplayAnswer(TestDataContainer testDataContainer, TestAnswer testAnswer)
    {
        if (testAnswer == null)
        {
            return false;
        }
        
        if (testDataContainer.CurrentQuestion.Value is PutSentenceInCorrectOrderQuestion)
        {
            // We hide the answer of this kind of answer because it contains another AnswerWithSentenceAudio, and 2 answers with sentence audio lead to bugs.
            return false;
        }

        return testAnswer.DisplayResult;
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
    }

    private CompositeDisposable _disposable = new CompositeDisposable();
    
    public void ShowQuestion()
    {
        _answerContainer.SetActive(false);
        _questionAnimators.ForEach(a => a.Animate(null));
    }

    public void ShowAnswer()
    {
        _answerContainer.SetActive(true);
        _answerAnimations.ForEach(a => a.Animate(null));
    }
}
