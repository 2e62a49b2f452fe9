/*
 * Sets the text on each enable to the localized well-done message after a won battle, or the
 * defeat message otherwise.
 */
using Localization;
using TextTools;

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
		return new LocalizedString(_data.HasWon ? "Basic/WellDone" : "Battle/Defeat");
	}
}
