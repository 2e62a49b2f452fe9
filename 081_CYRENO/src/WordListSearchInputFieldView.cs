/*
 * Sends the input field's text to the parent filter container as a search on every value change,
 * lowercased and with repeats skipped.
 */
using TMPro;
using UnityEngine;


[RequireComponent(typeof(TMP_InputField))]
public class WordListSearchInputFieldView : MonoBehaviour
{
    private TMP_InputField _inputField;
    private DictionaryEntryFilterDataContainer _filterData;
    private string _previousInput;

    private void Awake()
    {
        _filterData = GetComponentInParent<DictionaryEntryFilterDataContainer>();
        _inputField = GetComponent<TMP_InputField>();
        _inputField.onValueChanged.AddListener(OnInputEnded);
    }

    private void OnDestroy()
    {
        _inputField.onValueChanged.RemoveListener(OnInputEnded);
    }

    private void OnInputEnded(string input)
    {
        input = ProcessInput(input);
        // The check is made after lowercasing, so typing "Cat" after "cat" starts no new search.
        // _previousInput starts null, so the first change always searches, even for an empty
        // string.
        if (input == _previousInput) return;
        _filterData.Search(input);
        _previousInput = input;
    }

    private string ProcessInput(string input)
    {
        return input.ToLower();
    }
}
