/*
 * Formats times and dates per culture. TimeSpans go through the ToTimeString helper with the
 * thread's current culture name or a language's culture name. DateTimes default to that culture's
 * short date pattern.
 */
using System;
using Tools;

namespace Localization
{
    public static class TimeExtensions
    {
        public static string ToLocalizedString(this TimeSpan timeSpan)
            => timeSpan.ToTimeString(System.Globalization.CultureInfo.CurrentCulture.Name);

        public static string ToLocalizedString(this TimeSpan timeSpan, Language language)
        {
            return timeSpan.ToTimeString(language.CultureName);
        }
        
        public static string ToLocalizedString(this DateTime dateTime, Language language, string format = "d")
        {
            // GetCultureInfo throws CultureNotFoundException for an unrecognized culture name;
            // "fr-FR" with format "d" puts the day before the month.
            var cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(language.CultureName);
            return dateTime.ToString(format, cultureInfo);
        }
    }
}
