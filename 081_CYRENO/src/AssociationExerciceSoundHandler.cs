/*
 * Plays the correct or the wrong clip on the sibling AudioSource for every association the parent
 * handler reports, stopping any clip already playing. The handler must be on this object or a
 * parent at Awake.
 */
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AssociationExerciceSoundHandler : MonoBehaviour
{
    [SerializeField] private AudioClip _correctSound = default;
    [SerializeField] private AudioClip _wrongSound = default;

    private AudioSource _source;

    private void Awake()
    {
        _source = GetComponent<AudioSource>();
        GetComponentInParent<AssociationExerciceAssociationHandler>().OnAssociationDone.Subscribe(OnAssociationDone).AddTo(gameObject);
    }

    private void OnAssociationDone(AssociationExerciceResponse response)
    {
        var sound = response.IsCorrect ? _correctSound : _wrongSound;

        _source.PlayIfPossible(sound, stopCurrent: true);
    }
}
