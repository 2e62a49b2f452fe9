/*
 * An exercise in which each dictionary entry gets a flash card and words are associated with
 * cards. Cards are built once in the constructor. Prepare shuffles them only while no card has an
 * association. The exercise finishes, with notification, when a correct association leaves every
 * card done.
 */
using System.Linq;
using Tools;

public class FlashCardAssociationExercice : Exercice
{
    AssociationExerciceFlashCardElement[] _flashCards;

    public readonly DictionaryEntry[] Entries;

    protected override string DescriptionKey => "Exercice/AssociateFlashCard/Description";

    public FlashCardAssociationExercice(DictionaryEntry[] entries, DictionaryEntry topic) : base(topic, false)
    {
        Entries = entries;
        GenerateFlashCards(entries);
    }

    /// <summary>
    /// Once any card is associated, shuffling is skipped, so index-based lookups stay stable for an
    /// exercise in progress.
    /// </summary>
    public override void Prepare()
    {
        if (IsStarted())
        {
            return;
        }
        ShuffleFlashCards();
    }

    /// <summary>
    /// Gives each undone card its own Entry through the same association path, so the completeness
    /// check can finish the exercise.
    /// </summary>
    public override void AutoFinish()
    {
        foreach (var flashCard in _flashCards)
        {
            if (!flashCard.IsAssociationDone)
            {
                AssociateElementWithFlashCard(flashCard.Entry, flashCard);
            }
        }
    }

    void GenerateFlashCards(DictionaryEntry[] entries)
    {
        var size = entries.Length;
        _flashCards = new AssociationExerciceFlashCardElement[size];

        for (int i = 0; i < size; i++)
        {
            _flashCards[i] = new AssociationExerciceFlashCardElement(entries[i]);
        }
    }

    void ShuffleFlashCards()
    {
        _flashCards.Shuffle();
    }

    public AssociationExerciceFlashCardElement GetFlashCard(int index)
    {
        return _flashCards[index];
    }

    public bool AssociateElementWithFlashCard(DictionaryEntry element, int flashCardIndex)
    {
        return AssociateElementWithFlashCard(element, GetFlashCard(flashCardIndex));
    }

    /// <summary>
    /// Only an association that AssociateWithWord reports as correct triggers the check that every
    /// card is done.
    /// </summary>
    bool AssociateElementWithFlashCard(DictionaryEntry element, AssociationExerciceFlashCardElement flashCard)
    {
        var hasCorrectAssociation = flashCard.AssociateWithWord(element);

        if (hasCorrectAssociation)
        {
            var isComplete = _flashCards.All(f => f.IsAssociationDone);

            if (isComplete)
            {
                Finish();
            }
        }

        return hasCorrectAssociation;
    }

    bool IsStarted()
    {
        return _flashCards.Any(card => card.IsAssociationDone);
    }
}
