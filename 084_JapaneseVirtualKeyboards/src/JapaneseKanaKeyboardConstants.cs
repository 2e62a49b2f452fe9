/*
 * Static lookup tables give the alternative kana for each key of a kana keyboard, with hiragana or
 * katakana tables chosen by a bool argument. GetKana reads the multi-key tables, whose four slots
 * per key are picked by index 1 to 4 from the long-press panel, with '\0' marking an empty slot.
 * GetFastKanaKey reads the fast-key tables, whose lists of varying length are cycled through by
 * repeated taps.
 */
using System.Collections.Generic;

namespace Japanese.VirtualKeyboards
{
    public static class JapaneseKanaKeyboardConstants
    {
        #region Attributes

        /// <summary>
        /// Slot order matters: KeyboardKanaKey maps a drag left, up, right and down to indices 1 to
        /// 4. So for か, left gives き, up く, right け and down こ.
        /// </summary>
        private static readonly Dictionary<char, char[]> _multiKeysHiraganaDictionary = new Dictionary<char, char[]>()
        {
            {'あ', new[] {'い', 'う', 'え', 'お'}},
            {'か', new[] {'き', 'く', 'け', 'こ'}},
            {'さ', new[] {'し', 'す', 'せ', 'そ'}},
            {'た', new[] {'ち', 'つ', 'て', 'と'}},
            {'な', new[] {'に', 'ぬ', 'ね', 'の'}},
            {'は', new[] {'ひ', 'ふ', 'へ', 'ほ'}},
            {'ま', new[] {'み', 'む', 'め', 'も'}},
            {'や', new[] {'「', 'ゆ', '」', 'よ'}},
            {'ら', new[] {'り', 'る', 'れ', 'ろ'}},
            {'わ', new[] {'を', 'ん', 'ー', '\0'}},
            {'、', new[] {'。', '？', '！', '\0'}}
        };

        private static readonly Dictionary<char, char[]> _multiKeysKatakanaDictionary = new Dictionary<char, char[]>()
        {
            {'ア', new[] {'イ', 'ウ', 'エ', 'オ'}},
            {'カ', new[] {'キ', 'ク', 'ケ', 'コ'}},
            {'サ', new[] {'シ', 'ス', 'セ', 'ソ'}},
            {'タ', new[] {'チ', 'ツ', 'テ', 'ト'}},
            {'ナ', new[] {'ニ', 'ヌ', 'ネ', 'ノ'}},
            {'ハ', new[] {'ヒ', 'フ', 'ヘ', 'ホ'}},
            {'マ', new[] {'ミ', 'ム', 'メ', 'モ'}},
            {'ヤ', new[] {'「', 'ユ', '」', 'ヨ'}},
            {'ラ', new[] {'リ', 'ル', 'レ', 'ロ'}},
            {'ワ', new[] {'ヲ', 'ン', 'ー', '\0'}},
            {'、', new[] {'。', '？', '！', '\0'}}
        };

        /// <summary>
        /// Unlike the multi-key tables, these lists vary in length and add small kana, such as ぁ to
        /// ぉ after お, which repeated taps reach in order.
        /// </summary>
        private static readonly Dictionary<char, char[]> _fastKeysHiraganaDictionary = new Dictionary<char, char[]>()
        {
            {'あ', new[] {'い', 'う', 'え', 'お', 'ぁ', 'ぃ', 'ぅ', 'ぇ', 'ぉ'}},
            {'か', new[] {'き', 'く', 'け', 'こ'}},
            {'さ', new[] {'し', 'す', 'せ', 'そ'}},
            {'た', new[] {'ち', 'つ', 'て', 'と', 'っ'}},
            {'な', new[] {'に', 'ぬ', 'ね', 'の'}},
            {'は', new[] {'ひ', 'ふ', 'へ', 'ほ'}},
            {'ま', new[] {'み', 'む', 'め', 'も'}},
            {'や', new[] {'ゆ', 'よ', 'ゃ', 'ゅ', 'ょ'}},
            {'ら', new[] {'り', 'る', 'れ', 'ろ'}},
            {'わ', new[] {'を', 'ん', 'ー'}},
            {'、', new[] {'。', '？', '！'}}
        };

        private static readonly Dictionary<char, char[]> _fastKeysKatakanaDictionary = new Dictionary<char, char[]>()
        {
            {'ア', new[] {'イ', 'ウ', 'エ', 'オ', 'ァ', 'ィ', 'ゥ', 'ェ', 'ォ'}},
            {'カ', new[] {'キ', 'ク', 'ケ', 'コ'}},
            {'サ', new[] {'シ', 'ス', 'セ', 'ソ'}},
            {'タ', new[] {'チ', 'ツ', 'テ', 'ト', 'ッ'}},
            {'ナ', new[] {'ニ', 'ヌ', 'ネ', 'ノ'}},
            {'ハ', new[] {'ヒ', 'フ', 'ヘ', 'ホ'}},
            {'マ', new[] {'ミ', 'ム', 'メ', 'モ'}},
            {'ヤ', new[] {'ユ', 'ヨ', 'ャ', 'ュ', 'ョ'}},
            {'ラ', new[] {'リ', 'ル', 'レ', 'ロ'}},
            {'ワ', new[] {'ヲ', 'ン', 'ー'}},
            {'、', new[] {'。', '？', '！'}}
        };
        #endregion

        #region API
        public static char GetKana(char originalKana, int index, bool isKatakana)
        {
            // Index 0 is the key's own kana, so array slot i answers index i + 1. The index must
            // stay between 0 and 4, since a larger or negative one overruns the array.
            if (index == 0)
            {
                return originalKana;
            }

            var characterDictionary = isKatakana ? _multiKeysKatakanaDictionary : _multiKeysHiraganaDictionary;

            if (characterDictionary.TryGetValue(originalKana, out var kanas))
            {
                return kanas[index - 1];
            }

            // A kana with no entry gives '\0', which callers treat as an empty slot.
            return '\0';
        }

        public static char GetFastKanaKey(char originalKana, int iteration, bool isKatakana)
        {
            var characterDictionary = isKatakana ? _fastKeysKatakanaDictionary : _fastKeysHiraganaDictionary;
            
            if (characterDictionary.TryGetValue(originalKana, out var kanas))
            {
                if (kanas.Length == 0)
                {
                    return originalKana;
                }

                // The cycle has one more position than the list because the original kana takes
                // position 0. For か, with four entries, iteration 1 gives き, 4 gives こ and 5 wraps
                // back to か. Iteration must not be negative, or position - 1 falls below zero.
                int indexCount = kanas.Length + 1;
                var position = iteration % indexCount;
                    
                if (position == 0)
                {
                    return originalKana;
                }

                return kanas[position - 1];
            }

            // A kana with no table entry repeats itself on every tap.
            return originalKana;
        }
        #endregion
    }
}
