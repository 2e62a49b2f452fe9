/*
 * Per-slot store for a flash card and its position. SetFlashCard writes Index before notifying,
 * and notifies even when the same card is set again.
 */
using UniRx;
using UnityEngine;

public class AssociationExerciceFlashCardElementDataContainer : MonoBehaviour
{
    private readonly ReactiveProperty<AssociationExerciceFlashCardElement> _flashCard = new ReactiveProperty<AssociationExerciceFlashCardElement>();

    public int Index { get; private set; }

    public IReadOnlyReactiveProperty<AssociationExerciceFlashCardElement> FlashCard => _flashCard;

    public void SetFlashCard(AssociationExerciceFlashCardElement flashCard, int index)
    {
        Index = index;
        _flashCard.SetValueAndForceNotify(flashCard);
    }
}
