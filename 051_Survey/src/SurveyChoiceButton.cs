/*
 * Button that, when clicked, records its fixed inspector value as the answer to the question held
 * by the nearest SurveyQuestionDataContainer on this object or a parent.
 */
using UITools;
using UnityEngine;

namespace Survey
{
    [RequireComponent(typeof(SurveyQuestionDataContainer))]
    public class SurveyChoiceButton : BasicButton
    {
        [SerializeField] private string _value;

        private SurveyQuestionDataContainer _question;

        private void Awake()
        {
            _question = GetComponentInParent<SurveyQuestionDataContainer>();
        }

        protected override void ClickAction()
        {
           _question.Answer(_value);
        }
    }
}
