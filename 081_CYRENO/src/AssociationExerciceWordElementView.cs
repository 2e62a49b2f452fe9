/*
 * Writes a word element's text from the sibling data container only when Show(true) is called.
 * Show(false) just deactivates the object.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(AssociationExerciceWordElementDataContainer))]
public class AssociationExerciceWordElementView : MonoBehaviour
{
    [SerializeField] private TMP_Text _text = default;

    private AssociationExerciceWordElementDataContainer _elementData;

    private void Awake()
    {
        _elementData = GetComponent<AssociationExerciceWordElementDataContainer>();
    }

    private void RefreshView(DictionaryEntry entry)
    {
        // A null entry leaves the previous text in place.
        if (entry == null)
            return;

        _text.text = GetWordText(entry);
    }

    private string GetWordText(DictionaryEntry entry)
    {
        // The displayed text is the entry's Word converted by an explicit cast.
        return (string)entry.Word;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);

        if (show)
        {
            RefreshView(GetDataLazy().DictionaryEntry.Value);
        }
    }

    /// <summary>
    /// Returns the cached container, fetching it first if Awake has not set it.
    /// </summary>
    private AssociationExerciceWordElementDataContainer GetDataLazy()
    {
        if (_elementData == null)
        {
            _elementData = GetComponent<AssociationExerciceWordElementDataContainer>();
        }

        return _elementData;
    }
}
