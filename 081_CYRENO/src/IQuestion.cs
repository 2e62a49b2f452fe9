/// <summary>
/// The statement of a test question.
/// </summary>
public interface IQuestion
{
}
