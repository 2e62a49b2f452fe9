/*
 * Binds a scene object to a question by its label. On first use it finds the nearest
 * SurveyDataContainer among its parents, resolves the question there, and caches both.
 */
using UnityEngine;

namespace Survey
{
    public class SurveyQuestionDataContainer : MonoBehaviour
    {
        [SerializeField] private string _label;
        private SurveyQuestion _question;
        private SurveyDataContainer _data;
        public SurveyQuestion Question => _question ?? (_question = Data.GetQuestion(_label));
        private SurveyDataContainer Data => _data ?? (_data = GetComponentInParent<SurveyDataContainer>());
        public void Answer(string answer) => Data.AnswerQuestion(Question, answer);
    }
}
