/*
 * Scores the pairing of a word element and a flash card element. Each element's selection is
 * handled one frame after it happens. The handler then looks in the other array for an element
 * whose IsSelected is true. If it finds one, it asks the current FlashCardAssociationExercice
 * whether the word matches the card's index. The result, both elements, and which side was chosen
 * last are published on OnAssociationDone, which the feedback components subscribe to.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class AssociationExerciceAssociationHandler : MonoBehaviour
{
    [SerializeField] private AssociationExerciceFlashCardAssociableElement[] _flashCardElements = default;
    [SerializeField] private AssociationExerciceWordAssociableElement[] _wordElements = default;

    private LessonDataContainer _data;

    private readonly Subject<AssociationExerciceResponse> _onAssociationDone = new Subject<AssociationExerciceResponse>();
    public IObservable<AssociationExerciceResponse> OnAssociationDone => _onAssociationDone;

    private void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();

        foreach (var element in _flashCardElements)
            element.OnSelected.DelayFrame(1).Subscribe(_ => OnFlashCardSelected(element)).AddTo(gameObject);
        foreach (var element in _wordElements)
            element.OnSelected.DelayFrame(1).Subscribe(_ => OnWordSelected(element)).AddTo(gameObject);
    }

    private void OnFlashCardSelected(AssociationExerciceFlashCardAssociableElement flashCard)
    {
        // Only the first selected word is used; if no word is selected, nothing is published.
        var selectedWord = _wordElements.FirstOrDefault(e => e.IsSelected);
        if(selectedWord != null)
        {
            AssociationWordAndFlashCard(selectedWord, flashCard, true);
        }
    }

    private void OnWordSelected(AssociationExerciceWordAssociableElement word)
    {
        var selectedFlashCard = _flashCardElements.FirstOrDefault(e => e.IsSelected);
        if(selectedFlashCard != null)
        {
            AssociationWordAndFlashCard(word, selectedFlashCard, false);
        }
    }

    private void AssociationWordAndFlashCard(AssociationExerciceWordAssociableElement wordElement, AssociationExerciceFlashCardAssociableElement flashCardElement, bool isFlashCardSelectedLast)
    {
        var word = wordElement.Word;

        var flashCardIndex = flashCardElement.FlashCardIndex;

        // Correctness comes from the exercise, not from the elements. CurrentExercice casts, so
        // the lesson's current exercise must be a FlashCardAssociationExercice.
        var response = new AssociationExerciceResponse(CurrentExercice.AssociateElementWithFlashCard(word, flashCardIndex),
            flashCardElement, wordElement, isFlashCardSelectedLast);

        _onAssociationDone.OnNext(response);
    }

    private FlashCardAssociationExercice CurrentExercice => (FlashCardAssociationExercice)_data.CurrentExercice.Value;
}
