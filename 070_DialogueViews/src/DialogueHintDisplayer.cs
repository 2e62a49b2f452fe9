/*
 * Shows the hint widget once a dialogue's last text has been fully typed, and hides it whenever
 * typing starts, using the referenced TextTyper and the parent DialogueDataContainer.
 */
using System;
using TextTools;
using UITools;
using UniRx;
using UnityEngine;

namespace Dialogue.Views {
    internal sealed class DialogueHintDisplayer : WidgetWithContent {
        [SerializeField] private TextTyper _dialogueTyper;
        private DialogueDataContainer _dialogueData;

        private void Awake() => _dialogueData = GetComponentInParent<DialogueDataContainer>();

        private void Start() {
            _dialogueTyper.OnStartTyping
                          .Subscribe(_ => Hide())
                          .AddTo(gameObject);

            // The check runs one frame after the full text is typed; a text that is not the
            // dialogue's last keeps the widget hidden.
            _dialogueTyper.OnFullTextTyped.DelayFrame(1)
                          .Subscribe(_ => {
                                         if(_dialogueData.IsCurrentTextLastForThisDialogue) {
                                             RefreshView(_dialogueData.CurrentDialogue.Value, true);
                                         }
                                         else {
                                             Hide();
                                         }
                                     });

            // The widget starts hidden until the first full typing.
            Hide();
        }

        /// <summary>
        /// The widget is visible only if a dialogue exists, the hint-button option is on and the
        /// dialogue has a hint.
        /// </summary>
        private void RefreshView(DialogueNodeData dialogue, bool hasFinishedTyping)
            => Show(dialogue != null && DialogueOptions.Instance.DisplayDialogueHintButton.Value
                    && dialogue.HasHint() && hasFinishedTyping);
    }
}
