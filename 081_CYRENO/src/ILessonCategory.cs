/// <summary>
/// Exposes the one LessonCategory an object belongs to.
/// </summary>
public interface ILessonCategory
{
    LessonCategory Category { get; }
}
