/// <summary>
/// Checks that sort a LanguageTest into one of the four focus test kinds by its concrete class.
/// IsFocusTest is true when any of the four checks matches. Subclasses of these test classes also
/// match, since `is` accepts derived types, and any other LanguageTest matches none of them.
/// </summary>
public static class FocusTestExtensions
{

    public static bool IsFocusTest(this LanguageTest languageTest)
    {
        return IsConjugationFocusTest(languageTest) ||
               IsGrammarFocusTest(languageTest) ||
               IsKanjiFocusTest(languageTest) ||
               IsVocabularyFocusTest(languageTest);
    }

    public static bool IsGrammarFocusTest(this LanguageTest languageTest)
    {
        return languageTest is FocusGrammarTest;
    }

    public static bool IsConjugationFocusTest(this LanguageTest languageTest)
    {
        return languageTest is FocusConjugationTest;
    }

    public static bool IsVocabularyFocusTest(this LanguageTest languageTest)
    {
        return languageTest is FocusVocabularyTest;
    }

    public static bool IsKanjiFocusTest(this LanguageTest languageTest)
    {
        return languageTest is FocusKanjiTest;
    }

}
