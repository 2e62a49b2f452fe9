/*
 * On each enable, writes the current test's score as text using ToCultureString.
 */
using TextTools;
using Tools;

public class BattleScoreValueView : BasicText
{
	private BattleDataContainer _battleData;

	protected override void Awake()
	{
		base.Awake();
		_battleData = GetComponentInParent<BattleDataContainer>();
	}

	private void OnEnable()
	{
		RefreshView();
	}

	private void RefreshView()
	{
		SetText(_battleData.CurrentTest.GetScore().ToCultureString());
	}
}
