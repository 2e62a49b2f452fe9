/// <summary>
/// Treats only the word lesson page and explanation page states as lesson pages.
/// </summary>
public static class LessonStateExtensions
{
	public static bool IsLessonPage(this LessonState lessonState)
	{
		return lessonState == LessonState.WordLessonPage ||
		       lessonState == LessonState.LessonExplanationPage;
	}
}
