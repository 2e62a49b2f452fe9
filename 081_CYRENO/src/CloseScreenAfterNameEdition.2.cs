/*
 * Closes the enclosing UI screen as soon as the character name changes, but only while this
 * component is enabled.
 */
using SaveSystem;
using UIFlow;
using UnityEngine;
using UniRx;

public class CloseScreenAfterNameEdition : MonoBehaviour
{
    [SerializeField]
    private CharacterNameSavedDataHolder _saveData;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // The screen is looked up again on each enable, so a parent UIScreenDisplayer must exist
        // by then.
        var screenDisplayer = GetComponentInParent<UIScreenDisplayer>();
        var screen = screenDisplayer.Screen;

        _disposable.Disposable = _saveData.OnNameChanged.Subscribe(_ =>
        {
            screen.Close();
        });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
