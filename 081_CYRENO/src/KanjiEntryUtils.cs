/*
 * Turns a raw kanji frequency value into a rating from 1 to 3 and draws that rating as three plus
 * signs. Filled signs use the usage color and the rest use the muted color.
 */
using TextTools;
using Tools;
using System.Text;
using UnityEngine;

public static class KanjiEntryUtils
{
    private const int MaxFrequencySteps = 3;
    private const int MaxFrequency = 3600;

    private static readonly Color UsageColor = DB16ColorPalette.HunterGreen;
    private static readonly Color NotUseColor = DB16ColorPalette.Flint;

    public static int GetFrequencyInt(int frequency)
    {
        // Smaller raw values get higher ratings: 0 gives round(2*1)+1 = 3, 1800 gives
        // round(2*0.5)+1 = 2, and 3600 gives round(0)+1 = 1.
        return Mathf.RoundToInt((MaxFrequencySteps - 1) * ((MaxFrequency - frequency) / (float)MaxFrequency)) + 1;
    }

    public static string GetKanjiFrequencyDisplayText(int frequencyInt)
    {
        var stringBuilder = new StringBuilder();
        for (var i = 1; i <= MaxFrequencySteps; i++)
        {
            stringBuilder.Append("+".Color(i <= frequencyInt ? UsageColor : NotUseColor));
        }

        return stringBuilder.ToString();
    }
}
