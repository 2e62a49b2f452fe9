/*
 * Toggle bound to the DisplayDialogueHintButton dialogue option: it reads its state from that
 * option's property and writes the user's changes back to it.
 */
using UITools;
using UniRx;

namespace Dialogue.Views {
    internal sealed class DialogueHintDisplayOptionToggle : ReactiveToggle {
        public override IReadOnlyReactiveProperty<bool> EnableProperty
            => DialogueOptions.Instance.DisplayDialogueHintButton.Property;

        protected override void SetEnabled(bool isEnabled)
            => DialogueOptions.Instance.DisplayDialogueHintButton.Value = isEnabled;
    }
}
