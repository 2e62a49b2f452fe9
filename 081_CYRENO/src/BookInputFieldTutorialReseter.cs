/*
 * Clears the attached TMP input field whenever it is enabled, but only when the tutorial manager
 * exists and its current tutorial is the assigned book tutorial.
 */
using Localization;
using TMPro;
using Tutorial;
using Tools;
using UnityEngine;

[RequireComponent(typeof(TMP_InputField))]
public class BookInputFieldTutorialReseter : MonoBehaviour
{
    [SerializeField] private TutorialData _bookTutorial;

    private void OnEnable()
    {
        // The null check lets this component run in scenes without a tutorial manager.
        if (SingletonFromAsset<TutorialManager>.Instance != null && 
            SingletonFromAsset<TutorialManager>.Instance.CurrentTutorial.Value == _bookTutorial)
        {
            ResetInputField();
        }
    }

    private void ResetInputField()
    {
        GetComponent<TMP_InputField>().text = "";
    }
}
