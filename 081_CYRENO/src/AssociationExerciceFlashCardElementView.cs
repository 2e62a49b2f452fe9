/*
 * Shows a flash card as its image or, when the entry has no image, as its meaning text, activating
 * only one of the two children. Show toggles the whole element and, when showing, reads the card
 * currently in the sibling data container. It does not subscribe, so the display only changes when
 * Show is called again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AssociationExerciceFlashCardElementDataContainer))]
public class AssociationExerciceFlashCardElementView : MonoBehaviour
{
    [SerializeField] private TMP_Text _meaning = default;
    [SerializeField] private Image _image = default;

    private AssociationExerciceFlashCardElementDataContainer _data;

    private void RefreshView(AssociationExerciceFlashCardElement flashCard)
    {
        // A slot with no card set keeps whatever it displayed before.
        if (flashCard == null)
            return;

        var hasImage = flashCard.Entry.Image != null;

        _image.gameObject.SetActive(hasImage);
        _meaning.gameObject.SetActive(!hasImage);

        if (hasImage)
        {
            _image.sprite = flashCard.Entry.Image;
        }
        else
        {
            _meaning.text = flashCard.Entry.GetMeaning(false,false,true);
        }
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);

        if (show)
        {
            RefreshView(GetDataLazy().FlashCard.Value);
        }
    }

    private AssociationExerciceFlashCardElementDataContainer GetDataLazy()
    {
        if (_data == null)
        {
            _data = GetComponent<AssociationExerciceFlashCardElementDataContainer>();
        }

        return _data;
    }
}
