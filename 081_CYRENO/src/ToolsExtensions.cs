/*
 * Gets the Japanese sentence behind a game text when it is a JapaneseTextEntry, otherwise null.
 */
using Japanese;
using Tools;
public static class ToolsExtensions
{
    public static JapaneseSentence GetSentenceByBlock(this GameText gameText)
    {
        if (gameText.GetIGameText() is JapaneseTextEntry jEntry)
        {
            return jEntry.GetJapaneseSentence();
        }
        return null;
    }
}
