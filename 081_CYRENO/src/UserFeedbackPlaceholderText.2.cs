/*
 * Shows a localized placeholder for the feedback input, filling #VALUE with the question's
 * character limit each time the object is enabled.
 */
using Localization;
using Survey;
using TextTools;

public class UserFeedbackPlaceholderText : BasicText
{
    private const string TranslationKey = "Survey/SimpleFeedback/Placeholder";
    private SurveyQuestionDataContainer _data;

    protected override void Awake()
    {
        base.Awake();
        // Unity runs Awake before OnEnable, so the container is found before the text first uses
        // it.
        _data = GetComponentInParent<SurveyQuestionDataContainer>();
    }
    
    private void OnEnable()
    {
        SetText(new LocalizedString(TranslationKey).WithParameters(("#VALUE", _data.Question.LimitChar.ToString())));
    }
}
