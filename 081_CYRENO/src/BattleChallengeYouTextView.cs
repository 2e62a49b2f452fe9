/*
 * Sets the text on each enable to the localized battle intro, with "#NAME" replaced by the
 * opponent's name.
 */
using Localization;
using TextTools;

public class BattleChallengeYouTextView : BasicText
{
	private BattleDataContainer _data;

	private void OnEnable()
	{
		_data = GetComponentInParent<BattleDataContainer>();
		SetText(GetText());
	}

	private string GetText()
	{
		return new LocalizedString("Battle/Intro").Replace("#NAME", _data.BattleData.NpcData.Name);
	}
}
