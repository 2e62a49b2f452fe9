/*
 * Gives the TMP input field keyboard focus each time the test's current question is emitted,
 * including the value present at subscription, so each question starts with the field ready for
 * typing.
 */
using UniRx;
using UnityEngine;
using TMPro;
using Tools;

[RequireComponent(typeof(TMP_InputField))]
public class InputFieldAutoActivatorOnTestQuestionStarted : MonoBehaviour
{
    private TMP_InputField _inputField;
    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _inputField = GetComponent<TMP_InputField>();
    }

    private void OnEnable()
    {
        // The auto-select option is read only here, so changing it takes effect on the next
        // enable.
        if (!ShouldBeActivated())
        {
            return;
        }
        
        _disposable.Disposable = GetComponentInParent<TestDataContainer>()
            .CurrentQuestion
            .Subscribe(_ =>
            {
                Activate();
            });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private bool ShouldBeActivated()
    {
        return GameOptions.Instance.AutoSelectInputFieldForTests.Value;
    }
    
    private void Activate()
    {
        _inputField.ActivateInputField();
    }
}
