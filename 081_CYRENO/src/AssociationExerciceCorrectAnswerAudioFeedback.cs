/*
 * Plays the matched word's audio through the parent AudioSource each time the association handler
 * reports a correct pairing; wrong pairings are filtered out before the handler runs.
 */
using UniRx;
using UnityEngine;

public class AssociationExerciceCorrectAnswerAudioFeedback : MonoBehaviour
{
    [SerializeField] private AssociationExerciceAssociationHandler _associationHandler = default;

    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponentInParent<AudioSource>();

        _associationHandler.OnAssociationDone
            .Where(r => r.IsCorrect)
            .Subscribe(OnCorrectAssociationDone)
            .AddTo(gameObject);
    }

    private void OnCorrectAssociationDone(AssociationExerciceResponse response)
    {
        response.WordElement.Word.PlayAudio(_audioSource);
    }
}
