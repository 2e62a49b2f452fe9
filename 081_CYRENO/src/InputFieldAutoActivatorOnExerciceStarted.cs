/*
 * Focuses the required TMP_InputField each time the parent LessonDataContainer's current exercice
 * emits, but only when the auto-select option is on.
 */
using TMPro;
using Tools;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(TMP_InputField))]
public class InputFieldAutoActivatorOnExerciceStarted : MonoBehaviour
{
    private readonly SerialDisposable _disposable = new SerialDisposable();

    private TMP_InputField _inputField;

    private void Awake()
    {
        _inputField = GetComponent<TMP_InputField>();
    }

    private void OnEnable()
    {
        // The option is read once per enable, so toggling it takes effect only at the next
        // OnEnable.
        if (!ShouldBeActivated())
        {
            return;
        }
        
        _disposable.Disposable = GetComponentInParent<LessonDataContainer>().CurrentExercice.Subscribe(_ =>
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
