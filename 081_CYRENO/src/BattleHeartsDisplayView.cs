/*
 * Shows remaining lives as hearts. Entering the test state shows as many hearts as the configured
 * initial life, and any other state hides them all without animation. Each incorrect answer hides
 * the last visible heart.
 */
using UniRx;
using UnityEngine;

public class BattleHeartsDisplayView : MonoBehaviour
{
	[SerializeField]
	private BattleHeartView[] _hearts;

	private BattleDataContainer _data;

	private TestDataContainer _testData;

	private int _remainingLife;

	private void Awake()
	{
		_data = GetComponentInParent<BattleDataContainer>();
		_testData = GetComponentInParent<TestDataContainer>();
	}

	private void Start()
	{
		_data.BattleStateProp.Subscribe(delegate(BattleState state)
		{
			if (state == BattleState.Test)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}).AddTo(base.gameObject);
		(from answer in _testData.LastAnswer
			where answer != null && !answer.IsCorrect
			select answer).Subscribe(delegate
		{
			LooseLife();
		}).AddTo(base.gameObject);
	}

	private void Show()
	{
		_remainingLife = _data.BattleData.TestConfig.InitLife;
		for (int i = 0; i < _remainingLife; i++)
		{
			_hearts[i].Show();
		}
	}

	private void LooseLife()
	{
		_remainingLife--;
		// Below zero there is no heart left to hide: with 3 lives, the fourth wrong answer gives
		// -1 and is ignored.
		if (_remainingLife >= 0)
		{
			_hearts[_remainingLife].Hide(withAnimation: true);
		}
	}

	private void Hide()
	{
		BattleHeartView[] hearts = _hearts;
		foreach (BattleHeartView battleHeartView in hearts)
		{
			battleHeartView.Hide(withAnimation: false);
		}
	}
}
