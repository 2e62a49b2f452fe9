/// <summary>
/// Result of the completeness check: OK when every compulsory question has an answer, FillMissing
/// otherwise.
/// </summary>
public enum SurveyStatus
{
    OK,
    FillMissing
}
