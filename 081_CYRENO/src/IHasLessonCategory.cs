/// <summary>
/// Tells whether an object belongs to the given lesson category.
/// </summary>
public interface IHasLessonCategory
{
    bool HasCategory(LessonCategory category);
}
