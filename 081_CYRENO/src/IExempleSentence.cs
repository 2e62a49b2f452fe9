/// <summary>
/// Exposes the ExempleSentence that an object carries.
/// </summary>
public interface IExempleSentence
{
    ExempleSentence ExempleSentence { get; }
}
