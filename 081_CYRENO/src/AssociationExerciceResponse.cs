/// <summary>
/// Outcome of pairing a word with a flash card, published by AssociationExerciceAssociationHandler.
/// </summary>
public class AssociationExerciceResponse
{
    public bool IsCorrect { get; }
    public AssociationExerciceFlashCardAssociableElement FlashCardElement { get; }
    public AssociationExerciceWordAssociableElement WordElement { get; }

    /// <summary>
    /// True when the flash card completed the pair, so the line is drawn from the word to the card.
    /// </summary>
    public bool IsFlashCardSelectedLast { get; }

    public AssociationExerciceResponse(bool isCorrect, AssociationExerciceFlashCardAssociableElement flashCardElement,
        AssociationExerciceWordAssociableElement wordElement, bool isFlashCardSelectedLast)
    {
        IsCorrect = isCorrect;
        FlashCardElement = flashCardElement;
        WordElement = wordElement;
        IsFlashCardSelectedLast = isFlashCardSelectedLast;
    }
}
