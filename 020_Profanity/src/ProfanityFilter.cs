using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Profanity
{
    /// <summary>
    /// <para>Collection of methods to allow for profanity filtering.</para>
    /// </summary>
    public class ProfanityFilter
    {
        private readonly ProfanityFilterSources _sources;

        public ProfanityFilter(ProfanityFilterSources sources)
        {
            _sources = sources;
        }

        /// <summary>
        /// <para>Returns the text with each banned word (words split on spaces) replaced by as many '*'.</para>
        /// </summary>
        public string Filter(string text)
        {
            return string.Join(" ", text.Split(' ').Select(word => IsBanned(word, _sources) ? new string('*', word.Length) : word));
        }

        public static readonly IList<string> Substitutions = new[] { "@", "#", "$", "%", "^", "&", "!", "*", "-", "+", "?" };
        public static readonly IList<char> Numerals = new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        private static readonly HashSet<string> ProfanitySet = new HashSet<string>();

        private static bool IsPositionValid(string word, int position)
        {
            return position >= 0 && position < word.Length;
        }

        public static bool IsSubstituteByPosition(string word, int position, IEnumerable<string> substitutions)
        {
            if (!IsPositionValid(word, position))
                return false;

            // Compares the single character at position against each entry; an out-of-range
            // position yields false rather than throwing.
            return substitutions.Any(target => string.Compare(target, word.Substring(position, 1), StringComparison.OrdinalIgnoreCase) == 0);
        }

        public static bool IsCharNumeralByPosition(string word, int position)
        {
            if (!IsPositionValid(word, position))
                return false;

            var target = word.Substring(position, 1);
            return Numerals.Any(chars => string.Compare(target, chars.ToString(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// <para>Filters the given text against our profanity list and returns whether it is valid or not.</para>
        /// </summary>
        public static bool IsValid(string text, ProfanityFilterSources sourcesAsset)
        {
            return !IsBanned(text, sourcesAsset);
        }

        /// <summary>
        /// <para>Filters the given text against our profanity list and returns whether it is banned or not.</para>
        /// </summary>
        public static bool IsBanned(string text, ProfanityFilterSources sourcesAsset)
        {
            PopulateProfanityList(sourcesAsset);
            // Only the whole input is matched, lower-cased with the current culture, so list
            // entries must be stored lower-case to match.
            return ProfanitySet.Contains(text.ToLower());
        }

        private static void PopulateProfanityList(ProfanityFilterSources sourcesAsset)
        {
            // The set is filled only once, on first use; later calls ignore their sourcesAsset. An
            // empty result leaves the set empty, so the sources are read again on the next call.
            if (ProfanitySet.Count != 0)
                return;

            // Each asset is split on '\n' and a trailing '\r' is trimmed, so both LF and CRLF
            // files work. Blank lines become empty entries.
            ProfanitySet.UnionWith(
                (from sourceFile in sourcesAsset.GetSources()
                    let source = new StreamReader(new MemoryStream(sourceFile.bytes))
                    from bannedWord in source.ReadToEnd().Split('\n')
                    select bannedWord.TrimEnd('\r')).ToArray()
            );
        }
    }
}
