/*
 * Plays a word's voice audio each time its button becomes selected. The subscription is made in
 * OnEnable and disposed in OnDisable through a SerialDisposable, so it exists only while the
 * component is enabled, and each new assignment replaces the earlier one. The AudioSource comes
 * from the parent voice handler at Awake.
 */
using AudioTools;
using UITools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(ReactiveSelectableButton))]
[RequireComponent(typeof(AssociationExerciceWordElementDataContainer))]
public class AssociationExerciceWordElementAudioFeedback : MonoBehaviour
{
    private AudioSource _audioSource;
    private AssociationExerciceWordElementDataContainer _wordData;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private ReactiveSelectableButton _button;

    private void Awake()
    {
        _audioSource = GetComponentInParent<VoiceAudioSourceHandler>().GetAudioSource();
        _wordData = GetComponent<AssociationExerciceWordElementDataContainer>();
        _button = GetComponent<ReactiveSelectableButton>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _button.IsSelected.Subscribe(isSelected =>
        {
            if (isSelected)
            {
                OnWordSelected();
            }
        });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnWordSelected()
    {
        PlayWordSound(_wordData.DictionaryEntry.Value);
    }

    private void PlayWordSound(DictionaryEntry entry)
    {
        entry.PlayAudio(_audioSource);
    }
}
