/*
 * While enabled, switches between the keyboard and the answer panel. A new non-null question shows
 * the keyboard. A last answer whose result should be displayed shows the answer panel and plays
 * every answer animation.
 */
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

public class BattleOpenQuestionAnswerDisplayer : MonoBehaviour
{
	[SerializeField]
	private GameObject _answerContainer;

	[SerializeField]
	private GameObject _keyboardContainer;

	[SerializeField]
	private BasicAnimator[] _answerAnimations;

	private CompositeDisposable _disposable = new CompositeDisposable();

	private void OnEnable()
	{
		// OnDisable disposes the composite, and items added to a disposed composite are disposed
		// immediately, so each enable needs a fresh one.
		_disposable?.Dispose();
		_disposable = new CompositeDisposable();
		(from lastAnswer in GetComponentInParent<TestDataContainer>().LastAnswer
			where lastAnswer != null && lastAnswer.DisplayResult
			select lastAnswer).Subscribe(delegate
		{
			ShowAnswer();
		}).AddTo(_disposable);
		(from question in GetComponentInParent<TestDataContainer>().CurrentQuestion
			where question != null
			select question).Subscribe(delegate
		{
			ShowQuestion();
		}).AddTo(_disposable);
	}

	private void OnDisable()
	{
		_disposable?.Dispose();
	}

	public void ShowQuestion()
	{
		_answerContainer.SetActive(value: false);
		_keyboardContainer.SetActive(value: true);
	}

	public void ShowAnswer()
	{
		_answerContainer.SetActive(value: true);
		_keyboardContainer.SetActive(value: false);
		_answerAnimations.ForEach(delegate(BasicAnimator a)
		{
			a.Animate();
		});
	}
}
