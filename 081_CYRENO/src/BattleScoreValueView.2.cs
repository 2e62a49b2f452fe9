/*
 * On each enable, shows the parent battle's current test score, formatted by ToCultureString. The
 * value is not refreshed while the view stays enabled.
 */
using Tools;
using TextTools;
using UniRx;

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
