/*
 * Text helpers: mapping a raw string position to a visible-character index past rich-text tags,
 * and building rich text that colors where an answer differs from the correct one.
 */
using System.Text;
using UnityEngine;

namespace TextTools
{
    public enum TextAlignment { Left, Center, Right, Justified, Flush }

    public static class TextUtils
    {
        /// <summary>
        /// Counts characters outside &lt;...&gt; tags from 0 through index, optionally skipping
        /// spaces, and returns the count minus one, so "a&lt;b&gt;c" at index 4 gives 1. Index must
        /// be below the text length.
        /// </summary>
        public static int GetVisibleCharacterIndex(string text, int index, bool keepMinusOneIfNotFound = false, bool includeSpace = true)
        {
            int cheat = -1;

            bool balise = false;

            for (int i = 0; i <= index; i++)
            {
                if (text[i] == '<')
                    balise = true;
                else if (text[i] == '>')
                    balise = false;
                else if (!balise)
                {
                    if (includeSpace || text[i] != ' ')
                        cheat++;       
                }
                else if(i + 6 < index && text.Substring(i, 6) == "sprite")
                    cheat++;
            }

            // When nothing is counted the result is -1, which is kept only on request and returned
            // as 0 otherwise.
            if(keepMinusOneIfNotFound)
                return cheat;

            return cheat == -1 ? 0 : cheat;
        }
        
        public static string FormatWrongAnswer(string input, string correct, Color wrongColor, char missingChar = 'X')
        {
            var output = new StringBuilder();
            int range = Mathf.Max(input.Length, correct.Length);
            string colorStr = ColorUtility.ToHtmlStringRGB(wrongColor);

            // Walks the longer string, so "cta" against "cats" keeps c, colors t and a, then adds
            // a colored X for the missing fourth letter.
            for (int i = 0; i < range; i++)
            {
                if (i >= input.Length)
                {
                    output.Append($"<color=#{colorStr}>{missingChar}</color>");
                }
                else
                {
                    if (i >= correct.Length || input[i] != correct[i])
                    {
                        output.Append($"<color=#{colorStr}>{input[i]}</color>");
                    }
                    else
                    {
                        output.Append(input[i]);
                    }
                }
            }

            return output.ToString();
        }
    }
}
