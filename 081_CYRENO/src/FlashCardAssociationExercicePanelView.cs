/*
 * Fills the flash card association panel from an exercise. The serialized word and flash card data
 * arrays are matched by index, and each data object must carry its view component. Awake fetches
 * those views and takes the slot count from the word array. For each slot, Init pairs word i with
 * flash card i while the exercise has entries, and hides both views for the remaining slots.
 */
using System.Linq;
using UnityEngine;

public class FlashCardAssociationExercicePanelView : LessonExercicePanelView<FlashCardAssociationExercice>
{
    [SerializeField] private AssociationExerciceWordElementDataContainer[] _wordElementsData = default;
    [SerializeField] private AssociationExerciceFlashCardElementDataContainer[] _flashCardData = default;

    private AssociationExerciceFlashCardElementView[] _flashCardViews;
    private AssociationExerciceWordElementView[] _wordElementViews;

    private int _nElements;

    protected override void Awake()
    {
        _wordElementViews = _wordElementsData.Select(d => d.GetComponent<AssociationExerciceWordElementView>()).ToArray();
        _flashCardViews = _flashCardData.Select(d => d.GetComponent<AssociationExerciceFlashCardElementView>()).ToArray();

        // The flash card arrays must be at least this long, or InitElements indexes past their
        // end.
        _nElements = _wordElementsData.Length;

        base.Awake();
    }

    protected override void Init(FlashCardAssociationExercice exercice)
    {
        InitElements(exercice);
    }

    private void InitElements(FlashCardAssociationExercice exercice)
    {
        for (int i = 0; i < _nElements; i++)
        {
            // Example: with 4 slots and 3 entries, slots 0 to 2 are filled and slot 3 is hidden.
            if (i < exercice.Entries.Length)
            {
                _wordElementsData[i].SetWord(exercice.Entries[i]);
                _wordElementViews[i].Show(true);

                // The slot index becomes the card's FlashCardIndex, which the association handler
                // passes back to the exercise.
                _flashCardData[i].SetFlashCard(exercice.GetFlashCard(i), i);
                _flashCardViews[i].Show(true);
            }
            else
            {
                _wordElementViews[i].Show(false);
                _flashCardViews[i].Show(false);
            }
        }
    }
}
