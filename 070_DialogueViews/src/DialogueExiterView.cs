/*
 * Shows or hides its content around dialogue typing: the content is hidden whenever the typer
 * starts, and is checked again 0.3 s after the full text is typed.
 */
using System;
using TextTools;
using UITools;
using UniRx;
using UnityEngine;

namespace Dialogue.Views {
    public class DialogueExiterView : WidgetWithContent {
        private const float DelayToAllowExit = 0.30f;
        private DialogueDataContainer _dialogueData;
        [SerializeField] private TextTyper _typer;

//--------------------------------------------------------------------------------------------------------------

        private void Awake() {
            _dialogueData = GetComponentInParent<DialogueDataContainer>();
            _typer = GetComponentInChildren<TextTyper>(true);

            // The content is shown when the current dialogue has no answers or the current text is
            // not its last. With a null dialogue the first test is false, so only the second test
            // counts.
            _typer.OnFullTextTyped
                  .Delay(TimeSpan.FromSeconds(DelayToAllowExit))
                  .Subscribe(_ => Show(_dialogueData.CurrentDialogue.Value?.NAnswers == 0
                                       || !_dialogueData.IsCurrentTextLastForThisDialogue))
                  .AddTo(gameObject);

            _typer.OnStartTyping
                  .Subscribe(_ => Show(false))
                  .AddTo(gameObject);
        }
    }
}
