/*
 * Sends the text of a TMP input field, lowercased, to the parent radical filter as a search on
 * every value change. It remembers the last processed input, so edits that lowercase to the same
 * text are not sent again. For example, typing "Fire" after "fire" sends nothing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(TMP_InputField))]
internal sealed class KanjiRadicalListInputField : MonoBehaviour
{
    TMP_InputField _inputField;
    KanjiRadicalFilterDataContainer _filterData;
    string _previousInput;

    void Awake()
    {
        _filterData = GetComponentInParent<KanjiRadicalFilterDataContainer>();
        _inputField = GetComponent<TMP_InputField>();
        // onValueChanged fires on every keystroke, so the search is updated as the user types
        // rather than when editing ends.
        _inputField.onValueChanged.AddListener(OnInputEnded);
    }

    void OnDestroy()
    {
        _inputField.onValueChanged.RemoveListener(OnInputEnded);
    }

    void OnInputEnded(string input)
    {
        input = ProcessInput(input);
        // _previousInput starts as null, so the first input always passes; an empty first value is
        // then dropped by Search, because the filter's search also starts empty.
        if(input != _previousInput)
        {
            _filterData.Search(input);
            _previousInput = input;
        }
    }

    string ProcessInput(string input)
    {
        // ToLower uses the current culture.
        return input.ToLower();
    }
}
