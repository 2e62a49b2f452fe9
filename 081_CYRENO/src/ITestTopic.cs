/// <summary>
/// What a test question is about (a word, a kanji, a conjugation form).
/// </summary>
public interface ITestTopic
{
}
