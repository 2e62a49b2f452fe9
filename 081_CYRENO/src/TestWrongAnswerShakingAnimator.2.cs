/*
 * Plays the shake animation each time the parent test container reports an incorrect answer.
 */
using UniRx;
using UITools.Animation;

public class TestWrongAnswerShakingAnimator : ShakingAnimator
{
    private void Start()
    {
        GetComponentInParent<TestDataContainer>().LastAnswer
            .Where(answer => answer != null && !answer.IsCorrect)
            .Subscribe(_ => Animate())
            .AddTo(gameObject);
    }
}
