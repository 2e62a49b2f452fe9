/*
 * Holds static lookup tables for Japanese kana: character sets for hiragana, katakana, small kana,
 * unused kana and punctuation, plus maps to romaji, stroke counts, voiced-mark variants and
 * look-alike characters. Every table is a shared static instance built once, when the class is
 * first used, and the helper methods return those same instances rather than copies. The voicing
 * helpers are layered: GetBaseKana strips a voiced or semi-voiced mark, GetRelatedDakutenArray
 * lists the variants of a base kana, and GetDakutenIndex and GetRessemblingKana both build on
 * those two. Hiragana and katakana are kept in parallel tables, and the boolean selectors pick
 * between them.
 */
using System.Collections.Generic;
using System.Linq;
using HiraKana;

namespace Japanese {
	public static class JapaneseConstants {
		#region - Non Classified

		/// <summary>
		/// The placeholder is itself an ordinary hiragana: it is in HiranaganaList and is a key in
		/// the romaji, stroke and resemblance tables, so any check on it also matches real text.
		/// </summary>
		public const char CharacterPlaceHolder = 'め';

		/// <summary>
		/// Both mark characters are also members of UnusedHiragana, so a membership test there
		/// matches these two constants.
		/// </summary>
		public const char FirstDakuten = '゛';
		public const char SecondDakuten = '゜';
		/// <summary>
		/// These two brackets also appear as strings in Punctuation.
		/// </summary>
		public const char OpenBraket = '『';
		public const char CloseBraket = '』';

		/// <summary>
		/// The ideographic comma '、' is listed here and also in Punctuation, so code that checks
		/// both sets sees it in each.
		/// </summary>
		public static readonly HashSet<char> NotJapaneseCharacters = new HashSet<char>() {
			'/',
			'[',
			']',
			'、'
		};

		/// <summary>
		/// The set is empty, so Contains on it always returns false until entries are added.
		/// </summary>
		public static readonly HashSet<char> OtherJapaneseCharacters = new HashSet<char> { };

		#endregion

		#region - HiraganaSet

		#region - Common Hirgana

		/// <summary>
		/// Includes the small kana as well, so SmallHiraganaList is a subset of this set; a test
		/// here alone cannot tell small from full-size kana.
		/// </summary>
		public static readonly HashSet<char> HiranaganaList = new HashSet<char>() {
			'ぁ',
			'あ',
			'ぃ',
			'い',
			'ぅ',
			'う',
			'ぇ',
			'え',
			'ぉ',
			'お',
			'か',
			'が',
			'き',
			'ぎ',
			'く',
			'ぐ',
			'け',
			'げ',
			'こ',
			'ご',
			'さ',
			'ざ',
			'し',
			'じ',
			'す',
			'ず',
			'せ',
			'ぜ',
			'そ',
			'ぞ',
			'た',
			'だ',
			'ち',
			'ぢ',
			'っ',
			'つ',
			'づ',
			'て',
			'で',
			'と',
			'ど',
			'な',
			'に',
			'ぬ',
			'ね',
			'の',
			'は',
			'ば',
			'ぱ',
			'ひ',
			'び',
			'ぴ',
			'ふ',
			'ぶ',
			'ぷ',
			'へ',
			'べ',
			'ぺ',
			'ほ',
			'ぼ',
			'ぽ',
			'ま',
			'み',
			'む',
			'め',
			'も',
			'ゃ',
			'や',
			'ゅ',
			'ゆ',
			'ょ',
			'よ',
			'ら',
			'り',
			'る',
			'れ',
			'ろ',
			'ゎ',
			'わ',
			'を',
			'ん',
			'ゔ',
			'ゕ',
			'ゖ'
		};

		#endregion

		#region - Small Hiraganaga

		public static readonly HashSet<char> SmallHiraganaList = new HashSet<char>() {
			'ぁ',
			'ぃ',
			'ぅ',
			'ぇ',
			'ぉ',
			'っ',
			'ゃ',
			'ゅ',
			'ょ',
			'ゎ',
			'ゕ',
			'ゖ'
		};

		/// <summary>
		/// Stores strings, not chars, and mixes both scripts, so a single-character key and its
		/// two-character contracted forms are separate members.
		/// </summary>
		public static readonly HashSet<string> VeryUnusualKanaList = new HashSet<string>() {
			"ぢ",
			"ぢゅ",
			"ぢょ",
			"ぢゃ",
			"ヂ",
			"ヂュ",
			"ヂョ",
			"ヂャ"
		};

		#endregion

		#region - UnusedHiragana

		public static readonly HashSet<char> UnusedHiragana = new HashSet<char>() {
			'ゐ',
			'ゑ',
			'゛',
			'゜',
			'ゝ',
			'ゞ',
			'ゟ'
		};

		/// <summary>
		/// Entries are strings, so multi-character tokens such as "？？" and "……" match only as whole
		/// strings, and a single "？" inside "？？" is a separate member; both full-width and ASCII
		/// forms of some marks are listed.
		/// </summary>
		public static readonly HashSet<string> Punctuation = new HashSet<string>() {
			"！",
			"。",
			"、",
			" ",
			":",
			"!",
			"「",
			"」",
			"・",
			"？",
			"『",
			"』",
			".",
			"？？",
			"……",
			"…"
		};

		#endregion

		#endregion

		#region - KatakanaSet

		#region - Common Katakana

