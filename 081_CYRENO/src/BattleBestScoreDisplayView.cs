/*
 * Shows its content on each enable only if the current test's score is a best score for this
 * battle.
 */
using UITools;

public class BattleBestScoreDisplayView : WidgetWithContent
{
	[UnityEngine.SerializeField]
	private BattleSavedDataHolder _battleSavedData;

	private BattleDataContainer _battleData;

	private void Awake()
	{
		_battleData = GetComponentInParent<BattleDataContainer>();
	}

	private void OnEnable()
	{
		Show(IsBestScore());
	}

	private bool IsBestScore()
	{
		int num = _battleData.CurrentTest.GetScore();
		// Zero or less never counts; if the battle was never won any positive score is best,
		// otherwise it must equal the saved best.
		if (num <= 0)
		{
			return false;
		}
		string key = _battleData.BattleData.Key;
		if (!_battleSavedData.HasWonBattle(key))
		{
			return true;
		}
		return num == _battleSavedData.GetBestScore(key);
	}
}
