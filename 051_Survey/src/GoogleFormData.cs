/*
 * Inspector-editable asset that holds a form id and a list of entries. It turns them into a
 * GoogleForm survey whose questions mirror the entries in order.
 */
using UnityEngine;

namespace Survey
{
    [CreateAssetMenu(menuName = "Scriptables/Survey/GoogleForm")]
    public class GoogleFormData : SurveyData
    {
        [SerializeField] private string _formId;
        [SerializeField] private GoogleFormEntry[] _entries;

        private Survey ToGoogleForm() => new GoogleForm(_formId, GetQuestions());

        /// <summary>
        /// Builds a new GoogleForm on every call, so callers that need a single instance must cache
        /// it.
        /// </summary>
        public override Survey GetSurvey() => ToGoogleForm();

        private SurveyQuestion[] GetQuestions()
        {
            if (_entries == null) return null;
            var n = _entries.Length;
            var result = new SurveyQuestion[n];

            // Entry order is kept, so a question's index matches its position in the inspector
            // list, and each entry's Id becomes the question Id used as the field key.
            for (var i = 0; i < n; i++)
            {
                result[i] = new SurveyQuestion(
                    _entries[i].Id,
                    _entries[i].Label,
                    _entries[i].Compulsory,
                    _entries[i].CharacterLimit
                );
            }

            return result;
        }

        [System.Serializable]
        private class GoogleFormEntry
        {
            public string Label;
            public string Id;
            public int CharacterLimit;
            public bool Compulsory;
        }
    }
}
