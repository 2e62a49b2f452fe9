/*
 * Focuses the sibling TMP input field each time the parent test container's current question
 * emits. This happens only when the game option for auto-selecting test input fields is on at
 * enable time. The subscription lives from OnEnable to OnDisable and is held in a
 * SerialDisposable, so each enable replaces it.
 */
using Tools;
using TMPro;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TMP_InputField))]
public class InputFieldAutoActivatorOnTestQuestionStarted : MonoBehaviour
{
    readonly SerialDisposable _disposable = new SerialDisposable();

    TMP_InputField _inputField;

    void Awake()
    {
        _inputField = GetComponent<TMP_InputField>();
    }

    void OnEnable()
    {
        // The option is read once per enable. Changing it while the component is enabled has no
        // effect until the next OnEnable.
        bool activateAutomatically = ShouldBeActivated();
        if (!activateAutomatically)
        {
            return;
        }
        
        _disposable.Disposable = GetComponentInParent<TestDataContainer>().CurrentQuestion.Subscribe(_ =>
        {
            Activate();
        });
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    bool ShouldBeActivated()
    {
        return GameOptions.Instance.AutoSelectInputFieldForTests.Value;
    }

    void Activate()
    {
        _inputField.ActivateInputField();
    }
}
