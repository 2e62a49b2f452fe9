/*
 * Lowercases the text on every change of the input field and sends it to the parent filter as a
 * search. Nothing is sent when the lowercased text is the same as the last one sent.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_InputField))]
public class KanjiListInputField : MonoBehaviour
{
    private TMP_InputField _inputField;
    private KanjiFilterDataContainer _filterData;
    
    private string _previousInput;

    private void Awake()
    {
        _filterData = GetComponentInParent<KanjiFilterDataContainer>();
        
        _inputField = GetComponent<TMP_InputField>();
        _inputField.onValueChanged.AddListener(OnInputEnded);
    }

    private void OnDestroy()
    {
        _inputField.onValueChanged.RemoveListener(OnInputEnded);
    }

    void OnInputEnded(string input)
    {
        input = ProcessInput(input);
        // For example, changing "Ka" to "KA" lowercases both to "ka", so no search runs.
        if (input != _previousInput)
        {
            _filterData.Search(input);
            _previousInput = input;
        }
    }

    private string ProcessInput(string input)
    {
        return input.ToLower();
    }
}
