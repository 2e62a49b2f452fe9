/*
 * Lookup tables and index helpers for kana keys, each mapping a key's own character to the other
 * characters that key can produce, with separate hiragana and katakana sets. GetKana serves
 * direction-based selection, where each index has a fixed slot. GetFastKanaKey serves repeated
 * tapping, cycling through the key's row and back to the key itself.
 */
using System.Collections.Generic;

namespace Japanese.VirtualKeyboards
{
    public static class JapaneseKanaKeyboardConstants
    {
        /// <summary>
        /// Slot i holds the character for selection index i+1, and '\0' marks an empty slot so that
        /// every array has exactly four entries. With the angle mapping in KeyboardKanaKey, slots
        /// run left, up, right, down: for 'あ', left gives 'い' and down gives 'お'.
        /// </summary>
        private static readonly Dictionary<char, char[]> _multiKeysHiraganaDictionary = new Dictionary<char, char[]>()
        {
            { 'あ', new char[] { 'い', 'う', 'え', 'お' } },
            { 'か', new char[] { 'き', 'く', 'け', 'こ' } },
            { 'さ', new char[] { 'し', 'す', 'せ', 'そ' } },
            { 'た', new char[] { 'ち', 'つ', 'て', 'と' } },
            { 'な', new char[] { 'に', 'ぬ', 'ね', 'の' } },
            { 'は', new char[] { 'ひ', 'ふ', 'へ', 'ほ' } },
            { 'ま', new char[] { 'み', 'む', 'め', 'も' } },
            { 'や', new char[] { '「', 'ゆ', '」', 'よ' } },
            { 'ら', new char[] { 'り', 'る', 'れ', 'ろ' } },
            { 'わ', new char[] { 'を', 'ん', 'ー', '\0' } },
            { '、', new char[] { '。', '？', '！', '\0' } },
        };

        /// <summary>
        /// Mirrors the hiragana table slot for slot, so switching mode keeps every direction's
        /// position. The bracket and punctuation entries are the same in both tables.
        /// </summary>
        private static readonly Dictionary<char, char[]> _multiKeysKatakanaDictionary = new Dictionary<char, char[]>()
        {
            { 'ア', new char[] { 'イ', 'ウ', 'エ', 'オ' } },
            { 'カ', new char[] { 'キ', 'ク', 'ケ', 'コ' } },
            { 'サ', new char[] { 'シ', 'ス', 'セ', 'ソ' } },
            { 'タ', new char[] { 'チ', 'ツ', 'テ', 'ト' } },
            { 'ナ', new char[] { 'ニ', 'ヌ', 'ネ', 'ノ' } },
            { 'ハ', new char[] { 'ヒ', 'フ', 'ヘ', 'ホ' } },
            { 'マ', new char[] { 'ミ', 'ム', 'メ', 'モ' } },
            { 'ヤ', new char[] { '「', 'ユ', '」', 'ヨ' } },
            { 'ラ', new char[] { 'リ', 'ル', 'レ', 'ロ' } },
            { 'ワ', new char[] { 'ヲ', 'ン', 'ー', '\0' } },
            { '、', new char[] { '。', '？', '！', '\0' } },
        };

        /// <summary>
        /// These arrays are only cycled, never indexed by direction, so their lengths differ and
        /// need no '\0' filler. Small kana are appended after the regular ones, so they come last
        /// in a tap cycle.
        /// </summary>
        private static readonly Dictionary<char, char[]> _fastKeysHiraganaDictionary = new Dictionary<char, char[]>()
        {
            { 'あ', new char[] { 'い', 'う', 'え', 'お', 'ぁ', 'ぃ', 'ぅ', 'ぇ', 'ぉ' } },
            { 'か', new char[] { 'き', 'く', 'け', 'こ' } },
            { 'さ', new char[] { 'し', 'す', 'せ', 'そ' } },
            { 'た', new char[] { 'ち', 'つ', 'て', 'と', 'っ' } },
            { 'な', new char[] { 'に', 'ぬ', 'ね', 'の' } },
            { 'は', new char[] { 'ひ', 'ふ', 'へ', 'ほ' } },
            { 'ま', new char[] { 'み', 'む', 'め', 'も' } },
            { 'や', new char[] { 'ゆ', 'よ', 'ゃ', 'ゅ', 'ょ' } },
            { 'ら', new char[] { 'り', 'る', 'れ', 'ろ' } },
            { 'わ', new char[] { 'を', 'ん', 'ー' } },
            { '、', new char[] { '。', '？', '！' } },
        };

        private static readonly Dictionary<char, char[]> _fastKeysKatakanaDictionary = new Dictionary<char, char[]>()
        {
            { 'ア', new char[] { 'イ', 'ウ', 'エ', 'オ', 'ァ', 'ィ', 'ゥ', 'ェ', 'ォ' } },
            { 'カ', new char[] { 'キ', 'ク', 'ケ', 'コ' } },
            { 'サ', new char[] { 'シ', 'ス', 'セ', 'ソ' } },
            { 'タ', new char[] { 'チ', 'ツ', 'テ', 'ト','ッ' } },
            { 'ナ', new char[] { 'ニ', 'ヌ', 'ネ', 'ノ' } },
            { 'ハ', new char[] { 'ヒ', 'フ', 'ヘ', 'ホ' } },
            { 'マ', new char[] { 'ミ', 'ム', 'メ', 'モ' } },
            { 'ヤ', new char[] { 'ユ', 'ヨ' ,'ャ', 'ュ','ョ'} },
            { 'ラ', new char[] { 'リ', 'ル', 'レ', 'ロ' } },
            { 'ワ', new char[] { 'ヲ', 'ン', 'ー' } },
            { '、', new char[] { '。', '？', '！' } },
        };
        
        /// <summary>
        /// Callers pass indices from 0 to 4: 0 is the key itself and 1 to 4 map to array slots 0 to
        /// 3. A key missing from the table gives '\0', which the picker treats as an empty slot.
        /// </summary>
        public static char GetKana(char originalKana, int index, bool isKatakana)
        {
            if (index == 0)
                return originalKana;
            
            char[] array;
            var dictionary = isKatakana ? _multiKeysKatakanaDictionary : _multiKeysHiraganaDictionary;
            var foundMultiKeyByChar = dictionary.TryGetValue(originalKana, out array);
            // Example: GetKana('か', 3, false) reads array[2] and returns 'け'.
            return foundMultiKeyByChar ? array[index-1] : '\0';
        }
        
        public static char GetFastKanaKey(char originalKana, int iteration, bool isKatakana)
        {
            char[] array;
            var dictionary = isKatakana ? _fastKeysKatakanaDictionary : _fastKeysHiraganaDictionary;
            var foundMultiKeyByChar = dictionary.TryGetValue(originalKana, out array);
            if(foundMultiKeyByChar && array.Length > 0)
            {
                // The cycle length is the array length plus one, because the key's own character
                // takes position 0. Example: 'た' has 5 entries, so the cycle is 6 long; iteration
                // 5 gives array[4] = 'っ', and iteration 6 wraps to 0 and returns 'た'.
                var realIndex = iteration % (array.Length+1);
                return realIndex == 0 ? originalKana : array[realIndex-1];
            }

            // A character with no table entry comes back unchanged, so extra taps leave it as it
            // is.
            return originalKana;
        }
        
        
    }
}
