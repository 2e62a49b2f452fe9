/// <summary>
/// An answer that is a whole sentence.
/// </summary>
public interface ISentenceAnswer
{
}
