/*
 * Sends lower-cased text from the input field to the parent filter container's search on each
 * edit, skipping the call when the lower-cased text has not changed.
 */
using System;
using Tools;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_InputField))]
public class LessonListInputField : MonoBehaviour
{
    #region Fields
    private TMP_InputField _inputField;
    private LessonFilterDataContainer _filterData;
    private string _previousInput;
    #endregion

    #region MonoBehaviour
    private void Awake()
    {
        _filterData = GetComponentInParent<LessonFilterDataContainer>();
        
        _inputField = GetComponent<TMP_InputField>();
        // onValueChanged fires on every edit, so a search can run on each keystroke.
        _inputField.onValueChanged.AddListener(OnInputEnded);
    }
    
    private void OnDestroy()
    {
        _inputField.onValueChanged.RemoveListener(OnInputEnded);
    }
    #endregion
    
    #region Main Logic
    private void OnInputEnded(string input)
    {
        input = ProcessInput(input);
        // Example: typing "Tea" after "tea" gives "tea" both times, so no second search runs.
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
    #endregion
}