		/// <summary>
		/// Unlike the hiragana set, this one also holds the long-vowel mark 'ー'.
		/// </summary>
		public static readonly HashSet<char> KatakanaList = new HashSet<char>() {
			'ァ',
			'ア',
			'ィ',
			'イ',
			'ゥ',
			'ウ',
			'ェ',
			'エ',
			'ォ',
			'オ',
			'カ',
			'ガ',
			'キ',
			'ギ',
			'ク',
			'グ',
			'ケ',
			'ゲ',
			'コ',
			'ゴ',
			'サ',
			'ザ',
			'シ',
			'ジ',
			'ス',
			'ズ',
			'セ',
			'ゼ',
			'ソ',
			'ゾ',
			'タ',
			'ダ',
			'チ',
			'ヂ',
			'ッ',
			'ツ',
			'ヅ',
			'テ',
			'デ',
			'ト',
			'ド',
			'ナ',
			'ニ',
			'ヌ',
			'ネ',
			'ノ',
			'ハ',
			'バ',
			'パ',
			'ヒ',
			'ビ',
			'ピ',
			'フ',
			'ブ',
			'プ',
			'ヘ',
			'ベ',
			'ペ',
			'ホ',
			'ボ',
			'ポ',
			'マ',
			'ミ',
			'ム',
			'メ',
			'モ',
			'ャ',
			'ヤ',
			'ュ',
			'ユ',
			'ョ',
			'ヨ',
			'ラ',
			'リ',
			'ル',
			'レ',
			'ロ',
			'ヮ',
			'ワ',
			'ヲ',
			'ン',
			'ヴ',
			'ヵ',
			'ヶ',
			'ヷ',
			'ヺ',
			'ー'
		};

		/// <summary>
		/// Maps each katakana to the hiragana with the same sound; 'ー' maps to itself so it passes
		/// through unchanged. 'ヷ' and 'ヺ' map to the plain 'わ' and 'を', losing the voicing. 'ヮ',
		/// 'ヵ' and 'ヶ' are not keys, so a lookup that can meet them must use TryGetValue.
		/// </summary>
		public static readonly Dictionary<char, char> KatakanaToHiraganaDict = new Dictionary<char, char> {
			{'ア', 'あ'},
			{'イ', 'い'},
			{'ウ', 'う'},
			{'エ', 'え'},
			{'オ', 'お'},
			{'カ', 'か'},
			{'キ', 'き'},
			{'ク', 'く'},
			{'ケ', 'け'},
			{'コ', 'こ'},
			{'サ', 'さ'},
			{'シ', 'し'},
			{'ス', 'す'},
			{'セ', 'せ'},
			{'ソ', 'そ'},
			{'タ', 'た'},
			{'チ', 'ち'},
			{'ツ', 'つ'},
			{'テ', 'て'},
			{'ト', 'と'},
			{'ナ', 'な'},
			{'ニ', 'に'},
			{'ヌ', 'ぬ'},
			{'ネ', 'ね'},
			{'ノ', 'の'},
			{'ハ', 'は'},
			{'ヒ', 'ひ'},
			{'フ', 'ふ'},
			{'ヘ', 'へ'},
			{'ホ', 'ほ'},
			{'マ', 'ま'},
			{'ミ', 'み'},
			{'ム', 'む'},
			{'メ', 'め'},
			{'モ', 'も'},
			{'ヤ', 'や'},
			{'ユ', 'ゆ'},
			{'ヨ', 'よ'},
			{'ラ', 'ら'},
			{'リ', 'り'},
			{'ル', 'る'},
			{'レ', 'れ'},
			{'ロ', 'ろ'},
			{'ワ', 'わ'},
			{'ヲ', 'を'},
			{'ン', 'ん'},
			{'ガ', 'が'},
			{'ギ', 'ぎ'},
			{'グ', 'ぐ'},
			{'ゲ', 'げ'},
			{'ゴ', 'ご'},
			{'ザ', 'ざ'},
			{'ジ', 'じ'},
			{'ズ', 'ず'},
			{'ゼ', 'ぜ'},
			{'ゾ', 'ぞ'},
			{'ダ', 'だ'},
			{'ヂ', 'ぢ'},
			{'ヅ', 'づ'},
			{'デ', 'で'},
			{'ド', 'ど'},
			{'バ', 'ば'},
			{'ビ', 'び'},
			{'ブ', 'ぶ'},
			{'ベ', 'べ'},
			{'ボ', 'ぼ'},
			{'パ', 'ぱ'},
			{'ピ', 'ぴ'},
			{'プ', 'ぷ'},
			{'ペ', 'ぺ'},
			{'ポ', 'ぽ'},
			{'ヴ', 'ゔ'},
			{'ヷ', 'わ'},
			{'ヸ', 'ゐ'},
			{'ヹ', 'ゑ'},
			{'ヺ', 'を'},
			{'ァ', 'ぁ'},
			{'ィ', 'ぃ'},
			{'ェ', 'ぇ'},
			{'ォ', 'ぉ'},
			{'ゥ', 'ぅ'},
			{'ッ', 'っ'},
			{'ャ', 'ゃ'},
			{'ュ', 'ゅ'},
			{'ョ', 'ょ'},
			{'ー', 'ー'}
		};

		/// <summary>
		/// Unlike SmallHiraganaList, this set holds no character outside KatakanaList.
		/// </summary>
		public static readonly HashSet<char> SmallKatakanaList = new HashSet<char>() {
			'ァ',
			'ィ',
			'ゥ',
			'ェ',
			'ォ',
			'ャ',
			'ュ',
			'ョ',
			'ヮ',
			'ヵ',
			'ヶ',
			'ッ'
		};

		#endregion

		#region - Unused Katakana

