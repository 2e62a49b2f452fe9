/*
 * On click, replays the audio of the parent GameTextDataContainer's current game text through the
 * referenced AudioSource.
 */
using Tools;
using UITools;
using UnityEngine;

namespace Dialogue.Views {
    public class DialogueRepeatAudioButton : BasicButton {
        [SerializeField] private AudioSource _source;
        private GameTextDataContainer _gameTextData;

        private void Awake() => _gameTextData = GetComponentInParent<GameTextDataContainer>();

        protected override void ClickAction() => _gameTextData.Value.PlayAudio(_source);
    }
}
