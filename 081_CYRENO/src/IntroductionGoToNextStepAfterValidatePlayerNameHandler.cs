/*
 * Advances the introduction once the player's character name changes. While this component is
 * enabled it listens to the saved name holder. Each change closes the player name screen and then
 * moves the parent introduction container to its next step.
 */
using System;
using SaveSystem;
using UIFlow;
using UniRx;
using UnityEngine;

public class IntroductionGoToNextStepAfterValidatePlayerNameHandler : MonoBehaviour
{
    [SerializeField]
    private CharacterNameSavedDataHolder _characterName;
    [SerializeField]
    private UIScreen _playerNameScreen;

    private IntroductionDataContainer _introductionData;
    private readonly SerialDisposable _disposable = new();

    private void Awake()
    {
        _introductionData = GetComponentInParent<IntroductionDataContainer>();

        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // Assigning a new subscription to the SerialDisposable disposes the previous one, so
        // repeated enables keep a single listener.
        _disposable.Disposable = _characterName.OnNameChanged.Subscribe(_ => OnNameChanged());
    }

    private void OnDisable()
    {
        // Disposing on disable stops name changes from advancing the introduction while the object
        // is inactive; the SerialDisposable itself lives as long as the GameObject because of
        // Awake.
        _disposable.Disposable?.Dispose();
    }

    private void OnNameChanged()
    {
        _playerNameScreen.Close();
        _introductionData.GoToNextStep();
    }
}
