/*
 * Cuts test input to a character limit, then turns a trailing Latin n into a kana n.
 */
using UnityEngine;
using Japanese;

public static class TestInputValidationUtils
{
    public static string InputSafePostProcess(string input, int charLimit)
    {
        // A charLimit below 1 means no limit.
        if (charLimit >= 1 && input != null && input.Length > charLimit)
            input = input.Substring(0, charLimit);

        if (!string.IsNullOrEmpty(input) && input.ToLower().EndsWith("n"))
        {
            // The script follows the first character: かn becomes かん, while カn or an becomes カン or
            // aン.
            char suffix = input[0].IsHiragana() ? 'ん' : 'ン';

            input = input.Substring(0, input.Length - 1) + suffix;
        }

        return input;
    }
}