		/// <summary>
		/// Includes the middle dot '・', which Punctuation also lists as a string.
		/// </summary>
		public static readonly HashSet<char> UnusedKatakanaList = new HashSet<char>() {
			'ヽ',
			'ヾ',
			'ヿ',
			'ヰ',
			'ヱ',
			'ヸ',
			'ヹ',
			'・',
			'゠'
		};

		#endregion

		#endregion

		#region - Romanji Dictionary

		/// <summary>
		/// Keys are single kana or two-character contracted sounds, so a caller must try the
		/// two-character key before the single one: "きゃ" gives "kya", whereas reading it as "き"+"ゃ"
		/// gives "ki"+"ya". The small 'っ' maps to "tsu" like the full-size form. Because the
		/// initializer calls Add, a duplicate key throws while the class is first being
		/// initialized.
		/// </summary>
		public static readonly Dictionary<string, string> HiraganaRomanjiDict = new Dictionary<string, string> {
			{"な", "na"},
			{"た", "ta"},
			{"さ", "sa"},
			{"か", "ka"},
			{"あ", "a"},
			{"に", "ni"},
			{"ち", "chi"},
			{"し", "shi"},
			{"き", "ki"},
			{"い", "i"},
			{"ぬ", "nu"},
			{"つ", "tsu"},
			{"す", "su"},
			{"く", "ku"},
			{"う", "u"},
			{"ね", "ne"},
			{"て", "te"},
			{"せ", "se"},
			{"け", "ke"},
			{"え", "e"},
			{"の", "no"},
			{"と", "to"},
			{"そ", "so"},
			{"こ", "ko"},
			{"お", "o"},
			{"わ", "wa"},
			{"ら", "ra"},
			{"や", "ya"},
			{"ま", "ma"},
			{"は", "ha"},
			{"ん", "n"},
			{"り", "ri"},
			{"み", "mi"},
			{"ひ", "hi"},
			{"る", "ru"},
			{"ゆ", "yu"},
			{"む", "mu"},
			{"ふ", "fu"},
			{"れ", "re"},
			{"め", "me"},
			{"へ", "he"},
			{"を", "wo"},
			{"ろ", "ro"},
			{"よ", "yo"},
			{"も", "mo"},
			{"ほ", "ho"},
			{"ぱ", "pa"},
			{"ざ", "za"},
			{"だ", "da"},
			{"ば", "ba"},
			{"ぽ", "po"},
			{"ぎ", "gi"},
			{"じ", "ji"},
			{"ぢ", "di"},
			{"び", "bi"},
			{"ぴ", "pi"},
			{"ぷ", "pu"},
			{"ぶ", "bu"},
			{"づ", "du"},
			{"ず", "zu"},
			{"ぐ", "gu"},
			{"ぺ", "pe"},
			{"べ", "be"},
			{"で", "de"},
			{"ぜ", "ze"},
			{"げ", "ge"},
			{"ぼ", "bo"},
			{"ど", "do"},
			{"ぞ", "zo"},
			{"ご", "go"},
			{"が", "ga"},
			{"にゃ", "nya"},
			{"ちゃ", "cha"},
			{"しゃ", "sha"},
			{"きゃ", "kya"},
			{"にゅ", "nyu"},
			{"ちゅ", "chu"},
			{"しゅ", "shu"},
			{"きゅ", "kyu"},
			{"にょ", "nyo"},
			{"ちょ", "cho"},
			{"しょ", "sho"},
			{"きょ", "kyo"},
			{"ぎゃ", "gya"},
			{"りゃ", "rya"},
			{"みゃ", "mya"},
			{"ひゃ", "hya"},
			{"ぎゅ", "gyu"},
			{"りゅ", "ryu"},
			{"みゅ", "myu"},
			{"ひゅ", "hyu"},
			{"ぎょ", "gyo"},
			{"りょ", "ryo"},
			{"みょ", "myo"},
			{"ひょ", "hyo"},
			{"ぴゃ", "pya"},
			{"びゃ", "bya"},
			{"ぢゃ", "dya"},
			{"じゃ", "ja"},
			{"ぴゅ", "pyu"},
			{"びゅ", "byu"},
			{"ぢゅ", "dyu"},
			{"じゅ", "ju"},
			{"ぴょ", "pyo"},
			{"びょ", "byo"},
			{"ぢょ", "dyo"},
			{"じょ", "jo"},
			{"ゃ", "ya"},
			{"ゅ", "yu"},
			{"ょ", "yo"},
			{"ぁ", "a"},
			{"ぃ", "i"},
			{"ぅ", "u"},
			{"ぇ", "e"},
			{"ぉ", "o"},
			{"っ", "tsu"},
			{"ゎ", "wa"},
			{"ゕ", "ka"},
			{"ゖ", "ke"}
		};

