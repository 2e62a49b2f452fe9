/*
 * Plays a success sound each time the parent sequence trigger advances and a fail sound when it
 * breaks. Completing the sequence raises neither event, so the final step plays no sound here.
 * Both the AudioSource and the sequence are looked up in parents in Awake.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Dialogue
{
    sealed class SoundFeedbackAccordingToDialogueSequence : MonoBehaviour
    {
        [SerializeField] private GameSound _successFeedback;
        [SerializeField] private GameSound _failFeedback;

        private AudioSource _audio;
        
        private void Awake()
        {
            _audio = GetComponentInParent<AudioSource>();
            TriggerAfterDialogueSequence sequence = GetComponentInParent<TriggerAfterDialogueSequence>();
            
            
            sequence.OnSequenceBroken
                .Subscribe(_ => OnFail())
                .AddTo(gameObject);
            
            sequence.OnSequenceIncremented
                .Subscribe(_ => OnSuccess())
                .AddTo(gameObject);
        }

        private void OnSuccess()
        {
            _audio.PlayGameSound(_successFeedback, true);
        }

        private void OnFail()
        {
            _audio.PlayGameSound(_failFeedback, true);
        }
    }
}
