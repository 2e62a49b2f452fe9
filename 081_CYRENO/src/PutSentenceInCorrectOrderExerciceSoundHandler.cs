/*
 * Plays a wrong or correct sound when the parent block-answer container confirms an answer,
 * depending on whether the assembled result is correct.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PutSentenceInCorrectOrderExerciceSoundHandler : MonoBehaviour
{
    [SerializeField] AudioClip 
        _wrongSound;

    [SerializeField, Tooltip("Can be left empty")] AudioClip
        _correctSound;

    AudioSource _source;
    AnswerByBlocksDataContainer _answerByBlockData;

    void Awake()
    {
        _source = GetComponent<AudioSource>();
        _answerByBlockData = GetComponentInParent<AnswerByBlocksDataContainer>();
        // Subscribed in Awake and tied to the GameObject, so sounds play even while this component
        // is disabled.
        _answerByBlockData.OnAnswerConfirmed
            .Subscribe(_ => OnAllBlockMovedToResult())
            .AddTo(gameObject);
    }

    void OnAllBlockMovedToResult()
    {
        bool isCorrect = _answerByBlockData.IsResultCorrect();

        if(!isCorrect && _wrongSound != null)
        {
            _source.PlayOneShot(_wrongSound);
            return;
        }

        // A correct answer stays silent when no correct clip is assigned.
        if(isCorrect && _correctSound != null)
        {
            _source.PlayOneShot(_correctSound);
        }
    }
}
