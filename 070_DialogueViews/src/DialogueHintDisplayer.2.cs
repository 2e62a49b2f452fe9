/*
 * Shows or hides the hint widget as the dialogue's text typer runs: it hides whenever typing
 * starts and, once the full text is typed, shows only on the dialogue's last text when the hint
 * option is on and the node has a hint.
 */
using TextTools;
using UITools;
using UniRx;
using UnityEngine;

namespace Dialogue.Views
{
    internal sealed class DialogueHintDisplayer : WidgetWithContent
    {
        [SerializeField]
        private TextTyper _dialogueTyper;
        private DialogueDataContainer _dialogueData;

        private void Awake()
        {
            this._dialogueData = this.GetComponentInParent<DialogueDataContainer>();
        }

        private void Start()
        {
            this._dialogueTyper.OnStartTyping.Subscribe(_ => this.Hide()).AddTo(this.gameObject);
            
            // The check runs one frame after typing finishes, not in the same frame.
            this._dialogueTyper.OnFullTextTyped.DelayFrame(1).Subscribe(_ =>
            {
                if (this._dialogueData.IsCurrentTextLastForThisDialogue)
                {
                    this.RefreshView(this._dialogueData.CurrentDialogue.Value, true);
                }
                else
                {
                    this.Hide();
                }
            });
            // Starts hidden until a text has been fully typed.
            this.Hide();
        }

        private void RefreshView(DialogueNodeData dialogue, bool hasFinishedTyping)
        {
            this.Show(dialogue != null && DialogueOptions.Instance.DisplayDialogueHintButton.Value && dialogue.HasHint() && hasFinishedTyping);
        }
    }
}
