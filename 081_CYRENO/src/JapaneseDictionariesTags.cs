/*
 * Maps a Japanese word object to its one-character dictionary tag by runtime type: plain
 * dictionary entries get 'w', NPC names get 'n', and conjugated entries return their own tag.
 */
using System.Diagnostics.CodeAnalysis;
using Japanese;

public static class JapaneseDictionariesTags
{
    public const char WordTag = 'w';
    public const char LocationTag = 'l';
    public const char NameTag = 'n';

    public static char GetTag([NotNull] IJapaneseWordWithMeaning japaneseGameText)
    {
        // Type checks run in this order, so an object matching several checks gets the first tag.
        if (japaneseGameText is DictionaryEntry)
        {
            return WordTag;
        }

        if (japaneseGameText is NPCNameModel)
        {
            return NameTag;
        }

        if (japaneseGameText is ConjugatedEntry conjugatedEntry)
        {
            return conjugatedEntry.DictionaryTag;
        }

        // Any other implementation falls back to the location tag 'l'.
        return LocationTag;
    }
}
