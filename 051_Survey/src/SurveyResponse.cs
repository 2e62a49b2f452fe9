/*
 * Collects the answers for one survey, keyed by question, and checks whether every compulsory
 * question has a non-empty answer.
 */
using System.Collections.Generic;

namespace Survey
{
    public class SurveyResponse
    {
        public readonly Dictionary<SurveyQuestion, string> Responses = new Dictionary<SurveyQuestion, string>();
        private readonly Survey _survey;

        public SurveyResponse(Survey survey)
        {
            _survey = survey;
        }

        public void Clear() => Responses.Clear();

        public void Add(SurveyQuestion question, string value)
        {
            // Answering the same question again overwrites the earlier value. Keys compare by
            // reference, since SurveyQuestion defines no equality of its own.
            Responses[question] = value;
        }

        public bool IsEverythingFilled()
        {
            foreach (var q in _survey.GetQuestions())
            {
                // Optional questions never block sending; a compulsory one fails the check if its
                // answer is missing, null or empty.
                if (!q.Compulsory) continue;
                if (!Responses.ContainsKey(q)) return false;
                if (string.IsNullOrEmpty(Responses[q])) return false;
            }

            return true;
        }
    }
}