		/// <summary>
		/// Mirrors the hiragana table key for key in katakana; 'ー' and 'ヴ' are not keys here, so
		/// lookups on them must handle a miss.
		/// </summary>
		public static readonly Dictionary<string, string> KataKanaRomanjiDict = new Dictionary<string, string> {
			{"ナ", "na"},
			{"タ", "ta"},
			{"サ", "sa"},
			{"カ", "ka"},
			{"ア", "a"},
			{"ニ", "ni"},
			{"チ", "chi"},
			{"シ", "shi"},
			{"キ", "ki"},
			{"イ", "i"},
			{"ヌ", "nu"},
			{"ツ", "tsu"},
			{"ス", "su"},
			{"ク", "ku"},
			{"ウ", "u"},
			{"ネ", "ne"},
			{"テ", "te"},
			{"セ", "se"},
			{"ケ", "ke"},
			{"エ", "e"},
			{"ノ", "no"},
			{"ト", "to"},
			{"ソ", "so"},
			{"コ", "ko"},
			{"オ", "o"},
			{"ワ", "wa"},
			{"ラ", "ra"},
			{"ヤ", "ya"},
			{"マ", "ma"},
			{"ハ", "ha"},
			{"ン", "n"},
			{"リ", "ri"},
			{"ミ", "mi"},
			{"ヒ", "hi"},
			{"ル", "ru"},
			{"ユ", "yu"},
			{"ム", "mu"},
			{"フ", "fu"},
			{"レ", "re"},
			{"メ", "me"},
			{"ヘ", "he"},
			{"ヲ", "wo"},
			{"ロ", "ro"},
			{"ヨ", "yo"},
			{"モ", "mo"},
			{"ホ", "ho"},
			{"パ", "pa"},
			{"ザ", "za"},
			{"ダ", "da"},
			{"バ", "ba"},
			{"ポ", "po"},
			{"ギ", "gi"},
			{"ジ", "ji"},
			{"ヂ", "di"},
			{"ビ", "bi"},
			{"ピ", "pi"},
			{"プ", "pu"},
			{"ブ", "bu"},
			{"ヅ", "du"},
			{"ズ", "zu"},
			{"グ", "gu"},
			{"ペ", "pe"},
			{"ベ", "be"},
			{"デ", "de"},
			{"ゼ", "ze"},
			{"ゲ", "ge"},
			{"ボ", "bo"},
			{"ド", "do"},
			{"ゾ", "zo"},
			{"ゴ", "go"},
			{"ガ", "ga"},
			{"ニャ", "nya"},
			{"チャ", "cha"},
			{"シャ", "sha"},
			{"キャ", "kya"},
			{"ニュ", "nyu"},
			{"チュ", "chu"},
			{"シュ", "shu"},
			{"キュ", "kyu"},
			{"ニョ", "nyo"},
			{"チョ", "cho"},
			{"ショ", "sho"},
			{"キョ", "kyo"},
			{"ギャ", "gya"},
			{"リャ", "rya"},
			{"ミャ", "mya"},
			{"ヒャ", "hya"},
			{"ギュ", "gyu"},
			{"リュ", "ryu"},
			{"ミュ", "myu"},
			{"ヒュ", "hyu"},
			{"ギョ", "gyo"},
			{"リョ", "ryo"},
			{"ミョ", "myo"},
			{"ヒョ", "hyo"},
			{"ピャ", "pya"},
			{"ビャ", "bya"},
			{"ジャ", "ja"},
			{"ピュ", "pyu"},
			{"ビュ", "byu"},
			{"ジュ", "ju"},
			{"ピョ", "pyo"},
			{"ビョ", "byo"},
			{"ジョ", "jo"},
			{"ヂャ", "dya"},
			{"ヂュ", "dyu"},
			{"ヂョ", "dyo"},
			{"ャ", "ya"},
			{"ュ", "yu"},
			{"ョ", "yo"},
			{"ァ", "a"},
			{"ィ", "i"},
			{"ゥ", "u"},
			{"ェ", "e"},
			{"ォ", "o"},
			{"ヮ", "u"},
			{"ヵ", "ka"},
			{"ヶ", "ke"},
			{"ッ", "tsu"}
		};

		/// <summary>
		/// Maps a primary romaji spelling to an alternative one. Values can also be keys or primary
		/// spellings: "di" maps to "ji", which is the primary spelling of 'じ', and "du" maps to
		/// "zu", the primary spelling of 'ず'.
		/// </summary>
		public static readonly Dictionary<string, string> AlternativeRomanjiDictionary = new Dictionary<string, string> {
			{"chi", "ti"},
			{"tsu", "tu"},
			{"shi", "si"},
			{"fu", "hu"},
			{"ji", "zi"},
			{"di", "ji"},
			{"du", "zu"},
			{"sha", "sya"},
			{"shu", "syu"},
			{"sho", "syo"},
			{"ja", "jya"},
			{"ju", "jyu"},
			{"jo", "jyo"},
			{"cha", "cya"},
			{"chu", "cyu"},
			{"cho", "cyo"},
			{"n", "nn"}
		};

		/// <summary>
		/// Returns the shared table itself, so any change a caller makes to it is seen by every
		/// other user.
		/// </summary>
		public static Dictionary<string, string> RomanjiDict(bool isHiragana) {
			return isHiragana ? HiraganaRomanjiDict : KataKanaRomanjiDict;
		}

		/// <summary>
		/// Hiragana keys come first, then katakana keys; the two scripts use different characters,
		/// so the combined list has no repeats and its length is the sum of both key counts.
		/// </summary>
		public static List<string> GetAllKana() {
			var kanaList = new List<string>();

			kanaList.AddRange(HiraganaRomanjiDict.Keys);
			kanaList.AddRange(KataKanaRomanjiDict.Keys);

			return kanaList;
		}

		/// <summary>
		/// Starting from a copy of KatakanaList and adding each hiragana yields a new set, so
		/// callers may change the result without touching the constants.
		/// </summary>
		public static HashSet<char> GetAllKanaChars() {
			var results = new HashSet<char>(KatakanaList);

			foreach (var charFromHiragana in HiranaganaList)
				results.Add(charFromHiragana);

			return results;
		}

		/// <summary>
		/// Builds a new set from the dictionary's values on every read; it contains "ji" and "zu",
		/// so a membership test cannot tell an alternative spelling from those two primary ones.
		/// </summary>
		public static HashSet<string> AlternativeRomajiList {
			get { return AlternativeRomanjiDictionary.Values.ToHashSet(); }
		}

		#endregion

		#region - Dakuten Dictionaries

