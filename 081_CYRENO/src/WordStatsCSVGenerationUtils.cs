/*
 * Builds a semicolon-separated statistics table of the saved words: one header line, then one row
 * for each saved word that the dictionary returns, with fields in header order. Words that the
 * dictionary does not return are skipped rather than written with blank fields.
 */
using System.Linq;
using System.Text;
using Tools;

public class WordStatsCSVGenerationUtils
{
    private const string Separator = ";";

    public static string GenerateWordStatsCSV(LearningWordsSaveDataHolder saveData, JapaneseWordDictionary dictionary)
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(string.Join(Separator, GetWordStatsCSVHeader()));

        foreach(WordToLearn wordToLearn in saveData.GetAll())
        {
            DictionaryEntry entry = dictionary.Get(wordToLearn.Key);

            if (entry != null)
            {
                builder.AppendLine(GenerateWordStatsCSVRow(wordToLearn, entry));
            }
        }

        return builder.ToString();
    }

    private static string GenerateWordStatsCSVRow(WordToLearn wordToLearn, DictionaryEntry entry)
    {
        // New words count as having no last record, so they export mastery 0.00 and an empty
        // last-review field.
        WordDailyRecord lastRecord = wordToLearn.IsNew() ? null : wordToLearn.GetLastHistoryElement();
        float masteryLevel = lastRecord == null ? 0 : lastRecord.FloatMasteryLevel;
        int nReviews = wordToLearn.HistoryCount;
        string lastReview = lastRecord == null ? "" : lastRecord.Date.ToInvariantShortString();
        int nMistakes = wordToLearn.GetReviewHistory().Count(r => !r.Success);

        StringBuilder row = new StringBuilder();
        // The word and definition are quoted when they hold a separator, quote or line break.
        row.Append(QuoteField(entry.Word.Word) + Separator);
        row.Append($"{QuoteField(entry.ShortDefinition?.ToString())}{Separator}");
        row.Append(wordToLearn.DiscoveredDate.ToInvariantShortString() + Separator);
        row.Append(lastReview + Separator);
        // F2 follows the current culture, so 1.5 may print as 1.50 or 1,50; the bool fields print
        // True or False.
        row.Append($"{masteryLevel:F2}{Separator}");
        row.Append($"{wordToLearn.IsDifficultWord()}{Separator}");
        row.Append($"{wordToLearn.IsMastered()}{Separator}");
        row.Append($"{nReviews}{Separator}");
        row.Append($"{nMistakes}");

        return row.ToString();
    }

    /// <summary>
    /// Null becomes an empty field. A value holding the separator, a quote or a line break is
    /// wrapped in quotes with its inner quotes doubled, so He said "hi" becomes "He said ""hi""".
    /// Other values pass through unchanged.
    /// </summary>
    private static string QuoteField(string value)
    {
        if (value == null)
        {
            return "";
        }

        if (value.Contains(Separator) || value.Contains("\"") || value.Contains("\n") || value.Contains("\r"))
        {
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        return value;
    }

    private static string[] GetWordStatsCSVHeader()
    {
        return new []
        {
            "word", "altDef", "unlocked", "lastReview", "mastery", "isDifficult", "isMastered", "nReviews", "nMistakes"
        };
    }
}
