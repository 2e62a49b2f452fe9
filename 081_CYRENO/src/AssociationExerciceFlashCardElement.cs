/// <summary>
/// Holds one flash card's dictionary entry and whether it has been matched. AssociateWithWord sets
/// IsAssociationDone only when the given entry compares equal with ==, and Reset clears the flag.
/// </summary>
public class AssociationExerciceFlashCardElement
{
    private readonly DictionaryEntry _entry;

    public bool IsAssociationDone { get; private set; }
    public DictionaryEntry Entry => _entry;

    public AssociationExerciceFlashCardElement(DictionaryEntry entry)
    {
        _entry = entry;
    }

    public bool AssociateWithWord(DictionaryEntry entry)
    {
        if (entry == _entry)
        {
            IsAssociationDone = true;
            return true;
        }
        return false;
    }

    public void Reset()
    {
        IsAssociationDone = false;
    }
}
