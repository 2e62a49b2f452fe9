/// <summary>
/// Lesson categories, checked through IHasLessonCategory and exposed by ILessonCategory.
/// </summary>
public enum LessonCategory
{
    Vocabulary,
    Grammar,
    Conjugation,
    Other
}
