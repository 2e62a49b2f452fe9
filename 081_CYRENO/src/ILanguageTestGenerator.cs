/// <summary>
/// Produces a LanguageTest through GenerateTest.
/// </summary>
public interface ILanguageTestGenerator
{
    LanguageTest GenerateTest();
}
