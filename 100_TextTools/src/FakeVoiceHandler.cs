/*
 * Plays a repeating sound while a TextTyper types a page, standing in for a voice when the parent
 * text data has no audio of its own. OnEnable subscribes to the typer's typing-start, page-typed
 * and pause streams. Typing start schedules PlaySound with InvokeRepeating, page-typed cancels it,
 * and the pause state mutes or unmutes the AudioSource. All subscriptions go into a composite that
 * is disposed on disable and rebuilt on the next enable.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace TextTools
{
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(TextTyper))]
    public class FakeVoiceHandler : MonoBehaviour
    {
        [SerializeField] private GameSound _sound;
        [SerializeField] private float _repeatRateSec = 0.15f;
        [SerializeField] private float _delaySec = 0.15f;

        private TextTyper _textTyper;
        private AudioSource _audioSource;
        private GameTextDataContainer _gameTextData;

        private CompositeDisposable _disableDisposable = new();

        private void Awake()
        {
            _textTyper = GetComponent<TextTyper>();
            _audioSource = GetComponent<AudioSource>();
            _gameTextData = GetComponentInParent<GameTextDataContainer>();
        }

        private void OnEnable()
        {
            // A new composite is needed on every enable, because a disposed CompositeDisposable
            // immediately disposes anything added to it afterwards.
            _disableDisposable = new CompositeDisposable();
            // Clears any mute left over from a pause before the component was last disabled.
            Mute(false);

            _textTyper.OnPageTyped
                .Subscribe(_ => OnPageTyped())
                .AddTo(_disableDisposable);
            _textTyper.OnStartTyping
                .Subscribe(_ => OnStartTyping())
                .AddTo(_disableDisposable);
            _textTyper.IsTypingPaused
                .Subscribe(Mute)
                .AddTo(_disableDisposable);
        }

        private void OnDisable()
        {
            _disableDisposable?.Dispose();
        }

        private void OnStartTyping()
        {
            if (ShouldEmitFakeVoice())
            {
                StartFakeVoice();
            }
        }

        /// <summary>
        /// No container gives true, a container with a null value gives false, and a value without
        /// audio gives true. A value that has audio gives false, so real voice lines are not
        /// doubled.
        /// </summary>
        private bool ShouldEmitFakeVoice()
        {
            if (!_gameTextData)
            {
                return true;
            }

            if (_gameTextData.Value == null) return false;
            if (!_gameTextData.Value.HasAudio())
            {
                return true;
            }
            return false;
        }

        private void OnPageTyped()
        {
            StopFakeVoice();
        }

        /// <summary>
        /// CancelInvoke with no arguments cancels every pending Invoke on this component, not only
        /// PlaySound.
        /// </summary>
        protected void StopFakeVoice()
        {
            CancelInvoke();
        }

        public void Mute(bool mute)
        {
            _audioSource.mute = mute;
        }

        private void StartFakeVoice()
        {
            // Cancelling first keeps a second typing start from stacking two repeating
            // invocations.
            StopFakeVoice();
            // With the defaults of 0.15 s delay and 0.15 s rate, sounds play at 0.15 s, 0.30 s,
            // 0.45 s and so on after typing starts.
            InvokeRepeating(nameof(PlaySound), _delaySec, _repeatRateSec);
        }

        private void PlaySound()
        {
            // Once the object is inactive in the hierarchy, the repetition is stopped and this
            // tick plays nothing.
            if (!gameObject.activeInHierarchy)
            {
                CancelInvoke();
                return;
            }
            _audioSource.PlayGameSound(_sound, true);
        }
    }
}
