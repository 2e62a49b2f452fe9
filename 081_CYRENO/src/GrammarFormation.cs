/// <summary>
/// One row of the grammar formations table: the formation text with its "[word]" and element tags,
/// the key of the word it belongs to, and the keys of the other words it needs to be unlocked.
/// </summary>
public class GrammarFormation
{
    public readonly string Formation;
    public readonly string WordKey;
    public readonly string[] OtherWordKeys;

    public GrammarFormation(string formation, string wordKey, string[] otherWordKeys)
    {
        Formation = formation;
        WordKey = wordKey;
        OtherWordKeys = otherWordKeys;
    }
}
