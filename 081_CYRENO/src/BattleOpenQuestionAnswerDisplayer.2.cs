/*
 * While enabled, switches between the keyboard and the answer panel. A new question shows the
 * keyboard, and an answer flagged to display its result shows the answer panel and plays its
 * animations.
 */
using UnityEngine;
using UITools.Animation;
using UniRx;
using Tools;

public class BattleOpenQuestionAnswerDisplayer : MonoBehaviour
{
    [SerializeField]
    private GameObject _answerContainer, _keyboardContainer;
    
    [SerializeField]
    private BasicAnimator[] _answerAnimations;

    private CompositeDisposable _disposable = new CompositeDisposable();

    private void OnEnable()
    {
        // A disposed CompositeDisposable cannot be reused, so each enable drops the old
        // subscriptions and builds a fresh set, which OnDisable then disposes.
        _disposable?.Dispose();
        _disposable = new CompositeDisposable();

        GetComponentInParent<TestDataContainer>().LastAnswer
            .Where(lastAnswer => lastAnswer != null && lastAnswer.DisplayResult)
            .Subscribe(_ => ShowAnswer())
            .AddTo(_disposable);

        GetComponentInParent<TestDataContainer>().CurrentQuestion
            .Where(question => question != null)
            .Subscribe(_ => ShowQuestion())
            .AddTo(_disposable);
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
    }

    public void ShowQuestion()
    {
        _answerContainer.SetActive(false);
        _keyboardContainer.SetActive(true);
    }

    public void ShowAnswer()
    {
        _answerContainer.SetActive(true);
        _keyboardContainer.SetActive(false);

        _answerAnimations.ForEach(a => a.Animate());
    }
}
