/*
 * Plays feedback sounds for dialogue answers through the required AudioSource: it listens to the
 * parent DialogueDataContainer's OnDialogueAnswer stream and picks the clip from the answer
 * status.
 */
using Tools;
using UniRx;
using UnityEngine;



namespace Dialogue.Views {
    [RequireComponent(typeof(AudioSource))]
    public class DialogueAnswerSoundHandler : MonoBehaviour {
        [SerializeField] private GameSound _correctSound;
        [SerializeField] private GameSound _wrongSound;
        private AudioSource _audioSource;

//--------------------------------------------------------------------------------------------------------------

        private void Awake() => _audioSource = GetComponent<AudioSource>();

        /// <summary>
        /// The subscription is made in Start, after Awake has cached the AudioSource, and is
        /// disposed with the game object.
        /// </summary>
        private void Start()
            => GetComponentInParent<DialogueDataContainer>()
              .OnDialogueAnswer
              .Subscribe(e => OnDialogueAnswer(e.status))
              .AddTo(gameObject);

//--------------------------------------------------------------------------------------------------------------

        private void OnDialogueAnswer(DialogueAnswerStatus status) {
            // Only Correct and Wrong play a clip; any other status makes no sound.
            if(status == DialogueAnswerStatus.Correct) {
                _audioSource.PlayGameSound(_correctSound, true);
            }
            else if(status == DialogueAnswerStatus.Wrong) {
                _audioSource.PlayGameSound(_wrongSound, true);
            }

        }
    }
}