		/// <summary>
		/// Maps each semi-voiced (small circle) kana to its unvoiced base, for both scripts.
		/// </summary>
		public static readonly Dictionary<char, char> SecondDakutenDictionary = new Dictionary<char, char> {
			{'ぱ', 'は'},
			{'ぴ', 'ひ'},
			{'ぷ', 'ふ'},
			{'ぺ', 'へ'},
			{'ぽ', 'ほ'},
			{'パ', 'ハ'},
			{'ピ', 'ヒ'},
			{'プ', 'フ'},
			{'ペ', 'ヘ'},
			{'ポ', 'ホ'}
		};

		/// <summary>
		/// Maps each voiced kana to its unvoiced base in both scripts; 'ゔ' and 'ヴ' are not keys, so
		/// GetBaseKana returns them unchanged.
		/// </summary>
		public static readonly Dictionary<char, char> FirstDakutenDictionary = new Dictionary<char, char> {
			{'だ', 'た'},
			{'ざ', 'さ'},
			{'が', 'か'},
			{'ぢ', 'ち'},
			{'じ', 'し'},
			{'ぎ', 'き'},
			{'づ', 'つ'},
			{'ず', 'す'},
			{'ぐ', 'く'},
			{'で', 'て'},
			{'ぜ', 'せ'},
			{'げ', 'け'},
			{'ど', 'と'},
			{'ぞ', 'そ'},
			{'ご', 'こ'},
			{'ば', 'は'},
			{'び', 'ひ'},
			{'ぶ', 'ふ'},
			{'べ', 'へ'},
			{'ぼ', 'ほ'},
			{'バ', 'ハ'},
			{'ビ', 'ヒ'},
			{'ブ', 'フ'},
			{'ベ', 'ヘ'},
			{'ボ', 'ホ'},
			{'ゴ', 'コ'},
			{'ゾ', 'ソ'},
			{'ド', 'ト'},
			{'ゲ', 'ケ'},
			{'ゼ', 'セ'},
			{'デ', 'テ'},
			{'グ', 'ク'},
			{'ズ', 'ス'},
			{'ヅ', 'ツ'},
			{'ジ', 'シ'},
			{'ヂ', 'チ'},
			{'ガ', 'カ'},
			{'ザ', 'サ'},
			{'ギ', 'キ'},
			{'ダ', 'タ'}
		};

		/// <summary>
		/// Maps each base hiragana to its variants in a fixed order; the order sets the numbers
		/// GetDakutenIndex returns. Besides voiced forms it lists small forms, as in 'つ' to {'っ',
		/// 'づ'} and 'や' to {'ゃ'}.
		/// </summary>
		public static readonly Dictionary<char, char[]> HiraganaDakutenDictionary = new Dictionary<char, char[]> {
			{'た', new[] {'だ'}},
			{'さ', new[] {'ざ'}},
			{'か', new[] {'が'}},
			{'ち', new[] {'ぢ'}},
			{'し', new[] {'じ'}},
			{'き', new[] {'ぎ'}},
			{'つ', new[] {'っ', 'づ'}},
			{'す', new[] {'ず'}},
			{'く', new[] {'ぐ'}},
			{'て', new[] {'で'}},
			{'せ', new[] {'ぜ'}},
			{'け', new[] {'げ'}},
			{'と', new[] {'ど'}},
			{'そ', new[] {'ぞ'}},
			{'こ', new[] {'ご'}},
			{'は', new[] {'ば', 'ぱ'}},
			{'ひ', new[] {'び', 'ぴ'}},
			{'ふ', new[] {'ぶ', 'ぷ'}},
			{'へ', new[] {'べ', 'ぺ'}},
			{'ほ', new[] {'ぼ', 'ぽ'}},
			{'や', new[] {'ゃ'}},
			{'ゆ', new[] {'ゅ'}},
			{'よ', new[] {'ょ'}},
			{'あ', new[] {'ぁ'}},
			{'い', new[] {'ぃ'}},
			{'う', new[] {'ぅ'}},
			{'え', new[] {'ぇ'}},
			{'お', new[] {'ぉ'}}
		};

		/// <summary>
		/// Same layout as the hiragana table, except 'ウ' lists 'ヴ' before the small 'ゥ', so 'ヴ'
		/// gets index 1 there.
		/// </summary>
		public static readonly Dictionary<char, char[]> KatakanaDakutenDictionary = new Dictionary<char, char[]> {
			{'タ', new[] {'ダ'}},
			{'サ', new[] {'ザ'}},
			{'カ', new[] {'ガ'}},
			{'チ', new[] {'ヂ'}},
			{'シ', new[] {'ジ'}},
			{'キ', new[] {'ギ'}},
			{'ツ', new[] {'ッ', 'ヅ'}},
			{'ス', new[] {'ズ'}},
			{'ク', new[] {'グ'}},
			{'テ', new[] {'デ'}},
			{'セ', new[] {'ゼ'}},
			{'ケ', new[] {'ゲ'}},
			{'ト', new[] {'ド'}},
			{'ソ', new[] {'ゾ'}},
			{'コ', new[] {'ゴ'}},
			{'ハ', new[] {'バ', 'パ'}},
			{'ヒ', new[] {'ビ', 'ピ'}},
			{'フ', new[] {'ブ', 'プ'}},
			{'ヘ', new[] {'ベ', 'ペ'}},
			{'ホ', new[] {'ボ', 'ポ'}},
			{'ヤ', new[] {'ャ'}},
			{'ユ', new[] {'ュ'}},
			{'ヨ', new[] {'ョ'}},
			{'ア', new[] {'ァ'}},
			{'イ', new[] {'ィ'}},
			{'ウ', new[] {'ヴ', 'ゥ'}},
			{'エ', new[] {'ェ'}},
			{'オ', new[] {'ォ'}}
		};

