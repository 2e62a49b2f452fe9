/*
 * Ties a text input to one survey question. It caps the input length at the question's limit and
 * forwards every text change as that question's answer. Enabling the object clears the text.
 */
using TMPro;
using UniRx;
using UnityEngine;

namespace Survey
{
    [RequireComponent(typeof(TMP_InputField), typeof(SurveyQuestionDataContainer))]
    public class SurveyInputField : MonoBehaviour
    {
        private TMP_InputField _inputField;
        private SurveyQuestionDataContainer _surveyQuestion;

        private void Awake()
        {
            _inputField = GetComponent<TMP_InputField>();
            _surveyQuestion = GetComponent<SurveyQuestionDataContainer>();
            // A limit of 0 (SurveyQuestion.NoLimit) leaves the input field's length unlimited.
            _inputField.characterLimit = _surveyQuestion.Question.LimitChar;
            _inputField.onValueChanged.AsObservable().Subscribe(OnValueChanged).AddTo(gameObject);
        }

        private void OnEnable()
        {
            _inputField.text = "";
        }

        private void OnValueChanged(string value)
        {
            _surveyQuestion.Answer(value);
        }
    }
}
