/*
 * Fills the feedback placeholder with a localized text, replacing #VALUE with the character limit
 * of the parent survey question each time it is enabled.
 */
using Localization;
using TextTools;
using UnityEngine;

public class UserFeedbackPlaceholderText : BasicText
{
    private const string TranslationKey = "Survey/SimpleFeedback/Placeholder";
    private Survey.SurveyQuestionDataContainer _data;

    protected override void Awake()
    {
        base.Awake();
        _data = GetComponentInParent<Survey.SurveyQuestionDataContainer>();
    }

    void OnEnable()
    {
        SetText(new LocalizedString(TranslationKey).WithParameters(("#VALUE", _data.Question.LimitChar.ToString())));
    }
}