		/// <summary>
		/// Uses the indexer, so a kana missing from the chosen table throws KeyNotFoundException; a
		/// plain kana such as 'は' fails in both modes.
		/// </summary>
		public static char GetBaseKana(char kana, bool isFirstDakuten) {
			if (isFirstDakuten)
				return FirstDakutenDictionary[kana];

			return SecondDakutenDictionary[kana];
		}

		/// <summary>
		/// Tries the voiced table first, then the semi-voiced one, and falls back to the input: 'ぱ'
		/// misses the first and gives 'は' from the second, while 'あ' comes back as 'あ'.
		/// </summary>
		public static char GetBaseKana(char kana) {
			char result;

			if (FirstDakutenDictionary.TryGetValue(kana, out result))
				return result;

			if (SecondDakutenDictionary.TryGetValue(kana, out result))
				return result;

			return kana;
		}

		/// <summary>
		/// Returns the 1-based position of dakuten among baseKana's variants, or 0 when the two are
		/// equal or there is no match. For dakuten 'ぱ' and base 'は' the array is {'ば', 'ぱ'}, so the
		/// result is 2; for 'っ' with 'つ' it is 1. The default lookup accepts only base kana, so
		/// passing a voiced kana as baseKana yields 0.
		/// </summary>
		public static int GetDakutenIndex(char dakuten, char baseKana) {
			//If the dakuten is equal to the base kana, this means it is NOT a dakuten

			if (dakuten == baseKana)
				return 0;

			var relatedDakutenArray = GetRelatedDakutenArray(baseKana);

			if (relatedDakutenArray == null)
				return 0;

			var index = 0;
			foreach (var nextDakuten in relatedDakutenArray) {
				if (nextDakuten == dakuten)
					return index + 1;
				index++;
			}

			return 0;
		}

		/// <summary>
		/// An extension method on char, so it can be called as kana.GetRelatedDakutenArray(). It
		/// returns the stored array itself. When onlyForBaseKana is false and kana is not a key, it
		/// retries once with the base form: 'ば' becomes 'は', giving {'ば', 'ぱ'}. A kana with no base
		/// comes back unchanged from GetBaseKana, and the inner call uses the default true, so the
		/// recursion stops after one level and returns null.
		/// </summary>
		public static char[] GetRelatedDakutenArray(this char kana, bool onlyForBaseKana = true) {
			char[] results;

			if (HiraganaDakutenDictionary.TryGetValue(kana, out results))
				return results;

			if (KatakanaDakutenDictionary.TryGetValue(kana, out results))
				return results;

			return onlyForBaseKana ? null : GetRelatedDakutenArray(GetBaseKana(kana));
		}

		#endregion

		#region - Ressembling Characters

		/// <summary>
		/// Each entry and its reverse are both present, pairing the near-identical hiragana and
		/// katakana forms of へ, べ and ぺ.
		/// </summary>
		public static readonly Dictionary<char, char> ExtremelyRessemblingKanaDictionary = new Dictionary<char, char>() {
			{'ヘ', 'へ'},
			{'へ', 'ヘ'},
			{'べ', 'ベ'},
			{'ベ', 'べ'},
			{'ペ', 'ぺ'},
			{'ぺ', 'ペ'}
		};

		/// <summary>
		/// Pairs are not always symmetric: 'つ' lists 'ワ', but 'ワ' lists only 'ウ', and 'ア' is listed
		/// for 'マ' while other katakana appear only as values. Look-ups from a value back to its
		/// key therefore need their own entry.
		/// </summary>
		public static readonly Dictionary<char, HashSet<char>> RessemblingKanaDictionary = new Dictionary<char, HashSet<char>>() {
			{'ア', new HashSet<char> {'マ'}},
			{'あ', new HashSet<char> {'お'}},
			{'ウ', new HashSet<char> {'ワ', 'う', 'つ', 'フ'}},
			{'う', new HashSet<char> {'ウ', 'つ', 'ワ', 'フ'}},
			{'お', new HashSet<char> {'む', 'あ'}},
			{'カ', new HashSet<char> {'か'}},
			{'か', new HashSet<char> {'カ'}},
			{'き', new HashSet<char> {'さ', 'そ'}},
			{'ク', new HashSet<char> {'ケ'}},
			{'ケ', new HashSet<char> {'ク'}},
			{'コ', new HashSet<char> {'ユ', 'こ'}},
			{'こ', new HashSet<char> {'て', 'コ', 'と'}},
			{'さ', new HashSet<char> {'そ', 'き'}},
			{'シ', new HashSet<char> {'ツ', 'ソ', 'ン'}},
			{'し', new HashSet<char> {'レ'}},
			{'セ', new HashSet<char> {'せ'}},
			{'せ', new HashSet<char> {'セ'}},
			{'ソ', new HashSet<char> {'ン', 'ツ', 'シ'}},
			{'そ', new HashSet<char> {'き', 'さ'}},
			{'た', new HashSet<char> {'な'}},
			{'ツ', new HashSet<char> {'シ', 'ソ', 'ン'}},
			{'つ', new HashSet<char> {'フ', 'う', 'ワ', 'ウ'}},
			{'て', new HashSet<char> {'こ'}},
			{'な', new HashSet<char> {'た'}},
			{'ぬ', new HashSet<char> {'め'}},
			{'ね', new HashSet<char> {'れ', 'わ'}},
			{'フ', new HashSet<char> {'つ', 'う', 'ワ', 'ウ'}},
			{'マ', new HashSet<char> {'ア'}},
			{'む', new HashSet<char> {'お'}},
			{'め', new HashSet<char> {'ぬ'}},
			{'モ', new HashSet<char> {'も'}},
			{'も', new HashSet<char> {'モ'}},
			{'ヤ', new HashSet<char> {'や'}},
			{'や', new HashSet<char> {'ヤ'}},
			{'ユ', new HashSet<char> {'コ'}},
			{'リ', new HashSet<char> {'り', 'い'}},
			{'り', new HashSet<char> {'リ', 'い'}},
			{'い', new HashSet<char> {'リ', 'り'}},
			{'レ', new HashSet<char> {'し'}},
			{'れ', new HashSet<char> {'ね', 'わ'}},
			{'ワ', new HashSet<char> {'ウ'}},
			{'わ', new HashSet<char> {'れ', 'ね', 'は'}},
			{'ン', new HashSet<char> {'ソ', 'シ', 'ツ'}},
			{'と', new HashSet<char> {'こ', 'コ'}},
			{'は', new HashSet<char> {'わ'}}
		};

