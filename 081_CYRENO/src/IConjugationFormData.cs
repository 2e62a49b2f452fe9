/// <summary>
/// Exposes the ConjugationFormData that an object carries.
/// </summary>
public interface IConjugationFormData
{
    ConjugationFormData ConjugationFormData { get; }
}
