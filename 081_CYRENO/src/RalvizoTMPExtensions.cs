/*
 * Appends the "Speaker" or "Calligraphy" sprite to text in a given colour; WithSpeaker without a
 * colour uses black.
 */
using TextTools;
using UnityEngine;
public static class RalvizoTMPExtensions
{
    public static string WithSpeaker(this string text)
    {
        return text.WithSpeaker(Color.black);
    }
    public static string WithSpeaker(this string text, Color color)
    {
        return text.AppendSprite("Speaker", color);
    }
    public static string WithCalligraphy(this string text, Color color)
    {
        return text.AppendSprite("Calligraphy", color);
    }
}
