/// <summary>
/// Type keys for conjugable words plus extension checks on a ConjugatedEntry's type key: a verb
/// when it equals "verb", an adjective for "iAdj" or "naAdj".
/// </summary>
public static class ConjugableEntryTypeConstants
{  
    public const string Verb = "verb";
    public const string IAdjective = "iAdj";
    public const string NaAdjective = "naAdj";

    public static bool IsVerb(this ConjugatedEntry conjugatedEntry)
    {
        return conjugatedEntry.Type.Key == Verb;
    }

    public static bool IsAdjective(this ConjugatedEntry conjugatedEntry)
    {
        return conjugatedEntry.Type.Key == IAdjective || conjugatedEntry.Type.Key == NaAdjective;
    }
}
