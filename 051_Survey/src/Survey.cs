/*
 * Abstract survey that holds a fixed question array and looks questions up by index or by label;
 * subclasses supply Send to deliver a SurveyResponse.
 */
using System;
using UniRx;

namespace Survey
{
    public abstract class Survey
    {
        private readonly SurveyQuestion[] _questions;
        private readonly int _n;
        public abstract IObservable<SurveyRequestResult> Send(SurveyResponse response);

        public Survey(SurveyQuestion[] questions)
        {
            _questions = questions;
            _n = questions.Length;
        }

        public SurveyQuestion GetQuestion(int index)
        {
            // The valid range is 0 to the question count minus 1; any other index throws before
            // the array is touched.
            if (index < 0 || index > _n - 1) throw new IndexOutOfRangeException();

            return _questions[index];
        }

        public SurveyQuestion GetQuestion(string label)
        {
            // Returns the first question whose label matches exactly, or null when none does.
            return Array.Find(_questions, q => q.Label == label);
        }

        public SurveyQuestion[] GetQuestions() => _questions;
    }
}
