using System.Collections.Generic;
using Tools;
using UnityEngine;

namespace Japanese
{
    /// <summary>
    /// Kana sounds are the Resources clips "Audio/Kana/&lt;romaji&gt;", loaded once and kept until ClearCache.
    /// </summary>
    public static class KanaAudioUtils
    {
        private const string KanaAudioFolder = "Audio/Kana/";
        private static readonly Dictionary<string, AudioClip> _cache = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Plays nothing for a null kana or one with no romaji or no clip.
        /// </summary>
        public static void PlayKanaSound(Kana kana, AudioSource source)
        {
            var romanji = kana?.GetRomanji();
            if (string.IsNullOrEmpty(romanji)) return;
            source.PlayIfPossible(GetClip(romanji));
        }

        /// <summary>
        /// A small kana typed after another plays the digraph they form ("き" then "ゃ" plays "kya").
        /// </summary>
        public static void PlayKanaSound(char kana, char previousKana, AudioSource source)
        {
            var digraph = new Kana(previousKana.ToString() + kana);
            PlayKanaSound(kana.IsSmallKana() && digraph.GetRomanji() != null ? digraph : new Kana(kana.ToString()), source);
        }

        /// <summary>
        /// Plays the clip of the romaji; nothing for an empty romaji or one with no clip.
        /// </summary>
        public static void PlayRomanjiSound(string romanji, AudioSource source)
        {
            if (string.IsNullOrEmpty(romanji)) return;
            source.PlayIfPossible(GetClip(romanji));
        }

        public static void ClearCache()
        {
            _cache.Clear();
        }

        private static AudioClip GetClip(string romanji)
        {
            if (!_cache.TryGetValue(romanji, out var clip))
            {
                clip = Resources.Load<AudioClip>(KanaAudioFolder + romanji);
                _cache[romanji] = clip;
            }

            return clip;
        }
    }
}
