/*
 * Describes one survey question: an id used as the form field key, a label used for lookups, a
 * character limit, and whether an answer is required.
 */
namespace Survey
{
    public class SurveyQuestion
    {
        public const int NoLimit = 0;
        public readonly string Id;
        public readonly string Label;
        public readonly int LimitChar;
        public bool Compulsory;

        public SurveyQuestion(
            string id,
            string label,
            bool compulsory) : this(id, label, compulsory, NoLimit)
        { }

        public SurveyQuestion(
            string id,
            string label,
            bool compulsory,
            int limitChar)
        {
            Id = id;
            Label = label;
            LimitChar = limitChar;
            Compulsory = compulsory;
        }
    }
}
