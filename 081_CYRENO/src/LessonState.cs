/// <summary>
/// The steps of a running lesson. A lesson waits in NotStarted; the default value is Started.
/// </summary>
public enum LessonState
{
    Started,
    NotStarted,
    FirstTimeTurorialDisplayed,
    LessonExplanationPage,
    WordLessonPage,
    Exercice
}
