/*
 * A widget that appears only after a page finishes typing, and only when the parent
 * GameTextDataContainer holds a text with audio. It is hidden at start and again whenever typing
 * begins.
 */
using Tools;
using UniRx;
using UnityEngine;
using UITools;

namespace TextTools {
    
    
    internal sealed class GameTextRepeatAudioButtonView : WidgetWithContent {
        [SerializeField] private TextTyper _typer;

        
        private GameTextDataContainer _gameTextData;


        private void Awake() {
            _gameTextData = GetComponentInParent<GameTextDataContainer>();
        }

        private void Start() {
            Show(false);
            
            
            _typer.OnStartTyping
                .Subscribe(_ => Show(false))
                .AddTo(gameObject);
            _typer.OnPageTyped
                .Subscribe(_ => OnPageTyped())
                .AddTo(gameObject);
        }

        private void OnPageTyped() {
            var gameText = _gameTextData.Value;
            // A null text makes the comparison null rather than true, so the widget stays hidden.
            var show = gameText?.HasAudio() == true;
            Show(show);
        }
    }
}
