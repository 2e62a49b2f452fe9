using Tools;
using UniRx;
using UnityEngine;

namespace UITools
{
    /// <summary>
    /// Plays the GameText held by the nearest parent container through the nearest parent
    /// AudioSource. If interaction is prevented without audio, the button is enabled only while that text has audio.
    /// </summary>
    internal sealed class GameTextAudioButton : BasicButton
    {
        [SerializeField] private bool _preventInteractionIfNoAudio;

        private readonly SerialDisposable _disposable = new SerialDisposable();
        private GameTextDataContainer _data;
        private AudioSource _source;

        private void Awake()
        {
            _data = GetComponentInParent<GameTextDataContainer>();
            _source = GetComponentInParent<AudioSource>();
            if (_preventInteractionIfNoAudio)
                _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Subscribing replays the current text, so the enabled state is set as soon as the
            // object is enabled.
            _disposable.Disposable =
                _data.Property.Subscribe(OnGameTextChanged);
        }

        private void OnGameTextChanged(GameText gameText)
        {
            Enable(!_preventInteractionIfNoAudio || HasAudio(gameText));
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private bool HasAudio(GameText gameText)
        {
            // A missing text counts as having no audio.
            if (gameText == null)
                return false;
            return gameText.HasAudio();
        }

        protected override void ClickAction()
        {
            // Nothing plays when no text is set, for example when the click is raised through
            // TriggerAction while the button is disabled.
            _data.Property.Value?.PlayAudio(_source);
        }
    }
}
