/*
 * Sends each edit of a text input, lowercased, to the enclosing LessonFilterDataContainer as the
 * lesson search.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(TMP_InputField))]
public class LessonListInputField : MonoBehaviour
{
    private TMP_InputField _inputField;
    private LessonFilterDataContainer _filterData;
    private string _previousInput;

    private void Awake()
    {
        _filterData = GetComponentInParent<LessonFilterDataContainer>();
        
        _inputField = GetComponent<TMP_InputField>();
        // This fires on every change to the text, not only when editing ends.
        _inputField.onValueChanged.AddListener(OnInputEnded);
    }

    private void OnDestroy()
    {
        _inputField.onValueChanged.RemoveListener(OnInputEnded);
    }

    private void OnInputEnded(string input)
    {
        input = ProcessInput(input);
        
        // Skips values equal to the last one sent, such as an edit that only changes letter case.
        if (input == _previousInput) return;
        
        _filterData.Search(input);
        
        _previousInput = input;
    }

    private string ProcessInput(string input)
    {
        return input.ToLower();
    }
}
