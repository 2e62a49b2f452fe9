/// <summary>
/// What a lesson exercise is about (a word, a conjugation form).
/// </summary>
public interface ILessonTopic
{
}