		/// <summary>
		/// Starts with the look-alike set, then adds voicing relatives through the first matching
		/// branch only: base hiragana give all their variants, voiced or semi-voiced kana give
		/// their base, and base katakana give their variants. For 'は' this yields 'わ', 'ば', 'ぱ'.
		/// The list is not deduplicated, and by default it drops any character
		/// JapaneseRelatedExtensions.IsSmallKana reports, so the small forms from the dakuten
		/// tables are removed unless includeSmallKana is true.
		/// </summary>
		public static List<char> GetRessemblingKana(char kana, bool includeDakuten = true, bool includeSmallKana = false) {
			var results = new List<char>();

			if (RessemblingKanaDictionary.ContainsKey(kana))
				results.AddRange(RessemblingKanaDictionary[kana]);

			if (includeDakuten) {
				if (HiraganaDakutenDictionary.ContainsKey(kana))
					results.AddRange(HiraganaDakutenDictionary[kana]);
				else if (FirstDakutenDictionary.ContainsKey(kana))
					results.Add(FirstDakutenDictionary[kana]);
				else if (SecondDakutenDictionary.ContainsKey(kana))
					results.Add(SecondDakutenDictionary[kana]);
				else if (KatakanaDakutenDictionary.ContainsKey(kana))
					results.AddRange(KatakanaDakutenDictionary[kana]);
			}

			if (!includeSmallKana)
				results.RemoveAll(character => JapaneseRelatedExtensions.IsSmallKana(character));

			return results;
		}

		#endregion

		#region - Character Strokes

		/// <summary>
		/// Stroke counts keyed by the same strings as the romaji table, so contracted sounds carry
		/// one combined count; look up two-character keys first, as with romaji.
		/// </summary>
		public static readonly Dictionary<string, int> HiraganaStrokeDict = new Dictionary<string, int>() {
			{"な", 3},
			{"た", 4},
			{"さ", 2},
			{"か", 3},
			{"あ", 3},
			{"に", 3},
			{"ち", 2},
			{"し", 1},
			{"き", 3},
			{"い", 2},
			{"ぬ", 2},
			{"つ", 1},
			{"す", 2},
			{"く", 1},
			{"う", 2},
			{"ね", 2},
			{"て", 1},
			{"せ", 3},
			{"け", 3},
			{"え", 3},
			{"の", 1},
			{"と", 2},
			{"そ", 2},
			{"こ", 2},
			{"お", 3},
			{"わ", 2},
			{"ら", 2},
			{"や", 3},
			{"ま", 3},
			{"は", 3},
			{"ん", 1},
			{"り", 2},
			{"み", 2},
			{"ひ", 1},
			{"る", 1},
			{"ゆ", 2},
			{"む", 3},
			{"ふ", 3},
			{"れ", 2},
			{"め", 2},
			{"へ", 1},
			{"を", 3},
			{"ろ", 1},
			{"よ", 2},
			{"も", 3},
			{"ほ", 4},
			{"ぱ", 4},
			{"ざ", 4},
			{"だ", 6},
			{"ば", 5},
			{"ぽ", 5},
			{"ぎ", 5},
			{"じ", 3},
			{"ぢ", 4},
			{"び", 3},
			{"ぴ", 2},
			{"ぷ", 4},
			{"ぶ", 5},
			{"づ", 3},
			{"ず", 4},
			{"ぐ", 3},
			{"ぺ", 2},
			{"べ", 3},
			{"で", 3},
			{"ぜ", 5},
			{"げ", 5},
			{"ぼ", 6},
			{"ど", 4},
			{"ぞ", 4},
			{"ご", 4},
			{"が", 5},
			{"にゃ", 6},
			{"ちゃ", 5},
			{"しゃ", 4},
			{"きゃ", 7},
			{"にゅ", 6},
			{"ちゅ", 6},
			{"しゅ", 4},
			{"きゅ", 7},
			{"にょ", 5},
			{"ちょ", 5},
			{"しょ", 4},
			{"きょ", 6},
			{"ぎゃ", 9},
			{"りゃ", 5},
			{"みゃ", 6},
			{"ひゃ", 5},
			{"ぎゅ", 9},
			{"りゅ", 5},
			{"みゅ", 6},
			{"ひゅ", 4},
			{"ぎょ", 8},
			{"りょ", 4},
			{"みょ", 5},
			{"ひょ", 3},
			{"ぴゃ", 5},
			{"びゃ", 6},
			{"ぢゃ", 8},
			{"じゃ", 6},
			{"ぴゅ", 5},
			{"びゅ", 6},
			{"ぢゅ", 8},
			{"じゅ", 6},
			{"ぴょ", 5},
			{"びょ", 6},
			{"ぢょ", 6},
			{"じょ", 5},
			{"ゃ", 3},
			{"ゅ", 2},
			{"ょ", 2},
			{"ぁ", 3},
			{"ぃ", 2},
			{"ぅ", 2},
			{"ぇ", 2},
			{"ぉ", 3},
			{"っ", 1},
			{"ゎ", 2},
			{"ゕ", 3},
			{"ゖ", 3}
		};

