/*
 * Plays the shake animation each time the test reports a non-null incorrect answer.
 */
using UITools.Animation;
using UniRx;

public class TestWrongAnswerShakingAnimator : ShakingAnimator
{
	private void Start()
	{
		(from answer in GetComponentInParent<TestDataContainer>().LastAnswer
			where answer != null && !answer.IsCorrect
			select answer).Subscribe(delegate
		{
			Animate();
		}).AddTo(base.gameObject);
	}
}
