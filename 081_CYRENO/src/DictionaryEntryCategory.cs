/*
 * Defines the category strings a dictionary entry can carry, plus two checks on them. A category
 * counts as a proper noun when it is the Japanese-name, prefecture or town string. Matching is
 * exact and case-sensitive.
 */
using Tools;

public static class DictionaryEntryCategory
{
    public const string Town = "TownNames";
    public const string Prefecture = "PrefectureNames";
    public const string JapaneseName = "JapaneseProperNouns";
    public const string Particle = "particle";
    public const string Verb = "verb";
    public const string Adjective = "adjective";
    public const string Adverb = "adverb";
    public const string Conjunction = "conjunction";
    public const string Suffix = "suffix";
    public const string Pronoun = "pronoun";
    public const string Noun = "noun";

    public static bool IsJapaneseName(string category)
    {
        return category == JapaneseName;
    }

    public static bool IsProperNoun(string category)
    {
        // Any other category, including null, returns false.
        return IsJapaneseName(category) || category == Prefecture || category == Town;
    }
}
