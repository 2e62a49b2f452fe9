/*
 * On each enable, shows a localized well-done or defeat message, chosen by whether the parent
 * battle container reports a win.
 */
using UniRx;
using TextTools;
using Localization;

public class BattleResultTextView : BasicText
{
    private const string WonKey = "Basic/WellDone";
    private const string DefeatKey = "Battle/Defeat";

    private BattleDataContainer _data;

    protected override void Awake()
    {
        base.Awake();

        _data = GetComponentInParent<BattleDataContainer>();
    }

    private void OnEnable()
    {
        SetText(GetText());
    }

    private string GetText()
    {
        return new LocalizedString(_data.HasWon ? WonKey : DefeatKey);
    }
}
