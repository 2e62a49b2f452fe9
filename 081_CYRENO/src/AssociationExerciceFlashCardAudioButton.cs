/*
 * Button that, when clicked, plays the audio of the entry held by the nearest parent flash card
 * data container, through the nearest parent AudioSource.
 */
using UITools;
using UnityEngine;

internal sealed class AssociationExerciceFlashCardAudioButton : BasicButton
{
    private AssociationExerciceFlashCardElementDataContainer _data;

    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponentInParent<AudioSource>();
        _data = GetComponentInParent<AssociationExerciceFlashCardElementDataContainer>();
    }

    protected override void ClickAction()
    {
        // FlashCard.Value is null until SetFlashCard has been called on the container.
        PlayWordSound(_data.FlashCard.Value.Entry);
    }

    private void PlayWordSound(DictionaryEntry entry)
    {
        entry.PlayAudio(_audioSource);
    }
}
