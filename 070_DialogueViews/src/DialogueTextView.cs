/*
 * Types each new game text from the parent GameTextDataContainer into the required TextTyper. The
 * parent DialogueDataContainer decides the delay and the previous-text flags.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Dialogue.Views {
    [RequireComponent(typeof(TextTools.TextTyper))]
    public class DialogueTextView : MonoBehaviour {
        [SerializeField, Tooltip("Wait for animation for instance")] private float _delaySecForFirstText;
        private TextTools.TextTyper _typer;
        private DialogueDataContainer _data;

//--------------------------------------------------------------------------------------------------------------

        private void Awake() {
            _typer = GetComponent<TextTools.TextTyper>();
            _data = GetComponentInParent<DialogueDataContainer>();
        }

        private void Start() =>
            GetComponentInParent<GameTextDataContainer>()
                .Property.Subscribe(OnGameTextChanged)
                .AddTo(gameObject);

        private void OnGameTextChanged(GameText text) {
            // The reset comes first, so a null text leaves the typer empty.
            _typer.ResetContent();
            if(text == null) {
                return;
            }

            // Only the first text of a dialogue series uses _delaySecForFirstText; later texts
            // pass 0.
            float fullTextTypingSeconds = _data.IsFirstTextFromDialoguesSerie ? _delaySecForFirstText : 0;
            _typer.Type(text, _data.IsPreviousText, _data.IsPreviousText, 1f, fullTextTypingSeconds);
        }
    }
}
