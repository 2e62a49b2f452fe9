/*
 * Holds six culture tags in language-region form as string constants, so callers share one
 * spelling for each locale.
 */
namespace Tools
{
    public static class CultureNames
    {
        public const string EnglishUS = "en-US";
        public const string French = "fr-FR";
        public const string Korean = "ko-KR";
        public const string Japanese = "ja-JP";
        public const string SimplifiedChinese = "zh-CN";
        public const string TraditionalChinese = "zh-TW";
    }
}
