/*
 * Closes the enclosing UI screen whenever the saved character name changes while this object is
 * enabled. The serial disposable holds at most one subscription at a time and is disposed along
 * with the GameObject.
 */
using SaveSystem;
using UIFlow;
using UniRx;
using UnityEngine;

public class CloseScreenAfterNameEdition : MonoBehaviour
{
    [SerializeField] private CharacterNameSavedDataHolder _saveData;

    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    private void Awake() => _disposable.AddTo(gameObject);

    private void OnEnable()
    {
        UIScreen screen = GetComponentInParent<UIScreenDisplayer>().Screen;
        _disposable.Disposable = _saveData.OnNameChanged.Subscribe(_ => screen.Close());
    }
    private void OnDisable() => _disposable.Disposable?.Dispose();
}
