/*
 * Plays a repeating sound while a TextTyper types a page, standing in for voice audio. OnEnable
 * subscribes to the typer's start, page-typed and pause streams. Starting to type begins an
 * InvokeRepeating loop of PlaySound, finishing the page cancels it, and a pause mutes the
 * AudioSource. The subscriptions live in a CompositeDisposable that is recreated on each enable
 * and disposed on disable.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace TextTools {
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(TextTyper))]
    public class FakeVoiceHandler : MonoBehaviour {
        [SerializeField] private float _repeatRateSec = 0.15f;
        [SerializeField] private float _delaySec = 0.15f;
        [SerializeField] private GameSound _sound;
        
        private TextTyper _textTyper;
        private AudioSource _audioSource;
        private GameTextDataContainer _gameTextData;
        
        private CompositeDisposable _disableDisposable = new CompositeDisposable();
        
        private void Awake() {
            _textTyper = GetComponent<TextTyper>();
            _audioSource = GetComponent<AudioSource>();
            _gameTextData = GetComponentInParent<GameTextDataContainer>();
        }
        
        private void OnEnable() {
            // A new container is needed because anything added to an already disposed
            // CompositeDisposable is disposed at once, so subscriptions would be lost after a
            // disable and enable.
            _disableDisposable = new CompositeDisposable();
            
            // Unmutes first, since a pause before the last disable may have left the source muted.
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
        
        private void OnDisable() {
            _disableDisposable?.Dispose();
        }
        
        private void OnStartTyping() {
            if (ShouldEmitFakeVoice()) {
                StartFakeVoice();
            }
        }
        
        /// <summary>
        /// With no container among the parents, fake voice always plays. A container holding no
        /// text gives none. Otherwise it plays only when the text has no audio of its own.
        /// </summary>
        private bool ShouldEmitFakeVoice() {
            if (!_gameTextData) {
                return true;
            }
            
            if (_gameTextData.Value == null) {
                return false;
            }

            if (!_gameTextData.Value.HasAudio()) {
                return true;
            }
            
            return false;
        }
        
        private void OnPageTyped() {
            StopFakeVoice();
        }
        
        protected void StopFakeVoice() => CancelInvoke();
        
        public void Mute(bool mute) {
            _audioSource.mute = mute;
        }
        
        private void StartFakeVoice() {
            // Cancels any earlier loop so that starting twice doesn't run two repeating
            // invocations at once.
            StopFakeVoice();
            InvokeRepeating("PlaySound", _delaySec, _repeatRateSec);
        }
        
        private void PlaySound() {
            // Ends the loop instead of playing while the object is inactive in the hierarchy.
            if (!gameObject.activeInHierarchy) {
                CancelInvoke();
                return;
            }

            _audioSource.PlayGameSound(_sound);
        }
    }
}
