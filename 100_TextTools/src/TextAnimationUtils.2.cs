/*
 * Parses the <anim=key>...</anim> and <pause> markup. It turns animated ranges and pause points
 * into visible-character indexes and strips the markup for display.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tools;
using UnityEngine;

namespace TextTools {
    public static class TextAnimationUtils {
        /// <summary>
        /// Group 1 is the key (no whitespace or '&gt;') and group 2 is the enclosed text. The lazy
        /// match pairs each opening tag with the nearest closing tag, and without Singleline a
        /// range can't cross a newline.
        /// </summary>
        private static readonly string AnimRegexpPattern = @"<anim=([^\s>]+)>(.*?)<\/anim>";
        public static List<TextAnimationPositionInfo> GetAnimationInfo(string text, TextAnimationLibrary library) {
            var animationInfo = new List<TextAnimationPositionInfo>();
            
            var matches = Regex.Matches(text, AnimRegexpPattern);
           
            foreach (Match match in matches)
            {
                var animationPart = match.Groups[1];
                var text1 = match.Groups[2];
            
                var animationData = library.Get(animationPart.Value);
                // Keys missing from the library are skipped, but RemoveAnimationBalises still
                // strips their tags.
                if (animationData == null) continue;
            
                // Both ends of the enclosed text become visible-character indexes in the marked-up
                // string, giving an inclusive range.
                var firstCharacterIndex = TextUtils.GetVisibleCharacterIndex(text ,text1.Index , false, true);
                var valueCount = text1.Value.Length;
                var lastCharacterIndex = TextUtils.GetVisibleCharacterIndex(text , text1.Index + valueCount - 1, false, true);


                TextAnimationPositionInfo info = new TextAnimationPositionInfo(firstCharacterIndex, lastCharacterIndex, animationData);
                animationInfo.Add(info);
            }

            return animationInfo;
        }
        
        public static HashSet<int> GetPausePositionsIndexes(string text, int correction = 0) {
            var indexes = new List<int>();
            
            int index = text.IndexOf("<pause>");
            while (index != -1)
            {
                indexes.Add(index);
                index = text.IndexOf("<pause>", index + "<pause>".Length);
            }
             
            // Positions become visible indexes shifted by correction. Negatives are dropped, and
            // the set merges pauses that land on the same character.
            return indexes.Select((p) => TextUtils.GetVisibleCharacterIndex(text, p , true, false) + correction).Where(i => i >= 0).ToHashSet();
        }
    
        public static string RemoveAnimationBalises(this string text) {
            text = text.Replace("<pause>", "");
            text = new Regex(AnimRegexpPattern).Replace(text, (m)=> m.Groups[2].Value);
            return text;
        }
    }
}