		#endregion

		#region - Very Similar Words

		/// <summary>
		/// Relations are not always symmetric: 'が' lists 'ので' and 'は', while 'は' lists only 'が'.
		/// </summary>
		private static readonly Dictionary<string, HashSet<string>> VerySimilarWords = new Dictionary<string, HashSet<string>> {
			{"が", new HashSet<string> {"は", "ので"}},
			{"は", new HashSet<string> {"が"}},
			{"に", new HashSet<string> {"へ", "まで"}},
			{"へ", new HashSet<string> {"に", "まで"}},
			{"まで", new HashSet<string> {"に", "へ"}},
			{"ので", new HashSet<string> {"が"}},
			{"から", new HashSet<string> {"けど"}},
			{"けど", new HashSet<string> {"から"}}
		};

		/// <summary>
		/// Returns the stored set itself, or null for an unknown word, so callers must check for
		/// null and should not change the returned set.
		/// </summary>
		public static HashSet<string> GetVerySimilarWords(string word) {
			HashSet<string> relatedWords;
			if (VerySimilarWords.TryGetValue(word, out relatedWords))
				return relatedWords;

			return null;
		}

		#endregion

		#region - Strokes
		/// <summary>
		/// Unlike the hiragana stroke table, 'ッ' is not a key here, so stroke lookups must handle a
		/// miss for it.
		/// </summary>
		public static readonly Dictionary<string, int> KataKanaStrokeDict = new Dictionary<string, int>() {
			{"ナ", 2},
			{"タ", 4},
			{"サ", 3},
			{"カ", 3},
			{"ア", 2},
			{"ニ", 2},
			{"チ", 3},
			{"シ", 3},
			{"キ", 3},
			{"イ", 2},
			{"ヌ", 3},
			{"ツ", 3},
			{"ス", 2},
			{"ク", 2},
			{"ウ", 4},
			{"ネ", 4},
			{"テ", 3},
			{"セ", 2},
			{"ケ", 3},
			{"エ", 3},
			{"ノ", 1},
			{"ト", 2},
			{"ソ", 2},
			{"コ", 3},
			{"オ", 3},
			{"ワ", 3},
			{"ラ", 3},
			{"ヤ", 2},
			{"マ", 3},
			{"ハ", 2},
			{"ン", 2},
			{"リ", 2},
			{"ミ", 3},
			{"ヒ", 2},
			{"ル", 2},
			{"ユ", 2},
			{"ム", 3},
			{"フ", 2},
			{"レ", 2},
			{"メ", 2},
			{"ヘ", 1},
			{"ヲ", 3},
			{"ロ", 3},
			{"ヨ", 4},
			{"モ", 3},
			{"ホ", 4},
			{"パ", 3},
			{"ザ", 5},
			{"ダ", 6},
			{"バ", 4},
			{"ポ", 5},
			{"ギ", 5},
			{"ジ", 5},
			{"ヂ", 5},
			{"ビ", 4},
			{"ピ", 3},
			{"プ", 3},
			{"ブ", 4},
			{"ヅ", 5},
			{"ズ", 5},
			{"グ", 5},
			{"ペ", 3},
			{"ベ", 4},
			{"デ", 5},
			{"ゼ", 5},
			{"ゲ", 5},
			{"ボ", 6},
			{"ド", 4},
			{"ゾ", 4},
			{"ゴ", 5},
			{"ガ", 5},
			{"ニャ", 4},
			{"チャ", 5},
			{"シャ", 5},
			{"キャ", 5},
			{"ニュ", 4},
			{"チュ", 5},
			{"シュ", 5},
			{"キュ", 5},
			{"ニョ", 5},
			{"チョ", 6},
			{"ショ", 6},
			{"キョ", 6},
			{"ギャ", 7},
			{"リャ", 4},
			{"ミャ", 5},
			{"ヒャ", 4},
			{"ギュ", 7},
			{"リュ", 4},
			{"ミュ", 5},
			{"ヒュ", 4},
			{"ギョ", 8},
			{"リョ", 5},
			{"ミョ", 6},
			{"ヒョ", 5},
			{"ピャ", 5},
			{"ビャ", 6},
			{"ジャ", 7},
			{"ピュ", 5},
			{"ビュ", 6},
			{"ジュ", 7},
			{"ピョ", 6},
			{"ビョ", 7},
			{"ジョ", 8},
			{"ヂャ", 7},
			{"ヂュ", 7},
			{"ヂョ", 8},
			{"ャ", 2},
			{"ュ", 2},
			{"ョ", 3},
			{"ァ", 2},
			{"ィ", 2},
			{"ゥ", 3},
			{"ェ", 3},
			{"ォ", 3},
			{"ヮ", 2},
			{"ヵ", 3},
			{"ヶ", 3}
		};

		/// <summary>
		/// Like RomanjiDict, returns the shared table rather than a copy.
		/// </summary>
		public static Dictionary<string, int> KanaStrokeDict(bool isHiragana) {
			return isHiragana ? HiraganaStrokeDict : KataKanaStrokeDict;
		}

		#endregion
	}
}
