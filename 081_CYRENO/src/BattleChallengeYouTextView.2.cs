/*
 * On each enable, finds the parent battle container and shows the localized intro string with
 * #NAME replaced by the battle NPC's name.
 */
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
        return new Localization.LocalizedString("Battle/Intro")
            .Replace("#NAME", _data.BattleData.NpcData.Name);
    }
}
