/*
 * Handles the markup used by text animations. It finds anim spans and maps them to visible
 * character ranges through the library, and finds pause tags as visible character indexes. It also
 * strips both kinds of tag from a string. The two lookup methods take text that still holds the
 * tags, while RemoveAnimationBalises produces the text that is displayed.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;

namespace TextTools
{
    public static class TextAnimationUtils
    {
        /// <summary>
        /// Group 1 is the key, with no whitespace or '&gt;', and group 2 is the content up to the
        /// nearest closing tag. For example, "&lt;anim=wave&gt;Hi&lt;/anim&gt;" gives key "wave"
        /// and content "Hi". Because the content is matched lazily, a nested anim tag pairs with
        /// the first closing tag.
        /// </summary>
        private static readonly string AnimRegexpPattern = "<anim=([^\\s>]+)>(.*?)<\\/anim>";

        public static List<TextAnimationPositionInfo> GetAnimationInfo(
            string text,
            TextAnimationLibrary library)
        {
            var result = new List<TextAnimationPositionInfo>();
            var matches = System.Text.RegularExpressions.Regex.Matches(
                text,
                AnimRegexpPattern);

            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                var styleGroup = match.Groups[1];
                var contentGroup = match.Groups[2];
                var animationData = library.Get(styleGroup.Value);
                // Spans with keys missing from the library are skipped, though
                // RemoveAnimationBalises still strips their tags.
                if (animationData == null) continue;

                // The raw positions of the first and last content characters are converted to
                // visible indexes. Content "Hi" at position 11 uses raw positions 11 and 12. Empty
                // content puts the last raw position one before the first.
                var firstIndex = TextUtils.GetVisibleCharacterIndex(text, contentGroup.Index, false, true);
                var length = contentGroup.Value.Length;
                var lastIndex = TextUtils.GetVisibleCharacterIndex(text, contentGroup.Index + length - 1, false, true);

                var animationInfo = new TextAnimationPositionInfo(
                    firstIndex,
                    lastIndex,
                    animationData);
                result.Add(animationInfo);
            }

            return result;
        }

        public static HashSet<int> GetPausePositionsIndexes(string text, int correction = 0)
        {
            var pausePositions = new List<int>();
            var index = text.IndexOf("<pause>");
            while (index != -1)
            {
                pausePositions.Add(index);
                // The search resumes just past the tag found, so each tag is counted once.
                index = text.IndexOf("<pause>", index + "<pause>".Length);
            }

            // Each position is converted to a visible index and shifted by correction. Negative
            // results are dropped, and pauses that land on the same index merge in the set.
            return pausePositions
                .Select(p => TextUtils.GetVisibleCharacterIndex(text, p, true, false) + correction)
                .Where(i => i >= 0)
                .ToHashSet();
        }

        public static string RemoveAnimationBalises(this string text)
        {
            // Pause tags are removed before the anim spans are unwrapped to their content.
            text = text.Replace("<pause>", "");
            var regex = new System.Text.RegularExpressions.Regex(AnimRegexpPattern);
            text = regex.Replace(
                text,
                match => match.Groups[2].Value);

            return text;
        }
    }
}
