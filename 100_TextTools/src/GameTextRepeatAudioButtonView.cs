/*
 * Widget that offers replaying a text's audio. It is hidden at start and whenever typing begins.
 * After a page is typed it is shown only if the parent container's text data has audio. Both
 * subscriptions end with the game object.
 */
using Tools;
using UniRx;
using UnityEngine;
using UITools;

namespace TextTools
{
    internal sealed class GameTextRepeatAudioButtonView : WidgetWithContent
    {
        [SerializeField] private TextTyper _typer;
        private GameTextDataContainer _gameTextData;

        private void Awake()
        {
            _gameTextData = GetComponentInParent<GameTextDataContainer>();
        }

        private void Start()
        {
            Show(false);
            _typer.OnStartTyping
                .Subscribe(_ => Show(false))
                .AddTo(gameObject);
            _typer.OnPageTyped
                .Subscribe(_ => OnPageTyped())
                .AddTo(gameObject);
        }
        

        private void OnPageTyped()
        {
            var data = _gameTextData.Value;
            // A null data value counts as having no audio, so the widget stays hidden.
            var hasAudioFragments = data != null && data.HasAudio();
            Show(hasAudioFragments);
        }
    }
}
